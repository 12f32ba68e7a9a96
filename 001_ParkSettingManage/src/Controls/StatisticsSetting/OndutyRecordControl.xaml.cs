/*
 * Shows per-shift duty statistics for the current parking lot in a grid, filtered by box, user and
 * date range, and can export the grid or open a companion report window. The constructor fills the
 * box and user combo boxes from ShareData with a leading "all" entry, and localizes labels and
 * column headers. A query button copies the filter values into fields and starts a background
 * thread; DoBindData calls Getchangeshift per box, and Getchangeshift builds one
 * Statistics_ChangeShift per shift record from entry/exit counts, card-type counts, release types
 * and orders. Results and the cash and online totals are posted back to the UI thread through the
 * Dispatcher.
 */
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParkSettingManage.Controls.StatisticsSetting
{
    /// <summary>
    /// OndutyRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class OndutyRecordControl : UserControl
    {
        /// <summary>
        /// Rows bound to the grid; it is cleared on each query and refilled only through Dispatcher
        /// calls, so it is touched only on the UI thread.
        /// </summary>
        private ObservableCollection<Common.Entities.Statistics.Statistics_ChangeShift> _Statistics_ChangeShifts = new ObservableCollection<Common.Entities.Statistics.Statistics_ChangeShift>();
        /// <summary>
        /// Query range copied from the date pickers in BindData so that the worker thread never
        /// reads the controls.
        /// </summary>
        DateTime dateStart; DateTime dateEnd;
        /// <summary>
        /// Selected box ID and user RecordID, captured in BindData for the worker thread; an empty
        /// value comes from the "all" entry and means no filter.
        /// </summary>
        string boxid; string userid;
        /// <summary>
        /// Box choices for cbbox: an "all" entry with an empty BoxID followed by every box in
        /// ShareData.Boxs; Getchangeshift also reads it to look up box names.
        /// </summary>
        private ObservableCollection<Common.Entities.ParkBox> _ParkBoxs = new ObservableCollection<Common.Entities.ParkBox>();
        /// <summary>
        /// User choices for cbuser: an "all" entry with an empty RecordID followed by every user in
        /// ShareData.SysUsers.
        /// </summary>
        private ObservableCollection<Common.Entities.SysUser> _SysUser = new ObservableCollection<Common.Entities.SysUser>();

        public OndutyRecordControl()
        {
            InitializeComponent();
            // Default range spans eight days, from midnight seven days ago to midnight tomorrow,
            // so the whole of today is included.
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            dgincar.ItemsSource = _Statistics_ChangeShifts;
            cbbox.ItemsSource = _ParkBoxs;
            cbuser.ItemsSource = _SysUser;
            // The empty BoxID marks "all boxes"; DoBindData tests it with IsEmpty to choose the
            // per-box loop.
            _ParkBoxs.Add(new Common.Entities.ParkBox() { BoxName = Common.Core.LanguagerManager.GetLngValue("ln_ctr_all", "全部"), BoxID = "" });
            // The empty RecordID makes Getchangeshift skip its user filter.
            _SysUser.Add(new Common.Entities.SysUser() { UserName = Common.Core.LanguagerManager.GetLngValue("ln_ctr_all", "全部"), RecordID = "" });
            foreach (var val in ShareData.Boxs.Values)
            {
                _ParkBoxs.Add(val);
            }
            foreach (var val in ShareData.SysUsers.Values)
            {
                _SysUser.Add(val);
            }
            // Selecting index 0 guarantees SelectedItem is non-null when BindData casts it.
            cbbox.SelectedIndex = 0;
            cbuser.SelectedIndex = 0;
            InitLang();
        }
        /// <summary>
        /// Replaces each label and column header with the language string for its ln_ key, handing
        /// in the text already set in XAML as the second argument; for non-Chinese languages it
        /// also hides the btnFL button and the online, discount, release-type, renewal and recharge
        /// columns.
        /// </summary>
        void InitLang()
        {
            lbCashTotal.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_cashfee", lbCashTotal.Text);
            lbOnlineTotal.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_onlinefee", lbOnlineTotal.Text);
            lbUser.Text = Common.Core.LanguagerManager.GetLngValue("ln_login_user", lbUser.Text);
            lbBoxName.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_boxname", lbBoxName.Text);
            lbStartime.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_strattime", lbStartime.Text);
            lbEndtime.Text = Common.Core.LanguagerManager.GetLngValue("ln_ctr_endtime", lbEndtime.Text);
            dcBoxName.Header= Common.Core.LanguagerManager.GetLngValue("ln_ctr_boxname", dcBoxName.Header.ToString());
            dcCash.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_cash", dcCash.Header.ToString());
            dcCashNum.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Timesofcash", dcCashNum.Header.ToString());
            dccatchreleasetype.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_abnormalout", dccatchreleasetype.Header.ToString());
            dcdiffamount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Varianceamount", dcdiffamount.Header.ToString());
            dcEndWorkTime.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Endtimework", dcEndWorkTime.Header.ToString());
            dcentrancecount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Entrancetimes", dcentrancecount.Header.ToString());
            dcexitcount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Exittimes", dcexitcount.Header.ToString());
            dcfreereleasetype.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_freeout", dcfreereleasetype.Header.ToString());
            dcmonthcard.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_MonthlyrentEntrance", dcmonthcard.Header.ToString());
            dcmonthcardextendamount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Monthlyrentrenewalamount", dcmonthcardextendamount.Header.ToString());
            dcmonthcardextendcount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Monthlyrentrenewaltimes", dcmonthcardextendcount.Header.ToString());
            dcRealAmount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Amountreceived", dcRealAmount.Header.ToString());
            dcReceAmount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_paidinamount", dcReceAmount.Header.ToString());
            dcStartworkTime.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Starttimewwork", dcStartworkTime.Header.ToString());
            dcstordcard.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Valuetimes", dcstordcard.Header.ToString());
            dcstordcardcount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Valuecutpaymenttimes", dcstordcardcount.Header.ToString());
            dcstordcardrechargeamount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_ValueCharge", dcstordcardrechargeamount.Header.ToString());
            dcstordcardrechargecount.Header= Common.Core.LanguagerManager.GetLngValue("ln_ctr_ValueChargetimes", dcstordcardrechargecount.Header.ToString());
            dcStrordCardamount.Header= Common.Core.LanguagerManager.GetLngValue("ln_ctr_Valuecutpayment", dcStrordCardamount.Header.ToString());
            dcTempAmount.Header= Common.Core.LanguagerManager.GetLngValue("ln_ctr_Temporaryvehiclecharge", dcTempAmount.Header.ToString());
            dctempcard.Header= Common.Core.LanguagerManager.GetLngValue("ln_ctr_Temporaryvehicleentrance", dctempcard.Header.ToString());
            dctempcount.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Temporaryvehicletimes", dctempcount.Header.ToString());
            dcUsername.Header = Common.Core.LanguagerManager.GetLngValue("ln_login_user", dcUsername.Header.ToString());
            dcvipcard.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_Vipvehicletimes", dcvipcard.Header.ToString());
            if (Common.Core.LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                btnFL.Visibility = Visibility.Collapsed;
                dconlinetempamount.Visibility = Visibility.Collapsed;
                dconlinetempcount.Visibility = Visibility.Collapsed;
                dconlineamount.Visibility = Visibility.Collapsed;
                dconlinecount.Visibility = Visibility.Collapsed;
                dcdiscountamount.Visibility = Visibility.Collapsed;
                dcdiscountcount.Visibility = Visibility.Collapsed;
                dcnormalreleasetype.Visibility = Visibility.Collapsed;
                dcchargereleasetype.Visibility = Visibility.Collapsed;
                dconlinemonthcardextendamount.Visibility = Visibility.Collapsed;
                dconlinemonthcardextendcount.Visibility = Visibility.Collapsed;
                dcmonthcardextendamount.Visibility = Visibility.Collapsed;
                dcmonthcardextendcount.Visibility = Visibility.Collapsed;
                dconlinestordcardamount.Visibility = Visibility.Collapsed;
                dconlinestordcardcount.Visibility = Visibility.Collapsed;
                dcstordcardrechargeamount.Visibility = Visibility.Collapsed;
                dcstordcardrechargecount.Visibility = Visibility.Collapsed;
                dcStrordcardcash.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Validates the pickers, captures every filter value into fields while still on the UI
        /// thread, shows the wait indicator and starts DoBindData on a background thread so the
        /// window stays responsive during the many service calls.
        /// </summary>
        void BindData()
        {
            // Old rows go before validation, so a rejected query still leaves an empty grid.
            _Statistics_ChangeShifts.Clear();
            // Both pickers must hold a date. A cleared picker stops the query here.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                MessageHelper.Show("请选择查询时间", MessageType.Tip, 5);
                return;
            }
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            logingwait.Visibility = Visibility.Visible;
            // The combo boxes hold ParkBox and SysUser objects, so the casts succeed as long as an
            // item is selected.
            boxid = (cbbox.SelectedItem as Common.Entities.ParkBox).BoxID;
            userid = (cbuser.SelectedItem as Common.Entities.SysUser).RecordID;
            System.Threading.Thread thread = new System.Threading.Thread(DoBindData);
            // A background thread does not keep the process alive if the window closes mid-query.
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// Runs on the worker thread: builds the query parameters, enforces the one-year limit,
        /// gathers rows for one box or for every box, then posts the rows and totals to the UI
        /// thread; any exception is logged and the wait indicator is always hidden at the end.
        /// </summary>
        void DoBindData()
        {
            try
            {
                Common.Entities.Statistics.InParams incarParams = new Common.Entities.Statistics.InParams()
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    StartTime = dateStart,
                    EndTime = dateEnd
                };
                // Spans over 365 days are rejected; for example 1 Jan to 2 Jan of the following
                // year is 366 days and stops here, while the default eight-day span passes.
                if ((incarParams.EndTime - incarParams.StartTime).TotalDays > 365)
                {
                    // UI controls may only be changed on their own thread, so the indicator and
                    // message go through the Dispatcher.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        logingwait.Visibility = Visibility.Collapsed;
                        MessageHelper.Show("查询时间跨度不能超过一年", MessageType.Tip, 5);
                    }));
                    return;
                }
               
                // An empty box ID means "all", so every entry of the box list is queried in turn
                // and the rows are appended box by box.
                if (boxid.IsEmpty())
                {
                    foreach (var box in _ParkBoxs)
                    {
                        var res = Getchangeshift(box.BoxID, userid, incarParams.StartTime, incarParams.EndTime);
                        if (res != null)
                        {
                            foreach (var item in res)
                            {
                                
                                // Each row is added through its own queued Dispatcher action,
                                // since the ObservableCollection is bound to the grid and may only
                                // change on the UI thread.
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    _Statistics_ChangeShifts.Add(item);
                                }));
                            }
                        }
                    }
                }
                else
                {

                    var res = Getchangeshift(boxid, userid, incarParams.StartTime, incarParams.EndTime);
                    if (res != null)
                    {
                        foreach (var item in res)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _Statistics_ChangeShifts.Add(item);
                            }));
                        }
                    }
                }
                // This action is queued after all the row additions and BeginInvoke runs actions
                // of equal priority in order, so the sums see every added row; the amounts are
                // already multiplied by the display fee scale in Getchangeshift.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Formatted with two decimals, e.g. 12.5 shows as 12.50.
                    txtCashAmount.Text = _Statistics_ChangeShifts.Sum(c => c.Cash_Amount).ToString("f2");
                    txtOnlineAmount.Text = _Statistics_ChangeShifts.Sum(c => c.OnLineTemp_Amount).ToString("f2");
                }));
            }
            catch (Exception ex)
            {
                // Errors are logged only; the user sees whatever rows were already posted, and the
                // indicator is still hidden below.
                Common.Utilities.Helpers.LogerHelper.Loger.Error(ex);
            }
            // Runs after both success and failure, since it sits outside the try block.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = Visibility.Collapsed;
            }));
        }
        /// <summary>
        /// Builds one statistics row per shift record of the given box in the time range; each row
        /// gets counts and amounts measured over that shift's own work period, and all money fields
        /// are finally multiplied by the login user's DisPlayFeeScale; returns an empty list, never
        /// null, when there are no records.
        /// </summary>
        List<Common.Entities.Statistics.Statistics_ChangeShift> Getchangeshift(string boxid, string userid, DateTime starttime, DateTime endtime)
        {
            List<Common.Entities.Statistics.Statistics_ChangeShift> statistics = new List<Common.Entities.Statistics.Statistics_ChangeShift>();
            // Shift records are selected by box and the query range; the per-shift figures below
            // use each shift's own start and end times instead.
            var onduty = Common.Services.Park.ParkChangeshiftrecordServices.GetChangeShiftRecordByBoxid(boxid, starttime, endtime);
            if (onduty != null && onduty.Count != 0)
            {
                foreach (var o in onduty)
                {
                    var s = new Common.Entities.Statistics.Statistics_ChangeShift()
                    {
                        BoxID = o.BoxID,
                        ParkingName = ShareData.Parkinfo.PKID,
                        StartWorkTime = o.StartWorkTime,
                        EndWorkTime = o.EndWorkTime,
                        ParkingID = ShareData.Parkinfo.PKID,
                        AdminID = o.UserID,
                        ChangeShiftID = o.RecordID
                    };
                    // AdminName stays unset when the shift's UserID matches no known user.
                    var sysuser = ShareData.SysUsers.Values.Find(u => u.RecordID == o.UserID);
                    if (sysuser != null)
                    {
                        s.AdminName = sysuser.UserName;
                    }
                    // The user filter runs after the row is built but before any further service
                    // calls; an empty ID or "-1" keeps every shift, and any other ID keeps only
                    // shifts whose UserID equals it.
                    if (!userid.IsEmpty() && userid != "-1" && userid != s.AdminID)
                    {
                        continue;
                    }
                    DateTime bt = o.StartWorkTime;
                    DateTime et = o.EndWorkTime;
                    // A shift with no end time (DateTime.MinValue) is treated as running up to
                    // now, so counts and orders up to the current moment are included.
                    if (o.EndWorkTime == DateTime.MinValue)
                    {
                        et = DateTime.Now;
                    }
                    // Entrance, exit, card-type and release-type figures are queried with the
                    // boxid argument, while the order query further down uses the record's own
                    // BoxID.
                    s.Entrance_Count = Common.Services.Park.ParkIORecordServices.EntranceCountByBox(boxid, bt, et);
                    s.Exit_Count = Common.Services.Park.ParkIORecordServices.ExitCountByBox(boxid, bt, et);
                    var incartypes = Common.Services.Park.ParkIORecordServices.GetInCardTypeByBoxID(boxid, bt, et);
                    if (incartypes != null && incartypes.Count > 0)
                    {
                        foreach (var incartype in incartypes)
                        {
                            // Each returned KeyName is mapped to one card-count field as the cases
                            // show; keys outside the listed ones are ignored, and a repeated key
                            // overwrites the earlier value.
                            switch (incartype.KeyName)
                            {
                                case "0":
                                    s.VIPCard = incartype.Key_Value;
                                    break;
                                case "1":
                                    s.StordCard = incartype.Key_Value;
                                    break;
                                case "2":
                                    s.MonthCard = incartype.Key_Value;
                                    break;
                                case "3":
                                    s.TempCard = incartype.Key_Value;
                                    break;
                                case "4":
                                    s.JobCard = incartype.Key_Value;
                                    break;
                            }
                        }
                    }
                    var rType = Common.Services.Park.ParkIORecordServices.GetReleaseTypeByBox(boxid, bt, et);
                    if (rType != null && rType.Count > 0)
                    {
                        foreach (var r in rType)
                        {
                            // Same pattern for release types: each listed KeyName sets one
                            // ReleaseType field and other keys are dropped.
                            switch (r.KeyName)
                            {
                                case "0":
                                    s.ReleaseType_Normal = r.Key_Value;
                                    break;
                                case "1":
                                    s.ReleaseType_Charge = r.Key_Value;
                                    break;
                                case "2":
                                    s.ReleaseType_Free = r.Key_Value;
                                    break;
                                case "3":
                                    s.ReleaseType_Catch = r.Key_Value;
                                    break;
                            }
                        }
                    }
                    var orders = Common.Services.Park.ParkOrderServices.GetOrdersByBoxID(ShareData.Parkinfo.PKID, o.BoxID, bt, et);
                    if (orders != null && orders.Count > 0)
                    {
                        foreach (var order in orders)
                        {
                            // Receivable and Diff accumulate per order, and Real is recomputed
                            // each time, so after the loop it equals total Amount minus total
                            // UnPayAmount; for example orders of 10 and 20 with unpaid 0 and 5
                            // give 30 - 5 = 25.
                            s.Receivable_Amount += order.Amount;
                            s.Diff_Amount += order.UnPayAmount;
                            s.Real_Amount = s.Receivable_Amount - s.Diff_Amount;
                            // The first switch groups each order by payment method; pay ways not
                            // listed fall into default and are counted as online, and discounts
                            // are counted only when positive, except FreePay, which adds its
                            // discount and count for every order.
                            switch (order.PayWay)
                            {
                                case Common.Entities.OrderPayWay.PayCash:
                                    s.Cash_Amount += order.PayAmount;
                                    s.Cash_Count++;
                                    if (order.DiscountAmount > 0)
                                    {
                                        s.CashDiscount_Amount += order.DiscountAmount;
                                        s.CashDiscount_Count++;
                                        s.Discount_Amount += order.DiscountAmount;
                                        s.Discount_Count++;
                                    }
                                    break;
                                case Common.Entities.OrderPayWay.PayAlipay:
                                case Common.Entities.OrderPayWay.PayWechat:
                                case Common.Entities.OrderPayWay.PayBank:
                                case Common.Entities.OrderPayWay.PayUnion:
                                    s.OnLine_Amount += order.PayAmount;
                                    s.OnLine_Count++;
                                    if (order.DiscountAmount > 0)
                                    {
                                        s.OnLineDiscount_Amount += order.DiscountAmount;
                                        s.OnLineDiscount_Count++;
                                        s.Discount_Amount += order.DiscountAmount;
                                        s.Discount_Count++;
                                    }
                                    break;
                                case Common.Entities.OrderPayWay.FreePay:
                                    s.Discount_Amount += order.DiscountAmount;
                                    s.Discount_Count++;
                                    break;
                                case Common.Entities.OrderPayWay.StoreCardPay:
                                    s.StordCard_Amount += order.PayAmount;
                                    s.StordCard_Count++;
                                    break;
                                default:
                                    s.OnLine_Amount += order.PayAmount;
                                    s.OnLine_Count++;
                                    if (order.DiscountAmount > 0)
                                    {
                                        s.OnLineDiscount_Amount += order.DiscountAmount;
                                        s.OnLineDiscount_Count++;
                                        s.Discount_Amount += order.DiscountAmount;
                                        s.Discount_Count++;
                                    }
                                    break;
                            }
                            // The second switch is independent of the first and splits the same
                            // order by order type, so one order can feed both Cash_Amount and
                            // Temp_Amount.
                            switch (order.OrderType)
                            {
                                case Common.Entities.OrderType.Temporary:
                                case Common.Entities.OrderType.车费单:
                                    s.Temp_Count++;
                                    // For temporary orders only cash goes to Temp_Amount; every
                                    // other pay way, listed or not, goes to the OnLineTemp fields.
                                    switch (order.PayWay)
                                    {
                                        case Common.Entities.OrderPayWay.PayCash:
                                            s.Temp_Amount += order.PayAmount;
                                            break;
                                        case Common.Entities.OrderPayWay.PayAlipay:
                                        case Common.Entities.OrderPayWay.PayWechat:
                                        case Common.Entities.OrderPayWay.PayBank:
                                        case Common.Entities.OrderPayWay.PayUnion:
                                            s.OnLineTemp_Amount += order.PayAmount;
                                            s.OnLineTemp_Count++;
                                            break;
                                        default:
                                            s.OnLineTemp_Amount += order.PayAmount;
                                            s.OnLineTemp_Count++;
                                            break;
                                    }
                                    break;
                                case Common.Entities.OrderType.MonthCardExtend:
                                    // Renewal orders are split into cash and the four listed
                                    // online pay ways; any other pay way is left out of both
                                    // renewal totals.
                                    switch (order.PayWay)
                                    {
                                        case Common.Entities.OrderPayWay.PayCash:
                                            s.MonthCardExtend_Amount += order.PayAmount;
                                            s.MonthCardExtend_Count++;
                                            break;
                                        case Common.Entities.OrderPayWay.PayAlipay:
                                        case Common.Entities.OrderPayWay.PayWechat:
                                        case Common.Entities.OrderPayWay.PayBank:
                                        case Common.Entities.OrderPayWay.PayUnion:
                                            s.OnLineMonthCardExtend_Amount += order.PayAmount;
                                            s.OnLineMonthCardExtend_Count++;
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                case Common.Entities.OrderType.VIPExtend:
                                    // VIP extensions only add to the count; no amount is recorded
                                    // for them.
                                    s.VIPExtend_Count++;
                                    break;
                                case Common.Entities.OrderType.StoredCardRecharge:
                                    // Recharge orders follow the renewal pattern: cash and listed
                                    // online pay ways are kept, others are dropped.
                                    switch (order.PayWay)
                                    {
                                        case Common.Entities.OrderPayWay.PayCash:
                                            s.StordCardRecharge_Amount += order.PayAmount;
                                            s.StordCardRecharge_Count++;
                                            break;
                                        case Common.Entities.OrderPayWay.PayAlipay:
                                        case Common.Entities.OrderPayWay.PayWechat:
                                        case Common.Entities.OrderPayWay.PayBank:
                                        case Common.Entities.OrderPayWay.PayUnion:
                                            s.OnLineStordCard_Amount += order.PayAmount;
                                            s.OnLineStordCard_Count++;
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // The box name comes from the box list by the boxid argument.
                    s.BoxName = _ParkBoxs.Find(b => b.BoxID == boxid).BoxName;
                    // Computed before scaling as cash not spent on temporary orders; for example
                    // 100 cash with 60 temporary cash gives 40, and it is scaled with the other
                    // amounts below.
                    s.StordCard_CashAmount = s.Cash_Amount - s.Temp_Amount;
                    // Every money field is multiplied by the same scale so displayed totals stay
                    // consistent with each other; for example with a scale of 0.5 a cash amount of
                    // 200 shows as 100; counts are not scaled.
                    s.CashDiscount_Amount = s.CashDiscount_Amount*ShareData.LoginUser.DisPlayFeeScale;
                    s.Cash_Amount = s.Cash_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.Diff_Amount = s.Diff_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.Discount_Amount = s.Discount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.MonthCardExtend_Amount = s.MonthCardExtend_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.OnLineDiscount_Amount = s.OnLineDiscount_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.OnLineMonthCardExtend_Amount = s.OnLineMonthCardExtend_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.OnLineStordCard_Amount = s.OnLineStordCard_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.OnLineTemp_Amount = s.OnLineTemp_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.OnLine_Amount = s.OnLine_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.Real_Amount= s.Real_Amount*ShareData.LoginUser.DisPlayFeeScale;
                    s.Receivable_Amount = s.Receivable_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.StordCardRecharge_Amount = s.StordCardRecharge_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    s.StordCard_Amount= s.StordCard_Amount*ShareData.LoginUser.DisPlayFeeScale;
                    s.StordCard_CashAmount = s.StordCard_CashAmount * ShareData.LoginUser.DisPlayFeeScale;
                    s.Temp_Amount= s.Temp_Amount * ShareData.LoginUser.DisPlayFeeScale;
                    statistics.Add(s);
                }
            }
            return statistics;
        }

        /// <summary>
        /// Starts a new query with the current filter values.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Writes the grid's current rows through the Excel helper and reports success or
            // failure from its boolean result.
            if (Common.Utilities.ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功", MessageType.Tip, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Tip, 5);
            }
        }

        /// <summary>
        /// Colors each row as it is created: yellow when the shift has an unpaid difference above
        /// zero, white otherwise; rows without a statistics object keep their default color.
        /// </summary>
        private void Dgincar_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var o = e.Row.DataContext as Common.Entities.Statistics.Statistics_ChangeShift;
            if (o == null) return;
            if (o.Diff_Amount > 0)
            {
                e.Row.Foreground = System.Windows.Media.Brushes.Yellow;
            }
            else
            {
                e.Row.Foreground = System.Windows.Media.Brushes.White;
            }
        }

        private void btnFL_Click(object sender, RoutedEventArgs e)
        {
            // Opens the companion report window modally, owned by the main window so it stays on
            // top of it.
            ReportOndutyFLWin win = new ReportOndutyFLWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }
    }
}
