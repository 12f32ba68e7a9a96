/*
 * Start window of the tool. Its buttons open the connection settings dialog or the script editor
 * as owned modal windows, or run every upgrade script through ScriptRunner and list the report
 * lines. When App.IsAutoRun is set, Window_Loaded runs the scripts at once and then closes the
 * window.
 */
using System;
using System.IO;
using System.Windows;

namespace DBUpdataTool
{
    /// <summary>
    /// MainPageWin.xaml 的交互逻辑：工具的起始窗口
    /// </summary>
    public partial class MainPageWin : Window {
        public MainPageWin() {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // 命令行给了连接串：执行全部脚本后关闭，关闭最后一个窗口即退出程序
            if (App.IsAutoRun) {
                RunScripts();
                this.Close();
            }
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e) {
            DataBaseSettingWin win = new DataBaseSettingWin();
            win.Owner = this;
            win.ShowDialog();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e) {
            MainWindow win = new MainWindow();
            win.Owner = this;
            win.ShowDialog();
        }

        private void btnRun_Click(object sender, RoutedEventArgs e) {
            if (string.IsNullOrEmpty(App.ConnectionString)) {
                MessageBox.Show("请先设置数据库连接。");
                return;
            }
            RunScripts();
        }

        private void RunScripts() {
            // Cleared first so the list shows only the report of this run.
            this.lbLog.Items.Clear();
            // Exceptions thrown by ScriptRunner.Run, such as a missing script file or a connection
            // that does not open, end up in the catch below; failed statements come back as
            // ordinary report lines instead.
            try {
                // MainWindow.xmlName may already be absolute; Path.Combine then returns it unchanged.
                foreach (string line in ScriptRunner.Run(App.ConnectionString, Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, MainWindow.xmlName))) {
                    App.Loger.Info(line);
                    this.lbLog.Items.Add(line);
                }
            }
            catch (Exception ex) {
                App.Loger.Error("执行脚本失败", ex);
                this.lbLog.Items.Add("执行脚本失败：" + ex.Message);
            }
        }
    }
}
