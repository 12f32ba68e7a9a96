/*
 * Hosts the management pages inside a transition element and switches between them on menu
 * requests. SetManagePage checks rights first: only the admin account may open the operation log,
 * and other accounts need the menu code from CheckHavePruview to pass the role check. It then
 * creates each page on first use and reuses that instance afterwards, so page state survives
 * switching away and back. The constructor also starts a background thread that, once park info is
 * available, collects sellers with a low balance every hour and shows one combined message on the
 * UI thread.
 */
using ParkSettingManage.Controls.BaseInfoSetting;
using ParkSettingManage.Controls.CarManageSetting;
using ParkSettingManage.Controls.DerateSetting;
using ParkSettingManage.Controls.LogSetting;
using ParkSettingManage.Controls.RecordSetting;
using ParkSettingManage.Controls.StatisticsSetting;
using ParkSettingManage.Controls.UserSetting;
using ParkSettingManage.Controls.VideoPlayBack;
using ParkSettingManage.Controls.VisitorSetting;
using System;
using System.Threading;
using System.Windows.Controls;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// MainControl.xaml 的交互逻辑
    /// </summary>
    public partial class MainControl : UserControl
    {

        /// <summary>
        /// Page instances are cached here, and each is created at most once, on first navigation.
        /// </summary>
        private BaseSettingControl _BaseSettingControl = null;
        private CarManageSettingControl _CarManageSettingControl = null;
        private VisitorSettingControl _VisitorSettingControl = null;
        private DerateSettingControl _DerateSettingControl = null;
        private LogSettingControl _LogSettingControl = null;
        private RecordSettingControl _RecordSettingControl = null;
        private StatisticsSettingControl _StatisticsSettingControl = null;
        private UserSettingControl _UserSettingControl = null;
        private ReportMainControl _ReportMainControl = null;
        private VideoPlaybackControl _VideoPlaybackControl = null;

        public MainControl()
        {
            InitializeComponent();

            SetTran();

            // Started from the constructor, so the balance check begins as soon as the control is
            // built, even before any page is chosen.
            CheckSellerBlance();//检查商家余额
        }


        private void CheckSellerBlance()
        {
            Thread th = new Thread(DoCheckSellerBlance);
            // A background thread, so the endless loop does not keep the process alive after the
            // last foreground thread ends.
            th.IsBackground = true;
            th.Start();


        }


        private void DoCheckSellerBlance()
        {
            while (true)
            {
                try
                {
                    // Until park info is available, the loop polls every 5 seconds without
                    // querying sellers.
                    if (ParkSetting.Common.ShareData.Parkinfo == null)
                    {

                        Thread.Sleep(5000);
                        continue;
                    }
                    string strmsg = "";

                    var models = Common.Services.Park.ParkSellerServices.QueryAll();
                    foreach (var item in models)
                    {
                        // System sellers are never reported.
                        if (item.IsSystemSeller)
                            continue;
                        if (item.Balance + item.Creditline > 100)
                        {
                            continue;
                        }
                        if (item.Balance <= 0)
                        {
                            strmsg += "商家[" + item.SellerName + "]余额已经用完;" + Environment.NewLine;
                        }
                        else
                        {
                            strmsg += "商家[" + item.SellerName + "]余额已经不足[" + item.Balance.ToString() + "]元;" + Environment.NewLine;
                        }

                    }

                    if (!strmsg.IsEmpty())
                    {

                        // The message is built on the worker thread but shown through the
                        // dispatcher, because UI calls must run on the control's owning thread.
                        // BeginInvoke queues the call and does not wait for the user to close the
                        // message.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             Framework.Utils.Helpers.MessageHelper.Show(strmsg, Framework.Utils.Enums.MessageType.Info);

                         }));
                    }



                    // One hour between checks. After an exception the catch waits the same hour
                    // before the next pass.
                    Thread.Sleep(3600000);
                }
                catch { Thread.Sleep(3600000); }

            }

        }





        public void SetManagePage(ParkSetting.Common.Enums.ManageMenuType type)
        {
            // The operation log is reserved for the admin account, compared case-insensitively
            // through ToUpper. This check runs before the general rights check, so non-admins get
            // the specific message. LoginUser and its account must already be set, or this line
            // throws.
            if (type == ParkSetting.Common.Enums.ManageMenuType.OperationInfoQuery && ParkSetting.Common.ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                Framework.Utils.Helpers.MessageHelper.Show("只有管理员可查看日志", Framework.Utils.Enums.MessageType.Error);
                return;


            }

            // The admin account skips the role check entirely. For other users a failed check
            // stops navigation and leaves the current page showing.
            if (ParkSetting.Common.ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                if (!CheckHavePruview(type))
                {
                    Framework.Utils.Helpers.MessageHelper.Show("没有该模块权限,只有admin用户可以操作", Framework.Utils.Enums.MessageType.Error);
                    return;
                }
            }

            switch (type)
            {
                case ParkSetting.Common.Enums.ManageMenuType.BaseInfoMag:

                    if (_BaseSettingControl == null) { _BaseSettingControl = new BaseSettingControl(); }
                    transitionElement.Content = _BaseSettingControl;
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.CarInfoMag:
                    if (_CarManageSettingControl == null) { _CarManageSettingControl = new CarManageSettingControl(); }
                    transitionElement.Content = _CarManageSettingControl;
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.VistorPolicy:
                    if (_VisitorSettingControl == null) { _VisitorSettingControl = new VisitorSettingControl(); }
                    transitionElement.Content = _VisitorSettingControl;
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.SellerPolicy:
                    if (_DerateSettingControl == null) { _DerateSettingControl = new DerateSettingControl(); }
                    transitionElement.Content = _DerateSettingControl;
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.OperationInfoQuery:
                    if (_LogSettingControl == null) { _LogSettingControl = new LogSettingControl(); }
                    transitionElement.Content = _LogSettingControl;
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.ReportManage:
                    if (_RecordSettingControl == null) { _RecordSettingControl = new RecordSettingControl(); }
                    transitionElement.Content = _RecordSettingControl;
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.StaticInfoMag:
                    if (_StatisticsSettingControl == null) { _StatisticsSettingControl = new StatisticsSettingControl(); }
                    transitionElement.Content = _StatisticsSettingControl;
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.UserRights:
                    if (_UserSettingControl == null) { _UserSettingControl = new UserSettingControl(); }
                    transitionElement.Content = _UserSettingControl;
                    break;


                // The main page is the only one whose data is reloaded on every visit; other
                // cached pages keep whatever they last showed.
                case ParkSetting.Common.Enums.ManageMenuType.MainPage:
                    if (_ReportMainControl == null) { _ReportMainControl = new ReportMainControl(); }
                    transitionElement.Content = _ReportMainControl;
                    _ReportMainControl.LoadData();

                    break;
                // Unmatched menu types leave the current content unchanged.
                default:

                    break;
            }



        }


        /// <summary>
        /// Maps a menu type to its permission code and asks the role service whether the logged-in
        /// user holds it. Types without a code, such as MainPage, fall through with an empty code
        /// and are allowed.
        /// </summary>
        private bool CheckHavePruview(ParkSetting.Common.Enums.ManageMenuType type)
        {
            string menuCode = "";
            switch (type)
            {
                case ParkSetting.Common.Enums.ManageMenuType.BaseInfoMag:
                    menuCode = "PK0101";
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.CarInfoMag:
                    menuCode = "PK0102";
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.VistorPolicy:
                    menuCode = "VR0101";
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.SellerPolicy:
                    menuCode = "PK0103";
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.OperationInfoQuery:
                    menuCode = "PK0108";
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.ReportManage:
                    menuCode = "PK0104";
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.StaticInfoMag:
                    menuCode = "PK0105";
                    break;
                case ParkSetting.Common.Enums.ManageMenuType.UserRights:
                    menuCode = "PK0106";
                    break;
                default:



                    break;
            }

            if (!menuCode.IsEmpty())
            {
                if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, menuCode))
                {

                    return false;
                }
            }

            return true;
        }


        private void SetTran()
        {
            // Every content change in transitionElement animates with a diagonal wipe; this is set
            // once from the constructor.
            transitionElement.Transition = new Transitionals.Transitions.DiagonalWipeTransition();
        }




    }
}
