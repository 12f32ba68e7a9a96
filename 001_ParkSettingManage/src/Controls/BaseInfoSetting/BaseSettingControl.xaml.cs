/*
 * Swaps the content grid between parking, area and box views when their toggle buttons are
 * checked, but only after the logged-in user passes the permission code for that view. The three
 * views are built once and reused, so returning to one shows the same instance with its state.
 * Checking the parking button in the constructor shows that view first.
 */
using System.Windows;
using System.Windows.Controls;

using Common.Services;


using ParkSetting.Common;

using Framework.Controls;

using System.Windows.Markup;




using Framework.Utils.Enums;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// BaseSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class BaseSettingControl : UserControl
    {
        /// <summary>
        /// Created once with the page, not on each click.
        /// </summary>
        private ParkingManageControl _ParkingManageControl = new ParkingManageControl();
        private AreaManageControl _AreaManageControl = new AreaManageControl();
        private BoxViewControl _BoxViewControl = new BoxViewControl();
        public BaseSettingControl()
        {
            InitializeComponent();
            // This must come after InitializeComponent so that the button exists, and it raises
            // btnParking_Checked.
            btnParking.IsChecked = true;
            InitLan();
        }

        void InitLan()
        {
            btnParking.Text = Common.Core.LanguagerManager.GetLngValue("ln_view_parkinfo", btnParking.Text);
            btnArea.Text = Common.Core.LanguagerManager.GetLngValue("ln_view_areainfo", btnArea.Text);
            btnBox.Text = Common.Core.LanguagerManager.GetLngValue("ln_view_boxinfo", btnBox.Text);
        }

        private void btnParking_Checked(object sender, RoutedEventArgs e)
        {
            // If the check is denied, the message is shown and gdContent keeps the view it already
            // held.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010103"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            // Clearing first leaves one view in the grid. Re-adding an instance that is still a
            // child would fail, because an element can have only one parent.
            gdContent.Children.Clear();
            gdContent.Children.Add(_ParkingManageControl);
        }

        private void btnArea_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010104"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            gdContent.Children.Clear();
            gdContent.Children.Add(_AreaManageControl);
        }

        private void btnBox_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010105"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            gdContent.Children.Clear();
            gdContent.Children.Add(_BoxViewControl);
        }

        private void btnGate_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
