/*
 * Hosts two pages that a pair of toggle buttons switches between. btnUser shows the role page and
 * btnPurview shows PurviewManageControl. Both pages are created once, as fields, so
 * RoleManageControl already loads its data when this control is built. The same page instances are
 * swapped into gdContent each time.
 */
using Framework.Controls;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;
using Common.Core;

namespace ParkSettingManage.Controls.UserSetting
{
    /// <summary>
    /// Interaction logic for UserSettingControl.xaml
    /// </summary>
    public partial class UserSettingControl : UserControl
    {
        PurviewManageControl _PurviewManageControl = new PurviewManageControl();
        RoleManageControl _RoleManageControl = new RoleManageControl();

        public UserSettingControl()
        {
            InitializeComponent();
            // Checking btnUser at start-up is meant to show the role page first.
            btnUser.IsChecked = true;
            InitLan();
        }
        private void InitLan()
        {
          // btnUser gets the role-management text and btnPurview the user-management text, with
          // each button's current text passed as the second argument.
          btnUser.Text = LanguagerManager.GetLngValue("ln_ctr_Rolemanage", btnUser.Text.ToString());
          btnPurview.Text = LanguagerManager.GetLngValue("ln_ctr_Usermanage", btnPurview.Text.ToString());
        }
        private void btnUser_Checked(object sender, RoutedEventArgs e)
        {
            // Any account other than ADMIN (case-insensitive) needs right PK010601. When the right
            // is missing, gdContent keeps whatever page it showed before.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID,
           "PK010601"))
                {
                    Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作");
                    return;
                }
            }
            gdContent.Children.Clear();
            gdContent.Children.Add(_RoleManageControl);
        }

        private void btnPurview_Checked(object sender, RoutedEventArgs e)
        {
            // The second page is guarded by right PK010603 and follows the same rules as the role
            // page.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID,
           "PK010603"))
                {
                    Framework.Utils.Helpers.MessageHelper.Show("你无权进行此操作");
                    return;
                }
            }
            gdContent.Children.Clear();
            gdContent.Children.Add(_PurviewManageControl);
        }
    }
}
