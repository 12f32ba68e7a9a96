/*
 * Shows a paged, filterable report of stored-value car payment orders, and can export either the
 * page on screen or the whole result to Excel. The constructor binds three observable collections
 * to the grid and combo boxes, and Window_Loaded fills the two filter lists from ShareData. The
 * search button and the pager both call BindData. BindData copies the filter controls into fields
 * on the UI thread, then starts a background thread running DoBindData, which queries the
 * statistics service and sends every grid and total update back through the Dispatcher. The full
 * export reuses those same fields, so it follows the last search rather than the current state of
 * the controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common.Core;
using Common.Utilities;
using Common.Entities;
using Common.Utilities.Helpers;
using Common.Entities.Parking;
using ParkSetting.Common;
using Framework.Controls;
using Framework.Utils.Helpers;
using System.Collections.ObjectModel;
namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// ValueCarPayRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class ValueCarPayRecordControl : UserControl
    {
        public ValueCarPayRecordControl()
        {
            InitializeComponent();

            // The default range runs from today's midnight to the next midnight, so a search with
            // untouched dates covers the whole of today.
            datestart.Value = DateTime.Now.Date;
            dateend.Value = DateTime.Now.Date.AddDays(1);
            // These collection instances are cleared and refilled later, never replaced, so the
            // bindings set here stay live for the control's lifetime.
            dgincar.ItemsSource = _ParkOrders;
            cbuser.ItemsSource = _SysUsers;
            cbbox.ItemsSource = _ParkBoxs;
            // BindData reads PageSize and CurrentPage back from the pager on every query, so the
            // pager is the single source of paging state.
            myDataPager.PageSize = 50;
            // Each page change runs a fresh query for the new page instead of slicing rows already
            // loaded.
            myDataPager.OnPageChanged += new EventHandler(myDataPager_OnPageChanged);
            InitLang();
        }
        /// <summary>
        /// Localizes labels and column headers, passing each control's XAML text as the second
        /// argument of the lookup.
        /// </summary>
        void InitLang()
        {
            this.lbboxname.Text = LanguagerManager.GetLngValue("ln_ctr_boxname", this.lbboxname.Text);
            this.lbendtime.Text = LanguagerManager.GetLngValue("ln_ctr_endtime", this.lbendtime.Text);
            this.lbplatenumber.Text = LanguagerManager.GetLngValue("ln_ctr_Platenumber", this.lbplatenumber.Text);
            this.lbStarttime.Text = LanguagerManager.GetLngValue("ln_ctr_strattime", this.lbStarttime.Text);
            this.lbuser.Text = LanguagerManager.GetLngValue("ln_login_user", this.lbuser.Text);
            this.lbamount.Text = LanguagerManager.GetLngValue("ln_ctr_money", this.lbamount.Text);
            this.lbdiscountamount.Text = LanguagerManager.GetLngValue("ln_ctr_discountamount", this.lbdiscountamount.Text);
            this.lbPayamount.Text = LanguagerManager.GetLngValue("ln_ctr_paidinamount", this.lbPayamount.Text);
            this.lbuppayamount.Text = LanguagerManager.GetLngValue("ln_ctr_unpayamount", this.lbuppayamount.Text);
            this.dcAmount.Header = LanguagerManager.GetLngValue("ln_ctr_money", this.dcAmount.Header.ToString());
            this.dcCarmodelName.Header = LanguagerManager.GetLngValue("ln_ctr_carmodelname", this.dcCarmodelName.Header.ToString());
            this.dcDiscountAmount.Header = LanguagerManager.GetLngValue("ln_ctr_discountamount", this.dcDiscountAmount.Header.ToString());
            this.dcEnterTime.Header = LanguagerManager.GetLngValue("ln_ctr_strattime", this.dcEnterTime.Header.ToString());
            this.dcExitTime.Header = LanguagerManager.GetLngValue("ln_ctr_endtime", this.dcExitTime.Header.ToString());
            this.dcLongTime.Header = LanguagerManager.GetLngValue("ln_ctr_Parkingtime", this.dcLongTime.Header.ToString());
            this.dcOrderNo.Header = LanguagerManager.GetLngValue("ln_ctr_orderno", this.dcOrderNo.Header.ToString());
            this.dcPayAmount.Header = LanguagerManager.GetLngValue("ln_ctr_orderamount", this.dcPayAmount.Header.ToString());
            this.dcPayTime.Header = LanguagerManager.GetLngValue("ln_ctr_ordertime", this.dcPayTime.Header.ToString());
            this.dcPlateNumber.Header = LanguagerManager.GetLngValue("ln_ctr_Platenumber", this.dcPlateNumber.Header.ToString());
            this.dcRemark.Header = LanguagerManager.GetLngValue("ln_ctr_remark", this.dcRemark.Header.ToString());
            this.dcUppayAmount.Header = LanguagerManager.GetLngValue("ln_ctr_unpayamount", this.dcUppayAmount.Header.ToString());
            this.dcuser.Header = LanguagerManager.GetLngValue("ln_login_user", this.dcuser.Header.ToString());
            // Outside CN the pay-way and release-type filters, both order checkboxes and the
            // matching columns are collapsed, but BindData still reads those controls, so their
            // default values still reach the query.
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                this.spPayway.Visibility = System.Windows.Visibility.Collapsed;
                this.spReleaseType.Visibility = System.Windows.Visibility.Collapsed;
                this.chkUncomfrimOrder.Visibility = System.Windows.Visibility.Collapsed;
                this.chkDiffOrder.Visibility = System.Windows.Visibility.Collapsed;
                this.dcPayWay.Visibility = System.Windows.Visibility.Collapsed;
                this.dcReleaseType.Visibility = System.Windows.Visibility.Collapsed;
              
            }
            
        }
        /// <summary>
        /// Only ever cleared and refilled; DoBindData adds to it through the Dispatcher, so it is
        /// touched only on the UI thread.
        /// </summary>
        ObservableCollection<ParkOrder> _ParkOrders = new ObservableCollection<ParkOrder>();
        ObservableCollection<SysUser> _SysUsers = new ObservableCollection<SysUser>();
        ObservableCollection<ParkBox> _ParkBoxs = new ObservableCollection<ParkBox>();
        #region 加载数据

        /// <summary>
        /// Clears both lists first, so a repeated Loaded event does not duplicate entries.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _SysUsers.Clear();
            _ParkBoxs.Clear();
            // Sentinel entries with empty IDs sit at index 0; when one is selected, BindData sends
            // an empty operator or box ID.
            _SysUsers.Add(new SysUser() { UserName = LanguagerManager.GetLngValue("ln_ctr_all", "全部"), RecordID = "" });
            _ParkBoxs.Add(new ParkBox() { BoxName = LanguagerManager.GetLngValue("ln_ctr_all", "全部"), BoxID = "" });
            foreach (var item in ShareData.SysUsers.Values)
            { 
                _SysUsers.Add(item);
               
            }
            foreach (var item in ShareData.Boxs.Values)
            {


                _ParkBoxs.Add(item);


            }
            // Selecting index 0 gives both combo boxes a SelectedItem, which the casts in BindData
            // rely on.
            cbbox.SelectedIndex = 0;
            cbuser.SelectedIndex = 0;
           
        }

        #endregion

        /// <summary>
        /// Holds the pay-way combo index minus one. These filter fields are written by BindData on
        /// the UI thread and read by DoBindData on the worker and by btnExportAll.
        /// </summary>
        int OnLineOffLine = -1;
        int releaseType = 0;
        bool IsDifforder=false;
        bool IsUnConfirmorder =false;
        string operatorid = "";
        #region
        /// <summary>
        /// 要检索的开始时间
        /// </summary>
        DateTime dateStart;
        /// <summary>
        /// 要检索的结束时间
        /// </summary>
        DateTime dateEnd;
        /// <summary>
        /// 每页显示记录数量
        /// </summary>
        int pageSize = 0;
        /// <summary>
        /// 当前页码
        /// </summary>
        int currentPage = 0;
        /// <summary>
        /// 车牌号码
        /// </summary>
        string platenumber;
        /// <summary>
        /// 岗亭编号
        /// </summary>
        string boxid;


        #endregion
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // The grid is cleared before the date check, so a missing date leaves an empty grid
            // and sends no query.
            _ParkOrders.Clear();
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            // Index minus one: index 0 gives -1 and index 2 gives 1. The release type below uses
            // the same mapping.
            OnLineOffLine = this.cbOrderPayWay.SelectedIndex - 1;
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            platenumber = txtlp.Text;
            boxid = (cbbox.SelectedItem as ParkBox).BoxID;
            releaseType = cbReleaseType.SelectedIndex - 1;
            IsDifforder = chkDiffOrder.IsChecked.Value;
            IsUnConfirmorder = chkUncomfrimOrder.IsChecked.Value;
            // The user combo holds either the sentinel with an empty RecordID or a user from
            // ShareData.SysUsers.
            operatorid = (cbuser.SelectedItem as SysUser).RecordID;
           // Shown here and hidden at the end of DoBindData on both the success and the failure
           // path.
           logingwait.Visibility = Visibility.Visible;
           // A new background thread is started on every call, so the UI stays responsive while
           // the service runs. IsBackground keeps it from holding the process open.
           System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(DoBindData));
           thread.IsBackground = true;
           thread.Start();
        }
        private void DoBindData()
        {
            try
            {
                // Builds the query only from the fields BindData captured, never from the
                // controls, since this runs off the UI thread.
                Common.Entities.Statistics.InParams ins = new Common.Entities.Statistics.InParams()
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
                    ReleaseType=releaseType,
                    ReportType=Common.Entities.Enum.ReportType.储值车缴费统计报表
                };
                // Returns one page of orders in OrderList together with the total match count in
                // Total.
                Common.Entities.Other.Pagination Pagination = Common.Services.Statistics.StatisticsServices.Search_RechargePays(ins, pageSize, currentPage);
                   
                
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The pager needs the total count to work out how many pages exist.
                    this.myDataPager.RecordCount = Pagination.Total;
                }));
                foreach (var item in Pagination.OrderList)
                {
                    // Turns the numeric release type 0 to 3 into display text. Any other value
                    // leaves StrReleaseType as the service returned it.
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
                    // Scaling and adding happen in one UI-thread callback per item. With Amount 20
                    // and DisPlayFeeScale 0.5 the grid shows 10.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {   
                        item.Amount = item.Amount * ShareData.LoginUser.DisPlayFeeScale;
                        item.DiscountAmount = item.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                        item.UnPayAmount = item.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                        item.PayAmount = item.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
                        _ParkOrders.Add(item);
                    }));
                }
                // A second query for the totals, called with the same filters but no page size or
                // page number.
                Common.Entities.Statistics.AmoutModel model = Common.Services.Statistics.StatisticsServices.Search_RechargePayCount(ins);


                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // YS, SS, WS and ZK fill txtAmount, txtSSAmount, txtUnpayAmount and
                    // txtDiscount, each scaled like the grid rows.
                    txtAmount.Text = (model.YS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtSSAmount.Text = (model.SS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtUnpayAmount.Text = (model.WS * ShareData.LoginUser.DisPlayFeeScale).ToString();
                    txtDiscount.Text = (model.ZK * ShareData.LoginUser.DisPlayFeeScale).ToString();
                }));

            }
            catch (Exception ex)
            {
                // The error is only logged. Rows already queued to the Dispatcher still appear,
                // and the totals keep their previous text.
                LogerHelper.Loger.Error(ex);
            }
            // Placed after the try/catch so the loading indicator is hidden whether the query
            // succeeded or threw.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = Visibility.Collapsed;
            }));
        }
        private void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            // Re-reads every filter control, so filter edits made since the last search apply to
            // the new page too.
            BindData();
        }


        /// <summary>
        /// 检索记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }



        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports what the grid holds, which is only the currently loaded page.
            if (ExcelHelper.ExportDataGridSaveAs(true, this.dgincar))
            {
                MessageHelper.Show("导出成功", Framework.Utils.Enums.MessageType.Info, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", Framework.Utils.Enums.MessageType.Info, 5);
            }
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {

            // Uses the fields saved by the last BindData, not the current controls, with a
            // ReportType that marks it as an export.
            Common.Entities.Statistics.InParams ins = new Common.Entities.Statistics.InParams()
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
                ReportType = Common.Entities.Enum.ReportType.导出Excel
            };
            // Asks for RecordCount rows as page 1, so the whole last result comes back in one call
            // on the UI thread.
            Common.Entities.Other.Pagination Pagination = Common.Services.Statistics.StatisticsServices.Search_RechargePays(ins, myDataPager.RecordCount, 1);
            foreach (var item in Pagination.OrderList)
            {
                item.Amount = item.Amount * ShareData.LoginUser.DisPlayFeeScale;
                item.DiscountAmount = item.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                item.UnPayAmount = item.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                item.PayAmount = item.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
                // Same release-type labels as DoBindData, so the file and the screen agree.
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


            // Keys are order property names, each paired with the column title to use in the file.
            Dictionary<string, string> headerMappings = new Dictionary<string, string>();
            headerMappings.Add("OrderNo", "订单编号"); 

            headerMappings.Add("PlateNumber", "车牌号码");
            headerMappings.Add("Amount", "金额");
            headerMappings.Add("PayAmount", "已付金额");
            headerMappings.Add("UnPayAmount", "未付金额");
            headerMappings.Add("DiscountAmount", "折扣金额");
            headerMappings.Add("LongTime", "停车时长");
            headerMappings.Add("EntranceTime", "入场时间");
            headerMappings.Add("ExitTime", "出场时间");


            headerMappings.Add("StrReleaseType", "放行类型");
            headerMappings.Add("PayWayName", "支付方式");
            headerMappings.Add("PayTime", "缴费时间");
            headerMappings.Add("CarModelName", "车型");
            headerMappings.Add("Operator", "操作人");
            headerMappings.Add("Remark", "备注");
            // Amounts here are exported with the same DisPlayFeeScale multiplication applied to
            // the grid, so they match what the screen shows.
            ExcelHelperEx.ExportToExcel(Pagination.OrderList, headerMappings.ToList(), "储值车缴费", null);

        }




        /// <summary>
        /// 显示未确认订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkUncomfrimOrder_Checked(object sender, RoutedEventArgs e)
        {
            // Only hides the paid, unpaid and discount columns and the spUnpay panel. The
            // checkbox's effect on the data itself comes from the next BindData.
            dcPayAmount.Visibility = System.Windows.Visibility.Collapsed;
            dcUppayAmount.Visibility = System.Windows.Visibility.Collapsed;
            dcDiscountAmount.Visibility = System.Windows.Visibility.Collapsed;
            spUnpay.Visibility = System.Windows.Visibility.Collapsed;
        }


        private void chkUncomfrimOrder_Unchecked(object sender, RoutedEventArgs e)
        {
            // Restores exactly the four elements the Checked handler collapsed.
            dcPayAmount.Visibility = System.Windows.Visibility.Visible;
            dcUppayAmount.Visibility = System.Windows.Visibility.Visible;
            dcDiscountAmount.Visibility = System.Windows.Visibility.Visible;
            spUnpay.Visibility = System.Windows.Visibility.Visible;
        }

    }
}
