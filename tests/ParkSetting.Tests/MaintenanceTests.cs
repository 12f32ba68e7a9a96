/*
 * Runs the maintenance paths against a live MySQL database. It covers the automatic backup and
 * clean-up tasks, the restore import the screens perform, and the user, village, company and
 * first-run services. The tasks are singletons read through GetInstance; each reports (done,
 * message, error) through an event, and tests wait on the done flag before checking files and
 * rows. Settings live in static ShareData and OptionHelper members, so each test sets the ones it
 * needs and switches the database back in a finally block. The backup and first-run tests build
 * scratch databases from the repository's parking.sql and drop them at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Common.Core.Helpers;
using Common.Core.Security;
using Common.DataAccess;
using Common.Entities;
using Common.Services;
using Common.Utilities;
using MySql.Data.MySqlClient;
using ParkSetting.Common;
using ParkSettingManage.Task;
using Xunit;

using static ParkSetting.Tests.TestDb;

namespace ParkSetting.Tests
{
    /// <summary>
    /// Automatic and manual backup with restore and automatic clean-up through the program's own
    /// tasks; log-in, own password, village and company names and the first-run set-up through the
    /// services with the screens' arguments.
    /// </summary>
    public class MaintenanceTests
    {
        private static string NewId()
        {
            // A short random id, so rows and folders from separate runs do not share keys.
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        private static string TempDir()
        {
            // A fresh folder under the system temp path for each call.
            string dir = Path.Combine(Path.GetTempPath(), "pk14_" + NewId());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs the .sql file into the database as ReSetDataBaseWin and InitTypeWin do.</summary>
        private static void Restore(string database, string file, Action<ImportProgressArgs> progress = null, Action completed = null)
        {
            // The target database is dropped and recreated each time, so a restore always starts
            // from an empty database.
            Execute("DROP DATABASE IF EXISTS " + database + "; CREATE DATABASE " + database + " CHARACTER SET utf8mb4");
            // Uses the same server and credentials as the program's write connection, with only
            // the database name changed.
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(SystemDefaultConfig.WriteConnectionString) { Database = database };
            using (MySqlConnection connection = new MySqlConnection(builder.ToString()))
            using (MySqlCommand cmd = new MySqlCommand())
            using (MySqlBackup myBackup = new MySqlBackup(cmd))
            {
                cmd.Connection = connection;
                connection.Open();
                // Import events are forwarded only when the caller passed a callback.
                myBackup.ImportProgressChanged += (s, e) => progress?.Invoke(e);
                myBackup.ImportCompleted += (s, e) => completed?.Invoke();
                // A failing statement is skipped and the import goes on, so one bad statement does
                // not stop the rest of the file.
                myBackup.ImportInfo.IgnoreSqlError = true;
                myBackup.ImportFromFile(file);
            }
        }

        // Never backed up, so the timer's poll backs up at once into the folder set; the dump of a
        // database leaves out parkevent and operatelog
        // and, restored into an empty database (a failing statement skipped), gives the same tables
        // with the same rows.
        [Fact]
        public void AutoBackupDumpRestoresTheSameRowsIntoAnEmptyDatabase()
        {
            // The schema file is found relative to this source file, not the working directory.
            string schema = Path.Combine(RepositoryRoot(), "006_Common", "src", "Sql", "parking.sql");
            Restore("parking_test_backup", schema);
            string database = OptionHelper.MySqlDatabase;
            // Points the program at the scratch database so the backup task dumps that one. The
            // previous name is put back in finally.
            OptionHelper.MySqlDatabase = "parking_test_backup";
            string dir = TempDir();
            try
            {
                string id = NewId();
                // The name mixes an apostrophe, a backslash, CR/LF, double quotes and CJK text.
                // This checks that the dump escapes them and the restore gives them back exactly.
                string name = "O'Brien \\ 备份\r\n第二行 \"引号\"";
                // The second company has a NULL name. The table checksums below would differ if it
                // came back as something else.
                Execute("insert into BaseCompany(CPID,CPName) values(@CPID,@CPName),('C2',NULL)", "CPID", id, "CPName", name);
                Execute("insert into ParkOrder(RecordID,PKID,PayAmount,OrderTime,PayWay) values(@R,'P',12.34,'2024-05-06 07:08:09',3)", "R", id);
                // ParkEvent gets a row even though its table is left out of the dump, so its
                // absence after the restore is not just an empty table.
                Execute("insert into ParkEvent(RecordID) values(@R)", "R", id);
                AddUser("pw");
                ShareData.BackUpMysqlDataPath = dir;
                ShareData.MySqlBackupType = 0;
                // An empty last-backup time reads as never backed up, so with type 0 and a folder
                // set, this poll backs up at once.
                ShareData.LastBackUpDataBaseTime = "";
                List<string> messages = new List<string>();
                string error = "";
                ManualResetEventSlim done = new ManualResetEventSlim();
                Action<bool, string, string> onProcess = (isdown, msg, err) =>
                {
                    // Messages are collected under a lock. The latest non-empty error is kept, and
                    // done is set when isdown is true.
                    lock (messages) messages.Add(msg);
                    if (!string.IsNullOrEmpty(err)) error = err;
                    if (isdown) done.Set();
                };
                DBAutoBackupTask.GetInstance().ShowBackUpProcess += onProcess;
                try
                {
                    DBAutoBackupTask.GetInstance().BackUpdata();
                    // Allows up to three minutes for the dump. The handler is removed in finally,
                    // because the task is a shared singleton and would otherwise keep calling it
                    // in later tests.
                    Assert.True(done.Wait(TimeSpan.FromMinutes(3)));
                }
                finally
                {
                    DBAutoBackupTask.GetInstance().ShowBackUpProcess -= onProcess;
                }
                Assert.Equal("", error);
                Assert.Contains("数据库备份完成", messages);
                // The progress messages name each table. They are compared in lower case, so the
                // check does not depend on the case of the table name.
                Assert.Contains("正在备份:baseparkinfo", messages.Select(m => m.ToLowerInvariant()));
                // A finished backup records its time, which the next poll uses to decide whether a
                // backup is due.
                Assert.False(string.IsNullOrEmpty(ShareData.LastBackUpDataBaseTime));
                // Exactly one file matching autoBackup_*.sql must exist in the folder.
                string file = Directory.GetFiles(dir, "autoBackup_*.sql").Single();
                // Appends a statement that fails, followed by two that work. The table they create
                // shows that the import skipped the error and carried on.
                File.AppendAllText(file, "\nINSERT INTO no_such_table VALUES (1);\nCREATE TABLE after_error (a int);\nINSERT INTO after_error VALUES (7);\n");

                long current = 0, total = -1;
                bool completed = false;
                Restore("parking_test_restore", file, e => { current = e.CurrentBytes; total = e.TotalBytes; }, () => completed = true);
                Assert.True(completed);
                // The reported total equals the file size, and the last progress value reached it,
                // so the whole file was read.
                Assert.Equal(new FileInfo(file).Length, total);
                Assert.Equal(total, current);
                Assert.Equal(name, Scalar("select CPName from parking_test_restore.BaseCompany where CPID=@CPID", "CPID", id));
                Assert.Equal(7, Scalar("select a from parking_test_restore.after_error"));
                // parkevent and operatelog are not dumped, so they are dropped from the list of
                // tables the restore should hold.
                List<string> tables = Tables("parking_test_backup").Where(t => t != "parkevent" && t != "operatelog").ToList();
                // Both lists are in ordinal order. The restored database holds the dumped tables
                // plus after_error.
                Assert.Equal(tables.Concat(new[] { "after_error" }).OrderBy(t => t, StringComparer.Ordinal), Tables("parking_test_restore"));
                foreach (string table in tables)
                {
                    // Equal CHECKSUM TABLE values show the rows came back the same, table by
                    // table.
                    Assert.Equal(Checksum("parking_test_backup." + table), Checksum("parking_test_restore." + table));
                }
            }
            finally
            {
                OptionHelper.MySqlDatabase = database;
                Execute("DROP DATABASE IF EXISTS parking_test_backup; DROP DATABASE IF EXISTS parking_test_restore");
                Directory.Delete(dir, true);
            }
        }

        private static long Checksum(string table)
        {
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            using (var dr = db.ExecuteReader("CHECKSUM TABLE " + table))
            {
                Assert.True(dr.Read());
                // CHECKSUM TABLE returns one row of (table name, checksum), so column 1 holds the
                // value.
                return Convert.ToInt64(dr.GetValue(1));
            }
        }

        private static string RepositoryRoot([CallerFilePath] string here = "")
        {
            // CallerFilePath is filled in at compile time with this file's path. Two levels up
            // from tests/ParkSetting.Tests is the repository root.
            return Path.Combine(Path.GetDirectoryName(here), "..", "..");
        }

        private static List<string> Tables(string database)
        {
            List<string> tables = new List<string>();
            using (DbOperator db = ConnectionManager.CreateReadConnection())
            {
                db.AddParameter("Db", database);
                // Names are lower-cased, so lists can be compared regardless of how the server
                // reports their case.
                using (var dr = db.ExecuteReader("select lower(table_name) from information_schema.tables where table_schema=@Db"))
                {
                    while (dr.Read()) tables.Add(dr.GetString(0));
                }
            }
            // Ordinal order, so two lists compare element by element.
            return tables.OrderBy(t => t, StringComparer.Ordinal).ToList();
        }

        // Never cleaned, so the poll cleans at once: records, shift records, events and
        // orders last written more than the months set ago go (exited and on-site records alike),
        // newer ones stay; of the park's dated photo folders only the old one goes.
        [Fact]
        public void AutoClearDeletesRowsAndPhotosOlderThanTheMonthsSet()
        {
            string oldId = NewId(), newId = NewId();
            // Four months back is past the three months set below; two months back is within them.
            DateTime old = DateTime.Now.AddMonths(-4), recent = DateTime.Now.AddMonths(-2);
            // An old exited record (1), an old on-site record (0) whose id ends in "i", and one
            // recent exited record.
            foreach (var row in new[] { Tuple.Create(oldId, old, 1), Tuple.Create(oldId + "i", old, 0), Tuple.Create(newId, recent, 1) })
            {
                Execute("insert into ParkIORecord(RecordID,ParkingID,IsExit,LastUpdateTime) values(@R,'P',@IsExit,@T)", "R", row.Item1, "IsExit", row.Item3, "T", row.Item2);
            }
            foreach (string table in new[] { "ParkOrder", "ParkEvent", "ParkChangeshiftrecord" })
            {
                // Each of the other tables gets one old row and one recent row.
                Execute("insert into " + table + "(RecordID,LastUpdateTime) values(@Old,@OldT),(@New,@NewT)", "Old", oldId, "OldT", old, "New", newId, "NewT", recent);
            }
            string imagePath = TempDir();
            // Photo folders sit under the image path, then the park name, then the yyyyMMdd date.
            string oldFolder = Path.Combine(imagePath, "P14", old.ToString("yyyyMMdd"));
            string newFolder = Path.Combine(imagePath, "P14", recent.ToString("yyyyMMdd"));
            Directory.CreateDirectory(oldFolder);
            Directory.CreateDirectory(newFolder);
            // Rows and folders older than 3 months are due for deletion.
            ShareData.AutoClearDbDataSaveMonth = 3;
            Action<string> clear = path =>
            {
                ShareData.Parkinfo = new BaseParkinfo { PKID = "P", PKName = "P14", ImagePath = path };
                // An empty last-clean time means never cleaned, so ClearData starts at once.
                ShareData.LastClearDbDataTime = "";
                string error = "";
                ManualResetEventSlim done = new ManualResetEventSlim();
                Action<bool, string, string> onProcess = (isdown, msg, err) =>
                {
                    if (!string.IsNullOrEmpty(err)) error = err;
                    if (isdown) done.Set();
                };
                DBDataAutoClearTask.GetInstance().ShowClearProcess += onProcess;
                try
                {
                    DBDataAutoClearTask.GetInstance().ClearData();
                    Assert.True(done.Wait(TimeSpan.FromMinutes(3)));
                }
                finally
                {
                    DBDataAutoClearTask.GetInstance().ShowClearProcess -= onProcess;
                    // Park info is cleared in finally, so later tests do not see this test's park.
                    ShareData.Parkinfo = null;
                }
                Assert.Equal("", error);
                // the time is written just after the last message
                Assert.True(SpinWait.SpinUntil(() => !string.IsNullOrEmpty(ShareData.LastClearDbDataTime), 5000));
            };
            // a park whose image folder is not on this PC (the first-run set-up stores ImagePath "")
            clear(Path.Combine(imagePath, "missing"));
            // The second run, with the real folder, does the deletions checked below.
            clear(imagePath);
            foreach (string table in new[] { "ParkIORecord", "ParkOrder", "ParkEvent", "ParkChangeshiftrecord" })
            {
                // The LIKE prefix catches both old ParkIORecord rows, the exited one and the
                // on-site one, and the single old row in each other table.
                Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from " + table + " where RecordID like @Old", "Old", oldId + "%")));
                Assert.Equal(1L, Convert.ToInt64(Scalar("select count(*) from " + table + " where RecordID=@New", "New", newId)));
            }
            // Only the folder dated four months back is removed; the two-month one stays.
            Assert.False(Directory.Exists(oldFolder));
            Assert.True(Directory.Exists(newFolder));
            Directory.Delete(imagePath, true);
        }

        // The timer polls both tasks every second: a backup or clean-up done an hour ago starts
        // nothing, and a backup that was never run is skipped while no backup folder is set.
        [Fact]
        public void PollsStartNothingBeforeTheirTime()
        {
            int events = 0;
            // Counts every event from either task. A total of 0 at the end means no run started.
            Action<bool, string, string> count = (isdown, msg, err) => events++;
            DBAutoBackupTask.GetInstance().ShowBackUpProcess += count;
            DBDataAutoClearTask.GetInstance().ShowClearProcess += count;
            try
            {
                // Written in the same format as the stored times.
                string anHourAgo = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss");
                ShareData.BackUpMysqlDataPath = TempDir();
                // Both backup types, each with a backup an hour ago: neither is due yet.
                foreach (int type in new[] { 0, 1 })
                {
                    ShareData.MySqlBackupType = type;
                    ShareData.LastBackUpDataBaseTime = anHourAgo;
                    DBAutoBackupTask.GetInstance().BackUpdata();
                }
                ShareData.LastClearDbDataTime = anHourAgo;
                DBDataAutoClearTask.GetInstance().ClearData();
                // Never backed up, but no folder is set, so this poll is skipped as well.
                ShareData.BackUpMysqlDataPath = "";
                ShareData.LastBackUpDataBaseTime = "";
                DBAutoBackupTask.GetInstance().BackUpdata();
            }
            finally
            {
                DBAutoBackupTask.GetInstance().ShowBackUpProcess -= count;
                DBDataAutoClearTask.GetInstance().ShowClearProcess -= count;
            }
            Assert.Equal(0, events);
        }

        [Fact]
        public void BackupWhoseFolderCannotBeMadeLeavesTheNextPollFree()
        {
            // A plain file stands in the way, so a folder beneath it cannot be created.
            string file = Path.Combine(TempDir(), "file");
            File.WriteAllText(file, "");
            int starts = 0;
            // Counts only the task's start message.
            Action<bool, string, string> count = (isdown, msg, err) => { if (msg == "数据库备份中....") starts++; };
            DBAutoBackupTask.GetInstance().ShowBackUpProcess += count;
            try
            {
                ShareData.BackUpMysqlDataPath = Path.Combine(file, "backup");
                ShareData.MySqlBackupType = 0;
                ShareData.LastBackUpDataBaseTime = "";
                DBAutoBackupTask.GetInstance().BackUpdata();
                // A second poll straight after the failed one. Two starts show that the failed run
                // left the task free for the next poll.
                DBAutoBackupTask.GetInstance().BackUpdata();
            }
            finally
            {
                DBAutoBackupTask.GetInstance().ShowBackUpProcess -= count;
                ShareData.BackUpMysqlDataPath = "";
            }
            Assert.Equal(2, starts);
        }

        private static SysUser AddUser(string password)
        {
            // The password is stored as MD5.Encrypt of the plain text, which is what the login
            // checks below compare against.
            SysUser user = new SysUser { RecordID = NewId(), UserAccount = "u" + NewId(), UserName = "值班员", Password = MD5.Encrypt(password), CPID = "C", AddUserRecordId = "", EditVisitorCarModelID = "", DisPlayFeeScale = 1 };
            Assert.True(SysUserServices.Add(user, new List<SysUserRolesMapping>()));
            return user;
        }

        // The account with the MD5 of its password logs in; a wrong password, an unknown or an
        // empty account is refused with a reason.
        [Fact]
        public void LoginAcceptsTheRightPasswordAndRefusesOthers()
        {
            SysUser user = AddUser("pw-14");
            string message;
            // CheckLogin takes the plain password, returns the matching user and leaves the
            // message empty.
            Assert.Equal(user.RecordID, SysUserServices.CheckLogin(user.UserAccount, "pw-14", out message).RecordID);
            Assert.Equal("", message);
            // A wrong password and an unknown account get the same message, so the two cases
            // cannot be told apart. An empty account gets a message of its own.
            Assert.Null(SysUserServices.CheckLogin(user.UserAccount, "pw-15", out message));
            Assert.Equal("账号或密码错误", message);
            Assert.Null(SysUserServices.CheckLogin("nobody" + NewId(), "pw-14", out message));
            Assert.Equal("账号或密码错误", message);
            Assert.Null(SysUserServices.CheckLogin("", "pw-14", out message));
            Assert.Equal("请输入账号", message);
        }

        // ModifyUserPwdWin clones the user, stores the MD5 of the new password; the new one
        // logs in afterwards, the old one no longer does.
        [Fact]
        public void ChangedPasswordReplacesTheOldOne()
        {
            SysUser user = AddUser("old-pw");
            SysUser newUser = new SysUser();
            // Copies user into newUser, keeping RecordID and account, so Update writes to the same
            // row with only the password changed.
            CloneUtil.Clone(newUser, user);
            newUser.Password = MD5.Encrypt("new-pw");
            Assert.True(SysUserServices.Update(newUser));
            string message;
            Assert.NotNull(SysUserServices.CheckLogin(user.UserAccount, "new-pw", out message));
            Assert.Null(SysUserServices.CheckLogin(user.UserAccount, "old-pw", out message));
        }

        // The village window finds the park's company, renames the village (with its
        // coordinates) and the company.
        [Fact]
        public void VillageAndCompanyNamesAreSaved()
        {
            string cpid = NewId(), vid = NewId(), pkid = NewId();
            // Links park to village to company through VID and CPID. QueryByParkingId follows this
            // chain.
            Execute("insert into BaseCompany(CPID,CPName) values(@C,'旧公司');insert into BaseVillage(VID,VName,CPID) values(@V,'旧小区',@C);insert into BaseParkinfo(PKID,PKName,VID) values(@P,'车场',@V)",
                "C", cpid, "V", vid, "P", pkid);
            BaseCompany company = CompanyServices.QueryByParkingId(pkid);
            Assert.Equal(cpid, company.CPID);
            // The update is given the full village, CPID included, together with the new name and
            // coordinates.
            Assert.True(VillageServices.Update(new BaseVillage { VID = vid, VName = "新小区", Coordinate = "118.1,24.5", CPID = cpid }));
            company.CPName = "新公司";
            Assert.True(CompanyServices.Update(company));
            Assert.Equal("新小区", Scalar("select VName from BaseVillage where VID=@V", "V", vid));
            Assert.Equal("118.1,24.5", Scalar("select Coordinate from BaseVillage where VID=@V", "V", vid));
            Assert.Equal("新公司", CompanyServices.QueryByParkingId(pkid).CPName);
        }

        // On a database with the schema and no car park, the local set-up creates the
        // company, the village with its park, and the admin (account "admin" when none is typed)
        // whose role holds the default modules; the admin can then log in. A second run is refused.
        [Fact]
        public void FirstRunCreatesCompanyVillageParkAndAdmin()
        {
            string root = RepositoryRoot();
            // A fresh database with the schema and no car park.
            Restore("parking_test_init", Path.Combine(root, "006_Common", "src", "Sql", "parking.sql"));
            string database = OptionHelper.MySqlDatabase;
            OptionHelper.MySqlDatabase = "parking_test_init";
            try
            {
                // Precondition: no park exists yet.
                Assert.Null(ParkingServices.QueryParkinfo());
                string sysModelFilePath = Path.Combine(root, "001_ParkSettingManage", "src", "SystemModule.xml");
                string message;
                // The admin account argument is empty, so the admin is created as "admin". The
                // message is shown if the call fails.
                Assert.True(CompanyServices.InitSystemDefaultCompanyCS("阳光花园小区", "阳光花园小区公司", "", "123456", sysModelFilePath, out message), message);

                BaseParkinfo park = ParkingServices.QueryParkinfo();
                Assert.Equal("阳光花园小区", park.PKName);
                Assert.Equal("阳光花园小区", park.Village.VName);
                // After a local set-up, PlatformIP is empty.
                Assert.Equal("", CompanyServices.PlatformIP);
                Assert.Equal("阳光花园小区公司", CompanyServices.QueryByParkingId(park.PKID).CPName);
                // The new admin logs in with the password passed to the set-up.
                SysUser admin = SysUserServices.CheckLogin("admin", "123456", out message);
                Assert.Equal(YesOrNo.Y, admin.IsDefaultUser);
                // The admin's role is authorized for module PK0101.
                Assert.True(SysRoleAuthorizeServices.CheckUserAuthorize(admin.RecordID, "PK0101"));
                // The park has exactly one user, the admin.
                Assert.Single(SysUserServices.QuerySysUserByParkingId(park.PKID));

                // A park now exists, so a second set-up is refused with a message and nothing is
                // created.
                Assert.False(CompanyServices.InitSystemDefaultCompanyCS("另一个小区", "另一个公司", "admin2", "1", sysModelFilePath, out message));
                Assert.Equal("已存在车场，无需初始化", message);
            }
            finally
            {
                OptionHelper.MySqlDatabase = database;
                Execute("DROP DATABASE IF EXISTS parking_test_init");
            }
        }
    }
}
