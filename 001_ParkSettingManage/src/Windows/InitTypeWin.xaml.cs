/*
 * Hosts first-time setup. It starts with a chooser control in a transition element and then swaps
 * in the local-init control or the platform-init control, or restores a MySQL dump file, depending
 * on the type the chooser reports. Both init controls share one completion handler that shows a
 * message and closes the window. A restore runs on a background thread using the connection
 * settings given to the constructor. MySqlBackup's progress and completion events, and the final
 * outcome, reach the UI through Dispatcher.BeginInvoke. The window stays disabled while the
 * restore runs.
 */
using System;
using System.Threading;
using System.Windows;

using Common.Core;
using Framework.Controls;
using ParkSetting.Common;
using MySql.Data.MySqlClient;
using Framework.Utils.Helpers;
using MySql.Data;
using Framework.Utils;
using Framework.Utils.Enums;
using Common.Services.Park;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// InitTypeWin.xaml 的交互逻辑
    /// </summary>
    public partial class InitTypeWin : BaseWindow
    {
        /// <summary>
        /// The three controls are created once with the window and reused each time the content is
        /// switched.
        /// </summary>
        ParkSettingManage.Windows.InitData.InitTypeControl _InitTypeControl = new InitData.InitTypeControl();
        InitFromLocalControl _InitFromLocalControl = new InitFromLocalControl();

        ParkSettingManage.Windows.InitData.InitDataPlatFromControl _InitDataPlatFromControl = new InitData.InitDataPlatFromControl();

        private string IP;
        private uint Port;
        private string DataBase;
        private string UserName;
        private string Password;
        /// <summary>
        /// The argument post is stored as Port and used as the MySQL port in the restore connection
        /// string.
        /// </summary>
        public InitTypeWin(string ip, uint post, string dbbase, string username, string password)
        {
            InitializeComponent();
            IP = ip;
            Port = post;
            DataBase = dbbase;
            UserName = username;
            Password = password;

            // Local and platform initialization both finish through the same handler.
            _InitFromLocalControl.OnInitCompeleted += _InitFromLocalControl_OnInitCompeleted;
            _InitDataPlatFromControl.OnInitCompeleted += _InitFromLocalControl_OnInitCompeleted;
            _InitTypeControl.OnChooseInitType += _InitTypeControl_OnChooseInitType;

            // The chooser is shown first; SetTran sets the wipe transition applied to later
            // content changes.
            transitionElement.Content = _InitTypeControl;
            SetTran();
        }

        void _InitFromLocalControl_OnInitCompeleted(object sender, EventArgs e)
        {
            MessageHelper.Show("初始化完成", MessageType.Success, 5);
            this.Close();
        }


        string DBFilepath = "";
        void _InitTypeControl_OnChooseInitType(int type)
        {
            // 0 shows local initialization, 1 shows platform initialization, 2 restores a dump
            // file; any other value does nothing.
            if (type == 0)
            {
                this.transitionElement.Content = _InitFromLocalControl;
            }
            else if (type == 1)
            {
                this.transitionElement.Content = _InitDataPlatFromControl;
            }
            else if (type == 2)
            {
                // The window is disabled before the file dialog opens and stays disabled through
                // the restore; cancelling the dialog re-enables it.
                this.IsEnabled = false;
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                // The pattern *.sql* matches .sql files and names with more characters after that
                // extension.
                dialog.Filter = "数据库文件(*sql*)|*.sql*";
                dialog.RestoreDirectory = true;
                dialog.FilterIndex = 1;
                if (dialog.ShowDialog() == false)
                {
                    this.IsEnabled = true;
                    return;
                }
                DBFilepath = dialog.FileName;
                // The restore runs on a background thread so the UI stays responsive, and
                // IsBackground stops the thread from keeping the process alive at exit.
                Thread thread = new Thread(DoBackup);
                thread.IsBackground = true;
                thread.Start(DBFilepath);
            }
        }

        void DoBackup(object filepath)
        {
            try
            {
                string file = filepath.ToString();
                // Built from the constructor's values, with utf8 charset and the Connector/NET
                // convertzerodatetime option appended.
                string connStr = string.Format("server={0};user={1};pwd={2};database={3};port={4};", IP, UserName, Password, DataBase, Port);
                connStr += "charset=utf8;convertzerodatetime=true;";

                using (MySqlConnection conn = new MySqlConnection(connStr))
                using (MySqlCommand cmd = new MySqlCommand())
                using (MySqlBackup mb = new MySqlBackup(cmd))
                {
                    // The command must have an open connection before MySqlBackup can import
                    // through it.
                    cmd.Connection = conn; conn.Open();

                    mb.ImportProgressChanged += new MySqlBackup.importProgressChange(Mb_ImportProgressChanged);
                    mb.ImportCompleted += new MySqlBackup.importComplete(Mb_ImportCompleted);
                    // Failing SQL statements are skipped rather than stopping the import, so the
                    // success path below still runs when some statements fail.
                    mb.ImportInfo.IgnoreSqlError = true;
                    mb.ImportFromFile(file);
                    conn.Close();
                }
                // Runs once ImportFromFile returns; the UI is touched through BeginInvoke because
                // this code is on the worker thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.IsEnabled = true;
                    this.txtMsg.Text = "还原数据库成功";
                    MessageHelper.Show("还原数据库成功", MessageType.Success, 5);
                    this.Close();
                }));
            }
            catch (Exception ex)
            {
                // Any exception from connecting or importing re-enables the window and shows the
                // error text, leaving the window open.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.IsEnabled = true;
                    MessageHelper.Show("还原数据库异常" + ex.Message, MessageType.Success, 5);
                    this.txtMsg.Text = "还原数据库异常" + ex.Message;
                }));
            }
        }
        /// <summary>
        /// Raised by MySqlBackup and marshalled to the UI thread; its text can be replaced by the
        /// text DoBackup sets afterwards.
        /// </summary>
        void Mb_ImportCompleted(object sender, ImportCompleteArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsEnabled = true;
                this.txtMsg.Text = "还原数据库完成";
            }));
        }

        void Mb_ImportProgressChanged(object sender, ImportProgressArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Shows the percentage with two decimals; for example, 512 of 2048 bytes displays
                // 25.00%.
                this.txtMsg.Text = "正在还原:" + (e.CurrentBytes * 1.0 / e.TotalBytes * 1.0 * 100).ToString("f2") + "%";
            }));
        }

        private void SetTran()
        {
            // The transition comes from the Transitionals library and animates each change to
            // transitionElement.Content.
            this.transitionElement.Transition = new Transitionals.Transitions.HorizontalWipeTransition();
        }
    }
}
