/*
 * Renews a monthly parking grant from a WPF dialog. The constructor fills the form from the grant
 * and its car type, and derives a default new end date and amount from the chosen month count. It
 * then checks whether the car is still inside with unpaid temporary fees. LoadPlatenumberFee keeps
 * the open entry record and its rate result in fields; btnChargeFee_Click turns them into a paid
 * cash order and then runs the check again. btnSave_Click submits the renewal, may queue a receipt
 * print at idle priority, writes an operation log and closes the dialog with a true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Common.Core;
using Common.Entities;
using Common.Entities.Parking;
using Common.Entities.Validation;
using Common.Services;
using Common.Services.Park;
using ParkSetting.Common;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// MonthChargeWin.xaml 的交互逻辑
    /// </summary>
    public partial class MonthChargeWin
    {
        /// <summary>
        /// Grant being renewed; every handler reads its GID, plate, dates and car type from here.
        /// </summary>
        ParkGrantView _Model = null;
        /// <summary>
        /// Unit price per month passed in by the caller; the amount shown is this times the lot
        /// count times the months.
        /// </summary>
        decimal _Amount = 0;
        /// <summary>
        /// Lot count multiplier; stays 1 unless the grant has a non-empty PKLot, in which case
        /// PKLotNum is used.
        /// </summary>
        int _pknum = 1;
        /// <summary>
        /// Rate result from the latest fee check; it stays null when no chargeable fee was found,
        /// and btnChargeFee_Click then refuses to settle.
        /// </summary>
        ResultAgs _currResultAgs = null;
        /// <summary>
        /// Latest entry record with no exit for the plate; its RecordID becomes the TagID of the
        /// settlement order.
        /// </summary>
        ParkIORecord _parkIORecord = null;
        /// <summary>
        /// One PrintDialog is created per window and reused by each print queued from
        /// btnSave_Click.
        /// </summary>
        PrintDialog printDialog = new PrintDialog();
        public MonthChargeWin(ParkGrantView model, decimal Amount)
        {
            InitializeComponent();
            _Model = model;
            _Amount = Amount;
            if (!_Model.PKLot.IsEmpty())
            {
                _pknum = _Model.PKLotNum;
            }
            if (!model.CarbitID.IsEmpty())
            {
                txtTipmsg.Text =  "车辆已经关联车位信息，将根据车位信息续期";

            }
            var cartype1 = ParkCarTypeServices.QueryParkCarTypeByRecordId(_Model.CarTypeID);
            // When the car type forbids changes, the amount box is read-only and the end date
            // picker is disabled, so both values come only from the month selection.
            if(cartype1.ChangeAmount ==false)
            {
                txtModifyTip.Visibility = Visibility.Visible;
                txtAmount.IsReadOnly = true;
                dtNewdateEnd.IsEnabled = false;
                dtNewdateEnd.ToolTip = "禁止修改有效期";
                txtAmount.ToolTip = "禁止修改有效期和续期金额";
                txtModifyAmoutmsg.Visibility = Visibility.Visible;
            }
            txtPlatenumber.Text = _Model.PlateNo;
            txtUserName.Text = _Model.EmployeeName;
            // With a linked car bit, the plate box shows the bit number and the name box also
            // carries the plate; the receipt and the log later copy these texts as they are.
            if (!model.CarbitID.IsEmpty())
            {
                var carbit = Common.Services.Park.ParkGrantServices.GetParkCarBitByRecordID(model.CarbitID);
                if (carbit != null)
                {
                    txtPlatenumber.Text = "车位号：" + carbit.CarBitNo;
                    txtUserName.Text = _Model.EmployeeName + "," + _Model.PlateNo;
                }
            }
            txtPklot.Text = _Model.PKLot;

            // An end date of MinValue means there was no earlier validity, so the old end becomes
            // today and the new start is one year before today.
            dtOlddateEnd.Value = _Model.EndDate == DateTime.MinValue ? DateTime.Now.Date:_Model.EndDate;
            if (_Model.EndDate == DateTime.MinValue)
            {
                dtNewdateStart.Value = DateTime.Now.Date.AddYears(-1);
            }
            else
            {
                dtNewdateStart.Value = _Model.BeginDate;
            }
            // Example: _Amount 150, _pknum 2, SelectedIndex 2 gives 3 months, an amount of 150 × 2
            // × 3 = 900.00 and a new end three months after the old end.
            dtNewdateEnd.Value = dtOlddateEnd.Value.Value.AddMonths(cbMonths.SelectedIndex + 1);
            txtAmount.Text = (_Amount * _pknum * (cbMonths.SelectedIndex + 1)).ToString("f2");
            LoadPlatenumberFee(model.PlateNo);
            //国际化
            Title = LanguagerManager.GetLngValue("ln_ctr_Monthlyrentrenewal", Title);
            lbcarbit.Text = LanguagerManager.GetLngValue("ln_ctr_Carbitname", lbcarbit.Text);
            lbMonths.Text = LanguagerManager.GetLngValue("ln_ctr_Renewal", lbMonths.Text);
            lbNEWEndTime.Text = LanguagerManager.GetLngValue("ln_ctr_newendtime", lbNEWEndTime.Text);
            lbOlddataend.Text = LanguagerManager.GetLngValue("ln_ctr_oldendtime", lbOlddataend.Text);
            lbnewdatastart.Text = LanguagerManager.GetLngValue("ln_ctr_newstarttime", lbnewdatastart.Text);
            lbAmount.Text = LanguagerManager.GetLngValue("ln_ctr_orderamount", lbAmount.Text);
            lbRemark.Text = LanguagerManager.GetLngValue("ln_ctr_remark", lbRemark.Text);
            lbMonth.Text = LanguagerManager.GetLngValue("ln_ctr_backupmonth", lbMonth.Text);
            // This runs after LoadPlatenumberFee, so for a non-Chinese UI the fee panel stays
            // hidden even when a fee was found, and btnSave_Click then asks no confirmation.
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                chkAutoPrint.Visibility = Visibility.Hidden;
                bdShouldpayfee.Visibility = Visibility.Hidden;
            }
        }

        private void LoadPlatenumberFee(string platenumber)
        {
            // State is reset first, so any early return leaves no stale result and the panel
            // hidden.
            _currResultAgs = null;
            bdShouldpayfee.Visibility = Visibility.Hidden;
            _parkIORecord = ParkIORecordServices.QueryCarLastNotExitIORecord(ShareData.Parkinfo.PKID, platenumber);
            if (_parkIORecord == null)
            {
                return;
            }
            // A grant that is still valid and that began before the car entered covers the stay,
            // so no temporary fee is looked up.
            if (_Model.EndDate > System.DateTime.Now && _parkIORecord.EntranceTime > _Model.BeginDate)
            {
                return;
            }
            if (_parkIORecord.AreaID.IsEmpty())
            {
                return;
            }
            // The rate is computed for the plate and area at the current time; the panel only
            // appears when a rate exists with an unpaid amount above zero.
            _currResultAgs = Common.CarInOutValidation.RateProcesser.VerificationAndGetRateResult(_parkIORecord.PlateNumber, _parkIORecord.AreaID, System.DateTime.Now, null);
            if (_currResultAgs == null)
                return;
            if (_currResultAgs.Rate == null)
                return; 
            if (_currResultAgs.Rate.UnPayAmount <= 0)
                return;
            bdShouldpayfee.Visibility = Visibility.Visible;
            txtShouldPayTempFee.Text = _currResultAgs.Rate.UnPayAmount.ToString("f2");
            ParkGate inParkGate = null ;
            if (!_parkIORecord.EntranceGateID.IsEmpty())
            { 
            inParkGate = ParkGateServices.QueryByRecordId(_parkIORecord.EntranceGateID);}
            // The message names the entrance gate when one can be found, and otherwise shows only
            // the entrance time.
            if (inParkGate == null)
            {
                txtChagefeeMsg.Text = _parkIORecord.EntranceTime.ToString("yyyy-MM-dd HH:mm:ss") + "入场,期间产生临时费用。";
            }
            else
            {
                txtChagefeeMsg.Text = _parkIORecord.EntranceTime.ToString("yyyy-MM-dd HH:mm:ss") + "从[" + inParkGate.GateName + "]入场,期间产生临时费用。";
            }
            
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!dtNewdateStart.Value.HasValue || !dtNewdateEnd.Value.HasValue)
            {
                MessageHelper.Show("请选择开始和结束日期", Framework.Utils.Enums.MessageType.Info, 5);
                return;
            }
            // A visible fee panel means unpaid temporary fees remain, so the user must confirm
            // before renewing.
            if (bdShouldpayfee.Visibility == Visibility.Visible)
            {
                if (MessageHelper.MessageYesNo(this, "有待结算的临停费用，确定要继续续期么？") != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            string remark = txtRemark.Text;
            string gid = _Model.GID;
            BaseCarType bascartype = _Model.BaseCarType;
            int month = cbMonths.SelectedIndex + 1;
            // The end is pushed to the last second of the chosen day, since
            // Date.AddDays(1).AddSeconds(-1) gives 23:59:59.
            DateTime startdate = dtNewdateStart.Value.Value.Date, enddate = dtNewdateEnd.Value.Value.Date.AddDays(1).AddSeconds(-1);
            decimal amount = txtAmount.Text.ToDecimal();
            // The amount is checked against 100000 before any service call is made.
            if (amount > 100000)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "续期失败,充值金额过大"), Framework.Utils.Enums.MessageType.Info, 5);
                return;
            }
            bool result = ParkGrantServices.RenewalsOrRecharge(gid,  month, amount, ShareData.LoginUser.RecordID, startdate, enddate, remark);
            if (!result)
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "续期失败"), Framework.Utils.Enums.MessageType.Info, 5);
            else
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationsuccess", "续期成功"), Framework.Utils.Enums.MessageType.Info, 5);
                
                // The receipt is built from the texts on display, so with a car bit its plate
                // field holds the bit-number label.
                if (chkAutoPrint.IsChecked.Value)
                {
                    ParkOrder orderObj = new ParkOrder();
                    orderObj.PlateNumber = txtPlatenumber.Text;
                    orderObj.Amount = txtAmount.Text.ToDecimal();
                    orderObj.LastUpdateTime = DateTime.Now;
                    orderObj.NewUsefulDate = dtNewdateEnd.Value.Value;
                    orderObj.Operator = ShareData.LoginUser.UserName;
                    orderObj.AmountChinese = orderObj.Amount.ToNumChinese();
                    orderObj.PKLot = txtPklot.Text;
                    orderObj.CarTypeName = _Model.CarTypeName;
                    orderObj.EmployeeName = txtUserName.Text;
                    orderObj.NewUserBegin = dtNewdateStart.Value.Value;
                    orderObj.RenewalMonth =month;
                    var fd = Print.PrintPreviewWindow.LoadDocumentAndRender(@"Print\OrderOutDocument.xaml", orderObj, new Print.OrderDocumentRenderer());
                    // Printing is queued at ApplicationIdle through the delegate, so it runs after
                    // the current handler finishes.
                    Dispatcher.BeginInvoke(new DoPrintMethod(DoPrint), DispatcherPriority.ApplicationIdle, printDialog, ((IDocumentPaginatorSource)fd).DocumentPaginator);
                }

                //记日志
                var module = "车辆管理";
                var tableName = "车辆续期";
                var operType = OperateType.Update;
                var remarkLog = "车牌:{0},续期月数:{1},原有效期:{2},新有效期{3},金额{4}";
                string remarkLogvalue = string.Format(remarkLog, txtPlatenumber.Text, month, _Model.BeginDate.ToString("yyyy-MM-dd"), dtNewdateEnd.Value.Value.ToString("yyyy-MM-dd"), txtAmount.Text.ToDecimal());
                OperateLogServices.AddOperateLog(module, tableName, operType, remarkLogvalue);

                // Setting DialogResult to true closes the modal window and reports success to the
                // caller.
                this.DialogResult = true;
            }
        }
        private void DoPrint(PrintDialog pdlg, System.Windows.Documents.DocumentPaginator paginator)
        {
            pdlg.PrintDocument(paginator, "OutOrderDocument");
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void CbMonths_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before these controls
            // exist, so the null check prevents a crash then.
            if (txtAmount != null && dtNewdateEnd != null)
            {
                // The amount is always recomputed, so picking a new month count overwrites any
                // amount typed by hand.
                txtAmount.Text = (_Amount * _pknum * (cbMonths.SelectedIndex + 1)).ToString("f2");
                if (!dtOlddateEnd.Value.HasValue)
                {
                    return;
                }
                dtNewdateEnd.Value = dtOlddateEnd.Value.Value.AddMonths(cbMonths.SelectedIndex + 1);
            }
        }

        private void btnChargeFee_Click(object sender, RoutedEventArgs e)
        {
            // Both the rate result and the entry record are required; each is set only when
            // LoadPlatenumberFee finds a chargeable fee.
            if (_currResultAgs == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "结算费用失败。"), Framework.Utils.Enums.MessageType.Info);
                return;
            }
            if (_parkIORecord == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "结算费用失败。"), Framework.Utils.Enums.MessageType.Info);
                return;
            }

            if (MessageHelper.MessageYesNo(this, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "结算后，收费金额记录将计入此登陆用户，确定要继续么？")) != MessageBoxResult.Yes)
            {
                return;
            }

            // Each derate gets its free time updated and its ID appended with a trailing comma,
            // for example "a,b,".
            string DerateIDs = "";
            if (_currResultAgs.Carderates != null)
            {
                foreach (var derate in _currResultAgs.Carderates)
                {
                    ParkCarDerateServices.UpadteFreeTime(derate);
                    DerateIDs += derate.CarDerateID + ",";
                }
            }
            ParkOrder orderObj = new ParkOrder();
            orderObj.RecordID = Common.Utilities.GuidGenerator.GetGuidString();
            orderObj.OrderNo = Common.Utilities.GuidGenerator.GetGuidString();
            orderObj.TagID = _parkIORecord.RecordID;
            orderObj.PayWay =  OrderPayWay.PayCash;
            // Example: Amount 30, DiscountAmount 5 and CardTransactionsAmount 10 give an order
            // Amount of 20 and a PayAmount of 15.
            orderObj.Amount = _currResultAgs.Rate.Amount - _currResultAgs.Rate.CardTransactionsAmount;//订单金额 等于收费金额  - 卡类别消费
            orderObj.DiscountAmount = _currResultAgs.Rate.DiscountAmount;//优惠总金额
            orderObj.PayAmount = (_currResultAgs.Rate.Amount - _currResultAgs.Rate.DiscountAmount - _currResultAgs.Rate.CardTransactionsAmount);//实付款=收费金额-优惠金额-卡类别消费
            orderObj.UnPayAmount =0;//未支付金额
            orderObj.Status = (int)OrderStatus.PayCompleted;
            orderObj.OrderSource = OrderSource.PaidFeeOut;
            orderObj.OrderTime = DateTime.Now;
            orderObj.PayTime = DateTime.Now;
            orderObj.Remark = "续期时补足待缴费用";
            orderObj.LastUpdateTime = DateTime.Now;
            orderObj.HaveUpdate = (int)YesOrNo.Y;
            orderObj.OrderType = OrderType.Temporary;
            orderObj.PKID = ShareData.Parkinfo.PKID;
            orderObj.DataStatus = DataStatus.正常;
            orderObj.CarderateID = DerateIDs;
            orderObj.UserID = ShareData.LoginUser.RecordID;
            orderObj.CashTime = _currResultAgs.Rate.CashTime;
            orderObj.CashMoney = _currResultAgs.Rate.CashMoney;
            ParkOrder resultOrder = null;
            string errorMsg = "";
            // If no order with this number exists, the order is added; otherwise it is modified.
            // Either path leaves resultOrder null on failure.
            if (ParkOrderServices.QueryByOrderNo(orderObj.OrderNo) == null)
                resultOrder = ParkOrderServices.AddOrder(orderObj, _parkIORecord.PlateNumber, ref errorMsg);
            else if (ParkOrderServices.ModifyOrder(orderObj, ref errorMsg))
                resultOrder = orderObj;
            if (resultOrder == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "结算费用失败。") + errorMsg, Framework.Utils.Enums.MessageType.Info);
                return;
            }
            // Running the check again hides the panel and clears the result once the fee is
            // settled, so the same fee cannot be charged twice.
            LoadPlatenumberFee(_Model.PlateNo);
        }

        private void btnhulue_Click(object sender, RoutedEventArgs e)
        {
            // Hiding the panel also stops btnSave_Click from asking for confirmation about the
            // unpaid fee.
            bdShouldpayfee.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Signature matches DoPrint so it can be passed to Dispatcher.BeginInvoke with the dialog
        /// and paginator as arguments.
        /// </summary>
        private delegate void DoPrintMethod(PrintDialog pdlg, DocumentPaginator paginator);
    }
}
