/*
 * Lets a user change their own password in a dialog. The constructor shows the account and
 * localizes the labels. The OK handler checks the input, stores an MD5 hash of the new password
 * through SysUserServices and closes with DialogResult true. The SysUser passed in is shared
 * state: its Password is compared against the hashed old password, and it is overwritten only
 * after the database update succeeds.
 */
using System.Windows;
using System.Windows.Input;
using Common.Entities;
using Common.Core;
using Common.Utilities.Helpers;
using Common.Services;
using Common.Utilities;
using Common.Core.Security;
using Framework.Controls;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;


namespace ParkSettingManage
{
    /// <summary>
    /// ModifyUserPwdWin.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyUserPwdWin : BaseWindow
    {
        private SysUser _User;
        public ModifyUserPwdWin(SysUser user)
        {
            InitializeComponent();
            _User = user;
            this.tbUserName.Text = user.UserName;
            this.tbUserID.Text = user.UserAccount;
            // Each caption is looked up by a language key, with the text from the XAML passed as
            // the second argument.
            this.Title = LanguagerManager.GetLngValue("ln_ctr_Modifypassword", this.Title);
            this.lbuser.Text = LanguagerManager.GetLngValue("ln_login_dbuser", this.lbuser.Text);
            this.lbAccount.Text = LanguagerManager.GetLngValue("ln_ctr_Account", this.lbAccount.Text);
            this.lbOldPwd.Text = LanguagerManager.GetLngValue("ln_ctr_Oldpassword", this.lbOldPwd.Text);
            this.lbNewPwd.Text = LanguagerManager.GetLngValue("ln_ctr_Newpassword", this.lbNewPwd.Text);
            this.lbComfirmPwd.Text = LanguagerManager.GetLngValue("ln_ctr_ConfirmPassword", this.lbComfirmPwd.Text);
        }

        private void btnclose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnok_Click(object sender, RoutedEventArgs e)
        {
            // Only the new password is checked for being empty; an empty old password is still
            // hashed and compared below.
            if (pbPassword.Password.IsEmpty())
            {
                MessageHelper.Show("密码不能为空", MessageType.Warning, 5);
                return;
            }
            string oldpwd = MD5.Encrypt(pbOldPassword.Password);//加密原密码
            // The stored Password holds a hash, so the typed old password is hashed the same way
            // before the plain string comparison.
            if (_User.Password != oldpwd)
            {
                MessageHelper.Show("原密码不正确", MessageType.Warning, 5);
                return;
            }

            if (pbPassword.Password != pbPassword2.Password)
            {
                MessageHelper.Show("新密码与确认密码不一致，请修改", MessageType.Warning, 5);
                return;
            }

            // The update goes through a copy built by CloneUtil.Clone, so a failed Update leaves
            // _User untouched; _User gets the new hash only after success.
            SysUser newUser = new SysUser();
            CloneUtil.Clone(newUser, _User);
            string pwd = MD5.Encrypt(pbPassword.Password);//加密
            newUser.Password = pwd;
            if (!SysUserServices.Update(newUser))
            {
                MessageHelper.Show("修改密码失败！", MessageType.Warning, 5);
                return;
            }
            _User.Password = pwd;
            this.DialogResult = true;

        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so this check guards it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
