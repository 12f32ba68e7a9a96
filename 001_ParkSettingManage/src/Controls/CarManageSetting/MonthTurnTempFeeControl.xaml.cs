/*
 * Lists unpaid orders for monthly-card cars charged as temporary parking, filtered by date range
 * and plate, one pager page at a time, and lets the operator settle a row or export every matching
 * row to Excel. A search copies the filters into fields on the UI thread, then a background thread
 * queries the statistics service. It adds payment and source names and the registered owner to
 * each order, and hands the display-scaled rows back through the dispatcher. Settling reverses the
 * scale, saves the order and searches again. Export repeats the last query on the UI thread with
 * the pager's record count as the page size.
 */
using Common.Entities;
using Common.Entities.Enum;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Utilities;
using Common.Services.Park;
using Common.Services.Statistics;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// MonthTurnTempFeeControl.xaml 的交互逻辑
    /// </summary>
    public partial class MonthTurnTempFeeControl : UserControl
    {
        public MonthTurnTempFeeControl()
        {
            InitializeComponent();
            // The default range runs from one month ago up to tomorrow at midnight, e.g. on 10
            // March it is 10 Feb 00:00 to 11 March 00:00.
            datestartex.Value = DateTime.Now.Date.AddMonths(-1);
            dateendex.Value = DateTime.Now.Date.AddDays(1);//预防最后一天取不到
            // The grid stays bound to this one collection; later searches clear and refill it
            // rather than rebinding.
            dgincarex.ItemsSource = _ParkOrdersex;
            myDataPagerex.PageSize = 50;
            // Changing page re-runs the search, which reads the pager's CurrentPage and PageSize.
            myDataPagerex.OnPageChanged += new EventHandler(myDataPagerex_OnPageChanged);
        }
        /// <summary>
        /// These fields hold the filters of the last submitted search, read by the worker thread
        /// and by export.
        /// </summary>
        DateTime dateStartex;
        DateTime dateEndex;
        int pageSizeex;
        int currentPageex;
        string platenumberex;
        string boxidex;

        private ObservableCollection<ParkOrder> _ParkOrdersex = new ObservableCollection<ParkOrder>();
        private string operatoridex = "";
        void myDataPagerex_OnPageChanged(object sender, EventArgs e)
        {
            BindDataex();
        }

        private void btnSearchex_Click(object sender, RoutedEventArgs e)
        {
            BindDataex();
        }
        private void BindDataex()
        {
            // Clearing comes before the date check, so a search with an empty date box leaves the
            // grid empty.
            _ParkOrdersex.Clear();
            pageSizeex = myDataPagerex.PageSize;
            currentPageex = myDataPagerex.CurrentPage;
            // The filters are copied into fields here, on the UI thread, because the worker thread
            // cannot read the controls. Export reads the same fields, so it follows the last
            // search, not unsubmitted edits. An empty date box ends the query here, before any
            // thread starts.
            if (!datestartex.Value.HasValue || !dateendex.Value.HasValue)
            {
                return;
            }
            dateStartex = datestartex.Value.Value;
            dateEndex = dateendex.Value.Value;
            platenumberex = txtlpex.Text;
            // The box and operator filters are always sent empty from this control.
            boxidex = "";
            operatoridex = "";
            // The wait overlay stays visible until the worker's final dispatcher call hides it.
            logingwaitex.Visibility = Visibility.Visible;
            Thread thread = new Thread(DoBindDataex);
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// Runs on the worker thread, so every change to controls or to the bound collection goes
        /// through Dispatcher.BeginInvoke.
        /// </summary>
        private void DoBindDataex()
        {
            InParams inParams;
            try
            {
                inParams = new InParams
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    OnLineOffLine = -1,
                    ReleaseType = -1,
                    StartTime = dateStartex,
                    EndTime = dateEndex,
                    Zero = false,
                    PlateNumber = platenumberex,
                    BoxID = boxidex,
                    IsNoConfirm = true,//仅未收费的
                    DiffAmount = false,//带优惠
                    OutOperator = operatoridex,
                    ReportType = ReportType.月转临停未收费默认更换充值记录对账//9
                };
                // Fetches only the current page; Total is the full match count and sizes the
                // pager.
                var pagination = StatisticsServices.Search_MonthTurnTempUnPays(inParams, pageSizeex, currentPageex);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.myDataPagerex.RecordCount = (int)pagination.Total;
                }));

                // Each order costs up to two extra service calls: plate to employee plate, then
                // employee id to employee.
                foreach (var item in pagination.OrderList)
                {
                    item.PayWayName = item.PayWay.GetDescription();
                    item.OrderSourceName = item.OrderSource.GetDescription();
                    string Message = "";
                    var data = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(item.PlateNumber, ref Message);
                    // Orders whose plate has no registered employee keep their name and remark as
                    // returned by the search.
                    if (data != null)
                    {
                        BaseEmployee employee = Common.Services.BaseEmployeeServices.QueryByEmployeeId(data.EmployeeID);
                        if (employee != null)
                        {
                            item.EmployeeName = employee.EmployeeName;
                            item.EmpRemark = employee.Remark;
                        }
                    }
                    // Scaling and adding are queued per item in loop order, so the grid keeps the
                    // service's order; e.g. a scale of 0.5 turns an amount of 10 into 5 on screen.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        //显示比例调整
                        item.Amount = item.Amount * ShareData.LoginUser.DisPlayFeeScale;
                        item.DiscountAmount = item.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                        item.UnPayAmount = item.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                        item.PayAmount = item.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
                        this._ParkOrdersex.Add(item);
                    }));
                }
            }
            catch (Exception ex)
            {
                LogerHelper.Loger.Error(ex);
            }
            // Reached after success and after a logged exception alike, since the catch does not
            // return.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.logingwaitex.Visibility = Visibility.Hidden;
            }));
        }



        private void Button_Click(object sender, RoutedEventArgs e)
        {

            // The settle button sits in a grid row, so its DataContext is that row's ParkOrder.
            Button btn = sender as Button;
            if (btn == null)
                return;
            var orders = btn.DataContext as ParkOrder;
            if (orders == null)
            {
                return;
            }
            if (MessageHelper.MessageYesNo(this, "确认要结算该费用么?") != MessageBoxResult.Yes)
            {
                return;
            }

            // Status, order type, user and remark are set on the displayed row object itself
            // before saving.
            orders.Status = 1;
            orders.OrderType = OrderType.缴费;
            orders.UserID = ShareData.LoginUser.RecordID;
            orders.Remark = "月卡转临停后结算";
            // The row holds display-scaled amounts; store them at their original scale.
            var feeScale = ShareData.LoginUser.DisPlayFeeScale;
            // Dividing restores stored amounts, e.g. a shown 5 at scale 0.5 becomes 10; a zero
            // scale skips the division and saves the shown values.
            if (feeScale != 0)
            {
                orders.Amount = orders.Amount / feeScale;
                orders.DiscountAmount = orders.DiscountAmount / feeScale;
                orders.UnPayAmount = orders.UnPayAmount / feeScale;
                orders.PayAmount = orders.PayAmount / feeScale;
            }
            string message = "";
            // When ModifyOrder returns false, no message is shown and the grid is not reloaded.
            bool result = ParkOrderServices.ModifyOrder(orders, ref message);
            if (result)
            {
                MessageHelper.Show("结算成功");
                // The reload re-queries with the stored filters, so the list reflects the saved
                // state.
                this.BindDataex();
            }

        }

        /// <summary>
        /// Export reuses the filters of the last search, not the current contents of the filter
        /// boxes; before any search the stored dates are default DateTime values.
        /// </summary>
        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<ParkOrder> data = new List<ParkOrder>();
                InParams inParams = new InParams
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    OnLineOffLine = -1,
                    ReleaseType = -1,
                    StartTime = dateStartex,
                    EndTime = dateEndex,
                    Zero = false,
                    PlateNumber = platenumberex,
                    BoxID = boxidex,
                    IsNoConfirm = true,//仅未收费的
                    DiffAmount = false,//带优惠
                    OutOperator = operatoridex,
                    ReportType = ReportType.月转临停未收费默认更换充值记录对账//9
                };
                // Asking for page 1 with the pager's record count as page size fetches all rows
                // counted by the last search in a single call.
                var pagination = StatisticsServices.Search_MonthTurnTempUnPays(inParams, myDataPagerex.RecordCount, 1);
                foreach (var item in pagination.OrderList)
                {
                    item.PayWayName = item.PayWay.GetDescription();
                    item.OrderSourceName = item.OrderSource.GetDescription();
                    string Message = "";
                    var dataplate = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(item.PlateNumber, ref Message);
                    if (dataplate != null)
                    {
                        BaseEmployee employee = Common.Services.BaseEmployeeServices.QueryByEmployeeId(dataplate.EmployeeID);
                        if (employee != null)
                        {
                            item.EmployeeName = employee.EmployeeName;
                            item.EmpRemark = employee.Remark;
                        }
                    }
                    //显示比例调整
                    item.Amount = item.Amount * ShareData.LoginUser.DisPlayFeeScale;
                    item.DiscountAmount = item.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                    item.UnPayAmount = item.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                    item.PayAmount = item.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
                    data.Add(item);
                }
                // Keys are ParkOrder property names and values are the Excel column headers passed
                // to ExportToExcel.
                var titles = new Dictionary<string, string>
                {
                    {"OrderNo","订单编号"},
                    {"EmployeeName","车主姓名"},
                    {"PlateNumber","车牌号码"},
                    {"Amount","金额"},
                    {"LongTime","停车时长"},
                    {"EntranceTime","入场时间"},
                    {"PayTime","订单时间"},
                    {"CarModelName","车型名称"},
                    {"Remark","备注"},
                    {"EmpRemark","登记备注"},
                };
                ExcelHelperEx.ExportToExcel<ParkOrder>(data, titles.ToList(), "月租转临停未收费记录");
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user gets no message and no file.
                LogerHelper.Loger.Error(ex);
            }
        }
    }
}
