/*
 * Creates the default company, village and account from locally entered values. The constructor
 * localizes the labels through LanguagerManager and pre-fills a company name that ends in a
 * timestamp. Typing a village name replaces the company name with the village name plus a
 * localized suffix. btnSave_Click validates both names and calls
 * CompanyServices.InitSystemDefaultCompanyCS with the path of SystemModule.xml. On success it
 * raises OnInitCompeleted so the hosting window can close.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Framework.Utils.Enums;

using Framework.Utils.Helpers;
using Common.Core;
using ParkSetting.Common;
using Common.Entities;
using Framework.Common;
using Common.Services;
using System.IO;

using Common.Services.Park;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// InitFromLocalControl.xaml 的交互逻辑
    /// </summary>
    public partial class InitFromLocalControl : UserControl
    {
        /// <summary>
        /// Raised with a null sender and null args after a successful initialization; InitTypeWin
        /// handles it by showing a message and closing.
        /// </summary>
        public event EventHandler OnInitCompeleted;
        public InitFromLocalControl()
        {
            InitializeComponent();
            lbCompany.Text = LanguagerManager.GetLngValue("ln_ctr_Company", lbCompany.Text);
            lbVillageName.Text = LanguagerManager.GetLngValue("ln_ctr_Village", lbVillageName.Text);
            lbAccount.Text = LanguagerManager.GetLngValue("ln_ctr_DefaultAccount", lbAccount.Text);
            lbPassword.Text = LanguagerManager.GetLngValue("ln_ctr_DefaultPassword", lbPassword.Text);
            // Appends the current time to the minute in yyyyMMddHHmm form to the localized default
            // company name.
            txtCompany.Text = LanguagerManager.GetLngValue("ln_ctr_Company", "默认公司") + DateTime.Now.ToString("yyyyMMddHHmm");
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The empty check trims the village name, but the length checks below use the
            // untrimmed text, so spaces count toward the five-character minimum.
            if (txtVillage.Text.Trim().IsEmpty())
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_entername", "请输入小区名称"), MessageType.Error);
                return;
            }
            if (txtCompany.Text.Length < 5)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_Thenameistooshort", "公司名称太短"), MessageType.Error);
                return;
            }
            if (txtVillage.Text.Length < 5)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_Thenameistooshort", "小区名称太短"), MessageType.Error);
                return;
            }
            // SystemModule.xml is looked up in the application's base directory.
            string sysModelFilePath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "SystemModule.xml");
            string message = "";
            // The names are trimmed, but the user name and password are passed as typed. On
            // failure, message holds the reason, which is appended to the error text.
            if (CompanyServices.InitSystemDefaultCompanyCS(txtVillage.Text.Trim(), txtCompany.Text.Trim(), txtUser.Text, txtPwd.Text, sysModelFilePath, out message))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationsuccess", "初始化账户成功"), MessageType.Success);
                if (this.OnInitCompeleted != null)
                {
                    this.OnInitCompeleted(null, null);
                }
            }
            else
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "初始化账户失败") + message, MessageType.Error);
            }
        }

        /// <summary>
        /// Every edit to the village name overwrites the company field, discarding the timestamped
        /// default and any manual edits to it.
        /// </summary>
        private void TxtVillage_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtCompany.Text = txtVillage.Text + LanguagerManager.GetLngValue("ln_ctr_Company", "公司");
        }
    }
}
