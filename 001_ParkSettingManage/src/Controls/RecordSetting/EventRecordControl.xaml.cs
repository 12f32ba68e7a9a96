/*
 * Drives a parking-record viewer with four query areas: general park events, plate-correction
 * in/out records, daily pass counts per gate, and manual gate-open events. It also offers admin
 * actions on a selected event. Each paged search copies its filters from the controls into fields
 * on the UI thread, then runs the service query on a background thread. That thread fills in
 * display names from the gate, car type and car model collections, and every grid change goes back
 * through the Dispatcher. The lookup lists and the "all" combo entries are built in Loaded, so
 * searches rely on Loaded having run. The export-all handlers reuse the fields captured by the
 * last search instead of re-reading the controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using Common.Utilities;
using Common.Services.Park;
using Common.Services;
using Common.Entities.Parking;
using System.Threading;
using Common.Entities;
using System.IO;
using System.ComponentModel;
using Framework.Utils.Helpers;
using Framework.Utils;
using Framework.Utils.Enums;
using ParkSettingManage.Windows;
using ParkSetting.Common;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// EventRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class EventRecordControl : UserControl
    {
        /// <summary>
        /// Item sources for the general event grid and the manual-open grid. They are bound once in
        /// the constructor and after that only cleared and refilled, so each grid keeps the same
        /// collection instance.
        /// </summary>
        private ObservableCollection<ParkEvent> EventReces = new ObservableCollection<ParkEvent>();
        private ObservableCollection<ParkEvent> HandEventReces = new ObservableCollection<ParkEvent>();
        /// <summary>
        /// Lookup lists shared by the combo boxes and by the name-filling loops. Index 0 of each
        /// holds an "all" entry with an empty ID, added in Loaded, so choosing it sends an empty ID
        /// to the service.
        /// </summary>
        private ObservableCollection<ParkCarType> _CardTypes = new ObservableCollection<ParkCarType>();
        private ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();
        private ObservableCollection<ParkGate> _Gates = new ObservableCollection<ParkGate>();
        /// <summary>
        /// Event type choices: an "All" entry with EnumValue -1, followed by the ResultCode entries
        /// from EnumHelper.
        /// </summary>
        private ObservableCollection<EnumContext> EnumContexts = new ObservableCollection<EnumContext>();
        /// <summary>
        /// Plate-correction in/out records shown in dgModifyPlatenumber.
        /// </summary>
        private ObservableCollection<ParkIORecord> _CurrIORecords = new ObservableCollection<ParkIORecord>();

        public EventRecordControl()
        {
            InitializeComponent();

            logingwaitModifyPlate.LoadingText = "分析中...";
            // Bindings are set before any data exists. Loaded and the searches only change the
            // contents of these collections, so no ItemsSource is reassigned later.
            cmbEventType.ItemsSource = EnumContexts;
            cmbingate.ItemsSource = _Gates;
            cmbcardtype.ItemsSource = _CardTypes;
            cmbcartype.ItemsSource = _CarModels;
            // _GateFlows is declared further down in the class, but field initializers run before
            // the constructor body, so it is already non-null here.
            dgGateFlows.ItemsSource = _GateFlows;
            cmbhandingate.ItemsSource = _Gates;
            dgincar.ItemsSource = EventReces;
            dghandincar.ItemsSource = HandEventReces;
            dgModifyPlatenumber.ItemsSource = _CurrIORecords ;
            this.Loaded += new RoutedEventHandler(EventRecordControl_Loaded);
            // Each pager re-runs its own search when the user changes page, and the search reads
            // the pager's new CurrentPage.
            myDataPager.OnPageChanged += new EventHandler(MyDataPager_OnPageChanged);
            myhandDataPager.OnPageChanged += new EventHandler(myhandDataPager_OnPageChanged);
            myModifyPlateDataPager.OnPageChanged += new EventHandler(MyModifyPlateDataPager_OnPageChanged);
        }

        /// <summary>
        /// Rebuilds every lookup list and default filter. WPF can raise Loaded again when the
        /// control is re-added to the visual tree, so each list is cleared first; otherwise entries
        /// and the "all" item would be duplicated.
        /// </summary>
        void EventRecordControl_Loaded(object sender, RoutedEventArgs e)
        {
            
            _Gates.Clear();
            _CardTypes.Clear();
            EnumContexts.Clear();
            _CarModels.Clear();

            EventReces.Clear();
            // The "all" entries go in first so that SelectedIndex = 0 below selects them.
            EnumContexts.Add(new EnumContext() { Description = "全部", EnumString = "All", EnumValue = -1 });
            _CarModels.Add(new ParkCarModel() { CarModelName = "全部", CarModelID = "" });
            _CardTypes.Add(new ParkCarType() { CarTypeName = "全部", CarTypeID = "" });
            _Gates.Add(new ParkGate() { GateName = "全部", GateID = "" });
            // The default range covers today only. Opened at 14:30, the start is 00:00 today and
            // the end is 00:00 tomorrow. The same default is applied to all three date pairs.
            datestart.Value = DateTime.Now.Date; ;
            dateend.Value = DateTime.Now.Date.AddDays(1);
            dateModifystart.Value = DateTime.Now.Date; ;
            dateModifyend.Value = DateTime.Now.Date.AddDays(1);
            datehandstart.Value = DateTime.Now.Date; ;
            datehandend.Value = DateTime.Now.Date.AddDays(1);
            // The ShareData dictionaries are copied after the "all" entry, in their enumeration
            // order.
            foreach (var item in ShareData.Gates.Values)
            {
                _Gates.Add(item);
            }
            foreach (var item in ShareData.CarModels.Values)
            {
                _CarModels.Add(item);
            }
            foreach (var item in ShareData.CarTypes.Values)
            {
                _CardTypes.Add(item);
            }
            cmbcardtype.SelectedIndex = 0;
            cmbcartype.SelectedIndex = 0;
            cmbingate.SelectedIndex = 0;
            cmbEventType.SelectedIndex = 0;
            cmbhandingate.SelectedIndex = 0;
            // The event and plate-correction pagers get a page size of 50; myhandDataPager keeps
            // the size it already has.
            myDataPager.PageSize = 50;
            myModifyPlateDataPager.PageSize = 50;
            // Event types are appended after SelectedIndex was set to 0, which still points at the
            // -1 "All" entry.
            var eventtype = Common.Utilities.Helpers.EnumHelper.GetEnumContextList(typeof(ResultCode));
            foreach (var item in eventtype)
            {
                EnumContexts.Add(item);
            }
        }

        /// <summary>
        /// Combo selections captured by BindData and BindHandData. They stay null until the first
        /// search, which is what the export-all guards check.
        /// </summary>
        ParkCarType carType = null;
        ParkCarModel carModel = null;
        ParkGate currinGate = null;
        ParkGate currinGateHand = null;

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        void myhandDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindHandData();
        }

        void MyDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();

        }

        /// <summary>
        /// Query parameters are copied here on the UI thread, because DoBindData runs on another
        /// thread and WPF controls may only be read by their owning thread. btnExportAll reuses
        /// them, so export-all repeats the last search rather than what the filters show now.
        /// </summary>
        DateTime dateStart;
        DateTime dateEnd;
        int pageSize;
        int currentPage;
        int eventID;
        string platenumber;
        /// <summary>
        /// Reads the filters and the pager position, shows the loading overlay, then hands the
        /// query to a new background thread so the window stays responsive. Each click or page
        /// change starts another thread.
        /// </summary>
        void BindData()
        {
            carType = cmbcardtype.SelectedItem as ParkCarType;
            carModel = cmbcartype.SelectedItem as ParkCarModel;
            currinGate = cmbingate.SelectedItem as ParkGate;
            // A cleared date picker leaves no range to query.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            // Throws if the event type combo has no selection, which is why Loaded must have
            // filled it and selected index 0.
            eventID = (cmbEventType.SelectedItem as EnumContext).EnumValue;
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            platenumber = txtlp.Text;
            logingwait.Visibility = System.Windows.Visibility.Visible;
            Thread thr = new Thread(DoBindData);
            thr.IsBackground = true;
            thr.Start();
        }

        /// <summary>
        /// Runs off the UI thread. Every change to the bound collection, pager or overlay goes
        /// through Dispatcher.BeginInvoke. Calls queued at the same priority run in order, so the
        /// Clear lands before any Add, and the overlay is hidden only after the last Add.
        /// </summary>
        void DoBindData()
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    EventReces.Clear();
                }

                ), null);
            int pageCount = 0;
            // An empty string and -1 are passed for two filters this tab does not expose. The
            // service writes its total into pageCount, which becomes the pager's RecordCount.
            List<ParkEvent> ParkEvents = ParkEventServices.GetEventRecWhitPageTab(ParkSetting.Common.ShareData.Parkinfo.PKID, pageSize, currentPage, carType.CarTypeID, carModel.CarModelID,"", currinGate.GateID, eventID, dateStart, dateEnd,-1,platenumber, ref pageCount);
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    myDataPager.RecordCount = pageCount;
                }

                ), null);
            // Fills display names on the returned objects before they reach the grid. An ID with
            // no match keeps whatever name the service returned.
            foreach (var item in ParkEvents)
            {
                ParkCarType parkcartype = _CardTypes.Find((o) => o.CarTypeID == item.CarTypeID);
                if (parkcartype != null)
                {
                    item.CarTypeName = parkcartype.CarTypeName;
                }
                ParkCarModel parkcarmodel = _CarModels.Find((o) => o.CarModelID == item.CarModelID);
                if (parkcarmodel != null)
                {
                    item.CarModelName = parkcarmodel.CarModelName;
                }
                ParkGate gate = _Gates.Find((o) => o.GateID == item.GateID);
                if (gate != null)
                {
                    item.GateName = gate.GateName;
                }
                // Each row does its own user lookup, so a 50-row page makes 50 service calls.
                item.EventName = Common.Utilities.Helpers.EnumHelper.GetDescription(typeof(ResultCode), item.EventID);
                SysUser user = SysUserServices.QuerySysUserByRecordId(item.OperatorID);
                if (user != null) {
                    item.Operator = user.UserName;
                }
                // In C#, each foreach iteration has its own item variable, so every queued lambda
                // adds its own record rather than the last one.
                this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    EventReces.Add(item);
                }

                ), null);
            }
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    logingwait.Visibility = System.Windows.Visibility.Collapsed;
                }

                ), null);
        }

        /// <summary>
        /// Opens the event's picture at ImagePath combined with PictureName; for example, D:\img
        /// and a\1.jpg give D:\img\a\1.jpg. It returns silently when the selection, picture name or
        /// image path is missing.
        /// </summary>
        private void dgincar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgincar.SelectedItem == null)
            {
                return;
            }
            ParkEvent record = dgincar.SelectedItem as ParkEvent;
            if (record == null)
                return;
            if (record.PictureName == null)
                return;
            if (ShareData.Parkinfo.ImagePath.IsEmpty())
                return;
            string strFilePath = Path.Combine(ShareData.Parkinfo.ImagePath, record.PictureName);
            ImageViewWin win = new ImageViewWin(strFilePath, string.Empty);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();

        }

        #region 车牌修正记录

        /// <summary>
        /// Copy of the plate-correction query, read by DoBindModifyData on its worker thread.
        /// </summary>
        DateTime dateMofiyStart;
        DateTime dateMofiEnd;
        int pageModifySize;
        int currentModifyPage;

        /// <summary>
        /// Same pattern as BindData but filtered only by a date range. Page size and page are read
        /// before the date check, and no gate or type filters are sent.
        /// </summary>
        private void BindModifyData()
        {
            pageModifySize = myModifyPlateDataPager.PageSize;
            currentModifyPage = myModifyPlateDataPager.CurrentPage;
            if (!dateModifystart.Value.HasValue || !dateModifyend.Value.HasValue)
            {
                return;
            }
            dateMofiyStart = dateModifystart.Value.Value;
            dateMofiEnd = dateModifyend.Value.Value;
            logingwaitModifyPlate.Visibility = System.Windows.Visibility.Visible;
            Thread thr = new Thread(DoBindModifyData);
            thr.IsBackground = true;
            thr.Start();
        }

        /// <summary>
        /// Uses the same dispatcher ordering as DoBindData: clear the list, set the record count,
        /// add each enriched record, hide the overlay.
        /// </summary>
        void DoBindModifyData()
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    _CurrIORecords.Clear();
                }

                ), null);
            int pageCount = 0;
            string strMsg = string.Empty;
            // An empty string is passed for one filter; pageCount receives the total used by the
            // pager.
            List<ParkIORecord> parkiorecords = ParkIORecordServices.GetModifyIORecordWhitPageTab(ParkSetting.Common.ShareData.Parkinfo.PKID, dateMofiyStart, dateMofiEnd, "", pageModifySize, currentModifyPage, ref pageCount,ref strMsg);
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    myModifyPlateDataPager.RecordCount = pageCount;
                }

                ), null);
            foreach (var item in parkiorecords)
            {
                ParkCarType parkcartype = _CardTypes.Find((o) => o.CarTypeID == item.CarTypeID);
                if (parkcartype != null)
                {
                    item.CarTypeName = parkcartype.CarTypeName;
                }
                ParkCarModel parkcarmodel = _CarModels.Find((o) => o.CarModelID == item.CarModelID);
                if (parkcarmodel != null)
                {
                    item.CarModelName = parkcarmodel.CarModelName;
                }
                // Entry and exit gate names are resolved separately. An unknown entrance leaves
                // InGateName as returned, while an unknown or missing exit gate shows a fixed "not
                // exited" text.
                ParkGate innergate = _Gates.Find((o) => o.GateID == item.EntranceGateID);
                if (innergate != null)
                {
                    item.InGateName = innergate.GateName;
                }
                ParkGate outgate = _Gates.Find((o) => o.GateID == item.ExitGateID);
                if (outgate != null)
                {
                    item.OutGateName = outgate.GateName;
                }
                else
                {
                    item.OutGateName = "未出场";
                }
                
                this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    _CurrIORecords.Add(item);
                }

                ), null);
            }
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    logingwaitModifyPlate.Visibility = System.Windows.Visibility.Collapsed;
                }

                ), null);
        }

        void MyModifyPlateDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindModifyData();
        }

        /// <summary>
        /// Passes the selected in/out record's entrance and exit image values to a modal viewer
        /// owned by the main window.
        /// </summary>
        private void dgModifyPlatenumber_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgModifyPlatenumber.SelectedItem == null)
            {
                return;
            }
            ParkIORecord iorecord = dgModifyPlatenumber.SelectedItem as ParkIORecord;
            if (iorecord == null)
                return;
            InOutRecordImageWin win = new InOutRecordImageWin(iorecord.EntranceImage, iorecord.ExitImage);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();

        }

        private void btnModifySearch_Click(object sender, RoutedEventArgs e)
        {
            BindModifyData();
        }

        /// <summary>
        /// Exports only what dgincar currently holds, which is the current page. btnExportAll
        /// fetches every matching record instead.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                Framework.Utils.Helpers.MessageHelper.Show("导出成功", MessageType.Info, 5);
            }
            else
            {
                Framework.Utils.Helpers.MessageHelper.Show("导出失败", MessageType.Info, 5);
            }
        }

        private void btnExportModifyPlate_Click(object sender, RoutedEventArgs e)
        {
            if (ExcelHelper.ExportDataGridSaveAs(true, dgModifyPlatenumber))
            {
                Framework.Utils.Helpers.MessageHelper.Show("导出成功", MessageType.Info, 5);
            }
            else
            {
                Framework.Utils.Helpers.MessageHelper.Show("导出失败", MessageType.Info, 5);
            }
        }

        /// <summary>
        /// Re-runs the last search for all records at once by asking for page 1 with a page size
        /// equal to RecordCount; for example, RecordCount 137 gives one page of 137 rows. It runs
        /// on the UI thread, so the window is blocked while rows load and are enriched.
        /// </summary>
        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            // These fields stay null until BindData has run once, so export-all does nothing
            // before the first search.
            if (carType == null || carModel == null || currinGate == null)
            {
                return;
            }
            int pageCount = 0;
            List<ParkEvent> ParkEvents = ParkEventServices.GetEventRecWhitPageTab(ParkSetting.Common.ShareData.Parkinfo.PKID, myDataPager.RecordCount, 1, carType.CarTypeID, carModel.CarModelID, "", currinGate.GateID, eventID, dateStart, dateEnd,-1, platenumber, ref pageCount);
            foreach (var item in ParkEvents)
            {
                ParkCarType parkcartype = _CardTypes.Find((o) => o.CarTypeID == item.CarTypeID);
                if (parkcartype != null)
                {
                    item.CarTypeName = parkcartype.CarTypeName;
                }
                ParkCarModel parkcarmodel = _CarModels.Find((o) => o.CarModelID == item.CarModelID);
                if (parkcarmodel != null)
                {
                    item.CarModelName = parkcarmodel.CarModelName;
                }
                ParkGate gate = _Gates.Find((o) => o.GateID == item.GateID);
                if (gate != null)
                {
                    item.GateName = gate.GateName;
                }
                item.EventName = Common.Utilities.Helpers.EnumHelper.GetDescription(typeof(ResultCode), item.EventID);
                SysUser user = SysUserServices.QuerySysUserByRecordId(item.OperatorID);
                if (user != null)
                {
                    item.Operator = user.UserName;
                }

            }
            // Maps ParkEvent property names to the Excel column headers; only these seven
            // properties are exported.
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("GateName", "通道");
            keyValuePairs.Add("PlateNumber", "事件来源");
            keyValuePairs.Add("CarTypeName", "车型类型");
            keyValuePairs.Add("CarModelName", "车辆类型");
            keyValuePairs.Add("EventName", "事件类型");
            keyValuePairs.Add("RecTime", "事件时间");
            keyValuePairs.Add("Operator", "操作员");
            ExcelHelperEx.ExportToExcel<ParkEvent>(ParkEvents, keyValuePairs.ToList(), "事件记录");
        }

        #endregion

        #region 通道流量

        /// <summary>
        /// Rows of the gate-flow grid, rebuilt on every gate-flow search.
        /// </summary>
        ObservableCollection<GateFlow> _GateFlows = new ObservableCollection<GateFlow>();

        private void btnExportGateFlow_Click(object sender, RoutedEventArgs e)
        {
            if (ExcelHelper.ExportDataGridSaveAs(true, dgGateFlows))
                Framework.Utils.Helpers.MessageHelper.Show("导出成功", MessageType.Info, 5);
            else
                Framework.Utils.Helpers.MessageHelper.Show("导出失败", MessageType.Info, 5);
        }

        /// <summary>
        /// Counts one day's passes per gate synchronously on the UI thread. The grid is cleared
        /// before the date check, so an empty date picker leaves it empty.
        /// </summary>
        private void btnSearchGateFlow_Click(object sender, RoutedEventArgs e)
        {
            _GateFlows.Clear();
            if (!datetime.Value.HasValue)
            {
                return;
            }
            // Only the date part bounds the query. Picking 09:15 still counts from 00:00 that day
            // to 00:00 the next day, but RecTime keeps the full picked value.
            DateTime dstart = datetime.Value.Value;
            foreach (var item in ShareData.Gates.Values)
            {
                int count = 0;
                // Entry gates count VALID_PASS events; gates with any other IoState count
                // EXIT_SAME_TRUN_PASS events.
                if (item.IoState == IoState.In)
                {
                    count = ParkEventServices.GetEventRecCount(item.GateID, dstart.Date, dstart.Date.AddDays(1), (int)ResultCode.VALID_PASS);
                }
                else
                {
                    count = ParkEventServices.GetEventRecCount(item.GateID, dstart.Date, dstart.Date.AddDays(1), (int)ResultCode.EXIT_SAME_TRUN_PASS);
                }
                GateFlow flow = new GateFlow();
                flow.GateName = item.GateName;
                flow.RecTime = dstart;
                flow.IOCount = count;
                _GateFlows.Add(flow);
            }
        }

        #endregion

        #region 特需记录
        
        /// <summary>
        /// Chooses which manual-open event type the hand search and its export-all query. It is set
        /// from the radio button in BindHandData and stays true until the first search.
        /// </summary>
        bool isHandOpen = true;
        DateTime dateStartHand;
        DateTime dateEndHand;
        int pageSizeHand;
        int currentPageHand;
        string platenumberHand;
        /// <summary>
        /// Same copy-then-thread pattern as BindData, but the only filters are a gate, a date range
        /// and a plate text.
        /// </summary>
        void BindHandData()
        {
            
            currinGateHand = cmbhandingate.SelectedItem as ParkGate;
            if (!datehandstart.Value.HasValue || !datehandend.Value.HasValue)
            {
                return;
            }
            dateStartHand = datehandstart.Value.Value;
            dateEndHand = datehandend.Value.Value;
            pageSizeHand = myhandDataPager.PageSize;
            currentPageHand = myhandDataPager.CurrentPage;
            platenumberHand = txthandlp.Text;
            // The radio button inverts the flag. When rbYKQOpen is checked the flag is false,
            // which selects LEADGATE_OPEN in DoBindHandData; otherwise BARRIER_GATE_OPEN is
            // queried.
            if (rbYKQOpen.IsChecked == true)
            {
                isHandOpen = false;
            }
            else
            {
                isHandOpen = true;
            }
            loginghandwait.Visibility = System.Windows.Visibility.Visible;
            Thread thr = new Thread(DoBindHandData);
            thr.IsBackground = true;
            thr.Start();
        }
        /// <summary>
        /// Runs on a worker thread with the same dispatcher ordering as DoBindData.
        /// </summary>
        void DoBindHandData()
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    HandEventReces.Clear();
                }

                ), null);
            int eventType = (int)ResultCode.BARRIER_GATE_OPEN;
            if (!isHandOpen)
            {
                eventType = (int)ResultCode.LEADGATE_OPEN;
            }
            int pageCount = 0;
            // Car type and model filters are sent as empty strings because this tab has no such
            // combos.
            List<ParkEvent> ParkEvents = ParkEventServices.GetEventRecWhitPageTab(ParkSetting.Common.ShareData.Parkinfo.PKID, pageSizeHand, currentPageHand, "", "", "", currinGateHand.GateID, eventType, dateStartHand, dateEndHand,-1, platenumberHand, ref pageCount);
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    myhandDataPager.RecordCount = pageCount;
                }

                ), null);
            foreach (var item in ParkEvents)
            {
                ParkCarType parkcartype = _CardTypes.Find((o) => o.CarTypeID == item.CarTypeID);
                if (parkcartype != null)
                {
                    item.CarTypeName = parkcartype.CarTypeName;
                }
                ParkCarModel parkcarmodel = _CarModels.Find((o) => o.CarModelID == item.CarModelID);
                if (parkcarmodel != null)
                {
                    item.CarModelName = parkcarmodel.CarModelName;
                }
                ParkGate gate = _Gates.Find((o) => o.GateID == item.GateID);
                if (gate != null)
                {
                    item.GateName = gate.GateName;
                }
                item.EventName = Common.Utilities.Helpers.EnumHelper.GetDescription(typeof(ResultCode), item.EventID);
                SysUser user = SysUserServices.QuerySysUserByRecordId(item.OperatorID);
                if (user != null) {
                    item.Operator = user.UserName;
                }
                this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    HandEventReces.Add(item);
                }

                ), null);

            }
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    loginghandwait.Visibility = System.Windows.Visibility.Collapsed;
                }

                ), null);

        }
        /// <summary>
        /// Unlike the general grid, this handler tells the user when nothing is selected or the
        /// record has no picture. An empty image path still returns silently.
        /// </summary>
        private void dghandincar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dghandincar.SelectedItem == null)
            {
                MessageHelper.Show("没有选中记录！", MessageType.Info, 5);
                return;
            }
            ParkEvent record = dghandincar.SelectedItem as ParkEvent;
            if (record == null)
                return;
            if (record.PictureName == null)
            {
                MessageHelper.Show("该记录没有图片！", MessageType.Info, 5);
                return;
            }
            if (ShareData.Parkinfo.ImagePath.IsEmpty())
                return;
            string strFilePath = Path.Combine(ShareData.Parkinfo.ImagePath, record.PictureName);
            ImageViewWin win = new ImageViewWin(strFilePath, string.Empty);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnHandExport_Click(object sender, RoutedEventArgs e)
        {
            if (ExcelHelper.ExportDataGridSaveAs(true, dghandincar))
            {
                Framework.Utils.Helpers.MessageHelper.Show("导出成功", MessageType.Info, 5);
            }
            else
            {
                Framework.Utils.Helpers.MessageHelper.Show("导出失败", MessageType.Info, 5);
            }
        }

        /// <summary>
        /// Like btnExportAll, but for manual-open events. It uses the hand search's stored fields
        /// and RecordCount as a single page size.
        /// </summary>
        private void btnHandExportAll_Click(object sender, RoutedEventArgs e)
        {
            // currinGateHand is set only by BindHandData, so nothing is exported before the first
            // hand search.
            if (currinGateHand == null)
            {
                return;
            }
            int pageCount = 0;
            // Recomputed from isHandOpen, which reflects the radio button at the last search, not
            // its current state.
            int eventType = (int)ResultCode.BARRIER_GATE_OPEN;
            if (!isHandOpen)
            {
                eventType = (int)ResultCode.LEADGATE_OPEN;
            }
            List<ParkEvent> ParkEvents = ParkEventServices.GetEventRecWhitPageTab(ParkSetting.Common.ShareData.Parkinfo.PKID, myhandDataPager.RecordCount, 1, "", "", "", currinGateHand.GateID, eventType, dateStartHand, dateEndHand,-1, platenumberHand , ref pageCount);
            foreach (var item in ParkEvents)
            {
                ParkCarType parkcartype = _CardTypes.Find((o) => o.CarTypeID == item.CarTypeID);
                if (parkcartype != null)
                {
                    item.CarTypeName = parkcartype.CarTypeName;
                }
                ParkCarModel parkcarmodel = _CarModels.Find((o) => o.CarModelID == item.CarModelID);
                if (parkcarmodel != null)
                {
                    item.CarModelName = parkcarmodel.CarModelName;
                }
                ParkGate gate = _Gates.Find((o) => o.GateID == item.GateID);
                if (gate != null)
                {
                    item.GateName = gate.GateName;
                }
                item.EventName = Common.Utilities.Helpers.EnumHelper.GetDescription(typeof(ResultCode), item.EventID);
                SysUser user = SysUserServices.QuerySysUserByRecordId(item.OperatorID);
                if (user != null)
                {
                    item.Operator = user.UserName;
                }
            }
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("GateName", "通道");
            keyValuePairs.Add("PlateNumber", "事件来源");
            keyValuePairs.Add("CarTypeName", "车型类型");
            keyValuePairs.Add("CarModelName", "车辆类型");
            keyValuePairs.Add("EventName", "事件类型");
            keyValuePairs.Add("RecTime", "事件时间");
            keyValuePairs.Add("Operator", "操作员");
            ExcelHelperEx.ExportToExcel<ParkEvent>(ParkEvents, keyValuePairs.ToList(), "事件记录");
        }

        private void btnHandSearch_Click(object sender, RoutedEventArgs e)
        {
            BindHandData();
        }
        #endregion

        /// <summary>
        /// Shows fee details of the order linked to the selected manual-open event. The fields are
        /// reset first, so an event without an IORecordID or without orders leaves them blank.
        /// </summary>
        private void Dghandincar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            txtHandPlateNumber.Text = "";
            txtHandderateFee.Text = "";
            txtHandFee.Text = "";
            txtHandIsPay.Text = "";
            txtHandIsPay.Foreground = Brushes.Green;
            ParkEvent parkevent = dghandincar.SelectedItem as ParkEvent;
            if (parkevent== null||parkevent.IORecordID.IsEmpty()) {
                return;
            }
            string strmsg = "";
            //查询本次订单是否缴费
            List<ParkOrder> parkorders = ParkOrderServices.GetOrderByIORecordIDByStatus(parkevent.IORecordID, (int)OrderStatus.PayCompleted,ref strmsg);
            if (parkorders==null|| parkorders.Count<=0)
            {
                //如果没有缴费记录，查找非缴费记录
                parkorders = ParkOrderServices.GetOrderByIORecordID(parkevent.IORecordID, ref strmsg);
            }
            if (parkorders == null || parkorders.Count <= 0) {
                return;
            }
            // A paid order wins if one is among those found; otherwise the first returned order is
            // shown, so an unpaid record still shows its amounts.
            ParkOrder showParkorder = parkorders.Find(i=>i.Status==(int)OrderStatus.PayCompleted);
            if (showParkorder == null) {
                showParkorder = parkorders[0];
            }
            txtHandPlateNumber.Text = parkevent.PlateNumber;
            // Stored amounts are multiplied by the user's DisPlayFeeScale and shown with two
            // decimals; for example, Amount 1250 with scale 0.01 gives "12.50".
            txtHandderateFee.Text = (showParkorder.DiscountAmount * ShareData.LoginUser.DisPlayFeeScale).ToString("f2");
            txtHandFee.Text = (showParkorder.Amount * ShareData.LoginUser.DisPlayFeeScale).ToString("f2");
            if (showParkorder.Status == (int)OrderStatus.PayCompleted)
            {
                txtHandIsPay.Text = "已经支付";
                txtHandIsPay.Foreground = Brushes.Green;
            }
            else
            {
                txtHandIsPay.Text = "未支付";
                txtHandIsPay.Foreground = Brushes.Gold;
            }
        }

        /// <summary>
        /// Admin only; the account check ignores case, so "admin" and "Admin" also pass. Deletes
        /// every selected event by its RecordID, then re-runs the search to refresh the grid.
        /// </summary>
        private void btnRemoveInCar_Click(object sender, RoutedEventArgs e)
        {
            if (ShareData.LoginUser.UserAccount.ToUpper()!="ADMIN")
            {
                MessageHelper.Show("只有管理员可进行此操作。", MessageType.Error, 5);
                return;
            }
            if (dgincar.SelectedItem == null)
            {
                MessageHelper.Show("请选择要操作的记录", MessageType.Info, 5);
                return;
            }
            if (MessageHelper.MessageYesNo(this, "确定要删除选中的在场记录么？") != MessageBoxResult.Yes)
            {
                return;
            }
            // SelectedItems is copied into a list first, so the deletion loop works on a fixed set
            // even if the selection changes during deletion or the rebind.
            List<ParkEvent> parkEvent = new List<ParkEvent>();
            foreach (var item in dgincar.SelectedItems)
            {
                ParkEvent record = item as ParkEvent;
                parkEvent.Add(record);
            }
            foreach (var item in parkEvent)
            {
                ParkEventServices.DelParkEvent(item.RecordID);
            }
            MessageHelper.Show("删除成功", MessageType.Info, 5);
            BindData();
        }

        /// <summary>
        /// For a DENY_CAR_TRUN event, deletes the linked in/out record rather than the event
        /// itself, and only while that record shows the car still inside (IsExit false). Only the
        /// first selected item is used.
        /// </summary>
        private void btnRemoveTurnBackCar_Click(object sender, RoutedEventArgs e)
        {
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                MessageHelper.Show("只有管理员可进行此操作。", MessageType.Error, 5);
                return;
            }
            if (dgincar.SelectedItem == null)
            {
                MessageHelper.Show("请选择要操作的记录", MessageType.Info, 5);
                return;
            }
            if (MessageHelper.MessageYesNo(this, "确定要删除对应的在场记录么？") != MessageBoxResult.Yes)
            {
                return;
            }
            ParkEvent record = dgincar.SelectedItem as ParkEvent;
            // The event type is checked after the confirmation dialog, so the message about a
            // non-qualifying event appears only once the user has confirmed.
            if (record.EventID != (int)ResultCode.DENY_CAR_TRUN)
            {
                MessageHelper.Show("非掉头车辆事件", MessageType.Info, 5);
                return;
            }
            if (record.IORecordID.IsEmpty())
            {
                MessageHelper.Show("未找到关联的记录", MessageType.Info, 5);
                return;
            }
            string strMsg = "";
            ParkIORecord ioRecord = ParkIORecordServices.GetIORecord(record.IORecordID, out strMsg);
            if (ioRecord.IsExit)
            {
                MessageHelper.Show("车辆不在场，无法删除", MessageType.Info, 5);
                return;
            }
            // The in/out record is deleted by the event's IORecordID, and the grid is rebound only
            // when the delete succeeds.
            if (!ParkIORecordServices.DelParkIORecord(record.IORecordID))
            {
                MessageHelper.Show("删除失败", MessageType.Info, 5);
                return;
            }
            MessageHelper.Show("删除成功", MessageType.Info, 5);
            BindData();
        }

        /// <summary>
        /// For a DENY_CAR_IN event, opens a modal window that receives the selected event to build
        /// an arrears order. The grid is not re-queried afterwards.
        /// </summary>
        private void btnBuildOrder_Click(object sender, RoutedEventArgs e)
        {
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                MessageHelper.Show("只有管理员可进行此操作。", MessageType.Error, 5);
                return;
            }
            if (dgincar.SelectedItem == null)
            {
                MessageHelper.Show("请选择要操作的记录", MessageType.Info, 5);
                return;
            }
            ParkEvent record = dgincar.SelectedItem as ParkEvent;
            if (record.EventID != (int)ResultCode.DENY_CAR_IN)
            {
                MessageHelper.Show("非掉头车辆事件", MessageType.Info, 5);
                return;
            }
            BuildArrearsOrderWin win = new BuildArrearsOrderWin(record);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// Shows one action button for the selected event: DENY_CAR_TRUN gets the turn-back delete,
        /// DENY_CAR_IN gets order building, and any other type gets the plain delete. With several
        /// rows selected, SelectedItem is the first selected row, so its type alone decides.
        /// </summary>
        private void dgincar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnRemoveInCar.Visibility = Visibility.Collapsed;
            btnRemoveTurnBackCar.Visibility = Visibility.Collapsed;
            btnBuildOrder.Visibility = Visibility.Collapsed;
            if (dgincar.SelectedItem == null)
            {
                return;
            }
            ParkEvent record = dgincar.SelectedItem as ParkEvent;
            if (record.EventID== (int)ResultCode.DENY_CAR_TRUN)
            {
                btnRemoveTurnBackCar.Visibility = Visibility.Visible;
            }
            else if (record.EventID == (int)ResultCode.DENY_CAR_IN)
            {
                btnBuildOrder.Visibility = Visibility.Visible;
            }
            else {
                btnRemoveInCar.Visibility = Visibility.Visible;
            }
           
        }
    }
}
