/*
 * Lists the users of the current park in a grid along with their role names, and lets the user
 * add, edit, refresh and delete them. After each change, LoadData rebuilds the bound collection
 * from the services, so the grid shows the stored data again. Add, edit and delete first check an
 * authorization code for the logged-in user, and a double-click also starts an edit. Add and edit
 * go through SysUserEditWin. Afterwards its public _model is read to update the shared
 * ShareData.SysUsers cache, and also ShareData.LoginUser when the edited user is the one logged
 * in.
 */
using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParkSettingManage.Controls.UserSetting
{
    /// <summary>
    /// PurviewManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class PurviewManageControl
    {
        /// <summary>
        /// The grid is bound to this collection once, in the constructor; LoadData refills this
        /// same instance, so the binding never has to be set again.
        /// </summary>
        ObservableCollection<SysUser> _SysUsers = new ObservableCollection<SysUser>();
        public PurviewManageControl()
        {
            InitializeComponent();

            this.dgModels.ItemsSource = _SysUsers;
            LoadData();
            InitLan();
        }

        private void InitLan()
        {
            this.dcAccount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Account", this.dcAccount.Header.ToString());
            this.dcName.Header = Common.Core.LanguagerManager.GetLngValue("ln_login_user", this.dcName.Header.ToString());
            this.dcRoleName.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Rolename", this.dcRoleName.Header.ToString());
        }

        private void LoadData()
        {
            // Cleared first so that repeated calls from each button don't duplicate rows.
            _SysUsers.Clear();
            var users = SysUserServices.QuerySysUserByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in users)
            {
                var mappings = SysUserServices.QuerySysUserRolesMappingByUserId(item.RecordID);
                var roleIds = new List<string>();
                foreach (var m in mappings)
                {
                    roleIds.Add(m.RoleID);
                }
                // Users with no role mappings skip the role query and keep whatever RoleNames the
                // user query returned. For example, mappings to two roles named Operator and
                // Cashier give "Operator,Cashier".
                if (roleIds.Count > 0)
                {
                    var roles = SysRolesServies.QuerySysRolesByRoleIds(roleIds);
                    item.RoleNames = roles.Join(",", c => c.RoleName);
                }
                _SysUsers.Add(item);
            }
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            //目前有两层菜单 操作权限 所以添加和修改在这里判断
            bool bll = SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01060301");
            if (!bll)
            {
                MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Tip, 5);
                return;
            }
            // With no model, SysUserEditWin runs in add mode; on success its _model holds the new
            // user, including the RecordID it generated.
            SysUserEditWin win = new SysUserEditWin();
            win.Owner = ShareData.MainWindow;
            // ShowDialog returns a nullable bool, which is true only when the window set
            // DialogResult to true after a successful save.
            if ((bool)win.ShowDialog())
            {
                //添加到用户集合中
                ShareData.SysUsers.Add(win._model.RecordID, win._model);
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // The account named admin, compared case-insensitively, skips the edit authorization
            // check; add and delete check the code for every user.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                bool bll = SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01060302");
                if (!bll)
                {
                    MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Tip, 5);
                    return;
                }
            }
            var m = this.dgModels.SelectedItem as SysUser;
            // If nothing is selected, it returns without a message, unlike delete.
            if (m == null)
            {
                return;
            }
            SysUserEditWin win = new SysUserEditWin(m);
            win.Owner =ShareData.MainWindow;
            if ((bool)win.ShowDialog())
            {
                // The cache is updated only for users already in it; a missing key is not added
                // here.
                if (ShareData.SysUsers.ContainsKey(win._model.RecordID))
                {
                    ShareData.SysUsers[win._model.RecordID] = win._model;
                }
                //重新修改登录账号的信息
                if (ShareData.LoginUser.RecordID == win._model.RecordID)
                {
                   
                    // Keeps the logged-in session's user object in step with the values just
                    // saved.
                    ShareData.LoginUser = win._model;
                }
                LoadData();
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            bool bll = SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01060303");//03：删除
            if (!bll)
            {
                MessageHelper.Show("你无权进行此操作", Framework.Utils.Enums.MessageType.Tip, 5);
                return;
            }
            var m = this.dgModels.SelectedItem as SysUser;
            if (m == null)
            {
                MessageHelper.Show("请选择要删除的用户信息",  Framework.Utils.Enums.MessageType.Tip,5);
                return;
            }
            // Default users can't be deleted, even with the delete permission.
            if (m.IsDefaultUser == YesOrNo.Y)
            {
                MessageHelper.Show("不能删除默认账户信息", Framework.Utils.Enums.MessageType.Tip, 5);
                return;
            }
            // An account reading admin in any case is blocked only when it is the same record the
            // service returns for the account "admin".
            if (m.UserAccount.ToUpper() == "ADMIN")
            {
                var admin = SysUserServices.QuerySysUserByUserAccount("admin");
                if (admin.RecordID == m.RecordID)
                {
                    MessageHelper.Show("不能删除admin账户", Framework.Utils.Enums.MessageType.Tip, 5);
                    return;
                }
            }
            // Nothing is deleted unless the user answers Yes.
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定删除选中的用户信息吗？", "系统提示") != MessageBoxResult.Yes)
            {
                return;
            }
            try
            {
                bool suceess = SysUserServices.Delete(m.RecordID);
                if (!suceess)
                {
                    MessageHelper.Show("删除失败", Framework.Utils.Enums.MessageType.Tip,5);
                    return;
                }
                else
                {
                    // The cache entry is removed only after the service reports success.
                    ShareData.SysUsers.Remove(m.RecordID);
                    LoadData();
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from the delete are logged and then shown with the same failure
                // message as a false result.
                ExceptionsServices.AddExceptions(ex, "删除用户失败");
                MessageHelper.Show("删除失败", Framework.Utils.Enums.MessageType.Tip, 5);
            }
        }

        private void DgModels_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reuses the edit handler, which ignores its arguments, so a double-click goes through
            // the same permission check and selection test as the button.
            btnModify_Click(null, null);
        }
    }
}
