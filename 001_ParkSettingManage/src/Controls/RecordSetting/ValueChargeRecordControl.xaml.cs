/*
 * Shows a paged list of stored-value recharge orders for the current parking lot, filtered by date
 * range, charge type, plate number, owner name and operator. A search click or a page change
 * copies the filter controls into fields on the UI thread. A background thread then queries the
 * statistics service and sends each result back through the Dispatcher into the collection bound
 * to the grid. The export-all button reads the same fields, so it uses the filters of the last
 * search rather than the controls' current values.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.Other;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Services;
using Common.Services.Statistics;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// ValueChargeRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class ValueChargeRecordControl : UserControl
    {
        #region 字段

        /// <summary>
        /// Bound to the grid in the constructor. It is cleared on the UI thread before each query
        /// and refilled only through Dispatcher calls, because the worker thread must not touch a
        /// bound collection.
        /// </summary>
        private readonly ObservableCollection<ParkOrder> _ParkOrders=new ObservableCollection<ParkOrder>();

        private readonly ObservableCollection<SysUser> _SysUsers = new ObservableCollection<SysUser>();
        
        /// <summary>
        /// Set from the charge-type combo box's SelectedIndex minus one, so the first entry gives
        /// -1 and the third gives 1. It stays -1 until the first search.
        /// </summary>
        private int OnLineOffLine=-1;

        /// <summary>
        /// These fields hold the filters of the last BindData call. They are read both by
        /// DoBindData on the worker thread and by the export-all handler.
        /// </summary>
        DateTime dateStart;
        DateTime dateEnd;
        int pageSize;
        int currentPage;
        string platenumber;
        string operatorid;
        
        private string Owner = "";

        #endregion

        #region 构造函数

        public ValueChargeRecordControl()
        {
            InitializeComponent();
            // The default range runs from midnight seven days ago to midnight tomorrow, so all of
            // today is included.
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            this.dgincar.ItemsSource = this._ParkOrders;
            cbuser.ItemsSource = this._SysUsers;

            // The pager's size is read into pageSize on every bind, so each query asks for 50
            // rows.
            this.myDataPager.PageSize = 50;
            this.myDataPager.OnPageChanged += myDataPager_OnPageChanged;
            InitLang();
        }
        private void InitLang()
        {
            lbEmpname.Text = LanguagerManager.GetLngValue("ln_ctr_EmployeeName", lbEmpname.Text);
            lbEndtime.Text = LanguagerManager.GetLngValue("ln_ctr_endtime", lbEndtime.Text);
            lbStart.Text = LanguagerManager.GetLngValue("ln_ctr_strattime", lbStart.Text);
            lbPlatenumber.Text = LanguagerManager.GetLngValue("ln_ctr_Platenumber", lbPlatenumber.Text);
            lbUser.Text = LanguagerManager.GetLngValue("ln_login_user", lbUser.Text);

            dcamount.Header = LanguagerManager.GetLngValue("ln_ctr_orderamount",dcamount.Header.ToString());
            dcempname.Header = LanguagerManager.GetLngValue("ln_ctr_EmployeeName", dcempname.Header.ToString());
            dcnewmoney.Header= LanguagerManager.GetLngValue("ln_ctr_Afterrecharging", dcnewmoney.Header.ToString());
            dcoldmoney.Header= LanguagerManager.GetLngValue("ln_ctr_Beforerecharging", dcoldmoney.Header.ToString());
            dcoperuser.Header= LanguagerManager.GetLngValue("ln_login_user", dcoperuser.Header.ToString());
            dcordertime.Header= LanguagerManager.GetLngValue("ln_ctr_ordertime", dcordertime.Header.ToString());
            dcplatenumber.Header= LanguagerManager.GetLngValue("ln_ctr_Platenumber", dcplatenumber.Header.ToString());
            dcremark.Header= LanguagerManager.GetLngValue("ln_ctr_remark", dcremark.Header.ToString());

            // For any language type other than 0, the pay-way column and the charge-type panel are
            // hidden, and the labels are widened to 100 to fit the translated text.
            if (LanguagerManager.LangType != 0)
            {

                dcpayway.Visibility = System.Windows.Visibility.Collapsed;
                spChargeType.Visibility = System.Windows.Visibility.Collapsed;
                lbUser.Width = lbEmpname.Width = lbPlatenumber.Width = lbStart.Width = lbEndtime.Width = 100;
            }
        }
        
        /// <summary>
        /// 加载数据绑定
        /// </summary>
        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        #endregion

        #region 方法

        /// <summary>
        /// 加载并绑定数据
        /// </summary>
        private void BindData()
        {
            _ParkOrders.Clear();
            // This is computed before the date check, so it is updated even when the method
            // returns early.
            OnLineOffLine = cbChargeType.SelectedIndex-1;
            // If either date is empty, the grid is left cleared, no query runs and the wait
            // indicator is not shown.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
             dateStart = datestart.Value.Value;
             dateEnd = dateend.Value.Value;
             pageSize = myDataPager.PageSize;
             currentPage = myDataPager.CurrentPage;
              platenumber = txtlp.Text;
              Owner = txtEmploye.Text;
              // Window_Loaded selects index 0, so an item is normally selected here. The leading
              // "all" entry gives an empty AdminID.
              operatorid = (cbuser.SelectedItem as SysUser).RecordID as string;
            this.logingwait.Visibility = Visibility.Visible;
            // The query runs off the UI thread so the window stays responsive. IsBackground lets
            // the process exit without waiting for it.
            System.Threading.Thread td = new System.Threading.Thread(DoBindData);
            td.IsBackground = true;
            td.Start();

        }

        private void DoBindData()
        {
            try
            {
                var inParams = new InParams()
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    OnLineOffLine = OnLineOffLine,
                    Owner=Owner,
                    StartTime = dateStart,
                    EndTime = dateEnd,
                    PlateNumber = platenumber,
                    AdminID = operatorid

                };
                // This returns one page: Total is the count of all matching rows, and OrderList
                // holds the rows of the requested page.
                Pagination page = StatisticsServices.Search_CardRecharge(inParams, pageSize, currentPage);
                // The pager belongs to the UI thread, so its total is set through the Dispatcher.
                this.Dispatcher.BeginInvoke(new Action(() =>
                    { myDataPager.RecordCount = page.Total; }));

                foreach (var o in page.OrderList)
                {
                    // Each order is queued as its own UI action, so rows appear in the order the
                    // service returned them.
                    var item = o;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            item.PayWayName = EnumHelper.GetDescription(item.PayWay);
                            // The amounts are scaled only for display. For example, an Amount of
                            // 100 with DisPlayFeeScale 0.01 shows as 1. The export-all path reads
                            // fresh data and applies the same scale itself.
                            item.Amount = item.Amount*ShareData.LoginUser.DisPlayFeeScale;
                            item.DiscountAmount = item.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                            item.UnPayAmount = item.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                            item.PayAmount = item.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
                            _ParkOrders.Add(item);
                           
                        }));
                }
            }
            catch (Exception ex)
            { 
                // Failures are only logged. The grid stays empty, or keeps whatever rows were
                // queued before the error.
                LogerHelper.Loger.Error(ex);
            }

            // This runs after success or failure. It is queued after the row additions, so the
            // indicator hides once they have been processed.
            this.Dispatcher.BeginInvoke(new Action(() => { this.logingwait.Visibility = Visibility.Collapsed; }));
         }

        #endregion

        #region 事件

        /// <summary>
        /// 控件加载完成事件
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _SysUsers.Clear();
            // The "all" entry comes first with an empty RecordID, so index 0 means no operator
            // filter.
            _SysUsers.Add(new SysUser { UserName = LanguagerManager.GetLngValue("ln_ctr_all","全部"), RecordID = "" });
            foreach (var v in ShareData.SysUsers.Values)
            {
                _SysUsers.Add(v);

            }
            // BindData casts the selected item without a null check, so a selection is set here.
            cbuser.SelectedIndex = 0;
        }
        
        /// <summary>
        /// 搜索
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// 本页导出excel
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Only the rows in the grid are exported: the current page, with amounts already
            // scaled for display.
            if (ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功", MessageType.Info, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Info, 5);
            }
        }

        /// <summary>
        /// 导出所有excel
        /// </summary>
        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            // This is built from the stored fields, so it repeats the last search even if the
            // filter controls have changed since.
            InParams inParams = new InParams()
            {
                ParkingID = ShareData.Parkinfo.PKID,
                OnLineOffLine = OnLineOffLine,
                Owner = Owner,
                StartTime = dateStart,
                EndTime = dateEnd,
                PlateNumber = platenumber,
                AdminID = operatorid

            };
            // Asking for page 1 with the pager's total record count as the page size fetches every
            // matching row in one call. The call runs on the UI thread and blocks it until it
            // returns.
            Pagination page = StatisticsServices.Search_CardRecharge(inParams, this.myDataPager.RecordCount, 1);
            foreach (var item in page.OrderList)
            {
                item.PayWayName = EnumHelper.GetDescription(item.PayWay);
                item.Amount = item.Amount * ShareData.LoginUser.DisPlayFeeScale;
                item.DiscountAmount = item.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                item.UnPayAmount = item.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                item.PayAmount = item.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
            }

            // Each pair maps an order property name to the header text given to the exporter for
            // that column.
            var dictionary = new Dictionary<string, string>();
            dictionary.Add("PKName", "车场名称");
            dictionary.Add("PlateNumber", "车牌号码");
            dictionary.Add("EmployeeName", "车主名称");
            dictionary.Add("PayWayName", "支付方式");
            dictionary.Add("Amount", "充值金额");
            dictionary.Add("OldMoney", "充值前金额");
            dictionary.Add("NewMoney", "充值后金额");
            dictionary.Add("OrderTime", "续期时间");
            dictionary.Add("Remark", "备注");
            dictionary.Add("Operator", "操作人");
            ExcelHelperEx.ExportToExcel(page.OrderList, dictionary.ToList(), "月卡充值", null);
        }

        #endregion
    }
}
