/*
 * Hosts the management shell of a parking back-office app: a login control is shown first, and its
 * completion event collapses that panel, adds the shared MainControl page host, fills in the title
 * bar and starts a one-second timer. The left menu is built from ManageMenuType values; each
 * toggle keeps its type in Tag, which Button_Checked passes to MainControl.SetManagePage. Progress
 * events from the singleton backup, clear and update tasks are handed to the UI through
 * Dispatcher.BeginInvoke before any control is touched. After login, menu entries are hidden by
 * language and by the logged-in account's permissions, and a background thread checks how many
 * in/out records exist.
 */
using Common.Core;
using Common.Core.Enums;
using Common.Core.Helpers;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using Framework.Utils;
using ParkSetting.Common;
using ParkSetting.Common.Enums;
using ParkSettingManage.Controls;
using ParkSettingManage.Models;
using ParkSettingManage.Task;
using ParkSettingManage.Windows;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Framework.Utils.Helpers;

namespace ParkSettingManage
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Single page host for the whole session. It is added to gdContent only in the
        /// login-completed animation callback, so SetManagePage calls made before login change a
        /// control that is not yet on screen.
        /// </summary>
        private MainControl _MainControl = new MainControl();

        /// <summary>
        /// Created on the first ShowUpdateInfo call and reused after that. Later calls reopen the
        /// same popup and keep the UpdateInfoControl built from the first update info.
        /// </summary>
        private PopupNonTopmost popupUpdate = null;

        /// <summary>
        /// Built once, together with popupUpdate, from the AppUpdateInfo passed on that first call.
        /// </summary>
        private UpdateInfoControl updateInfoControl = null;

        /// <summary>
        /// Created lazily by ShowHotstandbyControl and reused on later calls in the same way as
        /// popupUpdate.
        /// </summary>
        private PopupNonTopmost popupHotstandby = null;

        /// <summary>
        /// Ticks once a second, but only after the login-completed callback sets Interval, attaches
        /// Tick and starts it.
        /// </summary>
        private DispatcherTimer _DispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Set by the field initializer when the window is constructed, so the displayed run time
        /// counts from window creation, not from login.
        /// </summary>
        private DateTime _ProgressRunTime = DateTime.Now;

        /// <summary>
        /// Parsed from ShareData.LastBackUpDataBaseTime after login. It stays MinValue when no
        /// backup time has been recorded.
        /// </summary>
        private DateTime LastBackUpdataBase = DateTime.MinValue;

        /// <summary>
        /// Click counter and last-click time for the hidden ten-click gesture on the TextBlock
        /// handled in TextBlock_MouseLeftButtonDown.
        /// </summary>
        int clicktimes = 0;

        DateTime clicktime = DateTime.Now;

        /// <summary>
        /// Same counter pattern, used by the backup-time label in txtbkTime_MouseLeftButtonDown.
        /// </summary>
        int clickbftimes = 0;

        DateTime clickbftime = DateTime.Now;


        /// <summary>
        /// Same counter pattern, used by the village-name label in
        /// lbVillageName_MouseLeftButtonDown.
        /// </summary>
        int clickvntimes = 0;

        DateTime clicvnftime = DateTime.Now;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();           
            txtVersion.Text = "V"+Assembly.GetExecutingAssembly().GetName().Version.ToString();
            WindowBehaviorHelper helper = new WindowBehaviorHelper(this);
            // Applies the helper's window behaviour adjustments to this window right after the
            // XAML is loaded.
            helper.RepairBehavior();
            // The login control is the only active content at start. Everything else waits for
            // OnLoginCompeleted.
            this.loginControl.Visibility = Visibility.Visible;
            this.loginControl.OnLoginCompeleted += LoginControl_OnLoginCompeleted;
            // Both task singletons are subscribed here, before login, so progress from a backup or
            // clear run started later always reaches the status bar handlers.
            DBDataAutoClearTask.GetInstance().ShowClearProcess += MainWindow_ShowClearProcess;
            DBAutoBackupTask.GetInstance().ShowBackUpProcess += MainWindow_ShowBackUpProcess;
            // Buttons for every menu type are created now. Permission-based hiding happens later
            // in SetCompanyInfo, once the logged-in user is known.
            this.LoadMenu();
        }
        #endregion

        #region 系统信息定时器
        /// <summary>
        /// 时间定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Runs on the UI thread because DispatcherTimer raises Tick on the dispatcher that
            // owns it.
            this.txtDatetime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            var runtime = (DateTime.Now - _ProgressRunTime);
            // The format depends on whether a day has passed. 1 day 2 h 3 min 4 s shows as
            // 01:02:03:04, and 2 h 3 min 4 s shows as 02:03:04.
            this.txtProgressRunTime.Text = LanguagerManager.GetLngValue("ln_main_runtime", "运行时间:") + (runtime.Days > 0 ? runtime.ToString("dd\\:hh\\:mm\\:ss") : runtime.ToString("hh\\:mm\\:ss"));
            // The task method is called on every tick while the shared flag is set, so it runs
            // about once a second rather than once per session.
            if (ShareData.IsAutoBackUpMysqlData)
            {
                DBAutoBackupTask.GetInstance().BackUpdata();
            }
            // Same per-tick call for automatic clearing, gated by its own shared flag.
            if (ShareData.IsAutoClearDbData)
            {
                DBDataAutoClearTask.GetInstance().ClearData();
            }
        }
        #endregion

        #region 升级下载进度
        /// <summary>
        /// 下载进度
        /// </summary>
        /// <param name="obj"></param>
        private void MainWindow_ShowDownloadPercent(int obj)
        {
            // The task can raise the event from any thread, so the update is queued to the
            // dispatcher before the progress bar is touched.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The bar is made visible only for values below 100, so a completion report does
                // not show a full bar.
                if (this.UpdateprogressBar.Visibility!=Visibility.Visible&&obj<100)
                {
                    this.UpdateprogressBar.Visibility = Visibility.Visible;
                }                          
                this.UpdateprogressBar.Value = obj;
                this.UpdateprogressBar.ToolTip = "下载中:" + obj.ToString() + "%";
                // Hides the bar when the download finishes. For 100, Value and ToolTip are set
                // first and then the bar is hidden.
                if (obj >= 100)
                {
                    this.UpdateprogressBar.Visibility = Visibility.Hidden;
                }
            }));
        }
        #endregion

        #region 数据备份
        /// <summary>
        /// Handler for the backup task. When isdown is true the panel is hidden. Otherwise errormsg
        /// decides the text: an empty one shows msg in green, and a non-empty one shows the error
        /// in red.
        /// </summary>
        private void MainWindow_ShowBackUpProcess(bool isdown,string msg, string errormsg)
        {
            // Queued to the dispatcher because the backup task raises this event outside the
            // window's control.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!isdown)
                {
                    if (errormsg.IsEmpty())
                    {
                        this.spBackup.Visibility = Visibility.Visible;
                        this.txtbackmsg.Text = msg;
                        this.txtbackmsg.Foreground = Brushes.Green;
                    }
                    else
                    {
                        this.spBackup.Visibility = Visibility.Visible;
                        this.txtbackmsg.Text = errormsg;
                        this.txtbackmsg.Foreground = Brushes.Red;
                    }
                }
                else
                {
                    // A finished backup hides the panel and leaves its last message in txtbackmsg.
                    this.spBackup.Visibility = Visibility.Hidden;
                }
            }));
        }
        #endregion

        #region 数据清理
        /// <summary>
        /// Same logic as the backup handler, applied to the clear panel spAutoClear and
        /// txtClearmsg.
        /// </summary>
        private void MainWindow_ShowClearProcess(bool isdown,string msg, string errormsg)
        {
            // Dispatcher marshalling for the same reason as the backup handler.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!isdown)
                {
                    if (errormsg.IsEmpty())
                    {
                        this.spAutoClear.Visibility = Visibility.Visible;
                        this.txtClearmsg.Text = msg;
                        this.txtClearmsg.Foreground = Brushes.Green;
                    }
                    else
                    {
                        this.spAutoClear.Visibility = Visibility.Visible;
                        this.txtClearmsg.Text = errormsg;
                        this.txtClearmsg.Foreground = Brushes.Red;
                    }
                }
                else
                {
                    this.spAutoClear.Visibility = Visibility.Hidden;
                }
            }));
        }
        #endregion

        #region 加载菜单
        /// <summary>
        /// 加载菜单
        /// </summary>
        private void LoadMenu()
        {
            try
            {
                // Each enum entry becomes one menu button, in the order the helper returns them.
                var enumlist = EnumHelper.GetEnumContextList(typeof(ManageMenuType));
                foreach (var item in enumlist)
                {
                    // MainPage gets no left-menu button. It is opened from btnMainReport_Click and
                    // as a start page after login.
                    if (item.EnumString == "MainPage")
                    {
                        continue;
                    }
                    // Converts the entry's name string back into a ManageMenuType before building
                    // the button.
                    var menu = CreateMenu(EnumHelper.GetEnumbyEnumTypeStr<ManageMenuType>(ManageMenuType.BaseInfoMag,item.EnumString));
                    if (menu == null)
                    {
                        continue;
                    }
                    this.spMenu.Children.Add(menu);
                }

            }
            catch (Exception ex)
            {
                // A failure is only logged, so the menu can end up with just the buttons added
                // before the exception.
                ShareData.Loger.Error(ex);
            }
        }
        #endregion

        #region 创建左侧菜单
        private ImageToggleButton CreateMenu(ManageMenuType menutype)
        {
            var menu = new ImageToggleButton();
            // A thin border on the top and bottom edges only separates stacked menu buttons.
            menu.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6629303A"));
            menu.BorderThickness = new Thickness(0,0.5,0,0.5);
            // Chinese layout keeps the default alignment. Other languages left-align the content
            // and hide three entries, which SetCompanyInfo never makes visible again because it
            // only hides.
            if (LanguagerManager.LangType == LanguageType.CN)
            {
                menu.Width = double.NaN;

            }
            else
            {
                menu.ContentHorizontalAlignment = HorizontalAlignment.Left;
                menu.Width = double.NaN;
                if (menutype == ManageMenuType.SellerPolicy
                    || menutype == ManageMenuType.VistorPolicy
                    || menutype == ManageMenuType.OperationInfoQuery)
                {
                    menu.Visibility = Visibility.Hidden;
                }
            }
            menu.FontSize = 16;
            menu.Height = 65;
            menu.ImageWidth = 36;
            menu.ImageHeight = 36;
            menu.ContentPadding = new Thickness(5);
            // Starts with the enum description as text. The switch below replaces it with a
            // localized value for the listed types, falling back to the Chinese default when the
            // key has no translation.
            menu.Text = EnumHelper.GetDescription(menutype);
            switch (menutype)
            {
                case ManageMenuType.BaseInfoMag:
                    menu.Text = LanguagerManager.GetLngValue("ln_main_baseinfomag", "基础信息管理");
                    break;
                case ManageMenuType.CarInfoMag:
                    menu.Text = LanguagerManager.GetLngValue("ln_main_carinfomag", "车辆信息管理");
                    break;
                case ManageMenuType.VistorPolicy:
                    menu.Text = LanguagerManager.GetLngValue("ln_main_visitorinfomag", "访客信息管理");
                    break;
                case ManageMenuType.SellerPolicy:
                    menu.Text = LanguagerManager.GetLngValue("ln_main_sellerinfomag", "商家优免信息");
                    break;
                case ManageMenuType.ReportManage:
                    menu.Text = LanguagerManager.GetLngValue("ln_main_reportinfomag", "报表信息查询");
                    break;
                case ManageMenuType.StaticInfoMag:
                    menu.Text = LanguagerManager.GetLngValue("ln_main_staticinfomag", "统计信息查询");
                    break;
                case ManageMenuType.UserRights:
                    menu.Text = LanguagerManager.GetLngValue("ln_main_userrightinfomag", "用户权限管理");
                    break;
                case ManageMenuType.OperationInfoQuery:
                    menu.Text = LanguagerManager.GetLngValue("ln_main_loginfomag", "日志信息查询");
                    break;
                case ManageMenuType.MainPage:
                    menu.Text = LanguagerManager.GetLngValue("ln_main_main", "主页");
                    break;
            }
            // The tooltip repeats the text so that labels cut off by the fixed height stay
            // readable.
            menu.ToolTip = menu.Text;
            // Both Button_Checked and SetCompanyInfo read the menu type from Tag. SetCompanyInfo
            // casts it directly, so every child added to spMenu must carry a ManageMenuType.
            menu.Tag = menutype;
            // Icons come from relative pack resources. A type not listed here, such as MainPage,
            // gets no image.
            switch (menutype)
            {
                case ManageMenuType.BaseInfoMag:
                    menu.ImageSource = new BitmapImage(new Uri(@"/Images/Menu/Base-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.CarInfoMag:
                    menu.ImageSource = new BitmapImage(new Uri(@"/Images/Menu/Car-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.VistorPolicy:
                    menu.ImageSource = new BitmapImage(new Uri(@"/Images/Menu/Visitor-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.SellerPolicy:
                    menu.ImageSource = new BitmapImage(new Uri(@"/Images/Menu/Sales-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.ReportManage:
                    menu.ImageSource = new BitmapImage(new Uri(@"/Images/Menu/DataAnalysis-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.StaticInfoMag:
                    menu.ImageSource = new BitmapImage(new Uri(@"/Images/Menu/DataHistogram-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.UserRights:
                    menu.ImageSource = new BitmapImage(new Uri(@"/Images/Menu/Auth-Menu.png", UriKind.Relative));
                    break;
                case ManageMenuType.OperationInfoQuery:
                    menu.ImageSource = new BitmapImage(new Uri(@"/Images/Menu/Log-Menu.png", UriKind.Relative));
                    break;
            }
            // Only Checked is handled. Unchecking a toggle leaves the current page unchanged.
            menu.Checked += Button_Checked;
            menu.IsContentVisibility = Visibility.Visible;
            menu.ContentOrientation = Orientation.Horizontal;
            return menu;
        }
        #endregion

        private void Button_Checked(object sender, RoutedEventArgs e)
        {
            // The guards return quietly for a non-ImageToggleButton sender or a button without a
            // Tag.
            var item = sender as ImageToggleButton;
            if (item == null)
            {
                return;
            }
            if (item.Tag == null)
            {
                return;
            }
            var type = (ManageMenuType)(sender as ImageToggleButton).Tag;
            // Switching pages is left entirely to MainControl. Only the menu type travels from the
            // button.
            this._MainControl.SetManagePage(type);
        }

        #region 登录成功跳转窗体
        /// <summary>
        /// 登录成功跳转窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoginControl_OnLoginCompeleted(object sender, EventArgs e)
        {
            // The login panel's height is animated from its current height to zero over 0.8
            // seconds. Only this animation is started, and its Completed handler does all
            // post-login setup.
            DoubleAnimation da = new DoubleAnimation();
            da.From = loginControl.ActualHeight;
            da.To = 0;
            da.Duration = TimeSpan.FromSeconds(0.8);
            DoubleAnimation da2 = new DoubleAnimation();
            da2.From = loginControl.ActualWidth;
            da2.To = 0;
            da2.Duration = TimeSpan.FromSeconds(0.8);
            // The setup runs after the collapse finishes, so the main content appears only once
            // the login panel is gone.
            da.Completed += (obj, args) =>
               {
                   // Shows the MySQL data source and database name joined by a semicolon.
                   this.txtDataBase.Text = OptionHelper.MySqlDataSource + ";" + OptionHelper.MySqlDatabase;
                   this.gdContent.Children.Add(this._MainControl);
                   this.gdTitle.Visibility = Visibility.Visible;
                   this.txtUser.Text = ShareData.LoginUser.UserName;
                   this.txtVillageName.Text = ShareData.Parkinfo.Village.VName;
                   // The start page depends on the shared CDMZ flag: base-info management when it
                   // is set, otherwise the main page.
                   if (ShareData.CDMZ)
                   {
                       _MainControl.SetManagePage(ManageMenuType.BaseInfoMag);
                   }
                   else
                   {
                       _MainControl.SetManagePage(ManageMenuType.MainPage);
                   }
                   // Backup age check. A last backup 120 days old gets the red over-100-days
                   // warning and keeps the "back up now" link visible. One 30 days old turns green
                   // and hides the link. No recorded time gives the red never-backed-up text.
                   var lastbkdt = ShareData.LastBackUpDataBaseTime;
                   if (!lastbkdt.IsEmpty())
                   {
                       LastBackUpdataBase = lastbkdt.ToDateTime();
                       this.txtbkTime.Text = LastBackUpdataBase.ToString("yyyy-MM-dd HH:mm:ss");
                       if ((DateTime.Now - LastBackUpdataBase).TotalDays > 100)
                       {
                           this.txtbkTime.Text += LanguagerManager.GetLngValue("ln_ctr_Neverbacked", "已经超过100天，建议备份");
                           this.txtbkTime.Foreground = Brushes.Red;
                       }
                       else
                       {
                           this.txtbackUpnow.Visibility = Visibility.Hidden;
                           this.txtbkTime.Foreground = Brushes.Green;
                       }
                   }
                   else
                   {
                       this.txtbkTime.Foreground = Brushes.Red;
                       this.txtbkTime.Text = LanguagerManager.GetLngValue("ln_ctr_Neverbacked", "从未备份,建议备份");
                   }
                   // The clock, run-time display and auto tasks start only from this point.
                   _DispatcherTimer.Interval = new TimeSpan(0, 0, 1);
                   _DispatcherTimer.Tick += this._DispatcherTimer_Tick;
                   _DispatcherTimer.Start();
                   // Download progress is wired to the UI only after login, so an update download
                   // started earlier has no progress bar.
                   CheckAPPUpdateTask.GetInstance().ShowDownloadPercent += MainWindow_ShowDownloadPercent;
                   // The record count check queries the database, so it runs on a background
                   // thread and does not freeze the UI. IsBackground stops it from keeping the
                   // process alive on exit.
                   Thread thread = new Thread(DoCheckSystemData);
                   thread.IsBackground = true;
                   thread.Start();
                   // SetCompanyInfo needs ShareData.LoginUser, which exists only after login.
                   // InitLan then overwrites txtTitle with its localized value if the key exists.
                   this.SetCompanyInfo();
                   this.InitLan();
               };
            loginControl.BeginAnimation(FrameworkElement.HeightProperty, da);
        }

        /// <summary>
        /// 初始化多语言
        /// </summary>
        private void InitLan()
        {
            // Each key falls back to the control's current text, so a missing translation keeps
            // the text from the XAML or from SetCompanyInfo.
            txtTitle.Text = LanguagerManager.GetLngValue("ln_login_title", txtTitle.Text);
            lbdatabase.Text = LanguagerManager.GetLngValue("ln_login_db", lbdatabase.Text);
            lblastbktime.Text = LanguagerManager.GetLngValue("ln_main_lastbktime", lblastbktime.Text);
            lbVillageName.Text = LanguagerManager.GetLngValue("ln_main_name", lbVillageName.Text);
            miAbout.Header = LanguagerManager.GetLngValue("ln_ctr_about", miAbout.Header.ToString());
            miBackUpDb.Header = LanguagerManager.GetLngValue("ln_ctr_backup", miBackUpDb.Header.ToString());
            miReSetdb.Header = LanguagerManager.GetLngValue("ln_ctr_Restorefrombackup", miReSetdb.Header.ToString());
            miExit.Header = LanguagerManager.GetLngValue("ln_login_exit", miExit.Header.ToString());
            txtbackUpnow.Text = LanguagerManager.GetLngValue("ln_ctr_backupnow", txtbackUpnow.Text);
            miModifyPwd.Header = LanguagerManager.GetLngValue("ln_ctr_Modifypassword", miModifyPwd.Header.ToString());
            // Non-Chinese languages hide the usage guide, update check, language menu and
            // hot-standby link.
            if (LanguagerManager.LangType != LanguageType.CN)
            {
                this.midirectionforuse.Visibility = Visibility.Hidden;
                this.miCheckUpdate.Visibility = Visibility.Hidden;
                this.mimultipleLange.Visibility = Visibility.Hidden;
                this.txtHotStandby.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region 公司信息
        private void SetCompanyInfo()
        {
            if (ShareData.Parkinfo.PlatformIP.Contains("interface.bluebay.example"))
            {
                this.txtTitle.Text = "蓝湾泊车平台";
                this.txtCompany.Text = "版权所有:蓝湾软件";
            }
            else
            {
                this.txtTitle.Text = ShareData.SoftCompany;
            }

            // Pass over the buttons that only hides entries. Account matching ignores case, so
            // "admin" or "Admin" counts as ADMIN.
            foreach (var item in this.spMenu.Children)
            {
                var menu = item as ImageToggleButton;
                if (menu == null)
                {
                    continue;
                }
                var type = (ManageMenuType)menu.Tag;
                // The operation log query is hidden for every non-admin account, whatever roles it
                // has, and skips the permission lookup.
                if (type == ManageMenuType.OperationInfoQuery && ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
                {
                    menu.Visibility = Visibility.Hidden;
                    continue;
                }
                else
                {
                    // Admins see every remaining entry. Other accounts keep a button only when
                    // CheckHavePruview returns true.
                    if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
                    {
                        if (!CheckHavePruview(type))
                        {
                            menu.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        private bool CheckHavePruview(ManageMenuType type)
        {
            // Maps each menu type to a function id for the role check. MainPage and unlisted types
            // leave the id empty and are always allowed.
            string funid = "";
            switch (type)
            {
                case ManageMenuType.BaseInfoMag:
                    funid = "PK0101";
                    break;
                case ManageMenuType.CarInfoMag:
                    funid = "PK0102";
                    break;
                case ManageMenuType.VistorPolicy:
                    funid = "VR0101";
                    break;
                case ManageMenuType.SellerPolicy:
                    funid = "PK0103";
                    break;
                case ManageMenuType.OperationInfoQuery:
                    funid = "PK0108";
                    break;
                case ManageMenuType.ReportManage:
                    funid = "PK0104";
                    break;
                case ManageMenuType.StaticInfoMag:
                    funid = "PK0105";
                    break;
                case ManageMenuType.UserRights:
                    funid = "PK0106";
                    break;
                case ManageMenuType.MainPage:
                    break;
                default:
                    break;
            }
            // The check is skipped, and access granted, when there is no id or no logged-in user.
            // Only a failed service check returns false.
            if (!funid.IsEmpty() && ShareData.LoginUser != null)
            {
                if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, funid))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region 检查系统情况
        /// <summary>
        /// 检查系统情况
        /// </summary>
        private void DoCheckSystemData()
        {
            // Runs on a worker thread started after login. Any exception is caught and logged so
            // the thread ends quietly.
            try
            {
                string error = "";
                // The error strings filled by the service calls are not inspected. A null earliest
                // record stops the check.
                int count = ParkIORecordServices.GetRecordCount(ref error);
                var tempRecord = ParkIORecordServices.GetEarliestRecord(ref error);
                if (tempRecord == null)
                {
                    return;
                }
                // The age in days is taken from LastUpdateTime, while the message shows
                // EntranceTime as the earliest date.
                var days = (DateTime.Now - tempRecord.LastUpdateTime).TotalDays;
                // The threshold is 100,000 records. For example, 120,000 records with an earliest
                // record updated 200.7 days ago produce a message showing 200 days and 120000
                // records.
                if (count >= 10 * 10000)
                {
                    // MessageHelper must be called on the UI thread, so the message is queued to
                    // the dispatcher from this worker thread.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        string msg = string.Format("建议清理数据:\r\n进出最早记录时间为[{0}].\r\n记录数据已经超过[{1}]天.\r\n进出记录数量超过[{2}]条.\r\n可使用管理员登陆系统后，在系统设置界面进行清理.\r\n可设置数据保留时间并自动清理，清理过程在管理端下发状态栏可实时显示.\r\n清理前请先做好数据备份工作.\r\n数据清理可以提升系统运行体验.", tempRecord.EntranceTime.ToString("yyyy-MM-dd"), (int)days, count);
                        MessageHelper.Show(msg, Framework.Utils.Enums.MessageType.Info, 50);
                    }));
                }
            }
            catch (Exception ex)
            {
                ShareData.Loger.Error(ex);
            }
        }
        #endregion

        #region 菜单事件
        /// <summary>
        /// 修改个人资料
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miModifyPwd_Click(object sender, RoutedEventArgs e)
        {
            // Opens the password dialog modally for the current user, owned by the shared main
            // window.
            ModifyUserPwdWin win = new ModifyUserPwdWin(ShareData.LoginUser);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void gdTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A double-click calls btnmax_Click with null arguments. That method only reads
                // btnmax.IsChecked, so the window state follows the toggle's current checked
                // state.
                if (e.ClickCount == 2)
                {
                    this.btnmax_Click(null, null);
                }
                // DragMove needs the left button held down, which the outer check makes sure of.
                this.DragMove();
            }
        }

        /// <summary>
        /// 使用教程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void midirectionforuse_Click(object sender, RoutedEventArgs e)
        {
            string PDFPath = string.Empty;
            // The help document is expected next to the application. Process.Start opens it with
            // its associated program, and any failure shows a hint to check that the file exists.
            PDFPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "智慧停车场管理系统简易使用说明.docx";

            try
            {
                System.Diagnostics.Process.Start(PDFPath);
            }
            catch
            {
                MessageBox.Show("请检查docx格式帮助文件是否存在");
            }
        }

        /// <summary>
        /// 选项按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUser_Click(object sender, RoutedEventArgs e)
        {
            // Clicking the button toggles the user context menu open and closed, anchored to the
            // button.
            this.cmUer.PlacementTarget = this.btnUser;
            cmUer.IsOpen = !cmUer.IsOpen;
        }



        /// <summary>
        /// 主题切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSkin_Click(object sender, RoutedEventArgs e)
        {
            // The skin window is shown non-modally, so the main window stays usable while it is
            // open.
            SkinSwitchWin win = new SkinSwitchWin();
            win.Owner = ShareData.MainWindow;
            win.Show();
        }

        private void btnmin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnmax_Click(object sender, RoutedEventArgs e)
        {
            // Maximizes when the toggle is checked and restores otherwise.
            if (this.btnmax.IsChecked.Value)
            {
                this.WindowState = WindowState.Maximized;
            }
            else
            {
                this.WindowState = WindowState.Normal;
            }
        }

        private void btnclose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void miBackUpDb_Click(object sender, RoutedEventArgs e)
        {
            // The attempt is logged before the permission check, so denied attempts are logged
            // too.
            LogerHelper.Loger.Info(ShareData.LoginUser.UserName + ":备份数据。");
            // Only the ADMIN account, matched without regard to case, may start a manual backup.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermission", "没有备份数据权限,只有admin用户可以操作"), Framework.Utils.Enums.MessageType.Info, 5);
                return;
            }
            DBAutoBackupTask.GetInstance().BackUpDataBase();
        }

        //打开设置窗口
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle pattern as btnUser_Click, applied to the settings menu.
            cmSetting.PlacementTarget = this.btnSetting;
            cmSetting.IsOpen = !cmSetting.IsOpen;
        }

        private void btnMainReport_Click(object sender, RoutedEventArgs e)
        {
            this._MainControl.SetManagePage(ManageMenuType.MainPage);
        }

        private void miAbout_Click(object sender, RoutedEventArgs e)
        {
            // Despite the handler's name, this opens the system settings window modally.
            LogerHelper.Loger.Info(ShareData.LoginUser.UserName + ":打开设置窗体。");
            var win = new SystemSettingWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void TxtVillageName_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var win = new ModifyVillageNameWin(ShareData.Parkinfo.Village);
            win.Owner = ShareData.MainWindow;
            // The name is refreshed only when the dialog returns true. It is read back from
            // ShareData.Parkinfo.Village, which the dialog received.
            if (win.ShowDialog().Value)
            {
                this.txtVillageName.Text = ShareData.Parkinfo.Village.VName;
            }
        }
        #endregion

        #region 快捷启动应用程序
        private void btnQYCameraTool_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The launch handlers take the folder of the executing assembly, cut at the last
                // backslash, as the working directory.
                var filepath = Assembly.GetExecutingAssembly().Location;
                filepath = filepath.Substring(0, filepath.LastIndexOf('\\'));
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "QYCameraTool.exe";
                startInfo.WorkingDirectory = filepath;
                System.Diagnostics.Process.Start(startInfo);
            }
            catch
            {
                // Any failure, including a missing executable, ends in the same error message.
                MessageHelper.Show("没有找到对应程序", Framework.Utils.Enums.MessageType.Error, 5);
            }
        }

        private void btnZSCameraTool_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var filepath = Assembly.GetExecutingAssembly().Location;
                filepath = filepath.Substring(0, filepath.LastIndexOf('\\'));
                ProcessStartInfo startInfo = new ProcessStartInfo();
                // This tool is launched through a full path under the application base folder,
                // unlike the other launchers, which give only a file name.
                startInfo.FileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "//HYCameraTool//LPRConfigTool.exe"; ;
                startInfo.WorkingDirectory = filepath;
                System.Diagnostics.Process.Start(startInfo);
            }
            catch
            {
                MessageHelper.Show("没有找到对应程序", Framework.Utils.Enums.MessageType.Error, 5);
            }
        }

        private void btnHXCameraTool_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var filepath = Assembly.GetExecutingAssembly().Location;
                filepath = filepath.Substring(0, filepath.LastIndexOf('\\'));
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "HXCameraTool.exe";
                startInfo.WorkingDirectory = filepath;
                System.Diagnostics.Process.Start(startInfo);
            }
            catch
            {
                MessageHelper.Show("没有找到对应程序", Framework.Utils.Enums.MessageType.Error, 5);
            }
        }

        //向日葵远程工具
        private void btnRemoteTool_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var filepath = Assembly.GetExecutingAssembly().Location;
                filepath = filepath.Substring(0, filepath.LastIndexOf('\\'));
                ProcessStartInfo startInfo = new ProcessStartInfo();
                // Same launch pattern as the camera tools, for another executable expected in the
                // application folder.
                startInfo.FileName = "SunloginClient.exe";
                startInfo.WorkingDirectory = filepath;
                System.Diagnostics.Process.Start(startInfo);
            }
            catch
            {
                MessageHelper.Show("没有找到对应程序", Framework.Utils.Enums.MessageType.Error, 5);
            }
        }
        #endregion

        public void ShowUpdateInfo(AppUpdateInfo appUpdateInfo)
        {
            // The popup and its content are built only once. StaysOpen false makes it close when
            // the user clicks outside it.
            if (this.popupUpdate == null)
            {
                this.popupUpdate = new PopupNonTopmost();
                this.popupUpdate.PlacementTarget = this;
                this.popupUpdate.AllowsTransparency = true;
                this.updateInfoControl = new UpdateInfoControl(appUpdateInfo);
                this.updateInfoControl.VerticalAlignment = VerticalAlignment.Center;
                this.updateInfoControl.HorizontalAlignment = HorizontalAlignment.Center;
                this.popupUpdate.Child = this.updateInfoControl;
                this.popupUpdate.StaysOpen = false;
            }
            this.popupUpdate.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            var a = this.popupUpdate.Child;
            // Centering on the window: PlacementTarget is this window and the placement mode is
            // Center.
            this.popupUpdate.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            this.popupUpdate.IsOpen = true;
        }

        private void ShowHotstandbyControl()
        {
            // Same lazy, reuse-on-later-calls pattern as ShowUpdateInfo, holding a
            // HotstandbyControl.
            if (this.popupHotstandby == null)
            {
                this.popupHotstandby = new PopupNonTopmost();
                this.popupHotstandby.PlacementTarget = this;
                this.popupHotstandby.AllowsTransparency = true;
                var controls = new HotstandbyControl();
                controls.VerticalAlignment = VerticalAlignment.Center;
                controls.HorizontalAlignment = HorizontalAlignment.Center;
                this.popupHotstandby.Child = controls;
                this.popupHotstandby.StaysOpen = false;
            }
            this.popupHotstandby.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            var a = this.popupHotstandby.Child;
            this.popupHotstandby.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            this.popupHotstandby.IsOpen = true;
        }


        #region 检查更新
        private void miCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Starts a manual check through the singleton update task. Download progress reaches
            // MainWindow_ShowDownloadPercent through the subscription made after login.
            CheckAPPUpdateTask.GetInstance().Start(false);
        }
        #endregion

        private void miReSetdb_Click(object sender, RoutedEventArgs e)
        {
            // Restoring is limited to ADMIN. Here the permission check runs before the log entry,
            // so only allowed restores are logged.
            if (ShareData.LoginUser.UserAccount.ToUpper()!= "ADMIN")
            {
                MessageHelper.Show("没有还原数据权限,只有admin用户可以操作", Framework.Utils.Enums.MessageType.Info, 5);
                return;
            }
            LogerHelper.Loger.Info(ShareData.LoginUser.UserName + ":还原数据。");
            var win = new ReSetDataBaseWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void txtHotStandby_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The hot-standby link is hidden for non-Chinese languages by InitLan.
            this.ShowHotstandbyControl();
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks more than 300 ms apart reset the count. Clicks at 0, 250, 500 … 2250 ms reach
            // ten, while one pause over 300 ms restarts counting at 1.
            if ((DateTime.Now - clicktime).TotalMilliseconds > 300)
            {
                clicktimes = 0; // 清0;
            }
            clicktime = DateTime.Now; clicktimes++;
            // The counter is not reset after it reaches ten, so each further quick click runs the
            // rest of the method again.
            if (clicktimes < 10)
            {
                return;
            }

            // The window opens only when the isolated-storage flag is true. The default is false
            // when nothing is stored.
            bool rt = IsolatedStorageHelper.ReadBool("OpenWhitePlate", "OpenWhitePlateWin", false);
            if (rt == true)
            {
                WhitePlateWin win = new WhitePlateWin();
                win.Owner = this;
                win.ShowDialog();
            }
        }

        private void txtbkTime_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((DateTime.Now - clickbftime).TotalMilliseconds > 300)
            {
                clickbftimes = 0; // 清0;
            }
            clickbftime = DateTime.Now; clickbftimes++;
            // Same ten-click gesture, but with no stored flag: the window opens whenever the count
            // reaches ten.
            if (clickbftimes < 10)
            {
                return;
            }

            OpenWhitePlateWin win = new OpenWhitePlateWin();
            win.Owner = this;
            win.ShowDialog();
        }

        private void lbVillageName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((DateTime.Now - clicvnftime).TotalMilliseconds > 300)
            {
                clickvntimes = 0; // 清0;
            }
            clicvnftime = DateTime.Now; clickvntimes++;
            // Same ten-click gesture, gated by the same isolated-storage flag as the TextBlock
            // handler.
            if (clickvntimes < 10)
            {
                return;
            }

            bool rt = IsolatedStorageHelper.ReadBool("OpenWhitePlate", "OpenWhitePlateWin", false);
            if (rt == true)
            {
                ImportWhitePlateWin win = new ImportWhitePlateWin();
                win.Owner = this;
                win.ShowDialog();
            }
        }

        private void mimultipleLange_Click(object sender, RoutedEventArgs e)
        {
            // Opens SoftUpdateWin modally, owned by the shared main window.
            var win = new SoftUpdateWin();
            win.Owner = ShareData.MainWindow ;
            win.ShowDialog();
        }

        private void txtbackUpnow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts the same backup as the menu item. This link is hidden after login when the
            // last backup is less than 100 days old.
            DBAutoBackupTask.GetInstance().BackUpDataBase();
        }
    }

    
}
