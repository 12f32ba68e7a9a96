/*
 * Runs the settings window of a parking management program. It loads stored preferences into the
 * controls. It lets an operator save backup and auto-clear settings, pick a language, replace the
 * logo and purge or re-flag rows in a MySQL database. Saved settings go both to
 * IsolatedStorageHelper and to the static fields of ParkSetting.Common.ShareData, so the running
 * program and later starts see the same value. Long database jobs run on background threads: a
 * click handler copies the check box states into fields, then starts a thread, and the worker
 * posts progress text, the result message and the hiding of the loadingwait overlay back through
 * Dispatcher.BeginInvoke. All SQL goes through DoExecuteNonQuery, which logs a failure and returns
 * 0 rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using Framework.Utils;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using ParkSetting.Common;
using Common.Core.Enums;

namespace ParkSettingManage.Windows
{

    /// <summary>
    /// SystemSettingWin.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingWin : BaseWindow
    {
        /// <summary>
        /// Items shown in cbBackUpRule. Index 0 is by day and index 1 is by month, and that index
        /// is what gets stored as MySqlBackupType, so the order of the two Add calls is part of the
        /// saved format.
        /// </summary>
        List<string> BackUpRuleList = new List<string>();
        /// <summary>
        /// These flags are snapshots of the clean-up check boxes, taken on the UI thread in
        /// BtnStartClear_Click. ClearData runs on a worker thread that cannot read WPF controls, so
        /// it reads these fields instead.
        /// </summary>
        bool clearexitRecord = false;
        bool clearinRecord = false;
        bool clearparkevent = false;
        bool clearchangeshiftrecord = false;
        bool clearorder = false;
        bool clearimage = false;
        /// <summary>
        /// Fills every control from the stored settings before the user can interact. It sets the
        /// language selection before subscribing to its change event, hides the common tab for
        /// non-admin accounts, loads the logo and then applies the license time check and the
        /// translated captions.
        /// </summary>
        public SystemSettingWin()
        {
            InitializeComponent();
            this.cbBackUpRule.ItemsSource = this.BackUpRuleList;
            this.BackUpRuleList.Add(LanguagerManager.GetLngValue("ln_ctr_BackupByday", "按天自动备份"));
            this.BackUpRuleList.Add(LanguagerManager.GetLngValue("ln_ctr_BackupBymonth", "按月自动备份"));
            // Default of by-month, which the stored MySqlBackupType overwrites a few lines below.
            this.cbBackUpRule.SelectedIndex = 1;

            if (ParkSetting.Common.ShareData.IsAutoBackUpMysqlData)
            {
                chkOpenBackup.IsChecked = true;
            }
            else
            {
                chkOpenBackup.IsChecked = false;
            }

            if (ParkSetting.Common.ShareData.IsAutoClearDbData)
            {
                chkAutoClear.IsChecked = true;
            }
            else
            {
                chkAutoClear.IsChecked = false;
            }

            //语言
            if (IsolatedStorageHelper.LanguageType == "Lang_cn") {
                cbLanguageType.SelectedIndex = 0;
            } else if (IsolatedStorageHelper.LanguageType == "Lang_en")
            {
                cbLanguageType.SelectedIndex = 1;
            }
            else if (IsolatedStorageHelper.LanguageType == "Lang_tcn")
            {
                cbLanguageType.SelectedIndex = 2;
            }
            else if (IsolatedStorageHelper.LanguageType == "Lang_wwe")
            {
                cbLanguageType.SelectedIndex = 3;
            } 
            else
            {
                cbLanguageType.SelectedIndex = 0;
            }
            // Subscribing only after the initial index is set keeps this startup assignment from
            // running the handler and rewriting the stored language.
            cbLanguageType.SelectionChanged += cbLanguageType_SelectionChanged;

            this.txtBackupPath.Text = ParkSetting.Common.ShareData.BackUpMysqlDataPath;
            this.cbBackUpRule.SelectedIndex = ParkSetting.Common.ShareData.MySqlBackupType;
            // The stored month count is 1-based and the combo index 0-based. A stored value of 3
            // selects index 2, and btnSaveAutoClear_Click adds the 1 back when saving.
            this.cbAutoClearSavemonth.SelectedIndex = ParkSetting.Common.ShareData.AutoClearDbDataSaveMonth - 1;

            string lastbackuptime = ParkSetting.Common.ShareData.LastBackUpDataBaseTime;
            // The last backup time is kept as a string. An empty value takes the else branch and
            // shows the never-backed-up text in red.
            if (!lastbackuptime.IsEmpty())
            {
                DateTime lastbackupdatetime = ParkSetting.Common.ShareData.LastBackUpDataBaseTime.ToDateTime();
                this.txtLastBackTime.Text = lastbackupdatetime.ToString("yyyy-MM-dd HH:mm:ss");

                // Example: a backup 120 days ago gives TotalDays of 120, which is over 100. The
                // warning text is appended after the timestamp and the text turns red. A backup 30
                // days ago shows the timestamp only.
                if ((DateTime.Now - lastbackupdatetime).TotalDays > 100)
                {
                    this.txtLastBackTime.Text += LanguagerManager.GetLngValue("ln_ctr_Neverbacked", "已经超过100天，建议备份"); //"已经超过100天，建议备份";
                    this.txtLastBackTime.Foreground = Brushes.Red;
                }

            }
            else
            {
                this.txtLastBackTime.Foreground = Brushes.Red;
                this.txtLastBackTime.Text = LanguagerManager.GetLngValue("ln_ctr_Neverbacked", "从未备份,建议备份");  //"从未备份,建议备份";
            }

            // Only the exact account name admin keeps tbiCommon visible. This comparison is
            // case-sensitive, while btnSaveBackup_Click compares the upper-cased name.
            if (ParkSetting.Common.ShareData.LoginUser.UserAccount != "admin")
            {
                tbiCommon.Visibility = Visibility.Collapsed;
            }

            //获取当前版本号
            txtVersion.Text = "V" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // The logo is read from logo.png in the application folder. Any failure, such as a
            // missing or unreadable file, leaves the image empty instead of stopping the window
            // from opening.
            try
            {
                //获取logo
                BitmapSource bs = ImageHelper.LoadBitmapByFileName(System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "logo.png"), 0);
                imageLogo.Source = bs;
            }
            catch { imageLogo.Source = null; }

            // GetRegTime may reveal spLanage. InitLan then replaces the design-time captions with
            // translated ones.
            GetRegTime();

            InitLan();
        }

        /// <summary>
        /// Reads an encrypted timestamp value named ParkManRegTime from the local machine Run key
        /// and shows spLanage only when the decrypted time lies in the future. On the first call
        /// the value is missing, so the current time is encrypted with ShareData.Endkey and stored.
        /// That time is truncated to whole seconds, so it is never later than now, and the panel
        /// stays hidden. Any exception, such as no write access to HKLM, is logged and leaves
        /// spLanage as the XAML set it.
        /// </summary>
        private void GetRegTime()
        {
            try
            {
                RegistryKey theRegistry = Microsoft.Win32.Registry.LocalMachine;
                // CreateSubKey opens the key when it already exists and creates it otherwise. The
                // key is opened writable, which the SetValue below needs.
                RegistryKey runKey = theRegistry.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                object reg_lockfile = runKey.GetValue("ParkManRegTime");
                if (reg_lockfile == null)
                {
                    reg_lockfile = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    reg_lockfile = Security.EncryptDES(reg_lockfile.ToString(), ShareData.Endkey);
                    runKey.SetValue("ParkManRegTime", reg_lockfile);
                }
                // After the null branch the value is always the encrypted string, so the stored
                // and the just-created cases decrypt the same way.
                reg_lockfile = Security.DecryptDES(reg_lockfile.ToString(), ShareData.Endkey);
                runKey.Close();
                theRegistry.Close();

                DateTime regdatetime = DateTime.Now;
                // The TryParse guard keeps a decrypted value that is not a date from reaching
                // ToDateTime and the comparison.
                if (DateTime.TryParse(reg_lockfile.ToString(), out regdatetime))
                {
                    if (reg_lockfile.ToString().ToDateTime() > DateTime.Now)
                    {
                        spLanage.Visibility = Visibility.Visible;
                    }
                }
            }
            catch
            {
                LogerHelper.Loger.Error("获取有效时间失败");
            }
        }

        /// <summary>
        /// Each GetLngValue call passes the control's current XAML text as the fallback. A key
        /// missing from the language file therefore keeps the design-time caption instead of
        /// blanking it.
        /// </summary>
        private void InitLan()
        {
            Title = LanguagerManager.GetLngValue("ln_ctr_set", Title);// "设置";
            this.lbAbout.Text = LanguagerManager.GetLngValue("ln_ctr_about", lbAbout.Text); //"关于"
            this.lbDataBackup.Text = LanguagerManager.GetLngValue("ln_ctr_backup", lbDataBackup.Text); //"备份"
            this.lbClearData.Text = LanguagerManager.GetLngValue("ln_ctr_Datacleansing", lbClearData.Text);//"数据清理";
            this.chkClearIORecordExit.Content = LanguagerManager.GetLngValue("ln_ctr_ExitRecord", chkClearIORecordExit.Content.ToString()); // "出口出场记录";
            this.chkClearIORecord.Content = LanguagerManager.GetLngValue("ln_ctr_Presencerecord", chkClearIORecord.Content.ToString()); // "场内在场记录";
            this.chkClearEvent.Content = LanguagerManager.GetLngValue("ln_ctr_Eventrecord", chkClearEvent.Content.ToString()); // "事件记录";
            this.chkClearOrder.Content = LanguagerManager.GetLngValue("ln_ctr_Orderrecord", chkClearOrder.Content.ToString());// "订单记录";
            this.chkClearChangeShift.Content = LanguagerManager.GetLngValue("ln_ctr_Jobchangerecords", chkClearChangeShift.Content.ToString()); // "交班记录";
            this.chkClearImage.Content = LanguagerManager.GetLngValue("ln_ctr_Picture", chkClearImage.Content.ToString());// "图片";
            this.btnStartClear.Content = LanguagerManager.GetLngValue("ln_ctr_start", btnStartClear.Content.ToString());// "开始清理";

            this.lbClearTime.Text = LanguagerManager.GetLngValue("ln_ctr_Cleartime", lbClearTime.Text.ToString()); // "清理条件";
            this.chkAutoClear.Content = LanguagerManager.GetLngValue("ln_ctr_AutoClear", chkAutoClear.Content.ToString());// "自动清理";

        
            this.lbLastBackuptime.Text = LanguagerManager.GetLngValue("ln_ctr_BackupTime", lbLastBackuptime.Text.ToString()); // "最后备份时间";
            this.lbBackrule.Text = LanguagerManager.GetLngValue("ln_ctr_Backuprule", lbBackrule.Text.ToString());//"备份规则";
            this.lbBackUpPath.Text = LanguagerManager.GetLngValue("ln_ctr_Backuppath", lbBackUpPath.Text.ToString());//"备份路径";
            this.lbbackremark.Text = LanguagerManager.GetLngValue("ln_ctr_Backupremark", lbbackremark.Text.ToString());   // "无需备份数据库日志数据，如发生故障，请升级后保留系统目录的logle目录，发送给工程师进行解决";
            this.btnSaveBackup.Content = LanguagerManager.GetLngValue("ln_ctr_save", btnSaveBackup.Content.ToString());   //"保存";

            this.lbTime.Text = LanguagerManager.GetLngValue("ln_ctr_backupmonthrecord", lbTime.Text.ToString());
            this.gbAutoClear.Header = LanguagerManager.GetLngValue("ln_ctr_AutoClear", gbAutoClear.Header.ToString());// "自动清理数据库";
            this.lbMonth.Text = LanguagerManager.GetLngValue("ln_ctr_backupmonth", lbMonth.Text);
            this.chkOpenBackup.Content = LanguagerManager.GetLngValue("ln_ctr_Autobackup", chkOpenBackup.Content.ToString());// "开启自动备份数据库";
            this.lbDatasave.Text = LanguagerManager.GetLngValue("ln_ctr_ADataRetention", lbDatasave.Text);//"数据保留：";

            //上传状态进处理
            if (LanguagerManager.LangType != LanguageType.CN) {
                // The upload flag buttons are only offered when the interface language is Chinese.
                gdSetUploadstatus.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Lets the user pick a PNG, copies its bytes over logo.png in the application folder and
        /// shows the new image. The constructor loads the logo from the same file on the next
        /// start.
        /// </summary>
        private void ImageLogo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "PNG图片文件 (*.png)|*.png";

            bool? result = dlg.ShowDialog();
            if (result != true) { return; };

            if (string.IsNullOrEmpty(dlg.FileName)) { return; }

            string filepath = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "logo.png");

            // The source bytes are read before the target is deleted. Picking the current logo.png
            // itself therefore still yields its content rather than a missing file.
            byte[] fileData = LoadFile(dlg.FileName);
            // The old file is deleted first because FileMode.CreateNew fails when the file already
            // exists.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
            //write file
            FileStream fs = new FileStream(filepath, FileMode.CreateNew, FileAccess.Write);
            fs.Write(fileData, 0, fileData.Length);
            fs.Close();

            //设置图片显示

            BitmapSource bs = ImageHelper.LoadBitmapByFileName(filepath,0);

            imageLogo.Source = bs;
        }

        /// <summary>
        /// load the file to byte
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private byte[] LoadFile(string filename)
        {
            // Returns the whole file as one array, or null when the path does not exist.
            if (File.Exists(filename))
            {
                //open file
                using (FileStream fs = File.OpenRead(filename))
                {
                    int filelength = 0;
                    filelength = (int)fs.Length; //get the length of the file
                    Byte[] fileData = new Byte[filelength];  //to word the filebuffer

                    fs.Position = 0;  // point to the start position
                    fs.Read(fileData, 0, filelength);  // read the file to buffer

                    GC.Collect();


                    return fileData;
                }
            }

            return null;
        }

        /// <summary>
        /// Asks for confirmation, logs the operator, shows the loadingwait overlay and starts
        /// ClearData on a background thread with the options copied from the controls.
        /// </summary>
        private void BtnStartClear_Click(object sender, RoutedEventArgs e)
        {

            if (MessageHelper.MessageYesNo(ParkSetting.Common.ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_ClearupRemark", "强烈建议在数据库空闲时，进行清理数据操作，确定要清理选中的数据么吗？")) != MessageBoxResult.Yes)
            {
                return;
            }

            LogerHelper.Loger.Info(ParkSetting.Common.ShareData.LoginUser.UserName + ":手动清理数据");

            loadingwait.Visibility = Visibility.Visible;

            //获取参数
            clearMonth = cbTime.SelectedIndex;
            // The cbTime index is used directly as a number of months: index 3 clears rows last
            // updated more than three months ago, and index 0 makes the cutoff the current moment.
            // The check box states are copied here because the worker thread cannot read them.
            clearexitRecord = chkClearIORecordExit.IsChecked.Value;
            clearinRecord = chkClearIORecord.IsChecked.Value;
            clearparkevent = chkClearEvent.IsChecked.Value;
            clearchangeshiftrecord = chkClearChangeShift.IsChecked.Value;
            clearorder = chkClearOrder.IsChecked.Value;
            clearimage = chkClearImage.IsChecked.Value;
            //在另外线程中进行
            Thread thread = new Thread(ClearData); 
            // As a background thread it does not keep the process alive if the application exits
            // during a long clean-up.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Holds the retention in months for ClearData. BtnStartClear_Click replaces it with the
        /// cbTime index before every run.
        /// </summary>
        int clearMonth = 99;
        /// <summary>
        /// Cleans in a fixed order: exit records, shift records, events, in-site records, then
        /// orders with ETC info. Each of these is gated by its flag. The orphaned time-series and
        /// interim rows and the image folders come after them. Each table is emptied in batches
        /// until a delete affects no rows, and then OPTIMIZE TABLE rebuilds it. Any exception stops
        /// the remaining steps, shows the failure message and still hides the overlay at the end.
        /// </summary>
        private void ClearData()
        {

            try
            {
                string sqlcmd = "";

                #region 出口记录

              
                //清理出口记录
                if (clearexitRecord)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "清理出场记录");

                    }));

                    while ( true)
                    {
                       
                        // MySQL DELETE with LIMIT removes at most 5000 rows per statement, so each
                        // statement stays short. Example: 12000 matching rows take deletes of
                        // 5000, 5000 and 2000, and a fourth statement that returns 0 ends the
                        // loop.
                        sqlcmd = "delete from parkiorecord where IsExit =1 and LastUpdateTime<'{0}' limit 5000";

                        // The cutoff is recomputed from DateTime.Now on every pass, so it moves
                        // forward slightly during a long run. With clearMonth 3 it is the current
                        // time minus three months, formatted as the string MySQL compares against
                        // LastUpdateTime.
                        sqlcmd = string.Format(sqlcmd, DateTime.Now.AddMonths(-clearMonth).ToString("yyyy-MM-dd HH:mm:ss"));


                        // The 30 is in minutes. DoExecuteNonQuery turns it into a command timeout
                        // of 1800 seconds.
                        int result = DoExecuteNonQuery(sqlcmd, 30);
                        System.Threading.Thread.Sleep(100);
                        // Zero means nothing was left to delete. It also means the statement
                        // failed, because DoExecuteNonQuery returns 0 on error, so a failing
                        // delete ends the loop instead of repeating forever.
                        if (result <= 0)
                        {
                            break;
                        }

                    }
                    
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "开始收缩表");

                    }));

                    //表优化
                    sqlcmd = string.Format("OPTIMIZE TABLE parkiorecord");

                    DoExecuteNonQuery(sqlcmd, 30);

                }

                #endregion

                #region 交班记录

                //清理交班记录
                if (clearchangeshiftrecord)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "清理交班记录");

                    }));

                    while (true)
                    {
                        // Shift records are filtered only by age. There is no status column
                        // involved, unlike parkiorecord.
                        sqlcmd = "delete from parkchangeshiftrecord where LastUpdateTime<'{0}' limit 5000 ";

                        sqlcmd = string.Format(sqlcmd, DateTime.Now.AddMonths(-clearMonth).ToString("yyyy-MM-dd HH:mm:ss"));



                        int result = DoExecuteNonQuery(sqlcmd, 30);
                        System.Threading.Thread.Sleep(100);
                        if (result <= 0)
                        {
                            break;
                        }

                    }
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "开始收缩表");

                    }));
                    //表优化
                    sqlcmd = string.Format("OPTIMIZE TABLE parkchangeshiftrecord");
                    DoExecuteNonQuery(sqlcmd, 30);
                }
                #endregion

                #region DELETE

                //清理事件记录
                if (clearparkevent)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "清理事件记录");

                    }));

                    while (true)
                    {
                        sqlcmd = "delete from parkevent where LastUpdateTime<'{0}' limit 5000";

                        sqlcmd = string.Format(sqlcmd, DateTime.Now.AddMonths(-clearMonth).ToString("yyyy-MM-dd HH:mm:ss"));


                        int result = DoExecuteNonQuery(sqlcmd, 30);
                        System.Threading.Thread.Sleep(100);
                        if (result <= 0)
                        {
                            break;
                        }

                    }
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "开始收缩表");

                    }));

                    //表优化
                    sqlcmd = string.Format("OPTIMIZE TABLE parkevent");
                    DoExecuteNonQuery(sqlcmd, 30);

                  
                }

                #endregion

                #region 内场在场

                //清理在场记录
                if (clearinRecord)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "清理在场记录");

                    }));

                    while (true)
                    {
                        // Uses the same table as the exit records but with IsExit = 0, so vehicles
                        // still inside are removed only when this option is chosen. parkiorecord
                        // is optimized a second time if both options are set.
                        sqlcmd = "delete from parkiorecord where IsExit =0 and LastUpdateTime<'{0}' limit 5000";

                        sqlcmd = string.Format(sqlcmd, DateTime.Now.AddMonths(-clearMonth).ToString("yyyy-MM-dd HH:mm:ss"));


                        int result = DoExecuteNonQuery(sqlcmd, 30);
                        System.Threading.Thread.Sleep(100);
                        if (result <= 0)
                        {
                            break;
                        }

                    }

                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "开始收缩表");

                    }));
                    //表优化
                    sqlcmd = string.Format("OPTIMIZE TABLE parkiorecord");
                    DoExecuteNonQuery(sqlcmd, 30);
                   
                }

                #endregion

                #region 订单记录

                //清理订单记录
                if (clearorder)
                {
                    
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "清理订单记录");

                    }));

                    while (true)
                    {
                        // Orders and ETC exit info share the order option. Both tables are cleaned
                        // with the same cutoff whenever clearorder is set.
                        sqlcmd = "delete from parkorder where LastUpdateTime<'{0}' limit 5000";

                        sqlcmd = string.Format(sqlcmd, DateTime.Now.AddMonths(-clearMonth).ToString("yyyy-MM-dd HH:mm:ss"));


                        int result = DoExecuteNonQuery(sqlcmd, 30);
                        System.Threading.Thread.Sleep(100);
                        if (result <= 0)
                        {
                            break;
                        }

                    }

                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "开始收缩表");

                    }));
                    //表优化
                    sqlcmd = string.Format("OPTIMIZE TABLE parkorder");
                    DoExecuteNonQuery(sqlcmd, 30);

                    //ETC订单记录整理
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "清理ETC订单记录");

                    }));

                    while (true)
                    {
                        sqlcmd = "delete from ParkOutetcInfo where LastUpdateTime<'{0}' limit 5000";

                        sqlcmd = string.Format(sqlcmd, DateTime.Now.AddMonths(-clearMonth).ToString("yyyy-MM-dd HH:mm:ss"));


                        int result = DoExecuteNonQuery(sqlcmd, 30);
                        System.Threading.Thread.Sleep(100);
                        if (result <= 0)
                        {
                            break;
                        }

                    }

                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "开始收缩表");

                    }));
                    //表优化
                    sqlcmd = string.Format("OPTIMIZE TABLE ParkOutetcInfo");
                    DoExecuteNonQuery(sqlcmd, 30);

                }

                #endregion


                #region 整理内场记录

                //整理内场记录
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // This section runs on every clean-up, whatever options are checked. It
                    // removes rows whose parent record in parkiorecord no longer exists, including
                    // parents deleted by the steps above.
                    loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "整理内场记录");

                }));
                // 清理对应的TimeSeries时序记录
                while (true)
                {
                    // Deletes up to 500 time-series rows whose IORecordID matches no parkiorecord
                    // row (the LEFT JOIN gives a null RecordID). The inner select is wrapped in
                    // the derived table a because MySQL rejects LIMIT inside an IN subquery, and
                    // it also rejects reading the table being deleted from in a direct subquery.
                    sqlcmd = @"DELETE  from parktimeseries where TimeseriesID in (SELECT  TimeseriesID from 
( SELECT t.TimeseriesID from parktimeseries t LEFT JOIN parkiorecord i on t.IORecordID=i.RecordID WHERE i.RecordID is  null LIMIT 0,500)a)";


                    int result = DoExecuteNonQuery(sqlcmd, 30);
                    System.Threading.Thread.Sleep(100);
                    if (result <= 0)
                    {
                        break;
                    }

                }
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "开始收缩表");

                }));
                //表优化
                sqlcmd = string.Format("OPTIMIZE TABLE parktimeseries");
                DoExecuteNonQuery(sqlcmd, 30);

                while (true)
                {
                    // 清理对应的interim计时缓存记录
                    sqlcmd = @"DELETE  from parkinterim where recordid in (SELECT  recordid from 
( SELECT t.recordid from parkinterim t LEFT JOIN parkiorecord i on t.IORecordID=i.RecordID WHERE i.RecordID is  null LIMIT 0,500)a)";


                    int result = DoExecuteNonQuery(sqlcmd, 30);
                    System.Threading.Thread.Sleep(100);
                    if (result <= 0)
                    {
                        break;
                    }

                }

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "开始收缩表");

                }));
                //表优化
                sqlcmd = string.Format("OPTIMIZE TABLE parkinterim");
                DoExecuteNonQuery(sqlcmd, 30);



                
                #endregion

                #region 图片

                //清理图片（本机没有该车场的图片目录时跳过）
                if (clearimage && Directory.Exists(System.IO.Path.Combine(ShareData.Parkinfo.ImagePath, ShareData.Parkinfo.PKName)))
                {
                   
                    // Each subfolder under ImagePath/PKName is expected to be named by its date. A
                    // folder whose name converts to a date at or before the cutoff is deleted with
                    // everything inside it. The outer check skips the whole step when this machine
                    // has no image folder for the park.
                    var pkdirs = Directory.GetDirectories(System.IO.Path.Combine(ShareData.Parkinfo.ImagePath, ShareData.Parkinfo.PKName));
                    foreach (var pkdir in pkdirs)
                    {
                        DirectoryInfo dir = new DirectoryInfo(pkdir);
                        //只删保留期之前的
                        if (dir.Exists &&  dir.Name.ToDateTime() <= DateTime.Now.AddMonths(-clearMonth))
                        {
                          
                            // The recursive flag removes the folder's files and subfolders.
                            // Without it, Directory.Delete fails on a non-empty folder.
                            Directory.Delete(pkdir, true);  //路径、如果为true删除路径中的目录和文件
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                loadingwait.LoadingText = LanguagerManager.GetLngValue("ln_ctr_loading", "正在清理图片");

                            }));
                            
                        }
                    }

                }
                #endregion


                // Reached only when no step threw, so the success message and the failure message
                // in the catch never both appear.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationsuccess", "清理完成"));
                }));

            }
            catch (Exception ex)
            {
                ShareData.Loger.Error(ex);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "清理失败:") + ex.Message);
                }));

            }

            // Runs after both the success and the failure path, so the overlay shown by
            // BtnStartClear_Click is always hidden again.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                loadingwait.Visibility = Visibility.Collapsed;

            }));

        }

        /// <summary>
        /// Opens a new connection for each statement and clears any leftover parameters, because
        /// the SQL is passed as plain text. The timeout is converted from minutes to seconds, so 30
        /// becomes 1800. Any exception is logged together with the statement and turned into a
        /// return of 0, so callers cannot tell a failure from zero affected rows.
        /// </summary>
        private int DoExecuteNonQuery(string cmdsql, int timeoutmin = 30)
        {
            try
            {
                using (var dboper = ConnectionManager.CreateReadConnection())
                {
                    dboper.ClearParameters();
                    return dboper.ExecuteNonQuery(cmdsql, timeoutmin * 60);
                }
               
            }
            catch (Exception ex)
            {
                ShareData.Loger.Error("执行sql异常:" + cmdsql, ex);
            }
            return 0;
        }

        /// <summary>
        /// The dialog opens at the current path. After a cancel, SelectedPath still holds that
        /// path, so the text box keeps its value. An empty result never overwrites the text.
        /// </summary>
        private void btnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog fbDialog = new FolderBrowserDialog();
            //当前已设置的路径
            fbDialog.SelectedPath = this.txtBackupPath.Text;
            fbDialog.ShowDialog();
            if (fbDialog.SelectedPath != string.Empty) this.txtBackupPath.Text = fbDialog.SelectedPath;
        }

        /// <summary>
        /// Only the admin account, compared without regard to case, may save. The three backup
        /// settings are written both to isolated storage and to ShareData, so the change takes
        /// effect now and survives a restart. The path is stored as typed.
        /// </summary>
        private void btnSaveBackup_Click(object sender, RoutedEventArgs e)
        {

            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermission", "没有备份数据权限,只有admin用户可以操作"), MessageType.Warning);
                return;
            }

            LogerHelper.Loger.Info(ParkSetting.Common.ShareData.LoginUser.UserName + ":设置数据备份");

            bool autobackup = chkOpenBackup.IsChecked.Value;
            IsolatedStorageHelper.IsAutoBackUpMysqlData = autobackup;
            ParkSetting.Common.ShareData.IsAutoBackUpMysqlData = autobackup;

            string backuppath = this.txtBackupPath.Text;
            IsolatedStorageHelper.BackUpMysqlDataPath = backuppath;
            ParkSetting.Common.ShareData.BackUpMysqlDataPath = backuppath;

            // Index 0 stores by-day and index 1 by-month, following the order of BackUpRuleList.
            int backuptype = this.cbBackUpRule.SelectedIndex;
            IsolatedStorageHelper.MySqlBackupType = backuptype;
            ParkSetting.Common.ShareData.MySqlBackupType = backuptype;

            MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationsuccess", "保存成功"));

            return;
        }

        /// <summary>
        /// Shows the backup options only while automatic backup is enabled.
        /// </summary>
        private void ChkOpenBackup_Checked(object sender, RoutedEventArgs e)
        {
            spBackUp.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides the backup options again. The stored settings change only when Save is clicked.
        /// </summary>
        private void ChkOpenBackup_Unchecked(object sender, RoutedEventArgs e)
        {
            spBackUp.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// After confirmation, asks the shared update task instance to start an update check
        /// immediately.
        /// </summary>
        private void BtnForceUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (MessageHelper.MessageYesNo(this, "确定要强制更新软件么？") != MessageBoxResult.Yes)
            {
                return;
            }

            ParkSettingManage.Task.CheckAPPUpdateTask.GetInstance().ForceStart();
            
        }

        /// <summary>
        /// Stores the auto-clear switch and the retention months in both isolated storage and
        /// ShareData. Unlike the backup save, this handler has no admin check.
        /// </summary>
        private void btnSaveAutoClear_Click(object sender, RoutedEventArgs e)
        {

            bool autoclear = chkAutoClear.IsChecked.Value;
            Framework.Utils.IsolatedStorageHelper.IsAutoClearDbData = autoclear;
            ParkSetting.Common.ShareData.IsAutoClearDbData = autoclear;


            // Converts the 0-based combo index to a month count: index 0 stores 1 month and index
            // 11 stores 12.
            int clearmonth = this.cbAutoClearSavemonth.SelectedIndex + 1;
            IsolatedStorageHelper.AutoClearDbDataSaveMonth = clearmonth;
            ParkSetting.Common.ShareData.AutoClearDbDataSaveMonth = (clearmonth);

            MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationsuccess", "保存成功"));

            LogerHelper.Loger.Info(ParkSetting.Common.ShareData.LoginUser.UserName + ":设置数据清理");

            return;
        }

        /// <summary>
        /// Shows the retention options only while auto-clear is checked.
        /// </summary>
        private void chkAutoClear_Checked(object sender, RoutedEventArgs e)
        {
            spAutoClear.Visibility = Visibility.Visible;
        }

        private void chkAutoClear_Unchecked(object sender, RoutedEventArgs e)
        {
            spAutoClear.Visibility = Visibility.Collapsed;
        }

      


        /// <summary>
        /// After confirmation, runs SetUploadOff on a background thread and logs the operator who
        /// chose it.
        /// </summary>
        private void btnSetUploadOff_Click(object sender, RoutedEventArgs e)
        {
            if (MessageHelper.MessageOKCancel(this, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要设置么？")) != MessageBoxResult.OK)
            {
                return;
            }

            LogerHelper.Loger.Info(ParkSetting.Common.ShareData.LoginUser.UserName + ":手动设置上传标识,标识为未上传");

            Thread thread = new Thread(SetUploadOff);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// After confirmation, runs SetUploadOn on a background thread and logs the operator who
        /// chose it.
        /// </summary>
        private void btnSetUploadOn_Click(object sender, RoutedEventArgs e)
        {
            if (MessageHelper.MessageOKCancel(this, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要设置么？")) != MessageBoxResult.OK)
            {
                return;
            }

            LogerHelper.Loger.Info(ParkSetting.Common.ShareData.LoginUser.UserName + ":手动设置上传标识,标识为已上传");

            Thread thread = new Thread(SetUploadOn);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Marks every row in parkiorecord and parkorder as uploaded. Both UPDATE statements have
        /// no WHERE clause and are sent as one command string.
        /// </summary>
        void SetUploadOn()
        {
            try
            {
                string sqlcmd = "";

                //出入口明细
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    loadingwait.LoadingText = "设置上传标识";

                }));

                sqlcmd = "UPDATE  parkiorecord  set IsUploadIn=1,IsUploadOut=1;UPDATE  parkorder  set IsUpload = 1;";

                // DoExecuteNonQuery catches SQL errors and returns 0, so a failed update still
                // reaches the completion message. The catch below only sees other exceptions.
                int result = DoExecuteNonQuery(sqlcmd, 30);

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageHelper.Show("设置上传标识完成");
                }));
            }
            catch (Exception ex)
            {
                ShareData.Loger.Error(ex);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageHelper.Show("设置上传标识失败:" + ex.Message);
                }));

            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                loadingwait.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// The reverse of SetUploadOn. It resets the upload flags of every row in parkiorecord and
        /// parkorder to 0 in one two-statement command.
        /// </summary>
        void SetUploadOff()
        {
            try
            {
                string sqlcmd = "";

                //出入口明细
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    loadingwait.LoadingText = "设置上传标识";

                }));

                sqlcmd = "UPDATE  parkiorecord  set IsUploadIn=0,IsUploadOut=0;UPDATE  parkorder  set IsUpload = 0;";

                int result = DoExecuteNonQuery(sqlcmd, 30);

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageHelper.Show("设置上传标识完成");
                }));
            }
            catch (Exception ex)
            {
                ShareData.Loger.Error(ex);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageHelper.Show("设置上传标识失败:" + ex.Message);
                }));

            }

            // Hides the overlay whether the update finished or threw.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                loadingwait.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Writes the language code for the chosen index, the reverse of the mapping in the
        /// constructor. Only indexes 0 to 3 change the stored value. The message appears only when
        /// the code actually differs from the previous one, and it tells the user the new language
        /// applies after logging in again.
        /// </summary>
        private void cbLanguageType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string oldLanguageType = IsolatedStorageHelper.LanguageType;
            if (cbLanguageType.SelectedIndex == 0)
            {
                IsolatedStorageHelper.LanguageType = "Lang_cn";
               
            }
            else if (cbLanguageType.SelectedIndex == 1)
            {
                IsolatedStorageHelper.LanguageType = "Lang_en";
              
            }
            else if (cbLanguageType.SelectedIndex == 2)
            {
                IsolatedStorageHelper.LanguageType = "Lang_tcn";
               
            }
            else if (cbLanguageType.SelectedIndex == 3)
            {
                IsolatedStorageHelper.LanguageType = "Lang_wwe";
               
            }
            if (oldLanguageType != IsolatedStorageHelper.LanguageType)
                System.Windows.MessageBox.Show("修改语言后，需要重新登录后生效");
        }
    }

}
