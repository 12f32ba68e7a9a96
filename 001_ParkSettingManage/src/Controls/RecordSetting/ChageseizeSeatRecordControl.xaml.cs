/*
 * Shows a paged, filterable list of occupancy records (ChargeSeizeSeatFee) and the details of the
 * selected one. A query click or a pager change copies the filter controls into fields and runs
 * the service query on a background thread, which posts rows back through the Dispatcher. Each
 * posted update is discarded unless its thread is still the latest one started. Selecting a row
 * loads its in/out record, gate names and order total on the UI thread, the image handlers open
 * the entry and leave pictures, and the export buttons write the visible grid or every row
 * matching the last query's filters to Excel.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using MySql.Data.MySqlClient;
using ParkSetting.Common;
using ParkSettingManage.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
using System.Threading;
using System.Windows.Threading;
using System.IO.Ports;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// ChageseizeSeatRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChageseizeSeatRecordControl : UserControl
    {

        /// <summary>
        /// Filter values captured by the last BindData; the worker thread and export-all read these
        /// snapshots rather than the controls, so edits to the controls have no effect until the
        /// next query.
        /// </summary>
        private DateTime dateStart;
        private DateTime dateEnd;
        private int pageSize;
        private int currentPage;
        private int eventType;
        private string platenumber;
        private string zonedid;
        public ChageseizeSeatRecordControl()
        {

            InitializeComponent();
            // The first entry, with an empty GateID, stands for all gates; the real gates follow
            // it.
            _InGates.Clear();
            _InGates.Add(new ParkGate()
            {
                GateName = "全部",
                GateID = ""
            });
            foreach (var item in ShareData.Gates)
            {
                // A gate is kept only if its box and that box's area both exist; otherwise it is
                // skipped without notice.
                var box = ShareData.Boxs.Values.Find(f => f.BoxID == item.Value.BoxID);
                if (box == null)
                    continue;
                var area = ShareData.Areas.Values.Find(a => a.AreaID == box.AreaID);
                if (area == null)
                    continue;
                //主区域禁止选择
                if (!area.MasterID.IsEmpty())
                    continue;
                // Only entrance gates go into the list; exit gates are left out.
                if (item.Value.IoState == IoState.In)
                    _InGates.Add(item.Value);
            }
            // The default range is the whole of today, from midnight today to midnight tomorrow.
            datestart.Value = DateTime.Now.Date;
            dateend.Value = DateTime.Now.Date.AddDays(1);

            myDataPager.OnPageChanged += myDataPager_OnPageChanged;
            // The grid stays bound to this one collection, which BindData clears and the worker
            // refills, so it is never reassigned.
            dgincar.ItemsSource = _ChargeSeizeSeatFees;

        }
        private ObservableCollection<ChargeSeizeSeatFee> _ChargeSeizeSeatFees = new ObservableCollection<ChargeSeizeSeatFee>();
        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindData();
        }
        #region 菜单事件

        private void miCopyPlateNumber_Click(object sender, RoutedEventArgs e)
        {
            var jl = dgincar.SelectedItem as ChargeSeizeSeatFee;
            if (jl == null) return;
            // Relies on dgincar_MouseRightButtonDown having selected the row under the pointer
            // before the menu opens.
            Clipboard.SetDataObject(jl.plateNo);
        }

        #endregion
        private string carBitNo = "";
        private int states = 0;
        private Thread _bindThread;
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindData();

        }
        private void BindData()
        {
            // Cleared before the date check, so an incomplete range leaves the grid empty rather
            // than showing old rows.
            _ChargeSeizeSeatFees.Clear();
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
            carBitNo = txtCarbit.Text;
            states = cbstates.SelectedIndex;
            zonedid = txtZoneid.Text;
            // Combo index 0 becomes -1, index 1 becomes 0, and so on; states, by contrast, is
            // passed as the raw index.
            eventType = cbeventType.SelectedIndex - 1;
            logingwait.Visibility = Visibility.Visible;
            Thread th = new Thread(DoBindData);
            th.IsBackground = true;
            // Stored before Start so the worker's Dispatcher callbacks can compare against it; a
            // new query replaces it, and posts from any older thread are then dropped.
            _bindThread = th;
            th.Start();
        }
        private void DoBindData()
        {

            // Identity of this run, compared on the UI thread against _bindThread in every posted
            // callback.
            var self = Thread.CurrentThread;
            int pageCount = 0;
            var jllist = ParkEventServices.GetChargeSeizeSeatFeeWhitPageTab(dateStart, dateEnd, carBitNo, platenumber, zonedid, states, eventType, pageSize, currentPage,
                ref pageCount);
            // The value returned through ref is stored as the pager's record count.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (self != _bindThread) return;
                myDataPager.RecordCount = pageCount;
            }));
            string ex = "";
            foreach (var item in jllist)
            {
                // One order lookup per row, on this worker thread; the first order's pay way names
                // the payment, otherwise the row reads as unpaid.
                var orderlist = ParkOrderServices.GetOrderByIORecordID(item.iorecordId, ref ex);
                if (orderlist.Count > 0)
                {
                    item.PayWayName = orderlist[0].PayWay.GetDescription();
                }
                else {
                    item.PayWayName = "未支付";
                }
                // Each row is posted separately, so rows appear one by one as their order lookups
                // finish.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (self != _bindThread) return;
                    _ChargeSeizeSeatFees.Add(item);
                }));
            }
            // Hides the loading indicator only for the latest query; a superseded thread leaves it
            // to the newer one.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (self != _bindThread) return;
                logingwait.Visibility = Visibility.Collapsed;
            }));
        }


        private ObservableCollection<ParkGate> _InGates = new ObservableCollection<ParkGate>();

        /// <summary>
        /// Selects the row under the pointer so the context menu's copy acts on that row.
        /// </summary>
        private void dgincar_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 获取右键菜单呼出前选中的那行

            var item = GetElementFromPoint((ItemsControl)sender, e.GetPosition((ItemsControl)sender));
            if (item != null)
            {
                dgincar.SelectedItem = item;
            }
        }
        private object GetElementFromPoint(ItemsControl itemsControl, Point point)
        {
            // Walks from the hit element up the visual tree until one is recognised as an item
            // container; ItemFromContainer returns UnsetValue for anything else.
            UIElement element = itemsControl.InputHitTest(point) as UIElement;
            while (element != null)
            {
                // Reaching the ItemsControl itself means the click was outside any row, such as on
                // a header or empty space, so nothing is selected.
                if (element == itemsControl)
                    return null;
                object item = itemsControl.ItemContainerGenerator.ItemFromContainer(element);
                if (!item.Equals(DependencyProperty.UnsetValue))
                    return item;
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
            if (ExcelHelper.ExportDataGridSaveAs(true, dgincar))
            {
                MessageHelper.Show("导出成功", MessageType.Error);
            }
            else
            {
                MessageHelper.Show("导出失败", MessageType.Error);
            }
        }

        private void btnExportAll_Click(object sender, RoutedEventArgs e)
        {
            // pageCount is filled by the call but not used here.
            int pageCount = 0;
            // This reuses the filters captured by the last query, so "export all" sees nothing
            // until a query has run, and it fetches every row that query counted as one page.
            var Orders = ParkEventServices.GetChargeSeizeSeatFeeWhitPageTab(dateStart, dateEnd, carBitNo, platenumber, zonedid, states, eventType, myDataPager.RecordCount, 1,
                ref pageCount);
           
            // Keys are ChargeSeizeSeatFee property names, values the column headings written to
            // the sheet.
            Dictionary<string, string> dicHeader = new Dictionary<string, string>();
            dicHeader.Add("plateNo", "车牌号码");
            dicHeader.Add("camerIp", "相机IP");
            dicHeader.Add("parkId", "车位编号");
            dicHeader.Add("zoneId", "充电区号");
            dicHeader.Add("eventTypeName", "泊车状态");
            dicHeader.Add("enterTime", "驶入时间");
            dicHeader.Add("leaveTime", "驶出时间");
            dicHeader.Add("chargeStart", "充电开始时间");
            dicHeader.Add("chargeEnd", "充电结束时间");
            dicHeader.Add("preChargeTimeout", "充电前超时");
            dicHeader.Add("preLeaveTimeout", "充电后超时");
            dicHeader.Add("totalTimeout", "总超时时间");
            dicHeader.Add("totalTimeoutFee", "超时占用费");
            ExcelHelperEx.ExportToExcel<ChargeSeizeSeatFee>(Orders, dicHeader.ToList(), "停车占位记录");
        }

        private void imgInGate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var jl = imgInGate.DataContext as ChargeSeizeSeatFee;
            if (jl == null) return;
            // The window title is the entry time with underscores, so a time of 14:05:09 ends in
            // _14_05_09.
            ImageViewWin win = new ImageViewWin(jl.enterImage, jl.enterTime.ToString("yyyy_MM_dd_HH_mm_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void imgInGateCap_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Reads imgInGate's DataContext; SelectionChanged sets both images to the same record,
            // so this still yields the selected row.
            var jl = imgInGate.DataContext as ChargeSeizeSeatFee;
            if (jl == null) return;
            ImageViewWin win = new ImageViewWin(jl.leaveImage, jl.leaveTime.ToString("yyyy_MM_dd_HH_mm_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void dgincar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // All detail fields are blanked first so a cleared selection or a missing in/out
            // record leaves no values from the previous row.
            txtPlateNumber.Text = "";
            txtAmount.Text = "";
            txtPlateNumber.Text = "";
            txtEnterGate.Text = "";
            txtExitGate.Text = "";
            txtEnterTime.Text = "";
            txtExitTime.Text = "";
            var jl = dgincar.SelectedItem as ChargeSeizeSeatFee;
            if (jl == null) return;
            txtPlateNumber.Text = jl.plateNo;
            // The images are bound before the in/out lookup, so they still work when that record
            // is not found.
            imgInGate.DataContext = jl;
            imgInGateCap.DataContext = jl;
            string ex = "";
            // These lookups run on the UI thread, unlike the grid query.
            var ior =ParkIORecordServices.GetIORecord(jl.iorecordId, out ex);
            if (ior == null)
                return;
            if (!ior.EntranceGateID.IsEmpty())
            {
                var gate = ParkGateServices.QueryByRecordId(ior.EntranceGateID);
                if (gate != null)
                {
                    txtEnterGate.Text = gate.GateName;
                }
            }
            txtEnterTime.Text = ior.EntranceTimeStr;
            // A vehicle still inside shows 未出场 for exit gate, exit time and amount.
            if (!ior.IsExit)
            {
                txtExitGate.Text = "未出场";
                txtExitTime.Text = "未出场";
                txtAmount.Text = "未出场";
            }
            else {
                if (!ior.ExitGateID.IsEmpty())
                {
                    var gate = ParkGateServices.QueryByRecordId(ior.ExitGateID);
                    if (gate != null)
                    {
                        txtExitGate.Text = gate.GateName;
                    }
                }
                txtExitTime.Text = ior.ExitTimeToString;
            }
            var orderlist = ParkOrderServices.GetOrderByIORecordID(jl.iorecordId, ref ex);
            // Any orders overwrite the amount, even for a vehicle not yet out; pay amounts of 5
            // and 3, for example, display as 8.
            if (orderlist != null && orderlist.Count > 0)
            {
                txtAmount.Text = orderlist.Sum(o => o.PayAmount).ToString();
            }
        }
    }
}
