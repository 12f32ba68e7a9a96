/*
 * Sets up the shared logger and, at startup, picks the MySQL connection string. That string is the
 * value saved in isolated storage or, when command-line arguments are given, those arguments
 * joined together, which are then saved back and turn on IsAutoRun.
 */
using System;
using System.Windows;
using Common.Core;
using Framework.Utils;

namespace DBUpdataTool
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application {
        public static Logger Loger {
            get { return _Loger; }
        }
        private static Logger _Loger = LogManager.GetLogger("升级脚本");

        public static bool IsAutoRun = false;

        public static string ConnectionString = "";

        private void Application_Startup(object sender, StartupEventArgs e) {
            ConnectionString = IsolatedStorageHelper.ConnectionString;
            if (e.Args != null && e.Args.Length > 0) {
                try {
                    string strArgs = "";
                    // Arguments are joined with no separator, so the args "server=.;" and
                    // "database=x" give "server=.;database=x".
                    foreach (string Arg in e.Args) {
                        strArgs += Arg;
                    }
                    Loger.Info("启动程序参数");
                    ConnectionString = strArgs;
                    IsolatedStorageHelper.ConnectionString = ConnectionString;
                    IsAutoRun = true;
                }
                catch (Exception Ex) {
                    Loger.Error("启动程序异常" , Ex);
                }
            }

        }
    }
}
