/*
 * Dialog that shows the current MySQL connection settings and tests a connection built from the
 * edited fields. If the test opens, it stores that connection string in App.ConnectionString and
 * isolated storage. Window_Loaded splits App.ConnectionString to fill the fields. Save runs the
 * test first, then builds and stores the string again and ends the dialog with true; Back ends it
 * with false.
 */
using System;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using Common.Core;
using Framework.Utils;
using Framework.Utils.Helpers;
using MySql.Data.MySqlClient;

namespace DBUpdataTool
{
    /// <summary>
    /// DataBaseSettingWin.xaml 的交互逻辑
    /// </summary>
    public partial class DataBaseSettingWin : Window {
        public DataBaseSettingWin() {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            var connectionString = App.ConnectionString;
            this.txtIP.Text = GetConnectionStringItem(connectionString, "server");
            this.txtDB.Text = GetConnectionStringItem(connectionString, "database");
            this.txtPort.Text = GetConnectionStringItem(connectionString, "port");
            this.txtDBuser.Text = GetConnectionStringItem(connectionString, "User Id");
            // Connection strings may spell this key either way, so the spaceless form is tried
            // when the spaced one yields nothing.
            if (string.IsNullOrEmpty(this.txtDBuser.Text)) {
                this.txtDBuser.Text = GetConnectionStringItem(connectionString, "UserId");
            }
            this.txtDBpwd.Password = GetConnectionStringItem(connectionString, "password");
        }

        /// <summary>
        /// Returns the text after the first '=' of the first ';'-separated segment that contains
        /// the lowercased tag, or an empty string when none does. The segment itself is searched as
        /// written, so the match is case-sensitive. Example: "server=.;port=3306" with tag "port"
        /// gives "3306".
        /// </summary>
        private static string GetConnectionStringItem(string connectionString, string tag) {
            string[] stringarray = connectionString.Split(';');
            for (int i = 0; i < stringarray.Length; i++) {
                if (stringarray[i].IndexOf(tag.ToLower()) > -1) {
                    return stringarray[i].Substring((stringarray[i].IndexOf("=") + 1));
                }
            }
            return "";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e) {
            if (ConntionValidate()) {
                if (SetDBConnction()) {
                    MessageBox.Show("配置数据库服务器连接成功!");
                    DialogResult = true;
                }
                else {
                    MessageBox.Show("配置数据库服务器连接失败!");
                }
            }
        }

        /// <summary>
        /// 连接验证
        /// </summary>
        private bool ConntionValidate() {
            // Any host text containing "local", such as "localhost", is refused before a
            // connection is tried.
            if (txtIP.Text.Contains("local")) {
                MessageBox.Show("如需连接本地数据库，请使用\".\"或\"127.0.0.1\",不要使用local之类单词.");
                return false;
            }
            else {
                var sb = SqlStringHelper.GetConnectBuilder(txtIP.Text, txtDB.Text, txtDBuser.Text, txtDBpwd.Password, txtPort.Text.ToUInt());
                MySqlConnection mSqlConnection = new MySqlConnection(sb.ToString());
                try {
                    // Opening and closing at once only checks that the server is reachable and the
                    // login works; any exception counts as failure.
                    mSqlConnection.Open();
                    mSqlConnection.Close();
                    MessageBox.Show("连接成功!");
                    return true;
                } catch (Exception) {
                    MessageBox.Show("测试连接失败!");
                }
                return false;
            }
        }

        //设置连接
        private bool SetDBConnction() {
            try {
                var Sd = SqlStringHelper.GetConnectBuilder(txtIP.Text, txtDB.Text, txtDBuser.Text, txtDBpwd.Password, txtPort.Text.ToUInt());
                // The stored string enables MySQL user variables and the tested one did not, so it
                // differs from the string just validated.
                Sd.AllowUserVariables = true;
                App.ConnectionString = Sd.ToString();
                IsolatedStorageHelper.ConnectionString = App.ConnectionString;
                return true;
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
        }
    }
}
