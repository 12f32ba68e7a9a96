/*
 * Shows a paged ledger of vehicle entry registrations for the current park and lets the user
 * filter, inspect, edit and export the rows. Window_Loaded fills the gate and car-type filters,
 * each headed by an "all" entry. BindData copies the filter controls into fields on the UI thread
 * and starts a background thread running DoBindData. DoBindData queries one page, fills in each
 * row from its IO record and the ShareData caches, and queues each row back to the grid through
 * the Dispatcher. Page changes, the query button and a confirmed edit all rerun BindData, and
 * selecting a row loads its images and owner details into the side panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Common.Entities;
using Common.Core;
using Framework.Controls;
using Common.Services;
using ParkSetting.Common;
using Common.Utilities;
using Common.Utilities.Helpers;
using Common.Services.Park;
using Common.Entities.Parking;
namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// 进出登记动态显示类
    /// </summary>
    public class GateFlow
    {

        public string GateName { get; set; }
        public DateTime RecTime { get; set; }
        public int IOCount { get; set; }
    }



    /// <summary>
    /// Interaction logic for IORecordManageBookControl.xaml
    /// </summary>
    public partial class IORecordManageBookControl : UserControl
    {
        /// <summary>
        /// These fields hold the filter values that BindData reads from the controls, so the
        /// background thread in DoBindData reads plain values instead of controls owned by the UI
        /// thread.
        /// </summary>
        private DateTime dateStart;
        private DateTime dateEnd;
        private int pageSize;
        private int currentPage;
        private string platenumber;
        private string goodsName;
        private string emissionStage;
        private string carTypeID;
        /// <summary>
        /// The first entry is the "all" gate with an empty GateID, which DoBindData passes to the
        /// query when that entry is selected.
        /// </summary>
        ObservableCollection<ParkGate> _IOGates = new ObservableCollection<ParkGate>();
        /// <summary>
        /// 车型
        /// </summary>
        ObservableCollection<ParkCarType> _ParkCarTypes = new ObservableCollection<ParkCarType>();
        /// <summary>
        /// 记录
        /// </summary>
        ObservableCollection<ParkIORecordManagebook> _RecordManagebooks = new ObservableCollection<ParkIORecordManagebook>();

        /// <summary>
        /// Set by BindData from the gate combo box and read by DoBindData on the worker thread.
        /// </summary>
        ParkGate currinGate = null;
        public IORecordManageBookControl()
        {
            this.InitializeComponent();
            // The controls are bound to these observable collections, so later Clear and Add calls
            // update the lists and the grid directly.
            cbCarType.ItemsSource = _ParkCarTypes;

            cmbingate.ItemsSource = _IOGates;
            dgincar.ItemsSource = _RecordManagebooks;
            // BindData reads this page size into pageSize for every query.
            myDataPager.PageSize = 50;
            // Each page change reruns the whole query for the pager's new CurrentPage.
            myDataPager.OnPageChanged += new EventHandler(myDataPager_OnPageChanged);
        }

        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _ParkCarTypes.Clear();
            _IOGates.Clear();
            // The "all" entries are added before the loaded items, so SelectedIndex 0 below always
            // selects them.
            _IOGates.Add(new ParkGate() { GateName = "全部", GateID = "" });
            //添加所有车型

            _ParkCarTypes.Add(new ParkCarType()
            {
                CarTypeName = LanguagerManager.GetLngValue("ln_ctr_all", "全部")
            });
            var ct = ParkCarTypeServices.QueryParkCarTypeByParkingId(ShareData.Parkinfo.PKID);
            foreach (var g in ct)
            {
                _ParkCarTypes.Add(g);
            }

            // A gate is listed only if its box and its area both resolve in ShareData, the area
            // has no MasterID, and the gate's IoState is In; any other gate is skipped.
            foreach (var item in ShareData.Gates)
            {
                var box = ShareData.Boxs.Values.ToList().Find(f => f.BoxID == item.Value.BoxID);
                if (box == null)
                    continue;
                var area = ShareData.Areas.Values.ToList().Find(a => a.AreaID == box.AreaID);
                if (area == null)
                    continue;
                if (!string.IsNullOrEmpty(area.MasterID))
                {
                    continue;
                }

                if (item.Value.IoState != IoState.In)
                {
                    continue;
                }

                _IOGates.Add(item.Value);
            }
            cmbingate.SelectedIndex = 0;
            cbCarType.SelectedIndex = 0;
            datestart.Value = DateTime.Now.Date;
            // The default range runs from today's midnight to the next midnight, so a page opened
            // at 15:00 covers 00:00 today up to 00:00 tomorrow.
            dateend.Value = DateTime.Now.Date.AddDays(1);
        }

        private void BindData()
        {
            // The grid is cleared before the date check, so a cleared date picker leaves the grid
            // empty.
            _RecordManagebooks.Clear();
            currinGate = cmbingate.SelectedItem as ParkGate;
            // A cleared date picker leaves no range to query.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            dateStart = datestart.Value.Value;
            dateEnd = dateend.Value.Value;
            pageSize = myDataPager.PageSize;
            currentPage = myDataPager.CurrentPage;
            platenumber = txtlp.Text;
            goodsName = txtGoodsName.Text;
            emissionStage = cbEmissionStage.Text;
            // This cast relies on a car type being selected, which Window_Loaded ensures by
            // setting index 0.
            carTypeID = (cbCarType.SelectedItem as ParkCarType).CarTypeID;
            // The loading indicator stays visible until DoBindData queues the call that hides it.
            logingwait.Visibility = System.Windows.Visibility.Visible;

            // Runs the service calls off the UI thread. IsBackground keeps the thread from holding
            // the process open when the application exits.
            Thread dptb = new Thread(DoBindData);
            dptb.IsBackground = true;
            dptb.Start();
        }

        private void DoBindData()
        {


            int pageCount = 0;
            string error = "";
            // The count returned through ref is handed to the pager's RecordCount rather than used
            // here.
            var data = ParkIORecordExendServices.GetRecordManagebookWhitPageTab(dateStart, dateEnd, currinGate.GateID, platenumber, goodsName, emissionStage, carTypeID, pageSize, currentPage, ref pageCount);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                myDataPager.RecordCount = pageCount;
            }), null);

            foreach (var item in data)
            {

                // If a lookup throws for one row, the catch skips the rest of the fill-in and that
                // row is still added with whatever fields were already set.
                try
                {
                    var iorecord = ParkIORecordServices.GetIORecord(item.IORecordID, out error);

                    ParkGate gate = null;
                    // InGateName is set only when the entrance gate is found in the
                    // ShareData.Gates cache.
                    if (!string.IsNullOrEmpty(iorecord.EntranceGateID))
                    {
                        if (ShareData.Gates.ContainsKey(iorecord.EntranceGateID))
                        {
                            gate = ShareData.Gates[iorecord.EntranceGateID];
                        }
                        if (gate != null)
                        {
                            item.InGateName = gate.GateName;
                        }
                    }
                    item.PlateNumber = iorecord.PlateNumber;
                    item.EntranceTime = iorecord.EntranceTime.ToString("yyyy-MM-dd HH:mm:ss");
                    // A vehicle still inside shows "未出场" in place of an exit time.
                    item.ExitTime = iorecord.IsExit ? iorecord.ExitTime.ToString("yyyy-MM-dd HH:mm:ss") : "未出场";
                    item.EntranceImage = iorecord.EntranceImage;
                    item.ExitImage = iorecord.ExitImage;
                    item.PlateColor = EnumHelper.GetDescription(iorecord.PlateColor);
                    if (ShareData.CarTypes.ContainsKey(iorecord.CarTypeID))
                    {
                        item.CartypeName = ShareData.CarTypes[iorecord.CarTypeID].CarTypeName;
                    }
                }
                catch
                { }
                // The bound collection must be changed on the UI thread, so each row is queued
                // through the Dispatcher. The queued calls keep the query's row order.
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _RecordManagebooks.Add(item);
                    }), null);

            }
            // This call is queued after every row, so the indicator hides only after the rows have
            // been added.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                logingwait.Visibility = System.Windows.Visibility.Hidden;
            }), null);
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }



        /// <summary>
        /// 当前选中项目改变后事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgincar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection is null when the grid is cleared, for example by BindData, so the side
            // panel keeps its last content.
            var record = dgincar.SelectedItem as ParkIORecordManagebook;
            if (record == null)
                return;
            string error;
            var iorecord = ParkIORecordServices.GetIORecord(record.IORecordID, out error);
            // Entry and exit images bind to the IO record, while goods and permit images bind to
            // the ledger row, because each image path lives on a different object.
            imgInGate.DataContext = iorecord;
            imgOutGate.DataContext = iorecord;
            imgGoodsImagePath.DataContext = record;
            imgDrivingPermitImagePath.DataContext = record;
            InitCardInfo(iorecord);
        }
        private void InitCardInfo(ParkIORecord iorecord)
        {
            // Every field is reset first so that an early return below leaves nothing from the
            // previously selected row.
            txtAddress.Text = "";
            txtFinance.Text = "";
            // ClearValue removes a red warning colour left by a previous row.
            txtFinance.ClearValue(TextBlock.ForegroundProperty);
            txtParkingLot.Text = "";
            txtPhone.Text = "";
            txtPhone.Text = "";
            txtPlateNumber.Text = "";
            txtUserName.Text = "";
            txtUserName.Text = "";
            string error = "";
            string PlateID = iorecord.PlateNumber;
            txtPlateNumber.Text = iorecord.PlateNumber;


            ParkGrant Cardgrant = null;
            // The chain runs plate number, then employee plate, then card grant. A missing link
            // leaves Cardgrant null.
            var plateNumber = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(PlateID, ref error);

            if (plateNumber != null)
            {
                var tmss = ParkGrantServices.GetCardgrant(plateNumber.PlateID, ref error);
                if (tmss != null)
                {
                    Cardgrant = tmss;
                }

            }

            // Without a grant, only the plate number is shown.
            if (Cardgrant == null)
            {
                return;
            }

            var cartype = ShareData.CarTypes.Values.ToList().Find(c => c.CarTypeID == Cardgrant.CarTypeID);
            if (cartype != null)
            {
                if (cartype.BaseTypeID == BaseCarType.Month)
                {
                    spFinance.Visibility = System.Windows.Visibility.Visible;
                    tbFinance.Text = "有效期:";
                    // A grant ending in 5 days gives 5 ≤ 7 and turns the text red. An already
                    // expired grant gives a negative value and is also red.
                    if ((Cardgrant.EndDate - DateTime.Now).TotalDays <= 7)
                    {
                        txtFinance.Foreground = new SolidColorBrush(Colors.Red);
                    }
                    txtFinance.Text = Cardgrant.EndDate.ToString("yyyy年MM月dd日");
                }
                else if (cartype.BaseTypeID == BaseCarType.Value)
                {
                    spFinance.Visibility = System.Windows.Visibility.Visible;
                    tbFinance.Text = "卡片余额:";
                    // With N2 formatting, a balance of 1234.5 shows as "1,234.50" in cultures that
                    // use those separators. A balance of 50 or less is shown in red.
                    txtFinance.Text = plateNumber.Balance.ToString("N2");
                    if (plateNumber.Balance <= 50)
                    {
                        txtFinance.Foreground = new SolidColorBrush(Colors.Red);
                    }
                }
                else
                {
                    // Car types that are neither monthly nor stored-value hide the finance row.
                    spFinance.Visibility = System.Windows.Visibility.Hidden;
                }
            }


            var platenumber = EmployeePlateServices.Query(Cardgrant.PlateID);
            if (platenumber != null)
            {
                Cardgrant.OwnerPlateNumber = platenumber;
                // The displayed plate is replaced by the owner's registered PlateNo.
                txtPlateNumber.Text = Cardgrant.OwnerPlateNumber.PlateNo;
                var user = BaseEmployeeServices.QueryByEmployeeId(Cardgrant.OwnerPlateNumber.EmployeeID);
                if (user != null)
                {
                    txtUserName.Text = user.EmployeeName;
                    txtAddress.Text = user.FamilyAddr;
                    txtPhone.Text = user.MobilePhone;
                }
            }
            txtParkingLot.Text = Cardgrant.PKLot;
        }

        private void imgInGate_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var iorecord = imgInGate.DataContext as ParkIORecord;
            if (iorecord == null)
                return;
            // The viewer gets the entrance image and the entrance time formatted with underscores.
            // It is modal and owned by the main window.
            Windows.ImageViewWin imageview = new Windows.ImageViewWin(iorecord.EntranceImage, iorecord.EntranceTime.ToString("yyyy_MM_dd_HH_mm_ss"));
            imageview.Owner = ShareData.MainWindow;
            imageview.ShowDialog();
        }

        private void imgGoodsImagePath_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var iorecord = imgGoodsImagePath.DataContext as ParkIORecordManagebook;
            if (iorecord == null)
                return;
            // This ledger row has no time for the goods image, so the current time is passed
            // instead.
            Windows.ImageViewWin imageview = new Windows.ImageViewWin(iorecord.GoodsImagePath, DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));
            imageview.Owner = ShareData.MainWindow;
            imageview.ShowDialog();
        }

        private void imgDrivingPermitImagePath_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var iorecord = imgDrivingPermitImagePath.DataContext as ParkIORecordManagebook;
            if (iorecord == null)
                return;
            Windows.ImageViewWin imageview = new Windows.ImageViewWin(iorecord.DrivingPermitImagePath, DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));
            imageview.Owner = ShareData.MainWindow;
            imageview.ShowDialog();
        }

        private void btnExportModifyPlate_Click(object sender, RoutedEventArgs e)
        {
            // Keys are the row property names and values are the Excel column headers.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("PlateNumber", "车牌号码");
            dict.Add("PlateColor", "车牌颜色");
            dict.Add("CartypeName", "车辆类型");
            dict.Add("InGateName", "通道");
            dict.Add("GoodsType", "物料种类");
            dict.Add("GoodsName", "物料名称");
            dict.Add("Netweight", "净重");
            dict.Add("SendUnit", "发货单位");
            dict.Add("TakeUnit", "收货单位");
            dict.Add("TransUnit", "承运单位");
            dict.Add("ECOCode", "环保信息公共编码");
            dict.Add("EntranceTime", "进场时间");
            dict.Add("ExitTime", "出场时间");
            dict.Add("RegTime", "注册时间");
            dict.Add("VehicleiIDnumber", "车辆识别代码");
            dict.Add("Enginenumber", "发动机号");
            dict.Add("DrivingPermit", "行驶证");
            dict.Add("EmissionStage", "排放阶段");
            dict.Add("FuelTypeStr", "燃油类型");
            dict.Add("FleetName", "车队名称");
            dict.Add("TrafficVolume", "运输量");
            dict.Add("Remark", "备注");
            dict.Add("DrivingPermitImagePath", "行驶证图片");
            dict.Add("GoodsImagePath", "随车清单图片");
            dict.Add("EntranceImage", "入场识别图片");
            dict.Add("ExitImage", "出场识别图片");
            dict.Add("SceneImagePath", "现场稽查图片");
            dict.Add("ThirdECOListImagePath", "第三方环保清单截图");
            // These keys name the columns whose values are image paths.
            List<string> imgs = new List<string>() { "GoodsImagePath", "EntranceImage", "ExitImage", "DrivingPermitImagePath", "SceneImagePath", "ThirdECOListImagePath" };

            // Only the rows currently loaded are exported, that is, the current page. The park's
            // ImagePath is passed along with the image column list.
            Common.Utilities.ExcelHelperEx.ExportToExcelImage(_RecordManagebooks.ToList(), dict.ToList(), "车辆通行台账记录-"+DateTime.Now.ToString("yyyy-MM-dd_HH-mm"), (string)null, imgs, ShareData.Parkinfo.ImagePath);
        }

        private void imgOutGate_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var iorecord = imgInGate.DataContext as ParkIORecord;
            if (iorecord == null)
                return;
            // The viewer gets the exit image with the exit time in the same underscore format.
            Windows.ImageViewWin imageview = new Windows.ImageViewWin(iorecord.ExitImage, iorecord.ExitTime.ToString("yyyy_MM_dd_HH_mm_ss"));
            imageview.Owner = ShareData.MainWindow;
            imageview.ShowDialog();
        }

        private void btnModifyPlate_Click(object sender, RoutedEventArgs e)
        {
            var rb = dgincar.SelectedItem as ParkIORecordManagebook;
            if (rb == null)
            {
                return;
            }
            ParkSettingManage.Windows.ModifyRegBookWin mwin = new ParkSettingManage.Windows.ModifyRegBookWin(rb);
            mwin.Owner = ShareData.MainWindow;
            // ShowDialog returns a nullable bool. Only a true result reloads the current page so
            // the edited row shows its new values.
            if ((bool)mwin.ShowDialog())
            {
                BindData();
            }
        }
    }
}
