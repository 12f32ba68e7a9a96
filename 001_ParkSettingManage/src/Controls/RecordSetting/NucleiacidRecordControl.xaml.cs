/*
 * A WPF view that lists parking entry and exit records filtered by date range, entrance gate,
 * plate and a test-time choice, and shows the selected record's health details. BindData copies
 * the filter controls into private fields on the UI thread and starts a background thread. That
 * thread, DoBindData, queries one page through the park service, fills in gate names from the
 * shared gate table, and hands each row back to the grid through the dispatcher. "Export all"
 * repeats the query on the UI thread using the fields from the last BindData. It also decodes each
 * record's JSON remark before writing an Excel file.
 */
namespace ParkSettingManage.Controls.RecordSetting
{
    using Common.Entities;
    using Common.Entities.Parking;
    using Common.Services.Park;
    using Common.Utilities;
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
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// 核酸验证记录
    /// </summary>
    public partial class NucleiacidRecordControl : UserControl
    {
        public NucleiacidRecordControl()
        {
            this.InitializeComponent();

            // Builds the gate filter list, with an "all" entry carrying an empty GateID first so
            // that index 0 means no gate filter.
            _InGates.Clear();
            _InGates.Add(new ParkGate { GateName = "全部", GateID = "" });
            // Keeps a gate only when its box and that box's area are both found and the area has
            // an empty MasterID. Among those, only entrance-direction gates are added.
            foreach (KeyValuePair<string, ParkGate> parkGate in ParkSetting.Common.ShareData.Gates)
            {
                var tempBox = ShareData.Boxs.Values.Find(f => f.BoxID == parkGate.Value.BoxID);
                if (tempBox == null)
                    continue;
                var tempAear = ShareData.Areas.Values.Find(a => a.AreaID == tempBox.AreaID);
                if (tempAear == null)
                    continue;
                if (!tempAear.MasterID.IsEmpty())
                    continue;
                if (parkGate.Value.IoState == IoState.In)
                    _InGates.Add(parkGate.Value);
            }

            // The default range runs from today's midnight to tomorrow's midnight.
            this.datestart.Value = DateTime.Now.Date;
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
            cmbingate.ItemsSource = _InGates;
            this.myDataPager.OnPageChanged += myDataPager_OnPageChanged;
            this.dgincar.ItemsSource = _ParkIORecordExends;
            // Set after ItemsSource so that index 0 selects the "all" entry.
            this.cmbingate.SelectedIndex = 0;
        }

        /// <summary>
        /// The pager asks for a reload after its page changes; its CurrentPage is read back in
        /// BindData.
        /// </summary>
        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();
        }

