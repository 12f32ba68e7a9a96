/*
 * Lists monthly-card extension records for the current parking lot, paged and filtered by date
 * range, charge type, plate number, owner name and operator, and exports them to Excel. The search
 * button and page changes both go through BindData, which copies the form inputs into fields and
 * starts a background thread. That thread, DoBindData, queries the statistics service and posts
 * the results back to the UI thread. Export-all queries again with the fields saved by the last
 * search, so a search must run before it to set the range. Both the grid and the exports show
 * amounts multiplied by the login user's fee scale.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.Enum;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Services.Statistics;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Common.Entities.Other;

namespace ParkSettingManage.Controls.RecordSetting
{
    public partial class MonthChargeRecordControl : UserControl  
    {
        public MonthChargeRecordControl()
        {
            InitializeComponent();
            // The default range runs from midnight seven days ago to midnight tomorrow, so today
            // is fully included; if today is the 10th, the range is the 3rd 00:00 to the 11th
            // 00:00.
            this.datestart.Value = DateTime.Now.Date.AddDays(-7);
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
            // The grid and the user combo are bound once to the collections, so later loads only
            // clear and refill them.
            this.dgincar.ItemsSource = _ParkOrders;
            this.cbuser.ItemsSource = _SysUsers;
            this.myDataPager.PageSize = 50;
            // Moving to another page reruns the whole query with the pager's new CurrentPage.
            this.myDataPager.OnPageChanged += myDataPager_OnPageChanged;
            InitLang();

        }

        /// <summary>
        /// Each lookup passes the control's current text as the fallback, so a key with no
        /// translation keeps the XAML text.
        /// </summary>
        private void InitLang()
        {
            this.lbChargeTotal.Text = LanguagerManager.GetLngValue("ln_ctr_orderamount", this.lbChargeTotal.Text);
            this.lbendtime.Text = LanguagerManager.GetLngValue("ln_ctr_endtime", this.lbendtime.Text);
            this.lbPlatenumber.Text = LanguagerManager.GetLngValue("ln_ctr_Platenumber", this.lbPlatenumber.Text);
            this.lbStarttime.Text = LanguagerManager.GetLngValue("ln_ctr_strattime", this.lbStarttime.Text);
            this.lbUser.Text = LanguagerManager.GetLngValue("ln_login_user", this.lbUser.Text);
            this.lbEmpName.Text = LanguagerManager.GetLngValue("ln_ctr_EmployeeName", this.lbEmpName.Text);
            this.dcaddress.Header = LanguagerManager.GetLngValue("ln_ctr_address", dcaddress.Header.ToString());
            this.dcamount.Header = LanguagerManager.GetLngValue("ln_ctr_money1", dcamount.Header.ToString());
            this.dccartype.Header = LanguagerManager.GetLngValue("ln_ctr_cartypename", dccartype.Header.ToString());
            this.dcempname.Header = LanguagerManager.GetLngValue("ln_ctr_EmployeeName", dcempname.Header.ToString());
            this.dcmobilephone.Header = LanguagerManager.GetLngValue("ln_ctr_MobilePhone", dcmobilephone.Header.ToString());
            this.dcnewdate.Header = LanguagerManager.GetLngValue("ln_ctr_Afterreexpirationdate", dcnewdate.Header.ToString());
            this.dcolddate.Header = LanguagerManager.GetLngValue("ln_ctr_Beforeexpirationdate", dcolddate.Header.ToString());
            this.dcoperator.Header = LanguagerManager.GetLngValue("ln_login_user", dcoperator.Header.ToString());
            this.dcordertime.Header = LanguagerManager.GetLngValue("ln_ctr_ordertime", dcordertime.Header.ToString());
            this.dcplatenumber.Header = LanguagerManager.GetLngValue("ln_ctr_Platenumber", dcplatenumber.Header.ToString());
            this.dcremark.Header = LanguagerManager.GetLngValue("ln_ctr_remark", dcremark.Header.ToString());
            // Outside the CN language, the charge-type filter and the pay-way and park-name
            // columns are hidden, and the filter labels get a fixed width of 100.
            if (LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                spchargetype.Visibility = Visibility.Collapsed;
                dcpayway.Visibility = Visibility.Collapsed;
                dcPkname.Visibility = Visibility.Collapsed;
                lbUser.Width =
                    lbEmpName.Width =
                        lbPlatenumber.Width = lbStarttime.Width = lbendtime.Width = 100;
            }

        }
        /// <summary>
        /// Rows shown in the grid; only the UI thread changes it, through the dispatcher.
        /// </summary>
        ObservableCollection<ParkOrder> _ParkOrders = new ObservableCollection<ParkOrder>();
        ObservableCollection<SysUser> _SysUsers = new ObservableCollection<SysUser>();
        private void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this._SysUsers.Clear();
            // A synthetic first entry with an empty RecordID is added before the real users, and
            // index 0 selects it, so it is the default choice.
            this._SysUsers.Add(new SysUser() { UserName = Common.Core.LanguagerManager.GetLngValue("ln_ctr_all", "全部"), RecordID = "" });
            foreach (var p in ShareData.SysUsers.Values)
            {
                this._SysUsers.Add(p);
            }
            this.cbuser.SelectedIndex = 0;
        }

        /// <summary>
        /// These fields hold the inputs copied on the UI thread, because the worker thread must not
        /// read WPF controls. Export-all also reuses them.
        /// </summary>
        int OnLineOffLine = -1;
        DateTime dateStart;
        DateTime dateEnd;
        int pageSize;
        int currentPage;
        string platenumber;
        string operatorid;
        string Owner = "";
        private void BindData()
        {
            this._ParkOrders.Clear();
            // Combo index 0 maps to -1, which matches this field's initial value. Index 1 maps to
            // 0, and so on.
            OnLineOffLine = this.cbChargeType.SelectedIndex - 1;
            // A cleared date picker leaves no range to query.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            dateStart = this.datestart.Value.Value;
            dateEnd = this.dateend.Value.Value;
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            platenumber = txtlp.Text;
            Owner = txtEmploye.Text;
            // Reads RecordID from the selected user. After Window_Loaded, index 0 is the synthetic
            // first entry.
            operatorid = (this.cbuser.SelectedItem as SysUser).RecordID;
            // The wait overlay stays visible until DoBindData's last dispatcher call hides it.
            this.logingwait.Visibility = Visibility.Visible;
            // A background thread keeps the UI responsive and does not keep the process alive on
            // exit.
            Thread thdind = new Thread(DoBindData);
            thdind.IsBackground = true;
            thdind.Start();
        }
        private void DoBindData()
        {
            try
            {


                // The same filter object serves both the page query and the total query below.
                InParams s = new InParams
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    OnLineOffLine = OnLineOffLine,
                    Owner = Owner,
                    StartTime = dateStart,
                    EndTime = dateEnd,
                    PlateNumber = platenumber,
                    ReportType = ReportType.ExtensionRecord,
                    AdminID = operatorid
                };


                // Fetches only the rows of the current page; pag.Total is the full match count
                // that drives the pager.
                var pag = StatisticsServices.Search_CardExtension(s, pageSize, currentPage);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    myDataPager.RecordCount = pag.Total;

                }));

                foreach (var p in pag.OrderList)
                {
                    // Each row goes to the dispatcher as its own queued action. Because the rows
                    // queue after the RecordCount update, they arrive in service order.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Rows with an empty or unknown car type ID keep whatever CarTypeName the
                        // service returned.
                        if (!StringExtensions.IsEmpty(p.CarTypeID) && ShareData.CarTypes.ContainsKey(p.CarTypeID))
                        {
                            p.CarTypeName = ShareData.CarTypes[p.CarTypeID].CarTypeName;
                        }
                        p.PayWayName = EnumHelper.GetDescription(p.PayWay);
                        // Amounts are scaled for display in place, so the page export writes
                        // scaled values, as export-all does.
                        p.Amount = p.Amount * ShareData.LoginUser.DisPlayFeeScale;
                        p.DiscountAmount= p.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                        p.UnPayAmount = p.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                        p.PayAmount = p.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
                        this._ParkOrders.Add(p);
                    }));
                }

                // The sum shown in txtAmount comes from a separate query over all matches, not
                // from the rows on this page. SS is scaled the same way as the row amounts.
                var amount = StatisticsServices.Search_CardExtensionsCount(s);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtAmount.Text = (amount.SS * ShareData.LoginUser.DisPlayFeeScale).ToString();

                }));
            }
            catch (Exception exp)
            {
                // A failed query is only logged, so the grid may stay empty or partly filled.
                LogerHelper.Loger.Error(exp);
            }
            // This runs after the try/catch, so the wait overlay is hidden whether or not the
            // query failed.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.logingwait.Visibility = Visibility.Collapsed;
            }));
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports only the rows currently in the grid, which are the current page.
            ExportToexcel(_ParkOrders.ToList());

        }
        void ExportToexcel(List<ParkOrder> list)
        {
            // Keys are ParkOrder property names and values are the column titles. These titles are
            // fixed text and do not go through the language lookup.
            Dictionary<string, string> cellTitle = new Dictionary<string, string>();
   
            cellTitle.Add("PKName", "车场名称");
            cellTitle.Add("CarTypeName", "车类名称");
            cellTitle.Add("EmployeeName", "车主名称");
            cellTitle.Add("PlateNumber", "车牌号码");
            cellTitle.Add("PayWayName", "支付方式");
            cellTitle.Add("Amount", "续期金额");
            cellTitle.Add("OldUserulDateToString", "原有效期");
            cellTitle.Add("NewUsefulDateToString", "新有效期");
            cellTitle.Add("OrderTime", "续期时间");
            cellTitle.Add("Remark", "备注");
            cellTitle.Add("Operator", "操作人");
            cellTitle.Add("FamilyAddr", "地址");

            // Exports the listed properties of each order under the fixed sheet title.
            ExcelHelperEx.ExportToExcel<ParkOrder>(list, cellTitle.ToList(), "月卡充值", null);
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            InParams s = new InParams
            {
                ParkingID = ShareData.Parkinfo.PKID,
                OnLineOffLine = OnLineOffLine,
                Owner = Owner,
                StartTime = dateStart,
                EndTime = dateEnd,
                PlateNumber = platenumber,
                ReportType = ReportType.ExtensionRecord,
                AdminID = operatorid
            };

            // Using RecordCount as the page size with page 1 fetches every match in one call, on
            // the UI thread. With RecordCount at 120, a single page of 120 rows is requested.
            var pag = StatisticsServices.Search_CardExtension(s, myDataPager.RecordCount, 1);
            // Car type names, pay-way names and fee scaling are applied the same way as the grid.
            foreach (var p in pag.OrderList)
            {
                if (!StringExtensions.IsEmpty(p.CarTypeID) && ShareData.CarTypes.ContainsKey(p.CarTypeID))
                {
                    p.CarTypeName = ShareData.CarTypes[p.CarTypeID].CarTypeName;
                }
                p.PayWayName = EnumHelper.GetDescription(p.PayWay);
                p.Amount = p.Amount * ShareData.LoginUser.DisPlayFeeScale;
                p.DiscountAmount = p.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale;
                p.UnPayAmount = p.UnPayAmount * ShareData.LoginUser.DisPlayFeeScale;
                p.PayAmount = p.PayAmount * ShareData.LoginUser.DisPlayFeeScale;
            }
            // These rows never enter the grid; they are only enriched here and written out.
            ExportToexcel(pag.OrderList);
        }
    }
}
