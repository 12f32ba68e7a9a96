/*
 * Lists seller recharge orders for the current parking lot, filtered by date range and seller and
 * paged 50 rows at a time, and shows the total recharged amount. BindData runs on the UI thread:
 * it clears the grid, copies the filter and page values into fields, shows the wait indicator and
 * starts a background thread. DoBindData runs on that thread, reads only those fields, calls the
 * statistics services, and posts every UI change back through the Dispatcher. The search button
 * and page changes both reach the services through BindData.
 */
using Common.Entities;
using Common.Entities.Enum;
using Common.Entities.Other;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Services;
using Common.Services.Park;
using Common.Services.Statistics;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.DerateSetting
{
    /// <summary>
    /// SellerChargeRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class SellerChargeRecordControl : UserControl
    {
        ObservableCollection<ParkOrder> _ParkOrders = new ObservableCollection<ParkOrder>();
        ObservableCollection<ParkSeller> _ParkSellers = new ObservableCollection<ParkSeller>();
        public SellerChargeRecordControl()
        {
            InitializeComponent();

            // The default range runs from seven days ago up to midnight tonight. On the 10th, for
            // example, the start is the 3rd at 00:00 and the end is the 11th at 00:00.
            datestart.Value = DateTime.Now.Date.AddDays(-7);
            dateend.Value = DateTime.Now.Date.AddDays(1);

            dgincar.ItemsSource = _ParkOrders;
            cbseller.ItemsSource = _ParkSellers;

            myDataPager.PageSize = 50;
            myDataPager.OnPageChanged += myDataPager_OnPageChanged;
        }

        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var list = ParkSellerServices.QueryAll();
            this._ParkSellers.Clear();
            // The 全部 entry sits at index 0 and is selected below, so it is the default seller
            // filter.
            this._ParkSellers.Add(new ParkSeller() { SellerName = "全部", SellerID = "" });
            foreach (var item in list)
            {
                this._ParkSellers.Add(item);
            }
            cbseller.SelectedIndex = 0;
        }
        /// <summary>
        /// These values are copied from the controls on the UI thread because WPF controls must not
        /// be read from the background thread that DoBindData runs on.
        /// </summary>
        DateTime dateStart;
        DateTime dateEnd;
        int pageSize;
        int currentPage;
        private string sellerID;
        private void BindData()
        {
            _ParkOrders.Clear();
            // A cleared date picker leaves no range to query.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;

            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            sellerID = (cbseller.SelectedItem as ParkSeller).SellerID;
            logingwait.Visibility = Visibility.Visible;

            Thread thread = new Thread(DoBindData);
            thread.IsBackground = true;
            thread.Start();
        }

        private void DoBindData()
        {
            try
            {
                InParams sp = new InParams();
                sp.ParkingID = ShareData.Parkinfo.PKID;
                sp.StartTime = dateStart;
                sp.EndTime = dateEnd;
                sp.SellerID = sellerID;
                sp.ReportType = ReportType.Seller;
                var pagination = StatisticsServices.Search_SellerRecharge(sp, pageSize,  currentPage);
                // The pager receives the total count, so it can work out how many pages of
                // PageSize rows exist.
                this.Dispatcher.BeginInvoke(new Action(() => {
                    myDataPager.RecordCount = pagination.Total;
                }));
                foreach (ParkOrder item in pagination.OrderList)
                {
                    // Each order is posted in its own dispatcher call, because the
                    // ObservableCollection bound to the grid must be changed on the UI thread.
                    // PayWayName is filled from the PayWay enum's description just before the row
                    // is added.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        item.PayWayName = Common.Utilities.Helpers.EnumHelper.GetDescription(item.PayWay);
                        _ParkOrders.Add(item);

                    }));
                }

                // The amount is a second query with the same filter but no page arguments. SS is
                // shown with two decimals, so 1234.5 becomes 1234.50.
                AmoutModel amountmodel = StatisticsServices.Search_SellerRechargeAmountCount(sp);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtChargeAmount.Text = amountmodel.SS.ToString("f2");
                   
                }));
            }
            catch (Exception ex)
            {
                // Errors are only logged. The grid keeps whatever rows were already posted.
                LogerHelper.Loger.Error(ex);
            }
            // This sits after the try/catch, so the wait indicator is hidden on success and on
            // failure alike.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = Visibility.Collapsed;
            }));
        }
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // ExportDataGridSaveAs reports its outcome as a bool, and both outcomes use the
            // warning message type.
            if (Common.Utilities.ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                Framework.Utils.Helpers.MessageHelper.Show("导出成功", MessageType.Warning);
            }
            else
            {
                Framework.Utils.Helpers.MessageHelper.Show("导出失败", MessageType.Warning);
            }
        }
    }
}
