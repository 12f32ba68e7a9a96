/*
 * Backs up the MySQL database to .sql files, either on a daily or monthly schedule polled through
 * BackUpdata, or on demand through BackUpDataBase. Both routes set IsRunBackuping and hand a file
 * path to DoAutoBackupData on a background thread. That worker exports with MySqlBackup, records
 * the finish time in isolated storage and in ShareData, then clears the flag. Progress, errors and
 * completion reach listeners through ShowBackUpProcess, which is raised on the worker thread; its
 * first argument is true only for the final notification. One shared instance comes from
 * GetInstance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Common.Core;
using Common.Core.Helpers;
using Common.DataAccess;
using Common.Entities;
using Common.Services;
using Framework.Utils;
using MySql.Data.MySqlClient;
using ParkSetting.Common;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Task
{
    public class DBAutoBackupTask
    {

        #region 属性
        /// <summary>
        /// The single shared instance, created on the first GetInstance call.
        /// </summary>
        private static DBAutoBackupTask _Task;
        /// <summary>
        /// True from the start of a backup until the worker finishes. While it is set, scheduled
        /// polls return at once and manual requests show a busy message.
        /// </summary>
        private bool IsRunBackuping = false;
        public static DBAutoBackupTask GetInstance()
        {
            if (_Task == null)
            {
                _Task = new DBAutoBackupTask();
            }
            return _Task;
        }

        public event Action<bool,string,string> ShowBackUpProcess;
        /// <summary>
        /// Decides on each poll whether a scheduled backup is due. A MySqlBackupType of 0 means
        /// daily and any other value means monthly; an empty last-backup time triggers a backup in
        /// both modes.
        /// </summary>
        public void BackUpdata()
        {
            if (IsRunBackuping)
            {
                return;
            }
            if (ShareData.MySqlBackupType == 0)
            {
                //每天备份
                if (ShareData.LastBackUpDataBaseTime.IsEmpty())
                {
                    //启动后自动备份
                    AutoBackupData();
                    return;
                }
                //备份时间是否超过1天
                if ((DateTime.Now - ShareData.LastBackUpDataBaseTime.ToDateTime()).Days > 1)
                {
                   
                    // Reached when Days exceeds 1. Days counts whole days, so this needs 48 hours
                    // or more; e.g. 47 hours gives Days 1 and falls through to the 3 o'clock
                    // check.
                    AutoBackupData();
                    return;
                }
                // During the 3 o'clock hour, more than 23 hours since the last run triggers a
                // backup; e.g. a backup at 03:05 and a poll at 03:10 the next day gives about 24.1
                // hours. A poll later in the same hour after that run sees under an hour and does
                // nothing.
                if ((DateTime.Now.Hour == 3) && (DateTime.Now - ShareData.LastBackUpDataBaseTime.ToDateTime()).TotalHours > 23)
                {
                    AutoBackupData();
                    return;
                }
            }
            else
            {
                //每月备份
                if (ShareData.LastBackUpDataBaseTime.IsEmpty())
                {
                    //启动后自动备份
                    AutoBackupData();
                    return;
                }
                //备份时间是否超过31天
                if ((DateTime.Now - ShareData.LastBackUpDataBaseTime.ToDateTime()).Days > 31)
                {
                    // Reached after 32 or more whole days since the last backup.
                    AutoBackupData();
                    return;
                }
                // On the first day of a month during the 3 o'clock hour, with the same 23-hour
                // guard against a second run in that hour.
                if (DateTime.Now.Day == 1 && DateTime.Now.Hour == 3 && (DateTime.Now - ShareData.LastBackUpDataBaseTime.ToDateTime()).TotalHours > 23)
                {
                    AutoBackupData();
                    return;
                }
            }
        }
        /// <summary>
        /// Raises ShowBackUpProcess only if a handler is subscribed. The arguments are the finished
        /// flag, a status text and an error text.
        /// </summary>
        private void DoShowBackUpProcess(bool isdown, string msg, string errormsg)
        {
            if (ShowBackUpProcess != null)
                ShowBackUpProcess(isdown, msg, errormsg);
        }
        #endregion
        #region 事件

        #endregion
        #region 方法

        /// <summary>
        /// 自动备份
        /// </summary>
        private void AutoBackupData()
        {
            // With no backup folder configured, nothing runs and the flag stays clear, so later
            // due polls repeat this check.
            if (ShareData.BackUpMysqlDataPath.IsEmpty())
                return;
            try
            {
                // Set before the thread starts so that polls arriving during the backup return
                // early. DoAutoBackupData clears it, or the catch below if setup fails.
                IsRunBackuping = true;
                DoShowBackUpProcess(false,"数据库备份中....","");
                if (!Directory.Exists(ShareData.BackUpMysqlDataPath))
                {
                    Directory.CreateDirectory(ShareData.BackUpMysqlDataPath);
                }
                
                // The file name carries the current time down to the minute, with underscores
                // between the parts.
                string file = Path.Combine(ShareData.BackUpMysqlDataPath, "autoBackup_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm") + ".sql");
                System.Threading.Thread thread = new System.Threading.Thread(DoAutoBackupData);
                thread.IsBackground = true;
                // The path is passed as the thread's start argument, and DoAutoBackupData turns it
                // back into a string.
                thread.Start(file);
            }
            catch(Exception ex)
            {
                Common.Utilities.Helpers.LogerHelper.Loger.Error("AutoBackupData:",ex);
                IsRunBackuping = false;
            }
            
        }
        /// <summary>
        /// Worker for both backup routes. Whether the export succeeds or fails, it stores the
        /// current time as the last backup time, so a failed run also waits for the next due slot
        /// rather than retrying on the next poll.
        /// </summary>
        private void DoAutoBackupData(object backfile)
        {
            if (!DoBackUpDataBase(backfile.ToString()))
            {
                DoShowBackUpProcess(false, "备份数据库....", "备份数据库失败,请检查目录是否可写");
                // After a failure the final notification is held back 20 seconds, and after
                // success 3 seconds; the flag stays set during that wait.
                System.Threading.Thread.Sleep(20000);
            }
            else
            {
                DoShowBackUpProcess(false, "数据库备份完成", "");
                System.Threading.Thread.Sleep(3000);
            }
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            IsolatedStorageHelper.LastBackUpDataBaseTime = time;
            ShareData.LastBackUpDataBaseTime = time;
            // Cleared before the final event, so a handler that reacts to that event can start
            // another backup.
            IsRunBackuping = false;
            DoShowBackUpProcess(true, "备份数据库....", "");
        }

        /// <summary>
        /// 备份数据库 -- MYSQL格式
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private bool DoBackUpDataBase(string file)
        {
            // The tables parkevent and operatelog are left out of the dump.
            List<string> nobakupTable = new List<string>();
            nobakupTable.Add("parkevent");
            nobakupTable.Add("operatelog");
            try
            {
                string MySqlConnString = string.Format("server={0};user={1};pwd={2};database={3};port={4};",
                                                       OptionHelper.MySqlDataSource,
                                                       OptionHelper.MySqlLoginName,
                                                       OptionHelper.MySqlPassword,
                                                       OptionHelper.MySqlDatabase,
                                                       OptionHelper.MySqlPort);
                // Connection settings come from OptionHelper. convertzerodatetime lets zero dates
                // stored in MySQL be read as DateTime values instead of failing.
                MySqlConnString += "charset=utf8;convertzerodatetime=true;";
                using (MySqlConnection conn = new MySqlConnection(MySqlConnString))
                {
                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        using (MySqlBackup mb = new MySqlBackup(cmd))
                        {
                            // The command timeout is in seconds, so a single command may run for
                            // about 33 minutes.
                            cmd.CommandTimeout = 2000;
                            cmd.Connection = conn;
                            conn.Open();
                            mb.ExportProgressChanged += Mb_ExportProgressChanged;
                            mb.ExportInfo.MaxSqlLength = 1024;
                            mb.ExportInfo.ExcludeTables = nobakupTable;
                            mb.ExportToFile(file);
                            conn.Close();
                        }
                        // Returns true only when ExportToFile has returned. Any exception is
                        // reported through the event with its message, and the method then returns
                        // false.
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                DoShowBackUpProcess(false, "备份数据库失败....", ex.Message);
            }
            return false;

        }

        /// <summary>
        /// Each time MySqlBackup raises progress, this reports the name of the table being
        /// exported.
        /// </summary>
        private void Mb_ExportProgressChanged(object sender, ExportProgressArgs e)
        {
           
            DoShowBackUpProcess(false,"正在备份:"+e.CurrentTableName,"");
            
        }

        /// <summary>
        /// 手动 备份
        /// </summary>
        public void BackUpDataBase()
        {
            try
            {

                if (IsRunBackuping)
                {
                    MessageBox.Show("数据库正在备份中.");
                    return;
                }
                // Manual route: asks for a target file, proposing the database name plus the
                // current time to the minute. It then runs the same worker, so a manual backup
                // also resets the schedule's last backup time.
                Microsoft.Win32.SaveFileDialog sfdialog = new Microsoft.Win32.SaveFileDialog();
                sfdialog.Filter = "数据库文件(*sql*)|*.sql*";
                sfdialog.FilterIndex = 1;
                sfdialog.RestoreDirectory = true;
                sfdialog.FileName = Common.Core.Helpers.OptionHelper.MySqlDatabase.Trim() + "_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm") + ".sql";
                if (!sfdialog.ShowDialog().Value)
                {
                    // Cancelling the dialog returns without setting the flag.
                    return;
                }
                IsRunBackuping = true;
                DoShowBackUpProcess(false, "数据库备份中....", "");
                System.Threading.Thread thread = new System.Threading.Thread(DoAutoBackupData);
                thread.IsBackground = true;
                thread.Start(sfdialog.FileName);

            }
            catch(Exception ex)
            {
                // Only errors raised before the worker starts land here; failures during the
                // export arrive through the event.
                MessageBox.Show("备份数据库失败请到数据库自带客户端备份!"+ex.Message);
            }
            
        }
        #endregion
    }
}
