/*
 * Dialog that creates a user or edits the one passed in, collecting name, account, password,
 * roles, a fee display scale and a visitor car model. The constructor fills the role list with the
 * company's roles and the car model list with a placeholder plus the shared car models. In edit
 * mode it then copies the user's values into the controls and ticks the roles the user already
 * has. btnSave_Click validates the input, writes the controls into a SysUser through UpdateModel,
 * builds new role mappings from the ticked roles and calls the service's Update or Add. After a
 * successful save, DialogResult becomes true and the public _model holds the saved user for the
 * caller to read.
 */
using Common.Core;
using Common.Core.Enums;
using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.UserSetting
{
    /// <summary>
    /// SysUserEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class SysUserEditWin
    {
        /// <summary>
        /// Null means add mode; after a successful add it is set to the new user so the caller can
        /// read it.
        /// </summary>
        public SysUser _model = null;
        ObservableCollection<SysRoles> _SysRoles = new ObservableCollection<SysRoles>();
        ObservableCollection<ParkCarModel> _ParkCarModels = new ObservableCollection<ParkCarModel>();

        public SysUserEditWin(SysUser model = null)
        {
            InitializeComponent();
            _model = model;
            this.lbRoles.ItemsSource = _SysRoles;
            this.cbEditVisitorCarmodel.ItemsSource = _ParkCarModels;

            // Placeholder at index 0 with an empty CarModelID; it stands for no visitor car model,
            // and UpdateModel saves it as an empty ID.
            _ParkCarModels.Add(new ParkCarModel() { CarModelID = "", CarModelName = "未设置" });
            foreach (var item in ShareData.CarModels.Values)
            {
                _ParkCarModels.Add(item);
            }
            var roles = SysRolesServies.QuerySysRolesByCompanyId(ShareData.Parkinfo.Village.CPID);
            foreach (var item in roles)
            {
                _SysRoles.Add(item);
            }
            // The default selection is the placeholder; edit mode overrides it only when the
            // user's stored car model ID matches a shared car model.
            cbEditVisitorCarmodel.SelectedIndex = 0;
            if (_model != null)
            {
                txtName.Text = _model.UserName;
                txtAccount.Text = _model.UserAccount;
                // Maps the scale to a combo index as (1 - scale) * 10. For example, a scale of 0.8
                // gives index 2, and UpdateModel turns index 2 back into 1 - 2 * 0.1 = 0.8.
                cbDisPlayFeeScale.SelectedIndex = (((decimal)1 - _model.DisPlayFeeScale) * 10).ToInt();
                var mod = ShareData.CarModels.Values.Find(c => c.CarModelID == _model.EditVisitorCarModelID);
                if (mod != null)
                {
                    cbEditVisitorCarmodel.SelectedItem = mod;

                }
                var usrroles = SysRolesServies.QuerySysRolesByUserId(_model.RecordID);
                foreach (var item in usrroles)
                {
                    // Ticks only roles present in the company list; a role of the user that isn't
                    // in that list stays unticked, so it is left out of the mappings built on
                    // save.
                    var sysrole = _SysRoles.Find(s => s.RecordID == item.RecordID);
                    if (sysrole != null)
                    {
                        sysrole.IsChecked = true;
                    }
                }
                // The admin account's login name can't be changed in this dialog.
                if (_model.UserAccount.ToUpper() == "ADMIN")
                {
                    this.txtAccount.IsReadOnly = true;
                }
            }
            InitLan();
        }

        private void InitLan()
        {
            this.lbUsername.Text = LanguagerManager.GetLngValue("ln_login_user", this.lbUsername.Text.ToString());
            this.lbUserAccount.Text = LanguagerManager.GetLngValue("ln_ctr_Account", this.lbUserAccount.Text.ToString());
            this.lbPassowrd.Text = LanguagerManager.GetLngValue("ln_login_pwd", this.lbPassowrd.Text.ToString());

            // For any language other than Chinese, the fee display and visitor car model panels
            // are hidden; their fields are still written on save from the controls' current
            // selections.
            if (LanguagerManager.LangType != LanguageType.CN)
            {
                this.spDisPlayfee.Visibility = System.Windows.Visibility.Collapsed;
                this.spEditVisitor.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称", Framework.Utils.Enums.MessageType.Tip,5);
                return;
            }
            bool hasRole = false;
            // At least one ticked role is needed before anything is saved.
            foreach (var item in _SysRoles)
            {
                if (item.IsChecked)
                {
                    hasRole = true;
                    break;
                }
            }
            if (!hasRole)
            {
                MessageHelper.Show("未关联任何角色",Framework.Utils.Enums.MessageType.Tip, 5);
                return;
            }

            var chkuser = SysUserServices.QuerySysUserByUserAccount(this.txtAccount.Text);
            // Rejects an account already used by another user; in edit mode, a match with the
            // user's own record is allowed.
            if (chkuser != null && (_model == null || chkuser.RecordID != _model.RecordID))
            {
                MessageHelper.Show("账号已经存在",Framework.Utils.Enums.MessageType.Tip, 5);
                return;
            }
            
            if (_model != null)
            {
                UpdateModel(_model);
                // Mappings get new record IDs on every save and come only from the ticked roles.
                var mappings = GetSysUserRolesMappings(_model.RecordID);
                bool suceess = SysUserServices.Update(_model, mappings);
                if (!suceess)
                {
                    MessageHelper.Show("修改失败", Framework.Utils.Enums.MessageType.Tip, 5);
                    return;
                }
            }
            else
            {

                var m = new SysUser();
                // The new user's ID is made here, before the mappings are built, so that each
                // mapping can refer to it.
                m.RecordID = Common.Utilities.GuidGenerator.GetGuidString();
                UpdateModel(m);
                var mappings = GetSysUserRolesMappings(m.RecordID);
                bool suceess = SysUserServices.Add(m, mappings);
                if (!suceess)
                {
                    MessageHelper.Show("添加失败",  Framework.Utils.Enums.MessageType.Tip,5);
                    return;
                }
                else
                {
                    // _model changes only on success, so a failed add leaves it null.
                    this._model = m;
                }
            }
            // Reached only after a successful add or update; it closes the dialog with a true
            // result.
            this.DialogResult = true;
        }

        private List<SysUserRolesMapping> GetSysUserRolesMappings(string userId)
        {
            var mappings = new List<SysUserRolesMapping>();
            foreach (var item in _SysRoles)
            {
                if (!item.IsChecked)
                {
                    continue;
                }
                var map = new SysUserRolesMapping();
                map.RecordID = Common.Utilities.GuidGenerator.GetGuidString();
                map.UserRecordID = userId;
                map.RoleID = item.RecordID;
                mappings.Add(map);
            }
            return mappings;
        }

        private void UpdateModel(SysUser model)
        {
            model.UserName = txtName.Text;
            model.UserAccount = txtAccount.Text;
            // Records the logged-in user as the one who added the user, on edits as well as adds.
            model.AddUserRecordId = ShareData.LoginUser.RecordID;
            // A blank or whitespace-only password is stored as an empty string, and any other is
            // MD5-encrypted; in edit mode, leaving the box empty also sets Password to the empty
            // string.
            model.Password = string.IsNullOrWhiteSpace(txtPassword.Password) ? string.Empty : Common.Core.Security.MD5.Encrypt(txtPassword.Password);
            model.CPID = ShareData.Parkinfo.Village.CPID;
            // Inverse of the constructor's mapping: index 0 gives 1 and index 3 gives 0.7.
            model.DisPlayFeeScale = (1 - cbDisPlayFeeScale.SelectedIndex * 0.1).ToDecimal();
            if (cbEditVisitorCarmodel.SelectedItem == null)
            {
                model.EditVisitorCarModelID = "";
            }
            else
            {
                model.EditVisitorCarModelID = (cbEditVisitorCarmodel.SelectedItem as ParkCarModel).CarModelID;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
