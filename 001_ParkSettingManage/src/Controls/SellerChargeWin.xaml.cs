/*
 * A dialog that tops up a seller's balance. It shows the seller's name, number and current
 * balance, and it keeps a preview of the resulting balance up to date as the amount is typed. On
 * save it checks the amount, calls the seller charge service with the logged-in user, and closes
 * with DialogResult true on success. Failures are reported by message, and exceptions are also
 * logged through the exception service.
 */
using System;
using System.Windows;
using Framework.Utils.Helpers;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// SellerChargeWin.xaml 的交互逻辑
    /// </summary>
    public partial class SellerChargeWin : Framework.Controls.BaseWindow
    {

        Common.Entities.ParkSeller _Model;


        public SellerChargeWin(Common.Entities.ParkSeller model)
        {
            InitializeComponent();

            _Model = model;
            txtPlatenumber.Text = _Model.SellerName;
            txtUserName.Text = _Model.SellerNo;

            txtBalance.Text = _Model.Balance.ToString();

            // The preview starts equal to the current balance, since no amount has been entered
            // yet.
            txtNewMoney.Text = _Model.Balance.ToString();

        }






        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Amounts of 0 or less are rejected, so only positive top-ups reach the service.
            if (txtChargeMoney.Text.ToDecimal() <= 0)
            {
                Framework.Utils.Helpers.MessageHelper.Show("充值金额无效，请检查", Framework.Utils.Enums.MessageType.Info);
                return;
            }


            if (txtChargeMoney.Text.ToDecimal() + _Model.Balance < 0)
            {
                Framework.Utils.Helpers.MessageHelper.Show("退款后,余额将小于0，无法操作", Framework.Utils.Enums.MessageType.Info);
                return;
            }
            decimal chargeMoney = txtChargeMoney.Text.ToDecimal();
            try
            {

                bool result = Common.Services.Park.ParkSellerServices.SellerCharge(_Model.SellerID, chargeMoney, ParkSetting.Common.ShareData.LoginUser.RecordID, Common.Entities.OrderPayWay.NO, "", "");

                if (result == false)
                {
                    Framework.Utils.Helpers.MessageHelper.Show("充值失败", Framework.Utils.Enums.MessageType.Info);
                    return;
                }

                Framework.Utils.Helpers.MessageHelper.Show("充值成功", Framework.Utils.Enums.MessageType.Info);

                this.DialogResult = true;

            }
            catch (Exception ex)
            {
                Common.Services.ExceptionsServices.AddExceptions(ex, "商家充值失败");

                Framework.Utils.Helpers.MessageHelper.Show("商家充值失败", Framework.Utils.Enums.MessageType.Info);

            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void TxtChargeMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire while the XAML is still loading, before txtNewMoney exists, so
            // the handler returns early in that case.
            if (txtNewMoney == null)
            {
                return;
            }

            // The preview is recomputed from the displayed balance text; for example, a balance of
            // 50 and an amount of 20 shows 70.
            txtNewMoney.Text = (txtBalance.Text.ToDecimal() + txtChargeMoney.Text.ToDecimal()).ToString();
        }
    }
}
