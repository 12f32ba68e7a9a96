/*
 * Shows the details of one parking in/out record: its plate, a one-row summary of gates, times and
 * stay length, the car's passes through nested areas, and its lot-occupation periods. Each
 * constructor fills the record, grant and exit-gate fields and then calls Init, which reads only
 * those fields and fills the grids from services and ShareData caches. The first constructor ends
 * the stay at the exit capture time; the second looks up the grant and exit gate for a stored
 * record. A detail link on an occupation row lists other plates granted the same lot that have
 * records inside that period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Framework.Controls;
using ParkSetting.Common;
using Common.Services;
using Common.Services.Park;
using Framework.Utils.Helpers;
using ParkSettingManage.Windows;
using Common.Entities;
using Common.Entities.Validation;
using Common.Entities.Parking;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// TimeDetailWin.xaml 的交互逻辑
    /// </summary>
    public partial class TimeDetailWin : BaseWindow
    {
     
        /// <summary>
        /// Supplies the lot number and lot count; it may stay null, in which case the occupation
        /// header keeps its XAML text and the detail link does nothing.
        /// </summary>
        ParkGrant _ParkGrantGrant = null;
        /// <summary>
        /// The record being shown; Init and the occupation lookups key on its IDs, plate and
        /// ExitTime.
        /// </summary>
        ParkIORecord _CurrIorecord = null;
        /// <summary>
        /// Stays null when there is no exit gate, which leaves the summary's exit gate name empty.
        /// </summary>
        ParkGate _OutGate = null;
       
        //验证出口新建详情
        public TimeDetailWin(InputAgs inputArgs)
        {
            this.InitializeComponent();

            // Prefers the main in/out record and falls back to the nested-area record when there
            // is none.
            _CurrIorecord = inputArgs.IORecord;
            if (_CurrIorecord == null)
            {
                _CurrIorecord = inputArgs.NestAreaIORecord;
            }
            // The exit time is set to the plate trigger time on the record object itself, so the
            // stay and any open nested or occupation periods below end at the capture moment.
            _CurrIorecord.ExitTime = inputArgs.Plateinfo.TriggerTime;
            // CardInfo wins over LastCardInfo; with neither, the grant stays null.
            if (inputArgs.CardInfo != null)
            {
                _ParkGrantGrant = inputArgs.CardInfo;
            }
            else if (inputArgs.LastCardInfo != null)
            {
                _ParkGrantGrant = inputArgs.LastCardInfo;
            }
            _OutGate = inputArgs.GateInfo;
            Init();
        }
        /// <summary>
        /// 查询进出详情
        /// </summary>
        /// <param name="record"></param>
        public TimeDetailWin(ParkIORecord record)
        {
            this.InitializeComponent();
            _CurrIorecord = record;

            // For a stored record the grant is looked up by parking ID and plate number instead of
            // being passed in.
            ParkGrant grant = ParkGrantServices.QueryByParkingAndPlateNumber(_CurrIorecord.ParkingID, _CurrIorecord.PlateNumber);
            if (grant != null)
            {
                _ParkGrantGrant = grant;
            }
            // An empty ExitGateID leaves _OutGate null and skips the service call.
            if (!record.ExitGateID.IsEmpty())
            {
                _OutGate = ParkGateServices.QueryByRecordId(record.ExitGateID);
            }
            Init();
        }

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {

            // The entrance gate name comes from the ShareData.Gates cache; a gate not in the cache
            // gives an empty name.
            ParkGate ingate = ShareData.Gates.Values.ToList().Find(o => o.GateID == _CurrIorecord.EntranceGateID);
            List<Record> inrecords = new List<Record>();
            Record inrecord = new Record();

            inrecord.InGateName = ingate == null ? "" : ingate.GateName;

            this.txtPlateNumber.Text = _CurrIorecord.PlateNumber;

            if (_OutGate != null)
            {
                // The exit gate name is also read from the cache by _OutGate's GateID rather than
                // taken from _OutGate.GateName. A gate missing from the cache therefore gives an
                // empty name even though _OutGate was found.
                ingate = ShareData.Gates.Values.ToList().Find(o => o.GateID == _OutGate.GateID);
                inrecord.OutGateName = ingate == null ? "" : ingate.GateName;
            }
            inrecord.EnterTime = _CurrIorecord.EntranceTime;
            inrecord.ExitTime = _CurrIorecord.ExitTime;
            inrecord.EntranceImage = _CurrIorecord.EntranceImage;
            inrecord.ExitImage = _CurrIorecord.ExitImage;


            // The day format is used only once the span reaches a full day. For example, 1 day 2 h
            // 5 min shows as 01天02小时05分钟 with the seconds dropped, while 2 h 5 min 30 s shows as
            // 02小时05分钟30秒. The backslashes escape each literal character in the custom TimeSpan
            // format.
            TimeSpan timespan = inrecord.ExitTime - inrecord.EnterTime;
            inrecord.StayTime = timespan.Days > 0 ? timespan.ToString(@"dd\天hh\小\时mm\分\钟") : timespan.ToString(@"hh\小\时mm\分\钟ss\秒");

            inrecords.Add(inrecord);
            // The summary grid always gets a list of exactly one row.
            iorecord.ItemsSource = inrecords;

            // resStr is assigned by the out call below, which is what allows it to be passed by
            // ref to GetInterimByIOrecord afterwards; its text is not read here.
            string resStr;

            //查询停车过程信息
            List<ParkTimeseries> nestareas = ParkTimeseriesServices.GetAllExitsTimeseriesesByIORecordID(_CurrIorecord.ParkingID, _CurrIorecord.RecordID, out resStr);


            // A null result hides the nested-area header and list just as an empty one does.
            if (nestareas != null && nestareas.Count > 0)
            {
                List<Record> nestarecords = new List<Record>();
                spNestAreaHead.Visibility = Visibility.Visible;
                list.Visibility = Visibility.Visible;
                foreach (var item in nestareas)
                {
                    inrecord = new Record();

                    inrecord.EntranceImage = item.EnterImage;
                    inrecord.ExitImage = item.ExitImage;
                    // Nested-area gate names go through GetGateName, one service query per gate,
                    // not through the ShareData cache.
                    inrecord.InGateName = GetGateName(item.EnterGateID);
                    inrecord.OutGateName = GetGateName(item.ExitGateID);
                    inrecord.EnterTime = item.EnterTime;
                    // A MinValue or MaxValue exit time marks a pass with no exit yet; it is closed
                    // at the record's exit time so a stay can still be computed.
                    if (item.ExitTime == DateTime.MinValue || item.ExitTime == DateTime.MaxValue)
                    {
                        inrecord.ExitTime = _CurrIorecord.ExitTime;
                    }
                    else

                        inrecord.ExitTime = item.ExitTime;
                    timespan = inrecord.ExitTime - inrecord.EnterTime;
                    inrecord.StayTime = timespan.Days > 0 ? timespan.ToString(@"dd\天hh\小\时mm\分\钟") : timespan.ToString(@"hh\小\时mm\分\钟ss\秒");
                    nestarecords.Add(inrecord);
                }
                list.ItemsSource = nestarecords;
            }
            else
            {

                spNestAreaHead.Visibility = Visibility.Hidden;
                list.Visibility = Visibility.Hidden;
            }

            //车位占用记录
            List<ParkInterim> interims = ParkInterimServices.GetInterimByIOrecord(_CurrIorecord.RecordID, ref resStr);

            // Occupation rows appear only when at least one interim record exists.
            if (interims != null && interims.Count > 0)
            {
                if (_ParkGrantGrant != null)
                {
                    tbZhanYongHead.Text = "车位占用详情:车位号" + _ParkGrantGrant.PKLot + " 车位数量:" + _ParkGrantGrant.PKLotNum.ToString();
                }
                spZhanYongHead.Visibility = Visibility.Visible;
                data.Visibility = Visibility.Visible;

                List<Record> interimRecords = new List<Record>();

                foreach (var item in interims)
                {
                    inrecord = new Record();
                    // Each occupation row carries the in/out record's ID.
                    inrecord.RecordID = _CurrIorecord.RecordID;
                    inrecord.EnterTime = item.StartInterimTime;
                    // Open occupation periods are closed at the record's exit time, by the same
                    // rule as nested-area passes.
                    if (item.EndInterimTime == DateTime.MinValue || item.EndInterimTime == DateTime.MaxValue)
                    {
                        inrecord.ExitTime = _CurrIorecord.ExitTime;
                    }
                    else
                        inrecord.ExitTime = item.EndInterimTime;
                    timespan = inrecord.ExitTime - inrecord.EnterTime;
                    inrecord.StayTime = timespan.Days > 0 ? timespan.ToString(@"dd\天hh\小\时mm\分\钟") : timespan.ToString(@"hh\小\时mm\分\钟ss\秒");
                    interimRecords.Add(inrecord);
                }
                data.ItemsSource = interimRecords;
            }
            else
            {
                spZhanYongHead.Visibility = Visibility.Hidden;
                data.Visibility = Visibility.Hidden;
            }

        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnclose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so presses of other buttons are
            // ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                //允许窗体拖动
                this.DragMove();
            }
        }

        /// <summary>
        /// 获取道闸名称
        /// </summary>
        /// <param name="gateID"></param>
        private string GetGateName(string gateID)
        {
            // An empty ID returns an empty name without a query, and an ID the service cannot
            // resolve also gives an empty name.
            if (gateID.IsEmpty())
            {
                return "";
            }
            ParkGate gate = ParkGateServices.QueryByRecordId(gateID);
            if (gate != null)
            {
                return gate.GateName;
            }
            return "";
        }

        /// <summary>
        /// 车位占用记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDetails_Click(object sender, RoutedEventArgs e)
        {
            // The link's DataContext is the occupation row that was clicked; nothing happens if
            // there is no grant lot number.
            Hyperlink hylink = sender as Hyperlink;

            if (hylink == null)
            {
                return;
            }
            string PKLot = "";
            if (_ParkGrantGrant != null)
            {
                PKLot = _ParkGrantGrant.PKLot;
            }
            if (PKLot.IsEmpty())
            {
                return;
            }
            // The detail panel is shown before the queries, so it appears even when no matching
            // records are found.
            spZhanYongDetail.Visibility = Visibility.Visible;
            Record record = hylink.DataContext as Record;
            string resStr;
            List<ParkGrant> grants0 = new List<ParkGrant>();
            List<ParkGrant> grants = ParkGrantServices.GetCardgrantsByLot(ShareData.Parkinfo.PKID, PKLot, out resStr);

            // Only grants whose PKLot equals the lot exactly are kept from the service result.
            foreach (var item in grants)
            {
                if (item.PKLot == PKLot)
                {
                    grants0.Add(item);
                }
            }
            List<ParkIORecord> records = new List<ParkIORecord>();

            foreach (var item in grants0)
            {
                // GetPlate
                EmployeePlate plate = EmployeePlateServices.Query(item.PlateID);
                if (plate == null)
                {
                    continue;
                }
                // The current plate is skipped, so the list shows only other vehicles sharing the
                // lot.
                if (plate.PlateNo == _CurrIorecord.PlateNumber)
                {
                    continue;
                }

                // Both queries cover the clicked row's occupation period. Going by the labels set
                // below, records from the false query are marked as still on site and records from
                // the true query show their exit time.
                List<ParkIORecord> records1 = ParkIORecordServices.QueryPlatenumberIORecordByTime(record.EnterTime, record.ExitTime, plate.PlateNo, ShareData.Parkinfo.PKID, false);
                List<ParkIORecord> records2 = ParkIORecordServices.QueryPlatenumberIORecordByTime(record.EnterTime, record.ExitTime, plate.PlateNo, ShareData.Parkinfo.PKID, true);

                foreach (var initem in records1)
                {
                    // Car model and type names are resolved from the ShareData caches; an ID with
                    // no match leaves the name as it was.
                    ParkCarModel carModel = ShareData.CarModels.Values.ToList().Find(c => { return c.CarModelID == initem.CarModelID; });
                    if (carModel != null)
                    {
                        initem.CarModelName = carModel.CarModelName;
                    }

                    ParkCarType cartype = ShareData.CarTypes.Values.ToList().Find(c => { return c.CarTypeID == initem.CarTypeID; });
                    if (cartype != null)
                    {
                        initem.CarTypeName = cartype.CarTypeName;
                    }
                    initem.ExittimeName = "车辆在场";
                }

                foreach (var outitem in records2)
                {
                    ParkCarModel carModel = ShareData.CarModels.Values.ToList().Find(c => { return c.CarModelID == outitem.CarModelID; });
                    if (carModel != null)
                    {
                        outitem.CarModelName = carModel.CarModelName;
                    }

                    ParkCarType cartype = ShareData.CarTypes.Values.ToList().Find(c => { return c.CarTypeID == outitem.CarTypeID; });
                    if (cartype != null)
                    {
                        outitem.CarTypeName = cartype.CarTypeName;
                    }
                    outitem.ExittimeName = outitem.ExitTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                // Records are appended plate by plate, with the first set before the second, so
                // the grid groups its rows by plate.
                records.AddRange(records1);
                records.AddRange(records2);
            }

            dgIORecords.ItemsSource = records;
        }
        #endregion
        
        /// <summary>
        /// 复制车牌
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopyPlate_Click(object sender, RoutedEventArgs e)
        {
            

        }
        /// <summary>
        /// 进场图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyper = sender as Hyperlink;
            Record record = hyper.DataContext as Record;
            if (record!= null)
            {
                // Opens the clicked row's entry picture in a modal window owned by the main
                // window, with an empty second argument.
                ImageViewWin win = new ImageViewWin(record.EntranceImage, "");
                win.Owner = ShareData.MainWindow;
                win.ShowDialog();
            }
        }
        /// <summary>
        /// 出场图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HyperOutlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyper = sender as Hyperlink;
            Record record = hyper.DataContext as Record;
            if (record != null)
            {
                // Same as the entry link, but with the row's exit picture.
                ImageViewWin win = new ImageViewWin(record.ExitImage, "");
                win.Owner = ShareData.MainWindow;
                win.ShowDialog();
            }
        }
    }
}