        private void miCopyPlateNumber_Click(object sender, RoutedEventArgs e)
        {
            ParkIORecordExend data = dgincar.SelectedItem as ParkIORecordExend;
            if (data == null)
                return;
            // Does nothing when no row is selected, for example after a right-click on empty
            // space.
            Clipboard.SetDataObject(data.PlateNumber);
        }
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }
        /// <summary>
        /// Bound to the grid in the constructor, and changed only on the UI thread: cleared in
        /// BindData and filled by DoBindData's dispatcher calls.
        /// </summary>
        private ObservableCollection<ParkIORecordExend> _ParkIORecordExends = new ObservableCollection<ParkIORecordExend>();
        private void BindData()
        {
            // Clearing happens before the date check, so a missing date leaves an empty grid
            // rather than stale rows.
            _ParkIORecordExends.Clear();
            currinGate = this.cmbingate.SelectedItem as ParkGate;
            // A cleared date picker leaves no range to query.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            // These values are snapshotted into fields because DoBindData runs off the UI thread
            // and reads the fields, not the controls.
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            QRCodecolor = cbQRCodeColor.SelectedIndex;
            platenumber = txtlp.Text;
            // Maps the combo index to the query value: 0→0, 1→24, 2→48, 3→72, 4→99. Any other
            // index, such as -1 with nothing selected, keeps the previous value, which starts at
            // 24.
            if(cbNucleiacidTime.SelectedIndex==0)
            {
                NucleacidTime = 0;
            }
            else if (cbNucleiacidTime.SelectedIndex == 1)
            {
                NucleacidTime =24;
            }
            else if (cbNucleiacidTime.SelectedIndex == 2)
            {
                NucleacidTime = 48;
            }
            else if (cbNucleiacidTime.SelectedIndex == 3)
            {
                NucleacidTime = 72;
            }
            else if (cbNucleiacidTime.SelectedIndex == 4)
            {
                NucleacidTime = 99;
            }
            // The wait indicator stays visible until DoBindData queues its hiding.
            this.logingwait.Visibility = System.Windows.Visibility.Visible;
            Thread thread = new Thread(new ThreadStart(DoBindData));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs on a background thread and reaches the UI only through Dispatcher.BeginInvoke.
        /// Every path queues hiding the wait indicator, including an exception thrown by the query
        /// itself.
        /// </summary>
        private void DoBindData()
        {
            int pageCount = 0;
            string GateID = "";
            // An empty GateID, as on the "all" entry, is passed to the query unchanged.
            GateID = currinGate.GateID;
            // Any QR-colour choice other than index 0 skips the query, sets the pager's count to
            // zero and leaves the grid empty.
            if (QRCodecolor != 0)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.myDataPager.RecordCount = 0;
                    this.logingwait.Visibility = System.Windows.Visibility.Hidden;
                }));
                return;
            }

            List<ParkIORecordExend> ioRecord;
            try
            {
                // pageCount is filled by reference and goes to the pager's RecordCount. Export-all
                // later uses that count as its page size.
                ioRecord = ParkIORecordExendServices.GetParkIORecordExendWhitPageTab(dateStart, dateEnd, GateID, platenumber, NucleacidTime, pageSize, currentPage, ref pageCount);
            }
            catch
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.logingwait.Visibility = System.Windows.Visibility.Hidden;
                }));
                return;
            }
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.myDataPager.RecordCount = pageCount;
            }));
            // Gate names are resolved here on the background thread. A gate ID missing from
            // ShareData.Gates leaves the name unset.
            foreach (ParkIORecordExend item in ioRecord)
            {
                // A failure while naming one record is swallowed, and that record is still added.
                try
                {
                    ParkGate tempGate = null;
                    if (!item.EntranceGateID.IsEmpty())
                    {
                        if (ParkSetting.Common.ShareData.Gates.ContainsKey(item.EntranceGateID))
                        {
                            tempGate = ParkSetting.Common.ShareData.Gates[item.EntranceGateID];

                        }
                        if (tempGate != null)
                        {
                            item.InGateName = tempGate.GateName;
                        }
                    }

                    if (item.IsExit)
                    {
                        // Reset so an entrance gate found above is never reported as the exit
                        // gate.
                        tempGate = null;
                        if (ParkSetting.Common.ShareData.Gates.ContainsKey(item.ExitGateID))
                        {
                            tempGate = ParkSetting.Common.ShareData.Gates[item.ExitGateID];
                        }
                        if (tempGate != null)
                        {
                            item.OutGateName = tempGate.GateName;
                        }
                    }
                    else
                    {
                        item.OutGateName = "未出场";

                    }
                }
                catch
                {
                }
                // Each row is queued on its own. Dispatcher calls at the same priority run in
                // order, so rows arrive in query order.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this._ParkIORecordExends.Add(item);
                }));
            }
            // Queued after every row, so the indicator hides only once all rows are added.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.logingwait.Visibility = System.Windows.Visibility.Hidden;
            }));
        }
        /// <summary>
        /// Source for the gate combo box, built once in the constructor.
        /// </summary>
        private ObservableCollection<ParkGate> _InGates = new ObservableCollection<ParkGate>();
        private DateTime dateStart;
        private DateTime dateEnd;
        private int pageSize;
        private int currentPage;
        private string platenumber;
        /// <summary>
        /// Also read by export-all. It holds whatever gate was selected at the last BindData.
        /// </summary>
        private ParkGate currinGate = null;
        private int QRCodecolor = 0;
        /// <summary>
        /// Starts at 24. BindData overwrites it whenever the test-time combo has index 0 to 4.
        /// </summary>
        private int NucleacidTime = 24;
        private void dgincar_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //通过右键选择数据行
            object obj = this.GetElementFromPoint((ItemsControl)sender, e.GetPosition((IInputElement)(ItemsControl)sender));
            if (obj != null)
            {
                this.dgincar.SelectedItem = obj;
            }
        }

        /// <summary>
        /// 显示的数据行
        /// </summary>
        /// <param name="itemsControl"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        private object GetElementFromPoint(ItemsControl itemsControl, Point point)
        {
            // Hit-tests at the cursor, then walks up the visual tree until an element maps to a
            // data item.
            UIElement element = itemsControl.InputHitTest(point) as UIElement;
            while (element != null)
            {
                // Reaching the control itself means the point was not over any row.
                if (element == itemsControl)
                    return null;
                // ItemFromContainer returns DependencyProperty.UnsetValue for elements that are
                // not item containers, so the walk keeps climbing.
                object item = itemsControl.ItemContainerGenerator.ItemFromContainer(element);
                if (!item.Equals(DependencyProperty.UnsetValue))
                    return item;
                // Stops when the parent is not a UIElement, such as a non-UI visual, or when there
                // is no parent.
                if (VisualTreeHelper.GetParent(element) is UIElement)
                {
                    element = (UIElement)VisualTreeHelper.GetParent(element);
                }
                else
                {
                    element = null;
                }
            }
            return null;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports only the rows currently shown, meaning the loaded page.
            if (ExcelHelper.ExportDataGridSaveAs(true, this.dgincar))
            {
                MessageHelper.Show("导出成功", MessageType.Hint, 5);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Hint, 5);
            }
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            // Runs synchronously on the UI thread. It reuses the filter fields from the last
            // BindData, not the current control values.
            int pageCount = 0;
            string GateID = "";
            GateID = currinGate.GateID;

            // Mirrors DoBindData: a non-zero QR-colour choice exports nothing.
            if (QRCodecolor != 0)
            {
                return;
            }

            // Requests page 1 with a page size equal to the pager's record count, so one page
            // holds every counted record. For example, a count of 230 asks for 230 rows at once.
            List<ParkIORecordExend> ioRecord = ParkIORecordExendServices.GetParkIORecordExendWhitPageTab(dateStart, dateEnd, GateID, platenumber, NucleacidTime, myDataPager.RecordCount, 1, ref pageCount);
            foreach (ParkIORecordExend item in ioRecord)
            {
                ParkGate tempGate = null;
                if (!item.EntranceGateID.IsEmpty())
                {
                    if (ParkSetting.Common.ShareData.Gates.ContainsKey(item.EntranceGateID))
                    {
                        tempGate = ParkSetting.Common.ShareData.Gates[item.EntranceGateID];

                    }
                    if (tempGate != null)
                    {
                        item.InGateName = tempGate.GateName;
                    }
                }
                if (item.IsExit)
                {
                    tempGate = null;
                    if (ParkSetting.Common.ShareData.Gates.ContainsKey(item.ExitGateID))
                    {
                        tempGate = ParkSetting.Common.ShareData.Gates[item.ExitGateID];
                    }
                    if (tempGate != null)
                    {
                        item.OutGateName = tempGate.GateName;
                    }
                }
                else
                {
                    item.OutGateName = "未出场";
                }
                // Unlike the grid path, export decodes the JSON remark into HealthInfo. A parse
                // failure leaves HealthInfo unchanged for that record.
                try
                {
                    if (!item.NucleicAcidRemark.IsEmpty())
                    {
                        ParkIORecordExendHealthInfo dr = JsonHelper.GetJson<ParkIORecordExendHealthInfo>(item.NucleicAcidRemark);
                        if (dr != null)
                        {
                            item.HealthInfo = dr;
                        }
                    }
                }
                catch
                { }

            }
            // Pairs record property names with the Chinese column headers used in the Excel sheet.
            var dict = new Dictionary<string, string>();
            dict.Add("PlateNumber", "车牌号码");
            dict.Add("EntranceTime", "进场时间");
            dict.Add("InGateName", "进场通道");
            dict.Add("ExitTimeStr", "出场时间");
            dict.Add("OutGateName", "出场通道");
            dict.Add("EntranceCertName", "姓名");
            dict.Add("EntranceCertificateNo", "证件号码");
            dict.Add("TemperatureStr", "体温");
            dict.Add("TemperatureAlarmStr", "体温报警");
            dict.Add("NucleicAcidTimeStr", "核酸验证结果");

            ExcelHelperEx.ExportToExcel(ioRecord, dict.ToList(), "核酸验证记录");
        }

        private void dgincar_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            ParkIORecordExend data = e.Row.DataContext as ParkIORecordExend;
            if (data == null)
                return;
            // 0 未核酸，24,48，72分别是24,48,72小时内核酸
           
            if(data.NucleicAcidTime > 0)
            {
                if (data.NucleicAcidTime == 24)
                {
                    e.Row.Foreground = System.Windows.Media.Brushes.Blue;
                }
                else if (data.NucleicAcidTime == 48)
                {
                    e.Row.Foreground = System.Windows.Media.Brushes.Purple;
                }
                else if (data.NucleicAcidTime == 72)
                {
                    e.Row.Foreground = System.Windows.Media.Brushes.LightGreen;
                }
            }
            else
            {
                e.Row.Foreground = System.Windows.Media.Brushes.White;
            }
            //体温异常
            if (data.TemperatureAlarm != 0)
            {
                e.Row.Foreground = System.Windows.Media.Brushes.Red;
            }
        }

        private void imgInGate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The record comes from the image's DataContext, which dgincar_SelectionChanged sets.
            // Before any selection it is null and the click does nothing.
            ParkIORecordExend parkIO = imgInGate.DataContext as ParkIORecordExend;
            if (parkIO == null)
                return;
            // Opens the image in a modal window owned by the main window, with the entrance time
            // passed as a formatted string.
            ParkSettingManage.Windows.ImageViewWin win = new Windows.ImageViewWin(parkIO.EntranceImage, parkIO.EntranceTime.ToString("yyyy_MM_dd_hh_mm_ss"));

            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void imgInGateCap_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ParkIORecordExend parkIO = imgInGate.DataContext as ParkIORecordExend;
            if (parkIO == null)
                return;
            ParkSettingManage.Windows.ImageViewWin win = new Windows.ImageViewWin(parkIO.EntranceIDCardPhoto, parkIO.EntranceTime.ToString("yyyy_MM_dd_hh_mm_ss"));

            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void dgincar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resets every detail field first, so a cleared selection or a record without remark
            // data shows placeholders, not the previous record.
            txtnucleicAcidOrgan.Text = "";
            txtnucleicAcidTime.Text = "无数据";
            txtPlateNumber.Text = "";
            txtvaccineOrgan.Text = "";
            txtvaccineStatus.Text = "";
            txtvaccineTime.Text = "";
            txtCodeTxt.Text = "";
            txtnucelstatus.Text = "无数据";
            bdNucleColor.Background = System.Windows.Media.Brushes.Transparent;

            ParkIORecordExend parkIORecordExend = dgincar.SelectedItem as ParkIORecordExend;
            if (parkIORecordExend == null)
                return;
            txtPlateNumber.Text = parkIORecordExend.PlateNumber;
            // Both entrance images get the record as DataContext, which their click handlers later
            // read.
            imgInGate.DataContext = parkIORecordExend;
            imgInGateCap.DataContext = parkIORecordExend;

            // Shows 24, 48 or 72 with "hours negative" text and a colour badge. Value 99 shows
            // green with no hour number, and zero or below leaves the badge transparent.
            if (parkIORecordExend.NucleicAcidTime > 0)
            {
                if (parkIORecordExend.NucleicAcidTime == 24)
                {
                    bdNucleColor.Background = System.Windows.Media.Brushes.Blue;
                    txtCodeTxt.Text = "24";
                    txtnucelstatus.Text = "小时阴性";
                }
                else if (parkIORecordExend.NucleicAcidTime == 48)
                {
                    bdNucleColor.Background = System.Windows.Media.Brushes.Purple;
                    txtCodeTxt.Text = "48";
                    txtnucelstatus.Text = "小时阴性";
                }
                else if (parkIORecordExend.NucleicAcidTime == 72)
                {
                    bdNucleColor.Background = System.Windows.Media.Brushes.Green;
                    txtCodeTxt.Text = "72";
                    txtnucelstatus.Text = "小时阴性";
                }
                else if (parkIORecordExend.NucleicAcidTime == 99)
                {
                    bdNucleColor.Background = System.Windows.Media.Brushes.Green;
                    txtCodeTxt.Text = "";
                    txtnucelstatus.Text = "阴性";
                }
            }
            else
            {
                bdNucleColor.Background = System.Windows.Media.Brushes.Transparent;
            }
            // The remaining fields come from the JSON remark; without one they keep the
            // placeholders set above.
            if (parkIORecordExend.NucleicAcidRemark.IsEmpty())
                return;
            ParkIORecordExendHealthInfo dr = JsonHelper.GetJson<ParkIORecordExendHealthInfo>(parkIORecordExend.NucleicAcidRemark);
            if (dr == null)
                return;
            txtnucleicAcidOrgan.Text = dr.nucleicAcidOrgan;
            txtvaccineOrgan.Text = dr.vaccineOrgan;
            txtvaccineStatus.Text = dr.vaccineStatus;
            txtvaccineTime.Text = dr.vaccineTime;
            // An empty test time in the remark still shows the "no data" placeholder.
            if (dr.nucleicAcidTime.IsEmpty())
            {
                txtnucleicAcidTime.Text = "无数据";
            }
            else
            {
                txtnucleicAcidTime.Text = dr.nucleicAcidTime;
            }

        }

    }
}
