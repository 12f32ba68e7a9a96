/*
 * Totals, for each granted vehicle of one chosen car type, the hours it spent parked within a date
 * range, and lists those totals one pager page at a time. BindData runs on the UI thread: it
 * copies the filters into fields, shows the wait indicator and starts a background thread running
 * DoBindData. DoBindData queries a page of grants through GetQueryCondition and fetches each
 * plate's entry and exit records. It sums their hours and queues each row onto the grid collection
 * through Dispatcher.BeginInvoke, optionally keeping only rows at or above a minimum of hours. The
 * indicator is hidden when the work ends, even after an exception, and the export button saves the
 * grid to Excel.
 */
using Common.Entities;
using Common.Entities.Condition;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// TotalStopTimeRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class TotalStopTimeRecordControl : UserControl
    {
        /// <summary>
        /// BindData snapshots these filter values so that DoBindData and GetQueryCondition, running
        /// on the worker thread, read fields instead of controls.
        /// </summary>
        DateTime dateStart;
        DateTime dateEnd;
        int pageSize;
        int currentPage;
        string platenumber;
        string empName;
        private ObservableCollection<TotalStopTimeRecord> _StopTimeRecords = new ObservableCollection<TotalStopTimeRecord>();

        ObservableCollection<ParkCarType> _ParkCarTypes = new ObservableCollection<ParkCarType>();

        ParkCarType Cartype = null;
        /// <summary>
        /// A value of zero or less means no minimum-hours filter; -1 is set when the box holds no
        /// integer.
        /// </summary>
        int stopTime = -1;

        public TotalStopTimeRecordControl()
        {
            InitializeComponent();
            // The default range covers the last seven days up to midnight tomorrow.
            this.datestart.Value = DateTime.Now.Date.AddDays(-7);
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
            dgincar.ItemsSource = _StopTimeRecords;
            this.myDataPager.PageSize = 50;
            myDataPager.OnPageChanged += myDataPager_OnPageChanged;
            cbcartype.ItemsSource = _ParkCarTypes;
        }

        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _ParkCarTypes.Clear();
            // Car types whose base type is Visitor are left out of the choice.
            foreach (var car in ShareData.CarTypes.Values)
            {
                if (car.BaseTypeID == BaseCarType.Visitor)
                {
                    continue;
                }
                _ParkCarTypes.Add(car);
            }
            cbcartype.SelectedIndex = 0;
        }

        void BindData()
        {
            // Until Window_Loaded has filled and selected a car type, BindData does nothing, not
            // even clear the grid.
            if (cbcartype.SelectedItem==null)
            {
                return;
            }

            _StopTimeRecords.Clear();
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            platenumber = txtlp.Text.Trim();
            empName = txtEmploye.Text.Trim();
            // For example, "5" gives a five-hour minimum, while "" or "abc" gives -1.
            if (!cbstoptime.Text.IsEmpty() && cbstoptime.Text.IsInteger())
            {
                stopTime = cbstoptime.Text.ToInt();
            }
            else
            {
                stopTime = -1;
            }
            Cartype = cbcartype.SelectedItem as ParkCarType;
            logingwait.Visibility = Visibility.Visible;
            // Each click starts a new background thread, and every thread shares the same fields.
            Thread thThread = new Thread(DoBindData);
            thThread.IsBackground = true;
            thThread.Start();
        }

        void DoBindData()
        {
            try
            {
                // The clear is queued before any row is added, so on the dispatcher queue it runs
                // before the rows posted below.
                this.Dispatcher.BeginInvoke(
                    new Action(
                        () =>
                        {
                            _StopTimeRecords.Clear();
                        }));
                int pagecount = 0;
                var grants = Common.Services.Park.ParkGrantServices.QueryPage(this.GetQueryCondition(), this.pageSize, this.currentPage, ref pagecount);

                this.Dispatcher.BeginInvoke(
                    new Action(
                        () =>
                        {
                            this.myDataPager.RecordCount = pagecount;
                        }));
                string fsql = "";
                foreach (var itm in grants)
                {
                    var record = new TotalStopTimeRecord();
                    // The row shows the selected car type's name rather than a name taken from the
                    // grant.
                    record.CarTypeName = Cartype.CarTypeName;
                    record.PlateNumber = itm.PlateNo;
                    record.PhoneNum = itm.MobilePhone;
                    record.OwnerName = itm.EmployeeName;
                    record.StopTime = "0.00";
                    double times = 0;
                    //获取进出记录
                    var iorecords = Common.Services.Park.ParkIORecordServices.GetIORecordByPlatenumberAndTime(itm.PlateNo, dateStart, dateEnd, out fsql);
                    foreach (var io in iorecords)
                    {
                        // A vehicle still inside is counted up to dateEnd, and later exits are
                        // capped there too. For example, an entry at 22:00 the day before a
                        // midnight dateEnd adds 2 hours.
                        if (!io.IsExit)
                        {
                            io.ExitTime = dateEnd;
                        }
                        if (io.ExitTime>dateEnd)
                        {
                            io.ExitTime = dateEnd;
                        }

                        // Records without an entrance time add nothing.
                        if (io.EntranceTime == DateTime.MinValue)
                            continue;

                        times += (io.ExitTime - io.EntranceTime).TotalHours;
                    }
                    // The total is formatted to two decimals, so 3.456 hours shows as "3.46".
                    record.StopTime = times.ToString("f2");
                    // The hours filter is applied after the page query, so a page can show fewer
                    // rows than pageSize while RecordCount still counts every grant.
                    if (!(this.stopTime > 0) )
                    {
                        this.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    _StopTimeRecords.Add(record);
                                }));
                    }
                    else
                    {
                        // With a minimum of 5, totals of 5.00 hours and more are kept.
                        if ( times >= stopTime)
                        {
                            this.Dispatcher.BeginInvoke(
                        new Action(
                            () =>
                            {
                                _StopTimeRecords.Add(record);
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an error, rows already queued stay in the grid and the rest of the page is
                // skipped.
                Common.Utilities.Helpers.LogerHelper.Loger.Error(ex);
            }

            // This sits outside the try block, so the wait indicator is hidden on both the success
            // and the error path.
            this.Dispatcher.BeginInvoke(
                        new Action(
                            () =>
                            {
                                this.logingwait.Visibility = Visibility.Hidden;
                            }));
        }

        /// <summary>
        /// Builds the grant query from the snapshotted fields, with the park ID taken from
        /// ShareData and an empty DeptID.
        /// </summary>
        ParkGrantCondition GetQueryCondition()
        {
            var condition = new ParkGrantCondition();
            condition.ParkingId = ShareData.Parkinfo.PKID;
            condition.DeptID = "";
            condition.EmployeeNameOrMoblie = this.empName;
            condition.PlateNumber = this.platenumber;
            condition.CarTypeId = Cartype.CarTypeID;
            return condition;
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            Common.Utilities.ExcelHelper.ExportDataGridSaveAs(true, this.dgincar);
        }
    }

    /// <summary>
    /// Row type for the stop-time grid.
    /// </summary>
    public class TotalStopTimeRecord : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public string CarTypeName { get; set; }
        public string PlateNumber { get; set; }
        public string OwnerName { get; set; }
        public string PhoneNum { get; set; }
        private string _stopTime;
        /// <summary>
        /// Only StopTime raises PropertyChanged; the other properties are set before the row is
        /// added to the grid.
        /// </summary>
        public string StopTime
        {
            get
            {
                return _stopTime;
            }
            set
            {
                _stopTime = value;
                this.Notify("StopTime");
            }
        }
    }
}
