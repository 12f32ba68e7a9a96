/*
 * Adds or edits a visitor account that belongs to one department. Passing an existing
 * VisitorAccount puts the window in edit mode, where its fields are shown and the password panel
 * is hidden; without one, saving creates a new account. Both paths copy the form into the entity
 * through UpdateModel, which also stamps the department id given to the constructor. The dialog
 * closes with true only when the service reports success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Framework.Controls;
using Common.Entities;
using Common.Services;
using ParkSetting.Common;
using Common.Entities.BaseData;
using Common.Utilities.Helpers;
using Common.Utilities;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
using Common.Services.Park;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 部门访客账号编辑窗
    /// </summary>
    public partial class VisitorAccountEditWin : BaseWindow
    {
        VisitorAccount _Model = null;

        /// <summary>
        /// Department id from the constructor, written to every saved account by UpdateModel.
        /// </summary>
        string DeptID = "";

        public VisitorAccountEditWin(string deptid, VisitorAccount model = null)
        {
            InitializeComponent();

            DeptID = deptid;
            _Model = model;

            if (_Model != null)
            {
                // The password panel is hidden in edit mode, but the box is still filled from the
                // model. This lets the password check in btnSave_Click pass, and the stored
                // password is written back unchanged.
                spPassword.Visibility = System.Windows.Visibility.Collapsed;

                txtAccountName.Text = _Model.AccountName;
                txtAccount.Text = _Model.AccountID;
                txtReason.Text = _Model.Remark;
                txtAccountPwd.Password = _Model.AccountPwd;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtAccountName.Text.IsEmpty())
            {
                MessageHelper.Show("请填写访客账户");
                return;
            }

            if (txtAccount.Text.IsEmpty())
            {
                MessageHelper.Show("请填写访客账户");
                return;
            }

            // All three fields are required. An empty one shows a message and keeps the dialog
            // open.
            if (txtAccountPwd.Password.IsEmpty())
            {
                MessageHelper.Show("请填写账户密码");
                return;
            }

            try
            {
                if (_Model != null)
                {
                    UpdateModel(_Model);

                    bool result = VisitorAccountServices.Update(_Model);

                    if (!result)
                    {
                        MessageHelper.Show("设置部门访客失败");
                        return;
                    }

                    DialogResult = true;
                }
                else
                {
                    VisitorAccount model = new VisitorAccount();

                    UpdateModel(model);

                    bool result = VisitorAccountServices.Add(model);

                    if (!result)
                    {
                        MessageHelper.Show("设置部门访客失败");
                        return;
                    }
                    // The new account is kept in _Model only after Add succeeds.
                    _Model = model;

                    DialogResult = true;
                }
            }catch(Exception ex)
            {
                // Exceptions from either service call are logged and shown, and the dialog stays
                // open.
                ExceptionsServices.AddExceptions(ex, "设置部门访客失败");
                MessageHelper.Show("设置部门访客失败");
            }
        }

        private void UpdateModel(VisitorAccount model)
        {
            model.AccountPwd = txtAccountPwd.Password;
            model.Remark = txtReason.Text;
            model.AccountID = txtAccount.Text;
            model.AccountName = txtAccountName.Text;
            model.DeptID = DeptID;
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
