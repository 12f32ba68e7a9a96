/*
 * Shows a paged, filtered list of car derate records for the current park, together with a seller
 * filter, a total discount figure and Excel export. BindData runs on the UI thread: it copies the
 * filter controls into fields and starts a background thread. DoBindData reads those fields,
 * queries StatisticsServices for one page and for the discount sum, and posts every UI change back
 * through the Dispatcher. The pager's page change and the query button both enter through
 * BindData. The seller list filled on Loaded must hold a selection before any query can run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common.Entities;
using Common.Entities.Enum;
using Common.Entities.Other;
using Common.Entities.Statistics;
using Common.Services;
using Common.Services.Park;
using Common.Services.Statistics;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls.DerateSetting
{
    /// <summary>
    /// DerateRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class DerateRecordControl : UserControl
    {
        /// <summary>
        /// Bound to the grid and the seller combo box in the constructor; both are changed on the
        /// UI thread, either directly or through Dispatcher callbacks from the worker.
        /// </summary>
        ObservableCollection<ParkCarDerate> _ParkCarDerates = new ObservableCollection<ParkCarDerate>();
        ObservableCollection<ParkSeller> _ParkSellers = new ObservableCollection<ParkSeller>();
        /// <summary>
        /// Snapshot of the filter values taken by BindData on the UI thread, so DoBindData can read
        /// them from the worker thread without touching WPF controls.
        /// </summary>
        DateTime dateStart;
        DateTime dateEnd;
        string platenumber;
        int pageSize;
        int currentPage;
        /// <summary>
        /// BindData sets this to cbStatus.SelectedIndex minus one, so the first entry gives -1, the
        /// same value as this default.
        /// </summary>
        int status = -1;
        string sellerID;

        public DerateRecordControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DerateRecordControl_Loaded);

            // The default range runs from midnight seven days ago to midnight tomorrow, so all of
            // today is included; on day 10 it covers day 3 00:00 to day 11 00:00.
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);
            dgincar.ItemsSource = _ParkCarDerates;
            cbseller.ItemsSource = _ParkSellers;

            // Pages hold 50 rows; any page change re-runs the whole query for the new page.
            myDataPager.PageSize = 50;
            myDataPager.OnPageChanged += new EventHandler(myDataPager_OnPageChanged);
        }
      
        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        private void DerateRecordControl_Loaded(object sender, RoutedEventArgs e)
        {
            List<ParkSeller> parkSellers = ParkSellerServices.QueryAll();
            _ParkSellers.Clear();
            // Placeholder at index 0 with an empty SellerID, selected below so the seller filter
            // starts with no specific seller.
            _ParkSellers.Add(new ParkSeller() { SellerName = "全部", SellerID = "" });
            foreach (ParkSeller item in parkSellers)
            {
                _ParkSellers.Add(item);
            }
            cbseller.SelectedIndex = 0;
        }

        private void BindData()
        {
            // Without a selected seller there is no SellerID to read, so nothing runs; this is the
            // case until Loaded fills the list.
            if (cbseller.SelectedItem == null)
                return;
            // The grid is cleared before the date check, so missing dates leave an empty grid
            // rather than stale rows.
            _ParkCarDerates.Clear();
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            this.dateStart = datestart.Value.Value;
            this.dateEnd = dateend.Value.Value;
            this.pageSize = this.myDataPager.PageSize;
            this.status = cbStatus.SelectedIndex-1;
            this.currentPage = myDataPager.CurrentPage;
            this.sellerID = (cbseller.SelectedItem as ParkSeller).SellerID;
            this.platenumber = txtPlatenumber.Text.Trim();
            // Shown here and hidden at the end of DoBindData, whether the query succeeded or
            // threw.
            logingwait.Visibility = Visibility.Visible;

            Thread th = new Thread(DoBindData);
            th.IsBackground = true;
            th.Start();
        }
        private void DoBindData()
        {
            try
            {
                InParams inParams = new InParams
                {
                    ParkingID = ShareData.Parkinfo.PKID,
                    Status=status,
                    PlateNumber=platenumber,
                    StartTime = this.dateStart,
                    EndTime=this.dateEnd,
                    SellerID=this.sellerID,
                    ReportType=ReportType.CarDerates
                };
                // The pagination Total goes to the pager so it can work out the page count; rows
                // are then posted one BeginInvoke each, in list order.
                Pagination pagination = StatisticsServices.Search_CarDerates(inParams, pageSize, currentPage);
                Dispatcher.BeginInvoke(new Action
                (
                    delegate
                    {
                        myDataPager.RecordCount = pagination.Total;
                    }
                ));
                               
                foreach (ParkCarDerate item in pagination.CarDerateList)
                {
                    this.Dispatcher.BeginInvoke(new Action
                        (
                            delegate
                            {
                                _ParkCarDerates.Add(item);
                            }
                        ));
                }

                // A second query over the same filters, without paging, gives the discount sum; it
                // is shown with two decimals, so 12.5 becomes 12.50.
                AmoutModel amountmodel = StatisticsServices.Search_CarDeratesAmountCount(inParams);
                this.Dispatcher.BeginInvoke(new Action
                (
                    delegate
                    {
                        txtDiscount.Text = amountmodel.ZK.ToString("f2");
                    }
                ));
            }
            catch (Exception ex)
            {
                // Failures are only logged; the grid keeps whatever rows were already posted.
                LogerHelper.Loger.Error(ex);
            }
            this.Dispatcher.BeginInvoke(new Action
            (
                delegate
                {
                    logingwait.Visibility = Visibility.Collapsed;
                }
            ));
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {

            // Passes the grid itself to the export helper and reports in a message box whether the
            // helper returned true.
            if (Common.Utilities.ExcelHelper.ExportDataGridSaveAs(true, this.dgincar))
            {
                MessageHelper.Show("导出成功");
            }
            else
            {
                MessageHelper.Show("导出失败");
            }
        }
    }

}
