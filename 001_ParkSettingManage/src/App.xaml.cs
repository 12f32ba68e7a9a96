/*
 * Starts the WPF park-setting application as a single instance. On startup it looks for another
 * process with the same name; if one is found, it brings that process's window forward and shuts
 * itself down. Otherwise it loads the shared theme dictionary, picks the UI language from
 * isolated-storage settings and rewrites the theme's common button and label strings in that
 * language. It then installs the dictionary as the application resources, applies the saved base
 * colour style and registers process-wide and dispatcher exception handlers before showing the
 * main window modally. SetBaseStyle is public and static, so other code can re-apply a colour
 * scheme at run time against the same resource keys.
 */
using Common.Core;
using Common.Core.Enums;
using Common.Entities;
using Framework.Utils;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace ParkSettingManage
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Win32 calls used by SetForegroud to restore and activate the window of an already
        /// running instance.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);


        /// <summary>
        /// 系统启动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // A non-null result means another instance is already running, so this one only hands
            // focus to it and exits without building any UI.
            Process myDuplicate = GetExistProcess();
            if (myDuplicate != null)
            {
                SetForegroud(myDuplicate);
                this.Shutdown();
            }
            else
            {
                // The theme dictionary becomes a merged dictionary of a fresh root, so the string
                // edits made below on rs are seen through Current.Resources once rr is installed.
                ResourceDictionary rs = new ResourceDictionary();
                rs.Source = new Uri(@"/Framework.Themes;component/Themes/generic.xaml", UriKind.RelativeOrAbsolute);
                ResourceDictionary rr = new ResourceDictionary();
                rr.MergedDictionaries.Add(rs);
                // Any stored value other than the four recognised codes, including an unset one,
                // falls back to Chinese.
                switch (IsolatedStorageHelper.LanguageType)
                {
                    case "Lang_cn":
                        LanguagerManager.IntLanguager(LanguageType.CN);
                        break;
                    case "Lang_en":
                        LanguagerManager.IntLanguager(LanguageType.EN);
                        break;
                    case "Lang_tcn":
                        LanguagerManager.IntLanguager(LanguageType.TCN);
                        break;
                    case "Lang_wwe":
                        LanguagerManager.IntLanguager(LanguageType.WWE);
                        break;
                    default:
                        LanguagerManager.IntLanguager(LanguageType.CN);
                        break;
                }
                //全局多语言翻译
                rs["sSearch"] = LanguagerManager.GetLngValue("ln_ctr_Search", rs["sSearch"].ToString());
                // Each call passes a language key together with the theme's current text for that
                // resource key. The returned text replaces the entry, so controls reading these
                // keys show the chosen language.
                rs["sAdd"] = LanguagerManager.GetLngValue("ln_ctr_add", rs["sAdd"].ToString());
                rs["sEdit"] = LanguagerManager.GetLngValue("ln_ctr_edit", rs["sEdit"].ToString());
                rs["sRemove"] = LanguagerManager.GetLngValue("ln_ctr_remove", rs["sRemove"].ToString());
                rs["sRefresh"] = LanguagerManager.GetLngValue("ln_ctr_refresh", rs["sRefresh"].ToString());
                rs["sSetting"] = LanguagerManager.GetLngValue("ln_ctr_set", rs["sSetting"].ToString());
                rs["sImport"] = LanguagerManager.GetLngValue("ln_ctr_import", rs["sImport"].ToString());
                rs["sDownImportmodel"] = LanguagerManager.GetLngValue("ln_ctr_downimportTemplate", rs["sDownImportmodel"].ToString());
                rs["sTest"] = LanguagerManager.GetLngValue("ln_ctr_test", rs["sTest"].ToString());
                rs["sOK"] = LanguagerManager.GetLngValue("ln_login_ok", rs["sOK"].ToString());
                rs["sCancel"] = LanguagerManager.GetLngValue("ln_ctr_cancel", rs["sCancel"].ToString());
                rs["sSave"] = LanguagerManager.GetLngValue("ln_ctr_save", rs["sSave"].ToString());
                rs["sImport"] = LanguagerManager.GetLngValue("ln_ctr_import", rs["sImport"].ToString());
                rs["sDownImportmodel"] = LanguagerManager.GetLngValue("ln_ctr_downimportTemplate", rs["sDownImportmodel"].ToString());
                rs["sDerivation"] = LanguagerManager.GetLngValue("ln_ctr_Derivation", rs["sDerivation"].ToString());
                rs["sDerivationAll"] = LanguagerManager.GetLngValue("ln_ctr_DerivationAll", rs["sDerivationAll"].ToString());
                rs["sBatchrenewal"] = LanguagerManager.GetLngValue("ln_ctr_Batchrenewal", rs["sBatchrenewal"].ToString());
                rs["sExceedtimelimit"] = LanguagerManager.GetLngValue("ln_ctr_Exceedtimelimit", rs["sExceedtimelimit"].ToString());
                rs["sExpiringsoon"] = LanguagerManager.GetLngValue("ln_ctr_Expiringsoon", rs["sExpiringsoon"].ToString());
                rs["sDeactivate"] = LanguagerManager.GetLngValue("ln_ctr_deactivate", rs["sDeactivate"].ToString());
                rs["sRenewal"] = LanguagerManager.GetLngValue("ln_ctr_Renewal", rs["sRenewal"].ToString());
                rs["sRecharge"] = LanguagerManager.GetLngValue("ln_ctr_Recharge", rs["sRecharge"].ToString());
                rs["sStart"] = LanguagerManager.GetLngValue("ln_ctr_start", rs["sStart"].ToString());
                rs["sPayTime"] = LanguagerManager.GetLngValue("ln_ctr_payTime", rs["sPayTime"].ToString());
                rs["sSurplusTime"] = LanguagerManager.GetLngValue("ln_ctr_surplustime", rs["sSurplusTime"].ToString());
                rs["sExpired"] = LanguagerManager.GetLngValue("ln_ctr_Exceedtimelimit", rs["sExpired"].ToString());
                rs["sSetGateView"] = LanguagerManager.GetLngValue("ln_ctr_setgateview", rs["sSetGateView"].ToString());
                // Assigning rr replaces the whole application resource dictionary. It must happen
                // before SetBaseStyle, or the brushes SetBaseStyle writes into
                // App.Current.Resources would be discarded by this assignment.
                Current.Resources = rr;
                SetBaseStyle(IsolatedStorageHelper.BaseSettingSystemStyle);
                // Handlers are attached before the main window is created, so failures during its
                // construction and use are reported and logged.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                var mainWindow = new MainWindow();
                // The window is stored globally before ShowDialog, which blocks until it closes; a
                // false dialog result ends the application.
                ShareData.MainWindow = mainWindow;
                if (mainWindow.ShowDialog().Value == false)
                    Shutdown();
            }
        }

        /// <summary>
        /// 基础样式
        /// </summary>
        /// <param name="style"></param>
        public static void SetBaseStyle(string style, double opacity = 1)
        {
            // style is expected as a colour and a number joined by '@'. For example, "#FF000000@1"
            // gives background "#FF000000" and type 1. A string without '@' is cleared to empty,
            // which selects the built-in dark palette.
            int type = 0;
            var background = "";
            if (!style.IsEmpty() && style.Split('@').Length > 1)
            {
                var styles = style.Split('@');
                background = styles[0];
                type = styles[1].ToInt();
            }
            else
            {
                style = "";
            }
            if (style.IsEmpty())
            {
                // The default palette sets six fixed colours and ignores the opacity argument.
                App.Current.Resources["BaseGridBackGround"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1C2439"));
                App.Current.Resources["BaseButtonBackGround"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF1C2439"));
                App.Current.Resources["BaseLeftGridBackGround"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF232A3F"));
                App.Current.Resources["BaseBorderBackGround"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF2D3548"));
                App.Current.Resources["BaseRightGridBackGround"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF232A3F"));
                App.Current.Resources["BaseTextBlockForeground"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFABAEB5"));
            }
            else
            {
                // One brush is shared by all five background keys, and opacity is only applied in
                // this branch. A colour part that ColorConverter cannot parse raises an exception
                // here.
                var rrr = new SolidColorBrush((Color)ColorConverter.ConvertFromString(background));
                if (opacity != 1)
                    rrr.Opacity = opacity;
                App.Current.Resources["BaseGridBackGround"] = rrr;
                App.Current.Resources["BaseButtonBackGround"] = rrr;
                App.Current.Resources["BaseLeftGridBackGround"] = rrr;
                App.Current.Resources["BaseBorderBackGround"] = rrr;
                App.Current.Resources["BaseRightGridBackGround"] = rrr;
                // Type 0 gives white text and type 1 gives black. Any other number leaves the
                // previous foreground brush in place.
                if (type == 0)
                {
                    App.Current.Resources["BaseTextBlockForeground"] = new SolidColorBrush(Colors.White);
                }
                else if (type == 1)
                {
                    App.Current.Resources["BaseTextBlockForeground"] = new SolidColorBrush(Colors.Black);
                }
            }
        }

        /// <summary>
        /// 获取已存在的进程标识用于判断程序是否重复打开
        /// </summary>
        /// <returns></returns>
        private static Process GetExistProcess()
        {
            // Processes are matched by name, and the current one is skipped by Id. The first other
            // match is returned when the executing assembly's location equals the current main
            // module's file name; null means no other instance was found.
            var current = Process.GetCurrentProcess();
            var processes = Process.GetProcessesByName(current.ProcessName);
            foreach (var p in processes)
            {
                if (p.Id != current.Id)
                {
                    if (Assembly.GetExecutingAssembly().Location == current.MainModule.FileName)
                    {
                        return p;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        /// <param name="instance"></param>
        private static void SetForegroud(Process instance)
        {
            // 1 is the Win32 SW_SHOWNORMAL command, which restores a minimized window before it is
            // brought to the foreground.
            const int WS_SHOWNORMAL = 1;
            var data = instance.MainWindowHandle;
            // A zero handle means the other process has no main window, so nothing is done here
            // and the caller still shuts this instance down.
            if (data != IntPtr.Zero)
            {
                ShowWindowAsync(data, WS_SHOWNORMAL);
                SetForegroundWindow(data);
            }
        }

        /// <summary>
        /// Unhandle异常处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // When the runtime is terminating the process, a plain MessageBox is shown; otherwise
            // the app's MessageHelper displays the notice. Both paths log the exception object
            // through ShareData.Loger.
            if (e.IsTerminating)
            {
                MessageBox.Show("当前应用程序遇到一些问题，该操作已经终止，请进行重试，如果问题继续存在，请联系管理员.", "意外的操作", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                ShareData.Loger.Error(e.ExceptionObject);
            }
            else
            {
                string content = string.Format("异常时间:{0}\r\n 用户信息:", DateTime.Now);
                MessageHelper.Show("当前应用程序遇到一些问题，该操作已经终止，请进行重试，如果问题继续存在，请联系管理员.", Framework.Utils.Enums.MessageType.Error, 5);
                ShareData.Loger.Error(e.ExceptionObject);
            }
        }

        /// <summary>
        /// 未捕捉致命异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            var content = string.Format("异常信息:{0}\r\n堆栈信息:{1}", e.Exception.Message, e.Exception.StackTrace);
            // The user sees the exception message, while the logger receives the full exception
            // object.
            MessageHelper.Show("非常抱歉，当前程序遇到一些问题：" + e.Exception.Message, Framework.Utils.Enums.MessageType.Error, 5);
            ShareData.Loger.Error("捕捉到线程未处理异常：", e.Exception);
            // Marking the exception handled keeps the dispatcher running, so UI-thread errors are
            // shown and logged instead of ending the application.
            e.Handled = true;
        }
    }
}
