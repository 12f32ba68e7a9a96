/*
 * Acts as the car management shell, where buttons swap one of six prebuilt child pages into the
 * gdContent grid. All six pages are created as fields when this control is built, so their
 * constructors run up front; the blacklist and car model pages query their data at that point.
 * Each later switch re-shows the same instance, with its filters and rows intact. Every switch
 * handler first checks a page-level permission code for the logged-in user. On refusal it shows an
 * error and leaves the current page in place.
 */
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// CarManageSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class CarManageSettingControl : UserControl
    {
        private BlackListManageControl _BlackListManageControl = new BlackListManageControl();
        private CarInfoManageControl _CarInfoManageControl = new CarInfoManageControl();
        private CarModelManageControl _CarModelManageControl = new CarModelManageControl();
        private CarTypeManageControl _CarTypeManageControl = new CarTypeManageControl();
        private FeeRuleManageControl _FeeRuleManageControl = new FeeRuleManageControl();
        private CarbitManageControl _CarbitManageControl = new CarbitManageControl();

        public CarManageSettingControl()
        {
            InitializeComponent();
            // Checks the car type button during construction so that car type management is the
            // starting selection.
            this.btnCarType.IsChecked = true;
            InitLan();
        }

        private void InitLan()
        {
            btnCarType.Text = Common.Core.LanguagerManager.GetLngValue("ln_view_cartypemag", btnCarType.Text);
            btnCarModel.Text = Common.Core.LanguagerManager.GetLngValue("ln_view_carmodelmag", btnCarModel.Text);
            btnFeerule.Text = Common.Core.LanguagerManager.GetLngValue("ln_view_feerulemag", btnFeerule.Text);
            btnCarManage.Text = Common.Core.LanguagerManager.GetLngValue("ln_view_carinfomag", btnCarManage.Text);
            btnBlackList.Text = Common.Core.LanguagerManager.GetLngValue("ln_view_blacklistmag", btnBlackList.Text);
            // Outside CN the car bit button is collapsed, but its page is still constructed along
            // with the others.
            if (Common.Core.LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                btnCarBitManage.Visibility = Visibility.Collapsed;
            }
        }

        private void btnCarType_Checked(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010201"))
            {
                // On refusal gdContent is not cleared, so whichever page was shown before stays
                // visible.
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
            }
            else
            {
                // Clearing first matters: a WPF element can have only one parent, so adding a page
                // that is still a child would throw. Clearing also removes the page that was
                // previously shown.
                gdContent.Children.Clear();
                gdContent.Children.Add(_CarTypeManageControl);
            }
        }

        private void btnCarModel_Checked(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010202"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
            }
            else
            {
                gdContent.Children.Clear();
                gdContent.Children.Add(_CarModelManageControl);
            }
        }

        private void btnFeerule_Checked(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010203"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
            }
            else
            {
                gdContent.Children.Clear();
                gdContent.Children.Add(_FeeRuleManageControl);
            }
        }

        private void btnCarManage_Checked(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010204"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
            }
            else
            {
                gdContent.Children.Clear();
                gdContent.Children.Add(_CarInfoManageControl);
            }
        }

        /// <summary>
        /// Shows the blacklist page created at construction, whose grid still holds the results of
        /// its last load.
        /// </summary>
        private void btnBlackList_Checked(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010205"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
            }
            else
            {
                gdContent.Children.Clear();
                gdContent.Children.Add(_BlackListManageControl);
            }
        }

        /// <summary>
        /// The car bit page follows the same check, clear and add pattern, and its button is
        /// collapsed outside CN by InitLan.
        /// </summary>
        private void btnCarbitManage_Checked(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ParkSetting.Common.ShareData.LoginUser.RecordID, "PK010206"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
            }
            else
            {
                gdContent.Children.Clear();
                gdContent.Children.Add(_CarbitManageControl);
            }
        }
    }
}
