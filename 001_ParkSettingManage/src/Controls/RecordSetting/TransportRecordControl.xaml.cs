/*
 * Counts, for a chosen date range, how many transport trips each plate made, and lets the user
 * drill into one plate's exit records. The search button fills the upper grid with one PlateFlow
 * per plate. The counts come either from one chosen exit area or from every area except the target
 * area. Selecting a plate re-queries its park records for the same range and keeps exit records
 * that pass the same area filter. Each kept record is paired with a target-area record and shown
 * in the lower grid with gate names and the time between the two exits, coloured against the
 * minute bounds typed by the user.
 */
using Framework.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Entities.Parking;
using Common.Services.Park;
using Common.Entities;
using ParkSetting.Common;
using Framework.Utils.Helpers;
using Common.Utilities;
using MySql.Data.MySqlClient;
using Common.Core.Helpers;
using Common.Entities.Statistics;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// TransportRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class TransportRecordControl : UserControl
    {
        public TransportRecordControl()
        {
            InitializeComponent();
            this.startime.Value = DateTime.Now.Date;
            this.endtime.Value = DateTime.Now.Date.AddDays(1);
            dgGateFlows.ItemsSource = _PlateFlows;
            dgRecords.ItemsSource = _ParkIORecords;
            cbArea.ItemsSource = ShareData.Areas.Values;
            cbOutArea.ItemsSource = _OutParkArea;
            // This entry has an empty AreaID, and the other methods treat an empty AreaID as "no
            // specific exit area", switching to the query that excludes the target area.
            _OutParkArea.Add(new ParkArea { AreaName = "全部", AreaID = "" });
            foreach (var p in ShareData.Areas.Values)
            {
                _OutParkArea.Add(p);
            }
            // Find returns the first area whose name contains "生产". If none matches, nothing is
            // preselected, and searching is refused until a target area is picked.
            var pa = ShareData.Areas.Values.ToList().Find(c => c.AreaName.Contains("生产"));
            if (pa != null)
            {
                cbArea.SelectedItem = pa;
                cbOutArea.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// These collections are bound as the grids' and combo's sources in the constructor, so
        /// clearing or adding to them updates the UI directly.
        /// </summary>
        ObservableCollection<PlateFlow> _PlateFlows = new ObservableCollection<PlateFlow>();
        ObservableCollection<ParkIORecord> _ParkIORecords = new ObservableCollection<ParkIORecord>();
        ObservableCollection<ParkArea> _OutParkArea = new ObservableCollection<ParkArea>();

        private void btnSearchGateFlow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The grid is cleared before validation, so a rejected search leaves it empty rather
            // than showing stale counts.
            _PlateFlows.Clear();
            // A span of exactly 366 days or more is rejected, while 365 days passes.
            if ((endtime.Value.Value - startime.Value.Value).TotalDays >= 366)
            {
                MessageHelper.Show("时间跨度不能超过一年", Framework.Utils.Enums.MessageType.BuleTipMessage);
                return;
            }
            if (cbArea.SelectedItem == null)
            {
                MessageHelper.Show("请选择转运区域", Framework.Utils.Enums.MessageType.BuleTipMessage);
                return;
            }
            ParkArea sentArea = cbArea.SelectedItem as ParkArea;
            ParkArea cusorArea = cbOutArea.SelectedItem as ParkArea;
            var start = startime.Value.Value;
            var end = endtime.Value.Value;
            List<KeyValue> accesFlows = null;
            // With a specific exit area, trips from that area are counted. With the empty entry or
            // no selection, trips from any area other than the target are counted.
            if (cusorArea != null && !cusorArea.AreaID.IsEmpty())
            {
                accesFlows = ParkIORecordServices.GeTransportRecordTimes(start, end, cusorArea.AreaID);
            }
            else
            {
                accesFlows = ParkIORecordServices.GeTransportRecordTimesExceptionArea(start, end, sentArea.AreaID);
            }
            // Each KeyValue becomes one row, with KeyName as the plate and Key_Value as the count.
            // The search range is stored on every row, so a later drill-down uses that range even
            // if the pickers have since changed.
            foreach (var pf in accesFlows)
            {
                PlateFlow temp = new PlateFlow();
                temp.PlateNumber = pf.KeyName;
                temp.IOCount = pf.Key_Value;
                temp.StartTime = start;
                temp.EndTime = end;
                _PlateFlows.Add(temp);
            }
        }

        private void btnExportGateFlow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ExcelHelper.ExportDataGridSaveAs(true, dgGateFlows))
            {
                MessageHelper.Show("导出成功", Framework.Utils.Enums.MessageType.BuleTipMessage);
            }
            else
            {
                MessageHelper.Show("导出失败", Framework.Utils.Enums.MessageType.BuleTipMessage);
            }
        }

        private void dgGateFlows_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Clearing first means every early return leaves the detail grid empty. This handler
            // also runs when a new search clears the upper grid.
            _ParkIORecords.Clear();
            if (cbArea.SelectedItem == null)
            {
                return;
            }
            ParkArea area = cbArea.SelectedItem as ParkArea;
            ParkArea cusorArea = cbOutArea.SelectedItem as ParkArea;
            var flow = dgGateFlows.SelectedItem as PlateFlow;
            if (flow == null)
            {
                return;
            }
            // Fetches all of the plate's records in the current park within the row's stored
            // range, not the pickers' current values.
            var lRecords = ParkIORecordServices.QueryIORecordsByPlateNumberAndDateTime(ShareData.Parkinfo.PKID, flow.PlateNumber, flow.StartTime, flow.EndTime);
            if (lRecords == null || lRecords.Count <= 0)
            {
                return;
            }
            foreach (var it in lRecords)
            {
                // Only exit records are kept, and the area test below mirrors the branch used by
                // the search.
                if (!it.IsExit)
                {
                    continue;
                }
                if (cusorArea != null && !cusorArea.AreaID.IsEmpty())
                {
                    if (it.AreaID != cusorArea.AreaID)
                    {
                        continue;
                    }
                }
                else
                {
                    if (it.AreaID == area.AreaID)
                    {
                        continue;
                    }
                }
                // Candidate partners are target-area records of the same plate that exited after
                // this record's entrance. The one with the earliest LastUpdateTime is chosen, and
                // its entry and exit strings are copied onto this record.
                var nest = lRecords.FindCollection(i => i.AreaID == area.AreaID && i.PlateNumber == it.PlateNumber && i.ExitTime > it.EntranceTime);
                ParkIORecord nestRecord = null;
                if (nest != null && nest.Count > 0)
                {
                    nestRecord = nest.OrderBy(c => c.LastUpdateTime).First();
                    it.NestEntranceTimeStr = nestRecord.EntranceTimeStr;
                    it.NestExitTimeStr = nestRecord.ExitTimeToString;
                }
                // Gate names come from the shared gate dictionary. An unknown ID leaves the name
                // unset, and gtae is reset before the exit lookup so the entrance gate cannot leak
                // into OutGateName.
                ParkGate gtae = null;
                if (!it.EntranceGateID.IsEmpty())
                {
                    if (ShareData.Gates.ContainsKey(it.EntranceGateID))
                    {
                        gtae = ShareData.Gates[it.EntranceGateID];
                    }
                    if (gtae != null)
                        it.InGateName = gtae.GateName;
                }
                if (!it.ExitGateID.IsEmpty())
                {
                    gtae = null;
                    if (ShareData.Gates.ContainsKey(it.ExitGateID))
                    {
                        gtae = ShareData.Gates[it.ExitGateID];
                    }
                    if (gtae != null)
                        it.OutGateName = gtae.GateName;
                }
                //停留时间
                if (nestRecord != null)
                {
                    // The gap is the partner's exit minus this record's exit. For example, 1 day 2
                    // h 3 min 4 s renders as "01天02小时03分04秒"; under a day, the day part is
                    // dropped.
                    TimeSpan ts = nestRecord.ExitTime - it.ExitTime;
                    if (ts.Days > 0)
                        it.LongTime = ts.ToString(@"dd\天hh\小\时mm\分ss\秒");
                    else
                        it.LongTime = ts.ToString(@"hh\小\时mm\分ss\秒");
                }
                else
                {
                    // Without a partner, a fixed zero duration is shown.
                    it.LongTime = "00小时00分00秒";
                }
                _ParkIORecords.Add(it);
            }
        }

        private void btnExportRecords_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ExcelHelper.ExportDataGridSaveAs(true, dgRecords))
            {
                MessageHelper.Show("导出成功", Framework.Utils.Enums.MessageType.BuleTipMessage);
            }
            else
            {
                MessageHelper.Show("导出失败", Framework.Utils.Enums.MessageType.BuleTipMessage);
            }
        }

        private void dgRecords_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            ParkIORecord row = e.Row.DataContext as ParkIORecord;
            if (row == null)
            {
                return;
            }
            // Bounds are minutes read from the two text boxes. For example, with bounds 10 and 60,
            // a 75-minute gap between the partner exit and this exit turns the row orange, while a
            // 30-minute gap stays white.
            int userMinus = txtstart.Text.ToInt();
            int userMax = txtend.Text.ToInt();
            double minus = (row.NestExitTimeStr.ToDateTime() - row.ExitTime).TotalMinutes;
            if (minus < userMinus || minus > userMax)
            {
                // Both branches set a colour because WPF may reuse row containers, and a reused
                // row would otherwise keep its previous colour.
                e.Row.Foreground = Brushes.Orange;
            }
            else
            {
                e.Row.Foreground = Brushes.White;
            }
        }
    }

    /// <summary>
    /// One row of the upper grid: a plate, its trip count, and the range it was counted over, which
    /// the drill-down reuses.
    /// </summary>
    public class PlateFlow
    {
        public string PlateNumber { get; set; }
        public int IOCount { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
