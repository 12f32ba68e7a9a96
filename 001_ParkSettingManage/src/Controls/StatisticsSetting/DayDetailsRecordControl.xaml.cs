/*
 * Shows per-day parking statistics for the current car park over a chosen date range, with cash
 * and online totals shown beneath the grid. The query button calls BindData, which copies the
 * picker dates into fields on the UI thread and starts a background thread running DoBindData.
 * That thread rejects spans over 31 days, builds one Statistics_Gather per calendar day through
 * Statistics_Daily, and uses Dispatcher.BeginInvoke to push each row and the totals into the
 * ObservableCollection bound to the grid. Statistics_Daily queries counts, card and release
 * breakdowns and orders for each day, then scales the money fields by the logged-in user's display
 * fee scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Threading;

using ParkSetting.Common;

using Common.Entities.Statistics;
using Common.Entities.Parking;
using Common.Entities;
using Common.Services.Park;

using Common.Core;

using Common.Utilities;
using Common.Utilities.Helpers;

using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Controls.StatisticsSetting
{
    /// <summary>
    /// DayDetailsRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class DayDetailsRecordControl : UserControl
    {

        /// <summary>
        /// Bound to dgincar once in the constructor and only changed on the UI thread, by Clear in
        /// BindData and by Add calls queued from the worker, so the grid updates as each row
        /// arrives.
        /// </summary>
        ObservableCollection<Statistics_Gather> _Statistics_Gathers = new ObservableCollection<Statistics_Gather>();
        /// <summary>
        /// Written by BindData before the worker starts and only read by DoBindData afterwards, so
        /// the worker never reads the picker controls themselves.
        /// </summary>
        DateTime dateStart;
        DateTime dateEnd;
        public DayDetailsRecordControl()
        {
            InitializeComponent();
            // Default range is midnight seven days ago to midnight tomorrow, an 8-day span that
            // passes the 31-day check. Statistics_Daily includes the end date, so the default
            // query yields 9 rows, today minus 7 through tomorrow.
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            dgincar.ItemsSource = _Statistics_Gathers;
            // Runs after InitializeComponent because it reads each label's and column's markup
            // text and passes it to the lookup.
            InitLang();
        }

        /// <summary>
        /// 初始化语言项
        /// </summary>
        private void InitLang()
        {
            // Each lookup passes the control's current text as the second argument; the column
            // headers must be set in the markup, because Header.ToString() is called on them.
            lbCashTotal.Text = LanguagerManager.GetLngValue("ln_ctr_cashfee", lbCashTotal.Text);
            lbOnlineTotal.Text = LanguagerManager.GetLngValue("ln_ctr_onlinefee", lbOnlineTotal.Text);
            lbendtime.Text = LanguagerManager.GetLngValue("ln_ctr_endtime", lbendtime.Text);
            lbstart.Text = LanguagerManager.GetLngValue("ln_ctr_strattime", lbstart.Text);
            dcGatherTime.Header = LanguagerManager.GetLngValue("ln_ctr_Statisticaltime", dcGatherTime.Header.ToString());
            dcpayamount.Header = LanguagerManager.GetLngValue("ln_ctr_Amountreceived", dcpayamount.Header.ToString());
            dcpadinamount.Header = LanguagerManager.GetLngValue("ln_ctr_paidinamount", dcpadinamount.Header.ToString());
            dcdiffamont.Header = LanguagerManager.GetLngValue("ln_ctr_Varianceamount", dcdiffamont.Header.ToString());
            dccashamount.Header = LanguagerManager.GetLngValue("ln_ctr_cash", dccashamount.Header.ToString());
            dcstordcardamount.Header = LanguagerManager.GetLngValue("ln_ctr_StoredvalueCutpayment", dcstordcardamount.Header.ToString());
            dcMonthcardextendamount.Header = LanguagerManager.GetLngValue("ln_view_monthCharge", dcMonthcardextendamount.Header.ToString());
            dcStordcardrechargeamount.Header = LanguagerManager.GetLngValue("ln_view_valuecharge", dcStordcardrechargeamount.Header.ToString());

            // With any language type other than 0, six columns are hidden: the online, discount,
            // online temporary, online month-card and online stored-card columns, plus stored-card
            // recharge. Cash, stored-card deduction and month-card extension stay visible.
            if (Common.Core.LanguagerManager.LangType != 0)
            {
                dconlineamount.Visibility = System.Windows.Visibility.Collapsed;
                dcdiscountamount.Visibility = System.Windows.Visibility.Collapsed;
                dconlineTempamount.Visibility = System.Windows.Visibility.Collapsed;
                dconlinemonthCardextendamount.Visibility = System.Windows.Visibility.Collapsed;
                dcStordcardrechargeamount.Visibility = System.Windows.Visibility.Collapsed;
                dcOnlinestorcardamount.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void BindData()
        {
            // The grid is emptied before the date check, so a cleared picker leaves an empty grid
            // rather than the previous results.
            _Statistics_Gathers.Clear();
            // The picker values are copied into fields on the UI thread, because the worker thread
            // cannot read the controls. A cleared picker ends the query here before the thread
            // starts.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue) return;
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            // The wait indicator shown here is hidden again by DoBindData on every path: in the
            // over-31-days branch, and in the final dispatch after success or a caught exception.
            logingwait.Visibility = System.Windows.Visibility.Visible;
            Thread th = new Thread(new ThreadStart(DoBindData));
            // A background thread does not keep the process alive, so closing the application does
            // not wait for a running query.
            th.IsBackground = true;
            th.Start();
        }



        /// <summary>
        /// 绑定按天统计数据
        /// </summary>
        void DoBindData()
        {
            try
            {

                InParams _InParams = new InParams()
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    StartTime = dateStart,
                    EndTime = dateEnd,
                };

                // The span uses full timestamps, so exactly 31 days passes. For example, Jan 1
                // 00:00 to Feb 1 00:00 is 31.0 days, which is allowed and produces 32 daily rows.
                if ((_InParams.EndTime - _InParams.StartTime).TotalDays > 31)
                {
                    // This branch must hide the indicator itself, because the return skips the
                    // final dispatch at the end of the method.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        logingwait.Visibility = System.Windows.Visibility.Collapsed;
                        MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_TSCEOM", "查询时间跨度不能超过一个月"), MessageType.Error, 5);
                    }));
                    return;
                }

                // All database work for the range runs here on the worker thread, one day at a
                // time, before any row is shown.
                List<Statistics_Gather> _sg_list = Statistics_Daily(ShareData.Parkinfo, _InParams.StartTime, _InParams.EndTime);
                foreach (Statistics_Gather item in _sg_list)
                {
                    // Each row is queued separately; since C# 5 a foreach variable is fresh on
                    // each pass, so every lambda adds its own item.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _Statistics_Gathers.Add(item);
                    }));
                }

                // Queued after all the Add calls at the same default priority, so the dispatcher
                // runs it after they finish and the sums see every row. The online total is summed
                // from OnLineTemp_Amount, the online payments of temporary orders, not from
                // OnLine_Amount.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.txtCashAmount.Text = _Statistics_Gathers.Sum(c => c.Cash_Amount).ToString("f2");
                    this.txtOnlineAmount.Text = _Statistics_Gathers.Sum(c => c.OnLineTemp_Amount).ToString("f2");
                }));

            }
            catch (Exception ex)
            {
                // Rows already queued before the exception stay in the grid and the totals are not
                // updated; the indicator is still hidden below.
                LogerHelper.Loger.Error(ex);
            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = System.Windows.Visibility.Collapsed;
            }));

        }


        /// <summary>
        /// 按天统计
        /// </summary>
        /// <param name="park">车场信息</param>
        /// <returns>按天统计结果</returns>
        public List<Statistics_Gather> Statistics_Daily(BaseParkinfo park, DateTime stratTime, DateTime endTime)
        {
            // Each day gets five service calls: entrance count, exit count, entry card types,
            // release types and orders.
            List<Statistics_Gather> _ResultList = new List<Statistics_Gather>();

            // The time of day of stratTime is kept, so each window runs from that time to the same
            // time on the next day, and GatherTime carries it too.
            DateTime _datestart = stratTime;
            DateTime dt = endTime;
            // The comparison uses dates only, so the end day is always included. For a start at
            // day 1 10:30 and an end at day 3 00:00, rows start at 10:30 on days 1, 2 and 3, and
            // the last window runs to day 4 10:30, past endTime.
            while (_datestart.Date <= endTime.Date)//每天统计
            {
                Statistics_Gather sg = new Statistics_Gather();
                DateTime _dates = _datestart;
                DateTime _date = _datestart.AddDays(1);
                // A new Guid is made for each row, so repeating the same query gives different
                // IDs.
                sg.StatisticsGatherID = Guid.NewGuid().ToString();
                sg.ParkingID = park.PKID;
                sg.ParkingName = park.PKName;
                sg.GatherTime = _datestart;
                sg.Entrance_Count = ParkIORecordServices.EntranceCountByParkingID(park.PKID, _dates, _date);
                sg.Exit_Count = ParkIORecordServices.ExitCountByParkingID(park.PKID, _dates, _date);

                // Card-type codes outside 0 to 4 are ignored. If a code appears twice, the later
                // value overwrites the earlier one; the release-type mapping below follows the
                // same rules.
                List<KeyValue> _list_KeyValue = ParkIORecordServices.GetInCardTypeByParkingID(park.PKID, _dates, _date);

                if (_list_KeyValue != null && _list_KeyValue.Count > 0)
                {
                    foreach (var item in _list_KeyValue)
                    {
                        switch (item.KeyName)
                        {
                            case "0"://VIP卡
                                sg.VIPCard = item.Key_Value;
                                break;
                            case "1"://储值卡
                                sg.StordCard = item.Key_Value;
                                break;
                            case "2"://月租卡
                                sg.MonthCard = item.Key_Value;
                                break;
                            case "3"://临时卡
                                sg.TempCard = item.Key_Value;
                                break;
                            case "4"://计时卡
                                sg.JobCard = item.Key_Value;
                                break;
                        }
                    }
                }

                List<KeyValue> _list_KeyValue1 = ParkIORecordServices.GetReleaseTypeByParkingID(park.PKID, _dates, _date);
                if (_list_KeyValue1 != null && _list_KeyValue1.Count > 0)
                {
                    foreach (var item in _list_KeyValue1)
                    {
                        switch (item.KeyName)
                        {
                            case "0"://正常放行
                                sg.ReleaseType_Normal = item.Key_Value;
                                break;
                            case "1"://收费放行
                                sg.ReleaseType_Charge = item.Key_Value;
                                break;
                            case "2"://免费放行
                                sg.ReleaseType_Free = item.Key_Value;
                                break;
                            case "3"://抓拍放行
                                sg.ReleaseType_Catch = item.Key_Value;
                                break;
                        }
                    }
                }

                List<ParkOrder> _list_ParkOrder = ParkOrderServices.GetOrdersByParkingID(park.PKID, _dates, _date);
                if (_list_ParkOrder != null && _list_ParkOrder.Count > 0)
                {
                    foreach (var item in _list_ParkOrder)
                    {

                        // Stored-card payments are left out of the receivable and received
                        // amounts, but the unpaid amount on the next line is added for every
                        // order, whatever the payment way.
                        if (item.PayWay != OrderPayWay.StoreCardPay)
                        {
                            sg.Receivable_Amount += item.Amount;//应收金额
                            sg.Real_Amount += item.PayAmount;//实收金额
                        }

                        sg.Diff_Amount += item.UnPayAmount;//挂账金额

                        // Only PayCash counts as cash, and stored-card payments are skipped here.
                        // Every other payment way, including any value not listed, is counted as
                        // online.
                        switch (item.PayWay)
                        {

                            case OrderPayWay.PayCash://现金付款
                                sg.Cash_Amount += item.PayAmount;//现金金额
                                sg.Cash_Count += 1;//现金订单数
                                // Only a positive discount is counted; Discount_Amount and
                                // Discount_Count combine the cash and online discounts, and
                                // stored-card orders never add to them.
                                if (item.DiscountAmount > 0)
                                {
                                    sg.CashDiscount_Amount += item.DiscountAmount;//现金折扣金额
                                    sg.CashDiscount_Count += 1;//现金折扣订单数
                                    sg.Discount_Amount += item.DiscountAmount;//折扣金额
                                    sg.Discount_Count += 1;//折扣订单数
                                }
                                break;

                            case OrderPayWay.StoreCardPay:
                                break;

                            default:
                                sg.OnLine_Amount += item.PayAmount;//线上支付金额
                                sg.OnLine_Count += 1;//线上支付订单数
                                if (item.DiscountAmount > 0)
                                {
                                    sg.OnLineDiscount_Amount += item.DiscountAmount;//线上折扣金额
                                    sg.OnLineDiscount_Count += 1;//线上折扣订单数
                                    sg.Discount_Amount += item.DiscountAmount;//折扣金额
                                    sg.Discount_Count += 1;//折扣订单数
                                }
                                break;
                        }

                        // Stored-card payments are summed in this separate switch, so they appear
                        // only in the stored-card fields and not in the cash or online fields.
                        switch (item.PayWay)
                        {
                            case OrderPayWay.StoreCardPay:
                                sg.StordCard_Amount += item.PayAmount;//储值卡付款（储值余额支付）
                                sg.StordCard_Count += 1;//储值卡付订单数
                                break;
                        }



                        // Amounts are also split by order type and payment way. VIPExtend orders
                        // only add to a count. AfterServiceBill, BalanceBill and any unlisted type
                        // add nothing here, though they were already counted in the amount totals
                        // above.
                        switch (item.OrderType)
                        {
                            case OrderType.Temporary:
                            case OrderType.车费单:
                                switch (item.PayWay)
                                {
                                    case OrderPayWay.PayCash:
                                        sg.Temp_Amount += item.PayAmount;//临时车订单缴费
                                        sg.Temp_Count += 1;//临时车订单数
                                        break;

                                    default:
                                        sg.OnLineTemp_Amount += item.PayAmount;//临时车订单线上缴费
                                        sg.OnLineTemp_Count += 1;//临时车订单数
                                        break;
                                }
                                break;

                            case OrderType.MonthCardExtend://月卡续期
                                switch (item.PayWay)
                                {
                                    case OrderPayWay.PayCash:
                                        sg.MonthCardExtend_Amount += item.PayAmount;
                                        sg.MonthCardExtend_Count += 1;
                                        break;
                                    default:
                                        sg.OnLineMonthCardExtend_Amount += item.PayAmount;
                                        sg.OnLineMonthCardExtend_Count += 1;
                                        break;
                                }
                                break;

                            case OrderType.VIPExtend://储值卡续期
                                sg.VIPExtend_Count += 1;
                                break;

                            case OrderType.StoredCardRecharge:
                                switch (item.PayWay)
                                {
                                    case OrderPayWay.PayCash:
                                        sg.StordCardRecharge_Amount += item.PayAmount;
                                        sg.StordCardRecharge_Count += 1;
                                        break;

                                    default:
                                        sg.OnLineStordCard_Amount += item.PayAmount;
                                        sg.OnLineStordCard_Count += 1;
                                        break;
                                }
                                break;

                            case OrderType.AfterServiceBill://售后出场订单
                            case OrderType.BalanceBill://卡片余额订单
                                break;
                        }


                    }
                }

                // Scaling happens once per day after all orders are summed, and only money fields
                // are scaled; counts are not. For example, Cash_Amount 200 with a scale of 0.5
                // becomes 100, and the grid totals are summed from these scaled values.
                sg.CashDiscount_Amount = sg.CashDiscount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.Cash_Amount = sg.Cash_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.Diff_Amount = sg.Diff_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.Discount_Amount = sg.Discount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.MonthCardExtend_Amount = sg.MonthCardExtend_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.OnLineDiscount_Amount = sg.OnLineDiscount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.OnLineMonthCardExtend_Amount = sg.OnLineMonthCardExtend_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.OnLineStordCard_Amount = sg.OnLineStordCard_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.OnLineTemp_Amount = sg.OnLineTemp_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.OnLine_Amount = sg.OnLine_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.Real_Amount = sg.Real_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.Receivable_Amount = sg.Receivable_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.StordCardRecharge_Amount = sg.StordCardRecharge_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.StordCard_Amount = sg.StordCard_Amount * ShareData.LoginUser.DisPlayFeeScale;
                sg.StordCard_CashAmount = sg.StordCard_CashAmount * ShareData.LoginUser.DisPlayFeeScale;
                sg.Temp_Amount = sg.Temp_Amount * ShareData.LoginUser.DisPlayFeeScale;

                _ResultList.Add(sg);

                // Adding one day keeps the start time's time of day, which keeps each daily window
                // the same length.
                _datestart = _datestart.AddDays(1);//天数增加1天
            }

            return _ResultList;
        }



        private void button1_Click(object sender, RoutedEventArgs e)
        {

            // Each click starts a new worker; the collection is cleared first, and rows from the
            // new query are appended as they arrive.
            BindData();

        }


        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports what the grid holds at that moment. The result messages are fixed strings
            // that do not go through LanguagerManager.
            if (ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功");
            }
            else
            {
                MessageHelper.Show("导出失败");
            }

        }

        private void Dgincar_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Rows whose data context is not a Statistics_Gather keep their current colour.
            var loading = e.Row.DataContext as Statistics_Gather;
            if (loading == null) return;
            // Diff_Amount here is the scaled unpaid total for the day; any positive value turns
            // the row yellow, and zero or less makes it white. Both branches set the colour, so a
            // reused row container never keeps a colour from an earlier row.
            if (loading.Diff_Amount > 0)
            {
                e.Row.Foreground = System.Windows.Media.Brushes.Yellow;
            }
            else
            {
                e.Row.Foreground = System.Windows.Media.Brushes.White;
            }
        }
    }
}
