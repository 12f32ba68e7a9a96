/*
 * Shows a park's statistics month by month for a chosen range and lets the user export the grid. A
 * button click runs BindData on the UI thread: it snaps both picker dates to the first of their
 * month, shows the wait overlay and starts a background thread. That thread runs DoBindData, which
 * calls Statistics_Daily to build one Statistics_Gather per month from the entry, exit and order
 * services. Results and totals go back to the UI through Dispatcher.BeginInvoke. The _querying
 * flag blocks a second query until the posted reset runs.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common.Services.Park;
using Common.Utilities;
using Framework.Utils.Enums;
using System.Collections.ObjectModel;

namespace ParkSettingManage.Controls.StatisticsSetting
{
    /// <summary>
    /// MonthDetailsRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class MonthDetailsRecordControl : UserControl
    {
        /// <summary>
        /// Month-start bounds copied from the pickers by BindData and read by the worker thread, so
        /// the thread never touches the picker controls.
        /// </summary>
        private DateTime dateStart;
        private DateTime dateEnd;
        /// <summary>
        /// Bound once as the grid's ItemsSource in the constructor and only changed on the UI
        /// thread, either by Clear in BindData or by actions posted through the dispatcher.
        /// </summary>
        private ObservableCollection<Statistics_Gather> _Statistics_Gathers = new ObservableCollection<Statistics_Gather>();
        /// <summary>
        /// Set on the UI thread before the worker starts. Cleared only by actions the worker posts
        /// back, so clicks made while a query runs are ignored.
        /// </summary>
        private bool _querying;

        public MonthDetailsRecordControl()
        {
            this.InitializeComponent();
            // The default range runs from seven days ago to tomorrow. BindData snaps both to month
            // starts, so a default query usually covers the current month only, or two months near
            // a month boundary.
            datestart.Value = System.DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            dgincar.ItemsSource = _Statistics_Gathers;
            InitLang();
        }
        /// <summary>
        /// 设置界面多语言
        /// </summary>
        private void InitLang()
        {
            // Each label or header is looked up by key. Its current XAML text is passed as the
            // fallback value.
            lbendtime.Text = LanguagerManager.GetLngValue("ln_ctr_endtime", lbendtime.Text);
            lbstart.Text = LanguagerManager.GetLngValue("ln_ctr_strattime", lbstart.Text);
            lbCashTotal.Text = LanguagerManager.GetLngValue("ln_ctr_cashfee", lbCashTotal.Text);
            lbOnlineTotal.Text = LanguagerManager.GetLngValue("ln_ctr_onlinefee", lbOnlineTotal.Text);
            dcGatherTime.Header = LanguagerManager.GetLngValue("ln_ctr_Statisticaltime", dcGatherTime.Header.ToString());
            dcRealAmount.Header = LanguagerManager.GetLngValue("ln_ctr_paidinamount", dcRealAmount.Header.ToString());
            dcReceivableAmount.Header = LanguagerManager.GetLngValue("ln_ctr_Amountreceived", dcReceivableAmount.Header.ToString());
            dcDiffAmount.Header = LanguagerManager.GetLngValue("ln_ctr_Varianceamount", dcDiffAmount.Header.ToString());
            dcCashAmount.Header = LanguagerManager.GetLngValue("ln_ctr_cashfee", dcCashAmount.Header.ToString());
            dcStordCardAmount.Header = LanguagerManager.GetLngValue("ln_ctr_storedvaluefee", dcStordCardAmount.Header.ToString());
            dcMonthCardExtendAmount.Header = LanguagerManager.GetLngValue("ln_ctr_monthcharge", dcMonthCardExtendAmount.Header.ToString());
            dcStordCardRechargeAmount.Header = LanguagerManager.GetLngValue("ln_ctr_storedvaluecharge", dcStordCardRechargeAmount.Header.ToString());
            // Outside the CN language the online-payment and discount columns are hidden. The
            // cash, stored-value and month-card columns stay visible.
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                dcLineTempAmount.Visibility = Visibility.Collapsed;
                dcOnlineMonthcardExtendAmount.Visibility = Visibility.Collapsed;
                dcOnlineStordCardAmount.Visibility = Visibility.Collapsed;
                dcOnlineAmount.Visibility = Visibility.Collapsed;
                dcDiscountAmount.Visibility = Visibility.Collapsed;
                dcDiscountAmount.Visibility = Visibility.Collapsed;
            }
        }
        private void BindData()
        {
            // Also returns quietly when either picker is empty, so a half-filled range starts no
            // query.
            if (_querying) return;
            if (!datestart.Value.HasValue || !dateend.Value.HasValue) return;
            _querying = true;
            // Clearing the grid here, before the thread starts, keeps rows from an earlier query
            // out of the new one.
            _Statistics_Gathers.Clear();
            // Only the year and month are kept. For example, 18 March to 2 May becomes March 1 and
            // May 1, and May is then counted as a whole month.
            dateStart = new DateTime(datestart.Value.Value.Year, datestart.Value.Value.Month, 1);
            dateEnd = new DateTime(dateend.Value.Value.Year, dateend.Value.Value.Month, 1);
            logingwait.Visibility = Visibility.Visible;
            // A background thread does not keep the process alive, so closing the app does not
            // wait for a running query.
            System.Threading.Thread thread = new System.Threading.Thread(DoBindData);
            thread.IsBackground = true;
            thread.Start();
        }
        private void DoBindData()
        {
            try
            {
                InParams param = new InParams()
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    StartTime = dateStart,
                    EndTime = dateEnd
                };
                // A range across two calendar years is rejected. The wait overlay and _querying
                // are reset inside the posted action because the early return skips the reset at
                // the end of the method.
                if (param.EndTime.Year != param.StartTime.Year)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        logingwait.Visibility = Visibility.Collapsed;
                        _querying = false;
                        MessageHelper.Show("查询时间跨度不能超过一年", Framework.Utils.Enums.MessageType.Question, 5);
                    }));
                    return;
                }
                // Runs on the worker thread, so all service calls in Statistics_Daily stay off the
                // UI thread.
                var datas = Statistics_Daily(ShareData.Parkinfo, param.StartTime, param.EndTime);
                foreach (var item in datas)
                {
                    // Each foreach iteration has its own item variable, so every posted action
                    // adds its own month rather than the last one.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _Statistics_Gathers.Add(item);
                    }));
                }

                // Posted after all the add actions, so when it runs the collection already holds
                // every month. The summed values are already scaled by the display fee scale.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtCashAmount.Text = _Statistics_Gathers.Sum(c=>c.Cash_Amount).ToString("f2");
                    txtOnlineAmount.Text = _Statistics_Gathers.Sum(c => c.OnLineTemp_Amount).ToString("f2");
                }));
            }
            catch (Exception ex)
            {
                // Errors are only logged, and control falls through to the reset below, so the
                // overlay is hidden and new queries are allowed again.
                Common.Utilities.Helpers.LogerHelper.Loger.Error(ex);
            }
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = Visibility.Collapsed;
                _querying = false;
            }));
        }
        /// <summary>
        /// 按月统计数据
        /// </summary>
        /// <returns></returns>
        public List<Statistics_Gather> Statistics_Daily(BaseParkinfo park, DateTime stratTime, DateTime endTime)
        {
            var result = new List<Statistics_Gather>();
            var start = stratTime;
            var end = endTime;
            // The caller passes month starts in the same year, so this walks from the start month
            // to the end month inclusive. For example, March 1 to May 1 gives three gathers:
            // March, April and May.
            while (start.Month <= endTime.Month)
            {
                var gather = new Statistics_Gather();
                var _start = start;
                // Each month is queried over the window from its first day to the first day of the
                // next month.
                var _end = start.AddMonths(1);
                // A fresh GUID is made on every query, so IDs of the same month differ between
                // runs.
                gather.StatisticsGatherID = System.Guid.NewGuid().ToString();
                gather.ParkingID = park.PKID;
                gather.ParkingName = park.PKName;
                gather.GatherTime = start;
                gather.Entrance_Count = ParkIORecordServices.EntranceCountByParkingID(park.PKID, _start, _end);//入场统计
                gather.Exit_Count = ParkIORecordServices.ExitCountByParkingID(park.PKID, _start, _end);//离场统计
                var datas = ParkIORecordServices.GetInCardTypeByParkingID(park.PKID, _start, _end);//入场方式统计
                if (datas != null && datas.Count > 0)
                {
                    foreach (var _d in datas)
                    {
                        // KeyName is matched as a string code. Codes other than the listed ones
                        // are dropped, so those entries appear in no card-type count.
                        switch (_d.KeyName)
                        {
                            case "0": gather.VIPCard = _d.Key_Value; break;
                            case "1": gather.StordCard = _d.Key_Value; break;
                            case "2": gather.MonthCard = _d.Key_Value; break;
                            case "3": gather.TempCard = _d.Key_Value; break;
                            case "4": gather.JobCard = _d.Key_Value; break;
                            default: break;
                        }
                    }
                }
                var datas2 = ParkIORecordServices.GetReleaseTypeByParkingID(park.PKID, _start, _end);//出场方式统计
                if (datas2 != null && datas2.Count > 0)
                {
                    foreach (var _d in datas2)
                    {
                        switch (_d.KeyName)
                        {
                            // Release-type counts work the same way: only codes "0" to "3" are
                            // stored and any other code is ignored.
                            case "0": gather.ReleaseType_Normal = _d.Key_Value; break;
                            case "1": gather.ReleaseType_Charge = _d.Key_Value; break;
                            case "2": gather.ReleaseType_Free = _d.Key_Value; break;
                            case "3": gather.ReleaseType_Catch = _d.Key_Value; break;
                            default: break;
                        }
                    }
                }
                var datas3 = ParkOrderServices.GetOrdersByParkingID(park.PKID, _start, _end);//计费统计
                if (datas3 != null && datas3.Count > 0)
                {
                    foreach (var _d in datas3)
                    {
                        // Receivable and real amounts leave out orders paid by stored card. The
                        // unpaid difference is added for every order.
                        if (_d.PayWay != OrderPayWay.StoreCardPay)
                        {
                            gather.Receivable_Amount += _d.Amount;
                            gather.Real_Amount += _d.PayAmount;
                        }
                        gather.Diff_Amount += _d.UnPayAmount;
                        // Anything that is neither cash nor stored card falls to default and
                        // counts as online. Discounts are only added for cash and online orders,
                        // into both the per-way totals and the overall Discount totals.
                        switch (_d.PayWay)
                        {
                            case OrderPayWay.PayCash://现金
                                gather.Cash_Amount += _d.PayAmount;
                                gather.Cash_Count++;
                                if (_d.DiscountAmount > 0)
                                {
                                    gather.CashDiscount_Amount += _d.DiscountAmount;
                                    gather.CashDiscount_Count++;
                                    gather.Discount_Amount += _d.DiscountAmount;
                                    gather.Discount_Count++;
                                }
                                break;
                            case OrderPayWay.StoreCardPay://储值缴费
                                gather.StordCard_Amount += _d.PayAmount;
                                gather.StordCard_Count++;
                                break;
                            default:
                                gather.OnLine_Amount += _d.PayAmount;//线上支付
                                gather.OnLine_Count++;
                                if (_d.DiscountAmount > 0)
                                {
                                    gather.OnLineDiscount_Amount += _d.DiscountAmount;
                                    gather.OnLineDiscount_Count++;
                                    gather.Discount_Amount += _d.DiscountAmount;
                                    gather.Discount_Count++;
                                }
                                break;
                        }
                        // The order type is split again by pay way: cash goes into Temp,
                        // MonthCardExtend or StordCardRecharge, and any non-cash way goes into the
                        // OnLine variants. So a stored-card-paid temporary order lands in
                        // OnLineTemp. VIP extensions add only a count, and coupon repays and VIP
                        // deposits add nothing.
                        switch (_d.OrderType)
                        {
                            case OrderType.Temporary://临停
                            case OrderType.车费单:
                                if (_d.PayWay == OrderPayWay.PayCash)//现金缴费
                                {
                                    gather.Temp_Amount += _d.PayAmount;
                                    gather.Temp_Count++;
                                }
                                else//线上支付
                                {
                                    gather.OnLineTemp_Amount += _d.PayAmount;
                                    gather.OnLineTemp_Count++;
                                }
                                break;
                            case OrderType.MonthCardExtend://月卡缴费
                                if (_d.PayWay == OrderPayWay.PayCash)
                                {
                                    gather.MonthCardExtend_Amount += _d.PayAmount;
                                    gather.MonthCardExtend_Count++;
                                }
                                else
                                {
                                    gather.OnLineMonthCardExtend_Amount += _d.PayAmount;
                                    gather.OnLineMonthCardExtend_Count++;
                                }
                                break;
                            case OrderType.VIPExtend://VIP缴费
                                gather.VIPExtend_Count++;
                                break;
                            case OrderType.StoredCardRecharge://储值卡充值
                                if (_d.PayWay == OrderPayWay.PayCash)//现金
                                {
                                    gather.StordCardRecharge_Amount += _d.PayAmount;
                                    gather.StordCardRecharge_Count++;
                                }
                                else
                                {
                                    gather.OnLineStordCard_Amount += _d.PayAmount;
                                    gather.OnLineStordCard_Count++;
                                }
                                break;
                            case OrderType.CouponRepay:
                                break;
                            case OrderType.VIPCardDeposit:
                                break;
                        }
                    }
                }



                // Scaling happens once per month, after all orders are summed. Counts are left
                // unchanged. With a scale of 0.01, for example, a summed cash amount of 12345 is
                // shown as 123.45.
                gather.CashDiscount_Amount = gather.CashDiscount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Cash_Amount = gather.Cash_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Diff_Amount = gather.Diff_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Discount_Amount = gather.Discount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.MonthCardExtend_Amount = gather.MonthCardExtend_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.OnLineDiscount_Amount = gather.OnLineDiscount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.OnLineMonthCardExtend_Amount = gather.OnLineMonthCardExtend_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.OnLineStordCard_Amount = gather.OnLineStordCard_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.OnLineTemp_Amount = gather.OnLineTemp_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.OnLine_Amount = gather.OnLine_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Real_Amount = gather.Real_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Receivable_Amount = gather.Receivable_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.StordCardRecharge_Amount = gather.StordCardRecharge_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.StordCard_Amount = gather.StordCard_Amount * ShareData.LoginUser.DisPlayFeeScale;
                gather.StordCard_CashAmount = gather.StordCard_CashAmount * ShareData.LoginUser.DisPlayFeeScale;
                gather.Temp_Amount = gather.Temp_Amount * ShareData.LoginUser.DisPlayFeeScale;

                result.Add(gather);
                // Advances to the next month start. The year check stops a walk that reaches
                // December from running into the next year's months, since Month alone restarts at
                // 1.
                start = start.AddMonths(1);
                if (start.Year > end.Year) break;
            }
            return result;
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The helper is passed the grid itself, and the message depends only on the bool it
            // returns.
            if (ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功", MessageType.Question, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Question, 5);
            }
        }

        /// <summary>
        /// Colours each row as it loads: yellow when the month's unpaid difference is positive,
        /// white otherwise. A row with no Statistics_Gather context keeps its current colour.
        /// </summary>
        private void Dgincar_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var model = e.Row.DataContext as Statistics_Gather;
            if(model == null)
            {

            }
            else if (model.Diff_Amount > 0)
            {
                e.Row.Foreground = System.Windows.Media.Brushes.Yellow;
            }
            else
            {
                e.Row.Foreground = System.Windows.Media.Brushes.White;
            }
        }

        private void Dgincar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
