/*
 * Dialog that creates a role or renames the one passed in. The constructor fills the name box in
 * edit mode and localizes the label and title. btnSave_Click requires a name, writes the name and
 * the current park's company ID through UpdateModel, and calls UpdateRole or AddSysRole. A
 * successful save sets DialogResult to true; a failure shows a message and keeps the dialog open.
 */
using Common.Core;
using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.UserSetting
{
    /// <summary>
    /// RoleEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class RoleEditWin
    {
        /// <summary>
        /// Null in add mode; replaced by the new role after a successful add.
        /// </summary>
        private SysRoles _model = null;
        public RoleEditWin(SysRoles model = null)
        {
            InitializeComponent();
            this._model = model;
            if (_model != null)
            {
                txtName.Text = _model.RoleName;
            }
            this.lbRoleName.Text = LanguagerManager.GetLngValue("ln_ctr_Rolename", this.lbRoleName.Text.ToString());
            this.Title = LanguagerManager.GetLngValue("ln_ctr_RoleSet", this.Title.ToString());
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称", Framework.Utils.Enums.MessageType.Tip,5);
                return;
            }
            if (_model!=null)
            {
                UpdateModel(_model);
                bool suceess = SysRolesServies.UpdateRole(_model);
                if (!suceess)
                {
                    MessageHelper.Show("修改失败", Framework.Utils.Enums.MessageType.Tip,5);
                    return;
                }
            }
            else
            {
                var m = new SysRoles();
              
                // Only the name and the company ID are set before the add call.
                UpdateModel(m);
                bool suceess = SysRolesServies.AddSysRole(m);
                if (!suceess)
                {
                    MessageHelper.Show("添加失败", Framework.Utils.Enums.MessageType.Tip,5);
                    return;
                }
                else
                {
                    this._model = m;
                }
            }
            this.DialogResult = true;
        }

        private void UpdateModel(SysRoles model)
        {
            model.RoleName = txtName.Text;
            // Ties the role to the current park's company, the same ID SysUserEditWin uses to list
            // roles.
            model.CPID = ShareData.Parkinfo.Village.CPID;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing with false tells the caller that nothing was saved.
            this.DialogResult = false;
        }
    }
}
