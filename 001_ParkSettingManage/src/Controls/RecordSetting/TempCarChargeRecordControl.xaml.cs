/*
 * Lists temporary-parking charge orders on two tabs: a normal order list and an exception list of
 * unconfirmed orders, each with its own filters, pager and grid. A search first copies the filter
 * controls into fields on the UI thread. A background thread then builds an InParams query,
 * fetches one page and the totals from StatisticsServices, and sends every change to bound
 * collections and text boxes back through the Dispatcher. The export-all buttons rerun the query
 * with the pager's record count as page size, reusing the fields captured by the last search. A
 * per-row button either deletes an unpaid order or requests a remote charge, then closes the
 * matching in/out record.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.Enum;
using Common.Entities.Other;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Services;
using Common.Services.Park;
using Common.Services.Statistics;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Task;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// 临停缴费记录管理
    /// </summary>
    public partial class TempCarChargeRecordControl : UserControl
    {
        #region  定义变量

        //查询参数
        private DateTime dateStart;
        /// <summary>
        /// These query fields are written by BindData on the UI thread. They are read later by
        /// DoBindData on a worker thread and by btnExportAll_Click, so they hold the filters of the
        /// most recent search, not the current control values.
        /// </summary>
        private DateTime dateEnd;
        private int pageSize;
        private int currentPage;
        private string platenumber;
        private string boxid;
        /// <summary>
        /// Used as the ItemsSource of both operator combo boxes. Its first entry has an empty
        /// RecordID and stands for all operators.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<SysUser> _SysUsers = new System.Collections.ObjectModel.ObservableCollection<SysUser>();
        /// <summary>
        /// Box list for cbbox, starting with an "all" entry whose BoxID is empty.
        /// </summary>
        private ObservableCollection<ParkBox> _ParkBoxs = new ObservableCollection<ParkBox>();
        /// <summary>
        /// Bound to dgincar. Items are only added inside Dispatcher callbacks, because the worker
        /// thread must not change a bound collection directly.
        /// </summary>
        private ObservableCollection<ParkOrder> _ParkOrders = new ObservableCollection<ParkOrder>();
        //订单状态
        private Int32 OnLineOffLine = -1;
        //放行类型
        private Int32 releaseType = 0;
        //是否显示差额订单
        private bool IsDifforder = false;
        //是否显示未确认订单
        private bool IsUnConfirmorder = false;
        //操作员
        private String operatorid = "";
        //查询金额
        private Int32 AmountMoney = 0;

        #endregion
        #region  异常未收费变量
        //查询参数
        private DateTime dateStartex;
        /// <summary>
        /// Exception-tab counterparts of the query fields above, filled by BindDataex and read by
        /// DoBindDataex and btnExportAllex_Click. boxidex is always reset to an empty string, so
        /// this tab never filters by box.
        /// </summary>
        private DateTime dateEndex;
        private int pageSizeex;
        private int currentPageex;
        private string platenumberex;
        private string boxidex;
        /// <summary>
        /// Bound to dgincarex and filled the same way as _ParkOrders.
        /// </summary>
        private ObservableCollection<ParkOrder> _ParkOrdersex = new ObservableCollection<ParkOrder>();
        //操作员
        private String operatoridex = "";
        #endregion
        #region  构造函数和初始化

        /// <summary>
        /// 初始化
        /// </summary>
        public TempCarChargeRecordControl()
        {
            // Must run first, because the named controls used below are only created here.
            InitializeComponent();

            // The default range covers one whole day. At 14:30 on day D it runs from D 00:00 to
            // D+1 00:00.
            datestart.Value = DateTime.Now.Date;
            dateend.Value = DateTime.Now.Date.AddDays(1);
            dgincar.ItemsSource = _ParkOrders;
            cbuser.ItemsSource = _SysUsers;
            cbbox.ItemsSource = _ParkBoxs;
            // BindData reads PageSize and CurrentPage back from the pager on each search, so this
            // value decides how many orders one query returns.
            myDataPager.PageSize = 50;
            // Changing page reruns the search with the pager's new CurrentPage.
            myDataPager.OnPageChanged += new EventHandler(myDataPager_OnPageChanged);

            //异常未收费
            datestartex.Value = DateTime.Now.Date;
            dateendex.Value = DateTime.Now.Date.AddDays(1);
            dgincarex.ItemsSource = _ParkOrdersex;
            // The exception tab shares the same user list, so both operator combos always show the
            // same entries.
            cbuserex.ItemsSource = _SysUsers;
            myDataPagerex.PageSize = 50;
            myDataPagerex.OnPageChanged += new EventHandler(myDataPagerex_OnPageChanged);

            // Both lists are emptied so the "all" placeholder lands at index 0 ahead of the shared
            // users and boxes.
            _SysUsers.Clear();
            _ParkBoxs.Clear();
            // The placeholder's empty RecordID or BoxID is passed to the query as "no filter".
            _SysUsers.Add(new SysUser { UserName = LanguagerManager.GetLngValue("ln_ctr_all", "全部"), RecordID = "" });
            _ParkBoxs.Add(new ParkBox { BoxName = LanguagerManager.GetLngValue("ln_ctr_all", "全部"), BoxID = "" });
            // Entries follow the enumeration order of the ShareData dictionaries.
            foreach (SysUser user in ShareData.SysUsers.Values)
            {
                _SysUsers.Add(user);
            }
            foreach (ParkBox box in ShareData.Boxs.Values)
            {
                _ParkBoxs.Add(box);
            }
            // BindData and BindDataex read the ID of the selected item, so each combo starts on
            // its placeholder before any search.
            cbbox.SelectedIndex = 0;
            cbuser.SelectedIndex = 0;
            cbuserex.SelectedIndex = 0;
            // The charge-fee column is shown only when a special-order charge dock setting exists.
            // btnChargeFee_Click looks the setting up again when clicked.
            ThirdpartyDockSetting thirdpartyDock = ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.缴费扣费_特殊订单);
            if (thirdpartyDock != null)
            {
                clChargefee.Visibility = Visibility.Visible;
            }

            // Runs after the controls are filled. It only relabels them and may hide some.
            InitLang();
        }

        /// <summary>
        /// Each lookup passes the current XAML text or header as the default, so a missing language
        /// key leaves the original text in place.
        /// </summary>
        private void InitLang()
        {
            lbNomalOrder.Text = LanguagerManager.GetLngValue("ln_ctr_Orderrecord", lbNomalOrder.Text);
            lbBoxName.Text = LanguagerManager.GetLngValue("ln_ctr_boxname", lbBoxName.Text);
            lbendtime.Text = LanguagerManager.GetLngValue("ln_ctr_endtime", lbendtime.Text);
            lbPlatenumber.Text = LanguagerManager.GetLngValue("ln_ctr_Platenumber", lbPlatenumber.Text);
            lbStarttime.Text = LanguagerManager.GetLngValue("ln_ctr_strattime", lbStarttime.Text);
            lbamount.Text = LanguagerManager.GetLngValue("ln_ctr_money1", lbamount.Text);
            lbdiscountamount.Text = LanguagerManager.GetLngValue("ln_ctr_discountamount", lbdiscountamount.Text);
            lbPayamount.Text = LanguagerManager.GetLngValue("ln_ctr_paidinamount", lbPayamount.Text);
            lbuppayamount.Text = LanguagerManager.GetLngValue("ln_ctr_unpayamount", lbuppayamount.Text);
            lbUser.Text = LanguagerManager.GetLngValue("ln_login_user", lbUser.Text);
            dcamount.Header = LanguagerManager.GetLngValue("ln_ctr_money1", dcamount.Header.ToString());
            dccarmodel.Header = LanguagerManager.GetLngValue("ln_ctr_carmodelname", dccarmodel.Header.ToString());
            dcdiscountamount.Header = LanguagerManager.GetLngValue("ln_ctr_discountamount", dcdiscountamount.Header.ToString());
            dcentertime.Header = LanguagerManager.GetLngValue("ln_ctr_strattime", dcentertime.Header.ToString());
            dcexittime.Header = LanguagerManager.GetLngValue("ln_ctr_endtime", dcexittime.Header.ToString());
            dclongtime.Header = LanguagerManager.GetLngValue("ln_ctr_Parkingtime", dclongtime.Header.ToString());
            dcoperuser.Header = LanguagerManager.GetLngValue("ln_login_user", dcoperuser.Header.ToString());
            dcorderno.Header = LanguagerManager.GetLngValue("ln_ctr_orderno", dcorderno.Header.ToString());
            dcordertime.Header = LanguagerManager.GetLngValue("ln_ctr_ordertime", dcordertime.Header.ToString());
            dcpayamount.Header = LanguagerManager.GetLngValue("ln_ctr_paidinamount", dcpayamount.Header.ToString());
            dcplatenumber.Header = LanguagerManager.GetLngValue("ln_ctr_Platenumber", dcplatenumber.Header.ToString());
            dcremark.Header = LanguagerManager.GetLngValue("ln_ctr_remark", dcremark.Header.ToString());
            dcuppayamount.Header = LanguagerManager.GetLngValue("ln_ctr_unpayamount", dcuppayamount.Header.ToString());

            // For any language other than CN, this hides the exception tab, several filters, the
            // row-colour legend and two columns. The hidden filters keep their initial selection
            // and still feed BindData.
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                tiUnnomalOrder.Visibility = Visibility.Collapsed;
                spAmountlimit.Visibility = Visibility.Collapsed;
                spPayWay.Visibility = Visibility.Collapsed;
                spReleaseType.Visibility = Visibility.Collapsed;
                spordercolor.Visibility = Visibility.Collapsed;
                chkDiffOrder.Visibility = Visibility.Collapsed;
                dcpayway.Visibility = Visibility.Collapsed;
                dcreleasetype.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
        #region  方法
        /// <summary>
        /// Reruns the normal search for the page the pager now shows.
        /// </summary>
        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();
        }
        /// <summary>
        /// Reruns the exception search for the page the pager now shows.
        /// </summary>
        void myDataPagerex_OnPageChanged(object sender, EventArgs e)
        {
            BindDataex();
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // The grid is cleared before the date check, so a missing start or end date leaves an
            // empty grid and runs no query.
            _ParkOrders.Clear();
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            // The combo index is shifted down by one. Index 0 ("all") gives -1, index 1 gives 0,
            // and so on. The same shift is used for the release type below.
            OnLineOffLine = cbOrderPayWay.SelectedIndex - 1;
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            platenumber = txtlp.Text;
            boxid = (cbbox.SelectedItem as ParkBox).BoxID;
            releaseType = cbReleaseType.SelectedIndex - 1;

            // IsChecked is read as a plain bool, taking the check box's current state.
            IsDifforder = chkDiffOrder.IsChecked.Value;
            IsUnConfirmorder = chkUncomfrimOrder.IsChecked.Value;
            // The empty RecordID of the "all" entry means no operator filter.
            operatorid = (cbuser.SelectedItem as SysUser).RecordID;
            // The typed or selected amount text is converted with ToInt and sent as OrderAmount.
            AmountMoney = cbOrderMoney.Text.ToInt();
            // The loading indicator stays visible until DoBindData hides it at the end.
            logingwait.Visibility = Visibility.Visible;
            // The query runs on a background thread so the UI stays responsive. IsBackground lets
            // the process exit without waiting for it.
            System.Threading.Thread thr = new System.Threading.Thread(DoBindData);
            thr.IsBackground = true;
            thr.Start();
        }

        private void DoBindData()
        {
            try
            {

                // Built only from the fields captured by BindData, never from the controls,
                // because this code runs off the UI thread.
                InParams Params = new InParams
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    OnLineOffLine = OnLineOffLine,
                    StartTime = dateStart,
                    EndTime = dateEnd,
                    Zero = false,
                    PlateNumber = platenumber,
                    BoxID = boxid,
                    IsNoConfirm = IsUnConfirmorder,
                    DiffAmount = IsDifforder,
                    OutOperator = operatorid,
                    ReleaseType = releaseType,
                    ReportType = ReportType.TempPay,
                    OrderAmount = AmountMoney
                };
                // Returns one page, pageSize long, plus the total count used by the pager.
                Pagination pagination = StatisticsServices.Search_TempPays(Params, pageSize, currentPage);
                // Pager properties belong to the UI thread, so the total is set through the
                // Dispatcher.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    myDataPager.RecordCount = pagination.Total;
                }));
                // Release-type text: an ExitTime of DateTime.MinValue marks a car still inside.
                // Otherwise ReleaseType 0 to 3 maps to a label, and any other value leaves
                // StrReleaseType as it came.
                foreach (ParkOrder item in pagination.OrderList)
                {
                    if (item.ExitTime == DateTime.MinValue)
                    {
                        item.StrReleaseType = "车辆未出场";
                    }
                    else
                    {
                        if (item.ReleaseType == 0)
                        {
                            item.StrReleaseType = "正常放行";
                        }
                        else if (item.ReleaseType == 1)
                        {
                            item.StrReleaseType = "收费放行";
                        }
                        else if (item.ReleaseType == 2)
                        {
                            item.StrReleaseType = "免费放行";
                        }
                        else if (item.ReleaseType == 3)
                        {
                            item.StrReleaseType = "异常放行";
                        }
                    }

                    // The pay way shown is the enum's description. An order with nothing paid but
                    // a discount is labelled as a discount. For example, PayAmount 0 and
                    // DiscountAmount 5 gives the description of OrderPayWay.折扣.
                    item.PayWayName = EnumHelper.GetDescription(item.PayWay);
                    if (item.PayAmount <= 0 && item.DiscountAmount > 0)
                    {
                        item.PayWayName = EnumHelper.GetDescription(OrderPayWay.折扣);
                    }
                    item.OrderSourceName = EnumHelper.GetDescription(item.OrderSource);

                    // Amounts are multiplied by the user's display scale inside the UI callback,
                    // just before the row is added. With scale 0.01, an Amount of 500 shows as 5.
                    // The pay-way check above ran on the unscaled values.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       item.Amount = item.Amount * ShareData.LoginUser.DisPlayFeeScale;
                       item.DiscountAmount = item.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                       item.UnPayAmount = item.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                       item.PayAmount = item.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
                       _ParkOrders.Add(item);
                   }));
                }
                // Totals use the same filters but are not paged. YS, SS, WS and ZK fill the
                // amount, paid, unpaid and discount boxes, each multiplied by the same display
                // scale.
                AmoutModel amout = StatisticsServices.Search_TempPayCount(Params);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtAmount.Text = (amout.YS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtSSAmount.Text = (amout.SS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtUnpayAmount.Text = (amout.WS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtDiscount.Text = (amout.ZK * ShareData.LoginUser.DisPlayFeeScale).ToString();
                }));
            }
            catch (Exception err)
            {
                // Any failure in the query or processing is only logged, and the grid keeps
                // whatever rows were already queued.
                Common.Utilities.Helpers.LogerHelper.Loger.Error(err);
            }
            // Queued after the row callbacks at the same priority, so the indicator is hidden once
            // the queued rows have been added, whether or not the search failed.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = Visibility.Collapsed;
            }));
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports only the rows currently in the grid, that is, the current page with its
            // already scaled amounts.
            if (ExcelHelper.ExportDataGridSaveAs(true, this.dgincar))
                MessageHelper.Show("导出成功", MessageType.Info);
            else
                MessageHelper.Show("导出失败", MessageType.Info);
        }

        /// <summary>
        /// Colours each row by its order's release type: 3 orange, 2 yellow, anything else white.
        /// The white branch also resets rows that the grid reuses for other items.
        /// </summary>
        private void Dgincar_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            ParkOrder model = e.Row.DataContext as ParkOrder;
            if (model == null)
                return;
            if (model.ReleaseType == 3)
                e.Row.Foreground = Brushes.Orange;
            else if (model.ReleaseType == 2)
                e.Row.Foreground = Brushes.Yellow;
            else e.Row.Foreground = Brushes.White;
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            // Uses the fields from the last BindData call, so the export matches the last search
            // even if the filters have changed since.
            InParams Params = new InParams
            {
                ParkingID = ShareData.Parkinfo.PKID,
                OnLineOffLine = OnLineOffLine,
                StartTime = dateStart,
                EndTime = dateEnd,
                Zero = false,
                PlateNumber = platenumber,
                BoxID = boxid,
                IsNoConfirm = IsUnConfirmorder,
                DiffAmount = IsDifforder,
                OutOperator = operatorid,
                ReleaseType = releaseType,
                ReportType = ReportType.TempPay,
                OrderAmount = AmountMoney
            };
            // Asking for page 1 with the pager's RecordCount as page size fetches, in one call,
            // all records counted by the last search.
            Pagination pagination = StatisticsServices.Search_TempPays(Params, myDataPager.RecordCount, 1);
            foreach (ParkOrder item in pagination.OrderList)
            {
                // This handler already runs on the UI thread, so amounts are scaled directly,
                // before the pay-way check below.
                item.Amount = item.Amount * ShareData.LoginUser.DisPlayFeeScale;
                item.DiscountAmount = item.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                item.UnPayAmount = item.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                item.PayAmount = item.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
                // Unlike DoBindData, there is no ExitTime check here, so every order gets a label
                // from ReleaseType 0 to 3 or keeps its own value.
                if (item.ReleaseType == 0)
                {
                    item.StrReleaseType = "正常放行";
                }
                else if (item.ReleaseType == 1)
                {
                    item.StrReleaseType = "收费放行";
                }
                else if (item.ReleaseType == 2)
                {
                    item.StrReleaseType = "免费放行";
                }
                else if (item.ReleaseType == 3)
                {
                    item.StrReleaseType = "异常放行";
                }
                item.PayWayName = EnumHelper.GetDescription(item.PayWay);
                if (item.PayAmount <= 0 && item.DiscountAmount > 0)
                {
                    item.PayWayName = EnumHelper.GetDescription(OrderPayWay.折扣);
                }
                item.OrderSourceName = EnumHelper.GetDescription(item.OrderSource);
            }
            // Maps each ParkOrder property name to the column header used in the exported sheet.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("OrderNo", "订单编号");
            dic.Add("PlateNumber", "车牌号码");
            dic.Add("Amount", "金额");
            dic.Add("PayAmount", "已付金额");
            dic.Add("UnPayAmount", "未付金额");
            dic.Add("DiscountAmount", "折扣金额");
            dic.Add("LongTime", "停车时长");
            dic.Add("EntranceTime", "入场时间");
            dic.Add("ExitTime", "出场时间");
            dic.Add("StrReleaseType", "放行类型");
            dic.Add("PayWayName", "支付方式");
            dic.Add("PayTime", "缴费时间");
            dic.Add("CarModelName", "车型");
            dic.Add("Operator", "操作人");
            dic.Add("Remark", "备注");
            // Exports the full list with the "临停缴费" title.
            ExcelHelperEx.ExportToExcel(pagination.OrderList, dic.ToList(), "临停缴费");
        }
        private void btnSearchex_Click(object sender, RoutedEventArgs e)
        {
            // Runs the exception-tab search with the current filters.
            BindDataex();
        }

        /// <summary>
        /// Same colouring rule as the normal grid.
        /// </summary>
        private void Dgincarex_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            ParkOrder model = e.Row.DataContext as ParkOrder;
            if (model == null)
                return;
            if (model.ReleaseType == 3)
                e.Row.Foreground = Brushes.Orange;
            else if (model.ReleaseType == 2)
                e.Row.Foreground = Brushes.Yellow;
            else e.Row.Foreground = Brushes.White;
        }

        private void btnExportex_Click(object sender, RoutedEventArgs e)
        {
            // Exports only the exception rows currently shown on this page.
            if (ExcelHelper.ExportDataGridSaveAs(true, this.dgincarex))
                MessageHelper.Show("导出成功", MessageType.Info);
            else
                MessageHelper.Show("导出失败", MessageType.Info);
        }

        private void btnExportAllex_Click(object sender, RoutedEventArgs e)
        {
            // Same fixed filters as DoBindDataex: all pay ways and release types, unconfirmed
            // orders only, and no difference or amount filter.
            InParams Params = new InParams
            {
                ParkingID = ShareData.Parkinfo.PKID,
                StartTime = dateStartex,
                EndTime = dateEndex,
                OnLineOffLine = -1,
                ReleaseType = -1,
                Zero = false,
                PlateNumber = platenumberex,
                BoxID = boxidex,
                IsNoConfirm = true,
                DiffAmount = false,
                OutOperator = operatoridex,
                ReportType = ReportType.TempPay
            };
            // Fetches all records counted by the last exception search in one page.
            Pagination pagination = StatisticsServices.Search_TempPays(Params, myDataPagerex.RecordCount, 1);
            foreach (ParkOrder item in pagination.OrderList)
            {
                item.Amount = item.Amount * ShareData.LoginUser.DisPlayFeeScale;
                item.DiscountAmount = item.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                item.UnPayAmount = item.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                item.PayAmount = item.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
                item.PayWayName = EnumHelper.GetDescription(item.PayWay);
                if (item.PayAmount <= 0 && item.DiscountAmount > 0)
                {
                    item.PayWayName = EnumHelper.GetDescription(OrderPayWay.折扣);
                }
                item.OrderSourceName = EnumHelper.GetDescription(item.OrderSource);
                // ChargeTime is the length from entrance to order time, computed by
                // Functions.CalLongTime.
                item.ChargeTime = Functions.CalLongTime(item.EntranceTime, item.OrderTime);
            }
            // The exception export has no paid, unpaid or release-type columns, and adds
            // ChargeTime.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("OrderNo", "订单编号");
            dic.Add("PlateNumber", "车牌号码");
            dic.Add("Amount", "金额");
            dic.Add("DiscountAmount", "折扣金额");
            dic.Add("PayWayName", "支付方式");
            dic.Add("ChargeTime", "计费时长");
            dic.Add("EntranceTime", "入场时间");
            dic.Add("ExitTime", "出场时间");
            dic.Add("PayTime", "缴费时间");
            dic.Add("CarModelName", "车型");
            dic.Add("Operator", "操作人");
            dic.Add("Remark", "备注");
            // Exports under the "异常未收费" title.
            ExcelHelperEx.ExportToExcel(pagination.OrderList, dic.ToList(), "异常未收费");
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindDataex()
        {
            // Cleared before the date check, so missing dates leave the exception grid empty.
            _ParkOrdersex.Clear();
            pageSizeex = myDataPagerex.PageSize;
            currentPageex = myDataPagerex.CurrentPage;
            if (!datestartex.Value.HasValue || !dateendex.Value.HasValue)
            {
                return;
            }
            dateStartex = datestartex.Value.Value;
            dateEndex = dateendex.Value.Value;
            platenumberex = txtlpex.Text;
            // The exception tab has no box filter, so every search sends an empty box ID.
            boxidex = "";
            // The empty RecordID of the "all" entry means no operator filter.
            operatoridex = (cbuserex.SelectedItem as SysUser).RecordID;
            logingwaitex.Visibility = Visibility.Visible;
            // Runs the exception query off the UI thread, like BindData.
            System.Threading.Thread thr = new System.Threading.Thread(DoBindDataex);
            thr.IsBackground = true;
            thr.Start();
        }

        private void DoBindDataex()
        {
            try
            {

                // IsNoConfirm is always true here, and pay way and release type are fixed at -1,
                // the "all" value.
                InParams Params = new InParams
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    OnLineOffLine = -1,
                    ReleaseType = -1,
                    StartTime = dateStartex,
                    EndTime = dateEndex,
                    Zero = false,
                    PlateNumber = platenumberex,
                    BoxID = boxidex,
                    IsNoConfirm = true,
                    DiffAmount = false,
                    OutOperator = operatoridex,
                    ReportType = ReportType.TempPay
                };
                // One page of unconfirmed orders, plus the total for the exception pager.
                Pagination pagination = StatisticsServices.Search_TempPays(Params, pageSizeex, currentPageex);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Pager properties must be set on the UI thread.
                    myDataPagerex.RecordCount = pagination.Total;
                }));
                foreach (ParkOrder item in pagination.OrderList)
                {
                    // Same pay-way rule as the normal tab: a zero or negative PayAmount with a
                    // positive discount shows as a discount.
                    item.PayWayName = EnumHelper.GetDescription(item.PayWay);
                    if (item.PayAmount <= 0 && item.DiscountAmount > 0)
                    {
                        item.PayWayName = EnumHelper.GetDescription(OrderPayWay.折扣);
                    }
                    item.OrderSourceName = EnumHelper.GetDescription(item.OrderSource);
                    // Computed on the worker thread from unscaled times; only amounts are scaled.
                    item.ChargeTime = Functions.CalLongTime(item.EntranceTime, item.OrderTime);
                    // Scales the four amounts by the display factor on the UI thread, then adds
                    // the row.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        item.Amount = item.Amount * ShareData.LoginUser.DisPlayFeeScale;
                        item.DiscountAmount = item.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                        item.UnPayAmount = item.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                        item.PayAmount = item.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
                        _ParkOrdersex.Add(item);
                    }));
                }
                // Only the YS and ZK totals are shown on this tab, both scaled.
                AmoutModel amout = StatisticsServices.Search_TempPayCount(Params);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtAmountex.Text = (amout.YS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtDiscountex.Text = (amout.ZK * ShareData.LoginUser.DisPlayFeeScale).ToString();
                }));
            }
            catch (Exception err)
            {
                // Errors are only logged; the indicator is still hidden below.
                Common.Utilities.Helpers.LogerHelper.Loger.Error(err);
            }
            // Queued after all row callbacks, so it runs once they are done.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwaitex.Visibility = Visibility.Collapsed;
            }));
        }


        private void btnChargeFee_Click(object sender, RoutedEventArgs e)
        {
            // Queried at click time. No setting means the button deletes the order; otherwise it
            // requests a remote charge.
            ThirdpartyDockSetting thirdpartyDock = ParkingServices.QueryThirdpartyDockSettingByDockType(ThirdpartyDockType.缴费扣费_特殊订单);
            if (thirdpartyDock == null)
            {
                // The user is asked to confirm before the account check below.
                if (MessageHelper.MessageYesNo(this, "确定要删除该未缴费订单么？") != MessageBoxResult.Yes)
                    return;
                // Only an account whose uppercased name is "ADMIN" may delete.
                if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
                {
                    MessageHelper.Show("只有管理员可进行此操作。", MessageType.Warning);
                    return;
                }
                // The button sits in a grid row, so its DataContext is that row's ParkOrder.
                Button btn = sender as Button;
                ParkOrder order = btn.DataContext as ParkOrder;
                if (order == null)
                {
                    return;
                }
                string err = "";
                // Sets the order status to -1. Only if that succeeds is the in/out record for the
                // order's TagID, deleted ones included, fetched, marked as exited now with
                // DataStatus 0 and an empty exit gate, and saved.
                if (Common.Services.Park.ParkOrderServices.ModifyOrderStatus(order.RecordID, -1, ref err))
                {
                    ParkIORecord ioRecord = Common.Services.Park.ParkIORecordServices.GetIORecordContainsDelete(order.TagID, ref err);
                    ioRecord.IsExit = true;
                    ioRecord.DataStatus = 0;
                    ioRecord.ExitTime = DateTime.Now;
                    ioRecord.Remark = "欠费后管理员删除订单并更新记录";
                    ioRecord.ExitGateID = "";
                    Common.Services.Park.ParkIORecordServices.ModifyIORecord(ioRecord, ref err);
                }
            }
            else
            {
                // Charge branch: the user confirms, then the employee is found through the plate
                // before any charge is sent.
                if (MessageHelper.MessageYesNo(this, "确定要发起扣费么？") != MessageBoxResult.Yes)
                    return;
                Button btn = sender as Button;
                ParkOrder order = btn.DataContext as ParkOrder;
                if (order == null)
                {
                    return;
                }
                //车牌号找对应的员工ID
                string err = "";
                // Maps the order's plate number to an employee ID. A missing plate link and a
                // missing employee show the same message.
                EmployeePlate platenumber = Common.Services.Park.EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(order.PlateNumber, ref err);
                if (platenumber == null)
                {
                    MessageHelper.Show("发起扣费失败，未找到对应的用户。", Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
                //员工ID找对应的员工信息
                BaseEmployee employee = BaseEmployeeServices.QueryByEmployeeId(platenumber.EmployeeID);
                // The employee's CertifNo identifies who is charged.
                if (employee == null)
                {
                    MessageHelper.Show("发起扣费失败，未找到对应的用户。", Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
                // If the charge request fails, the order and the in/out record are left unchanged.
                // The row shows the amount scaled for display, so the stored amount is charged.
                if (!YCHandChargeFeeTask.GetInstance().SendPay(employee.CertifNo, Common.Services.Park.ParkOrderServices.QueryByOrderNo(order.OrderNo).PayAmount, out err))
                {
                    // The charge error text is shown after the fixed prefix.
                    MessageHelper.Show("扣费失败:" + err, Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
                // Shown before the order and in/out record are updated, whatever the outcome of
                // those updates.
                MessageHelper.Show("扣费成功", Framework.Utils.Enums.MessageType.Warning);
                //手动收费成功后订单状态改为已支付，并更新进出场记录
                if (Common.Services.Park.ParkOrderServices.ModifyOrderStatusAndPayway(order.RecordID, 1, (int)OrderPayWay.远程扣费, ref err))
                {
                    // After the order is set to status 1 with pay way 远程扣费, the in/out record is
                    // closed as in the delete branch, with a different remark.
                    ParkIORecord ioRecord = Common.Services.Park.ParkIORecordServices.GetIORecordContainsDelete(order.TagID, ref err);
                    ioRecord.IsExit = true;
                    ioRecord.DataStatus = 0;
                    ioRecord.ExitTime = DateTime.Now;
                    ioRecord.Remark = "欠费后手动扣费结算";
                    ioRecord.ExitGateID = "";
                    Common.Services.Park.ParkIORecordServices.ModifyIORecord(ioRecord, ref err);
                }
            }
        }
        #endregion
    }
}
