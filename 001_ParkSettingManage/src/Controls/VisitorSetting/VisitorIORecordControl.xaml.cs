/*
 * Lists visitor in/out records one page at a time, for a date range with optional phone, plate and
 * name filters. LoadData runs on the UI thread: it copies the filter inputs into fields and starts
 * a background thread. DoLoadData builds the query from those fields and runs the paged service
 * call. It then scales the money columns and posts every row and the pager count back through the
 * Dispatcher, hiding the wait indicator last.
 */
using Common.Entities;
using Common.Entities.WX;
using Common.Services.Park;
using Common.Utilities;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common.Entities.Condition;
using Common.Services;

namespace ParkSettingManage.Controls.VisitorSetting
{
    /// <summary>
    /// VisitorIORecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class VisitorIORecordControl : UserControl
    {
        /// <summary>
        /// This is the grid source, and it may only be changed on the UI thread, which is why
        /// DoLoadData adds rows through BeginInvoke.
        /// </summary>
        ObservableCollection<VisitorInfo> _VisitorInfos = new ObservableCollection<VisitorInfo>();
        public VisitorIORecordControl()
        {
            InitializeComponent();
            this.datestart.Value = DateTime.Now.Date;
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
            this.Loaded += VisitorManageControl_Loaded;
            this.dgModes.ItemsSource = this._VisitorInfos;
        }
        void VisitorManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }

        private void LoadData()
        {
            // The grid is emptied even when the dates are missing, so an empty picker gives an
            // empty list with no query.
            this._VisitorInfos.Clear();
            if (!this.datestart.Value.HasValue || !this.dateend.Value.HasValue)
            {
                return;
            }

            this.logingwait.Visibility = Visibility.Visible;
            // The text boxes and pickers are read here because WPF controls belong to the UI
            // thread; the worker only reads these copies.
            this.VisitorMobilePhone = this.txtTelPhone.Text.Trim();
            this.PlateNumber = this.txtPlateNo.Text.Trim();
            this.VisitorName = this.txtVisitorName.Text.Trim();
            this.StartTime = this.datestart.Value.Value;
            this.EndTime = this.dateend.Value.Value;
            System.Threading.Thread dowork = new System.Threading.Thread(DoLoadData);
            dowork.IsBackground = true;
            dowork.Start();
        }

        /// <summary>
        /// LoadData writes these before the worker starts, and only DoLoadData reads them.
        /// </summary>
        DateTime StartTime;
        DateTime EndTime;
        string VisitorMobilePhone = "";
        string PlateNumber = "";
        string VisitorName = "";
        private void DoLoadData()
        {
            try
            {
                VisitorInfoCondition condition = new Common.Entities.Condition.VisitorInfoCondition()
                {
                    VisitorMobilePhone = this.VisitorMobilePhone,
                    PlateNumber = this.PlateNumber,
                    VisitorName = this.VisitorName,
                    StartTime = this.StartTime,
                    EndTime = this.EndTime,
                };
                int pagecount = 0;
                // The pager's size and current page can be read off the UI thread; pagecount is handed
                // to the pager as the record count.
                List<Common.Entities.WX.VisitorInfo> models = ParkVisitorServices.QueryPageInOut(condition, this.myDataPager.PageSize, this.myDataPager.CurrentPage, out pagecount);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.myDataPager.RecordCount = pagecount;
                }));

                foreach (var item in models)
                {
                    // Amounts are scaled for display before the row is queued; for example, with a
                    // scale of 0.01 an Amount of 1500 shows as 15.
                    item.Amount *= ShareData.LoginUser.DisPlayFeeScale;
                    item.PayAmount *= ShareData.LoginUser.DisPlayFeeScale;
                    item.UnPayAmount *= ShareData.LoginUser.DisPlayFeeScale;

                    // Each row gets its own BeginInvoke; posts at the same priority run in order,
                    // so the rows keep the service's order.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this._VisitorInfos.Add(item);
                    }));
                }
            }
            catch (Exception e)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageHelper.Show("加载访客信息失败:" + e.StackTrace);
                }));
                ShareData.Loger.Error(e);
            }

            // Placed after the try/catch so that the wait indicator is hidden on both success and
            // failure; it is queued after all the row posts.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.logingwait.Visibility = System.Windows.Visibility.Collapsed;
            }));
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }
    }
}
