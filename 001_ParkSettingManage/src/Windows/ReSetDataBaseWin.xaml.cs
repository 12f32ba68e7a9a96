/*
 * Restores the MySQL database from a chosen .sql file. Only the admin account may pick a file.
 * btnStart then disables the window and runs MySqlBackup.ImportFromFile on a background thread
 * over the write connection string. Progress and completion events reach the UI through
 * Dispatcher.BeginInvoke. The disabled state doubles as the flag that blocks closing, and isClose
 * turns btnStart into a close button once a restore has started.
 */
using Common.Entities;
using Common.Utilities.Helpers;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using MySql.Data.MySqlClient;
using ParkSetting.Common;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// ReSetDataBaseWin.xaml 的交互逻辑
    /// </summary>
    public partial class ReSetDataBaseWin : BaseWindow
    {
        /// <summary>
        /// Set as soon as a restore is launched; any later click on btnStart closes the dialog
        /// instead of starting another restore.
        /// </summary>
        bool isClose = false;

        public ReSetDataBaseWin()
        {
            InitializeComponent();
            this.Closing += new System.ComponentModel.CancelEventHandler(ReSetDataBaseWin_Closing);
        }

        /// <summary>
        /// Cancels every close attempt while the window is disabled, including one caused by
        /// setting DialogResult.
        /// </summary>
        void ReSetDataBaseWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.IsEnabled == false)
            {
                e.Cancel = true;
                MessageHelper.Show("数据库还原中，请勿关闭", MessageType.Warning);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// 选择还原文件地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            // The account name is upper-cased first, so admin in any letter case passes.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                MessageHelper.Show("没有还原数据权限,只有admin用户可以操作", MessageType.Warning);
                return;
            }
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            //设置文件类型
            dialog.Filter = "数据库文件(*sql*)|*.sql*";
            dialog.RestoreDirectory = true;
            dialog.FilterIndex = 1;

            // ShowDialog returns a nullable bool, and it is false when the user cancels.
            if (dialog.ShowDialog().Value == false)
            {
                this.IsEnabled = true;
                return;
            }

            // The chosen path goes into both the text and the tooltip, so long paths stay
            // readable.
            this.txtPath.ToolTip = this.txtPath.Text = dialog.FileName;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (isClose)
            {
                this.DialogResult = true;
                return;
            }
            if (txtPath.Text.IsEmpty())
            {
                return;
            }
            this.IsEnabled = false;
            isClose = true;
            // A separate thread keeps the UI thread free to apply progress updates. As a
            // background thread, it does not keep the process alive on exit.
            Thread thread = new Thread(new ParameterizedThreadStart(DoReSetDB));
            thread.IsBackground = true;
            thread.Start(txtPath.Text);
        }

        private void DoReSetDB(object path)
        {
            try
            {
                MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(SystemDefaultConfig.WriteConnectionString);
                builder.Pooling = true; //支持连接池
                using (MySqlConnection connection = new MySqlConnection(builder.ToString()))
                {
                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        // MySqlBackup works through this command. Its connection must be assigned
                        // and opened before the import starts.
                        using (MySqlBackup myBackup = new MySqlBackup(cmd))
                        {
                            cmd.Connection = connection;
                            connection.Open();

                            //添加进度条相关的代码
                            myBackup.ImportProgressChanged += Mb_ImportProgressChanged;
                            myBackup.ImportCompleted += Mb_ImportCompleted;
                            // SQL statements that fail are skipped and the import continues,
                            // instead of the restore aborting.
                            myBackup.ImportInfo.IgnoreSqlError = true;
                            myBackup.ImportFromFile(path.ToString());
                            connection.Close();

                            // Runs after ImportFromFile returns. It goes through the dispatcher
                            // because this worker thread cannot touch controls.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                btnStart.Content = "关闭";
                                this.IsEnabled = true;
                            }), null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On any exception, the window is re-enabled so it can be closed. The error is
                // shown in txtMsg and logged.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.IsEnabled = true;
                    btnStart.Content = "关闭";
                    this.txtMsg.Text = @"还原数据库异常" + e.Message;
                }), null);
                LogerHelper.Loger.Info(@"还原数据库异常" + e.Message);
            }
        }

        /// <summary>
        /// Raised by the library on the worker thread, so the finished message is marshalled to the
        /// UI thread.
        /// </summary>
        private void Mb_ImportCompleted(object sender, MySql.Data.MySqlClient.ImportCompleteArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;
                btnStart.Content = "关闭";
                this.txtMsg.Text = "还原数据库完成";
            }), null);
        }

        private void Mb_ImportProgressChanged(object sender, MySql.Data.MySqlClient.ImportProgressArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Percent done is current over total bytes. For example, 5,000,000 of 20,000,000
                // gives 25.00. Multiplying by 1.0 forces floating-point division; integer division
                // would give 0 until the end.
                this.txtMsg.Text = "正在还原:" + ((e.CurrentBytes * 1.0) / (e.TotalBytes * 1.0) * 100.0).ToString("f2") + "%";
            }), null);

        }
    }
}
