/*
 * Recharges or refunds the stored balance of a vehicle grant. The window shows the current balance
 * and keeps a live new-balance figure as the amount is typed. Save checks the amount in order:
 * zero is rejected, anything over 100000 is rejected, and a negative amount is a refund that needs
 * confirmation and must not take the balance below zero. It then calls RenewalsOrRecharge with the
 * grant's GID and writes an operation log. For example, with a balance of 50, an amount of -30
 * refunds and leaves 20, while -60 is blocked.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// ValueCarChargeWin.xaml 的交互逻辑
    /// </summary>
    public partial class ValueCarChargeWin : Framework.Controls.BaseWindow
    {
        ParkGrantView _Model = null;
        public ValueCarChargeWin(ParkGrantView model)
        {
            InitializeComponent();
            _Model = model;
            txtPlatenumber.Text = _Model.PlateNo;
            txtUserName.Text = _Model.EmployeeName;
            txtBalance.Text = _Model.Balance.ToString();
            // The new balance starts equal to the current balance until an amount is entered.
            txtNewMoney.Text = _Model.Balance.ToString();
            Title = LanguagerManager.GetLngValue("ln_view_valuecharge", this.Title);
            lbOldBlance.Text = LanguagerManager.GetLngValue("ln_ctr_oldBlance", lbOldBlance.Text);
            lbChargeAmount.Text = LanguagerManager.GetLngValue("ln_ctr_chargeAmount", lbChargeAmount.Text);
            lbNewMoney.Text = LanguagerManager.GetLngValue("ln_ctr_NewBlance", lbNewMoney.Text);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtChargeMoney.Text.ToDecimal() == 0)
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationfailed", "充值金额无效，请检查"));
                return;
            }
            if (this.txtChargeMoney.Text.ToDecimal() > 100000)
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationfailed", "充值金额无效,充值金额过大"));
                return;
            }
            if (this.txtChargeMoney.Text.ToDecimal() < 0)
            {
                if (MessageHelper.MessageYesNo(this, Common.Core.LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "重置金额小于0，将执行退款操作，确定要继续么？")) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            // Uses the balance captured when the dialog opened: a balance of 50 with an amount of
            // -60 gives -10 and is stopped here.
            if (this.txtChargeMoney.Text.ToDecimal() + _Model.Balance < 0)
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationfailed", "退款后,余额将小于0，无法操作"));
                return;
            }
            try
            {
                string entityGuid = _Model.GID;
                Common.Entities.BaseCarType intCarType = _Model.BaseCarType;
                Decimal? intPayMoney = this.txtChargeMoney.Text.ToDecimal();
                // Passes EmployeeType.Other as the type, the logged-in user's RecordID, the
                // current time and the same time one year later, and an empty final string.
                bool isSuccess = ParkGrantServices.RenewalsOrRecharge(entityGuid, (int)EmployeeType.Other, intPayMoney.Value, ShareData.LoginUser.RecordID, DateTime.Now, DateTime.Now.AddYears(1), "");
                if (!isSuccess)
                {
                    // The failure message depends on the sign of the amount, refund or recharge.
                    if (intPayMoney < 0)
                    {
                        MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationfailed", "退款失败"));
                    }
                    else
                    {
                        MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationfailed", "充值失败"));
                    }
                    return;
                }
                if (intPayMoney < 0)
                {
                    MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationsuccess", "退款成功"));
                    // The before and after balances in the log are computed from _Model.Balance as
                    // loaded, not reread after the call.
                    OperateLogServices.AddOperateLog("车辆管理", "车辆退款", OperateType.Repair, string.Format("车牌:{0},退款前余额:{1},退款后余额{2},退款金额{3}", this.txtPlatenumber.Text, _Model.Balance, _Model.Balance + intPayMoney.Value, intPayMoney.Value));
                }
                else
                {
                    MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationsuccess", "充值成功"));
                    OperateLogServices.AddOperateLog("车辆管理", "车辆充值", OperateType.Repair, string.Format("车牌:{0},充值前余额:{1},充值后余额{2},充值金额{3}", this.txtPlatenumber.Text, _Model.Balance, _Model.Balance + intPayMoney.Value, intPayMoney.Value));
                }
                // Set only after a successful call, so the caller can refresh the list only in
                // that case.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                ExceptionsServices.AddExceptions(ex, "车辆充值失败");
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_operationfailed", "车辆充值失败"));
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// The null check covers events raised while the window is still being built, before
        /// txtNewMoney exists.
        /// </summary>
        private void TxtChargeMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.txtNewMoney == null)
                return;

            // For example, a balance of 50 and an amount of 20 shows 70, and an amount of -30
            // shows 20.
            this.txtNewMoney.Text = (txtBalance.Text.ToDecimal() + txtChargeMoney.Text.ToDecimal()).ToString();

        }

    }

}
