/*
 * Hosts three views (sellers, seller recharge records and derate records) in one grid, switching
 * between them as their buttons are checked. Each handler first checks the logged-in user's
 * RecordID against a permission code. If the check fails, it shows a warning and leaves the
 * current view in place. Otherwise it creates its view on first use, keeps it in a field, and
 * replaces the grid's content with it. A view therefore keeps its filters and rows when the user
 * switches away and back.
 */
using Common.Services;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.DerateSetting
{
    /// <summary>
    /// DerateSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class DerateSettingControl : UserControl
    {
        SellerManageControl _SellerManageControl = null;
        DerateRecordControl _DerateRecordControl = null;
        SellerChargeRecordControl _SellerChargeRecordControl = null;
        public DerateSettingControl()
        {
            InitializeComponent();
            // If btnSeller_Checked is attached to this button's Checked event, this line shows the
            // seller view as soon as the control is built, after the same permission check.
            btnSeller.IsChecked = true;
        }

        private void btnSeller_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010301"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Warning);
                return;
            }
            if (_SellerManageControl == null)
                _SellerManageControl = new SellerManageControl();
            // Clearing first leaves exactly one view in the grid.
            gdContent.Children.Clear();
            gdContent.Children.Add(_SellerManageControl);
        }

        private void btnChargeRecord_Checked(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010303"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Warning);
                return;
            }
            if (_SellerChargeRecordControl == null)
                _SellerChargeRecordControl = new SellerChargeRecordControl();
            gdContent.Children.Clear();
            gdContent.Children.Add(_SellerChargeRecordControl);
        }

        private void btnDerateRecord_Checked(object sender, RoutedEventArgs e)
        {
            // This handler checks the same permission code as the recharge records handler above.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK010303"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Warning);
                return;
            }
            if (_DerateRecordControl == null)
                _DerateRecordControl = new DerateRecordControl();
            gdContent.Children.Clear();
            gdContent.Children.Add(_DerateRecordControl);
        }
    }
}
