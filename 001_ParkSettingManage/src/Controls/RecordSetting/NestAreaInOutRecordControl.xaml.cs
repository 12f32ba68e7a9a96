/*
 * Shows paged time-series entry/exit records for gates in areas that have a master area set,
 * filtered by car type, car model, gate, plate text, date range and number of days parked. The
 * constructor fills the filter lists from ShareData, each headed by a "全部" entry with an empty ID.
 * Window_Loaded sets the default dates and day choices. BindNestAreaData queries the current pager
 * page and adds each row's IO record and display names. Selecting a row feeds the two image
 * viewers and the plate-copy menu. Only the admin account can remove records, and removal deletes
 * just the selected records that have not exited, then reloads the grid.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Services.Park;
using Framework.Controls;
using Framework.Utils;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// NestAreaInOutRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class NestAreaInOutRecordControl : UserControl
    {
         
        /// <summary> 车辆类型 </summary>
        private System.Collections.ObjectModel.ObservableCollection<ParkCarType> _CardTypes = new System.Collections.ObjectModel.ObservableCollection<ParkCarType>();
        /// <summary> 车型 </summary>
        private System.Collections.ObjectModel.ObservableCollection<ParkCarModel> _CarModels = new System.Collections.ObjectModel.ObservableCollection<ParkCarModel>();
        /// <summary> 道闸 </summary>
        private System.Collections.ObjectModel.ObservableCollection<ParkGate> _Gates = new System.Collections.ObjectModel.ObservableCollection<ParkGate>();

        /// <summary> 显示内容 </summary>
        private System.Collections.ObjectModel.ObservableCollection<ParkTimeseries> _Timeserieses = new System.Collections.ObjectModel.ObservableCollection<ParkTimeseries>();


        /// <summary>
        /// 构造函数
        /// </summary>
        public NestAreaInOutRecordControl()
        {
            InitializeComponent();
            // The combo boxes are bound to the observable collections before they are filled, so
            // items added below show up without rebinding.
            this.cmbingate.ItemsSource = _Gates;
            this.cmbcardtype.ItemsSource = this._CardTypes;
            this.cmbcartype.ItemsSource = this._CarModels;

            // Each placeholder goes in first, at index 0, so the later SelectedIndex = 0 calls
            // choose "全部", whose empty ID stands for no filter.
            this._Gates.Add(new ParkGate() { GateName = "全部", GateID = "" });
            this._CarModels.Add(new ParkCarModel() { CarModelName = "全部", CarModelID = "" });
            this._CardTypes.Add(new ParkCarType() { CarTypeName = "全部", CarTypeID = "" });
             // A gate is listed only when its box is found, that box's area is found, and the
             // area's MasterID is non-empty. A gate failing any of these checks is skipped.
             foreach (ParkGate item in ShareData.Gates.Values)
            {
                 // Each lookup copies the dictionary values to a list and scans it linearly, once
                 // per gate.
                 var box= ShareData.Boxs.Values.ToList().Find(f=>f.BoxID==item.BoxID);
                if (box==null)
                {
                    continue;
                }
                  var area = ShareData.Areas.Values.ToList().Find(a => a.AreaID == box.AreaID); 
                if (area==null)
                {
                    continue;
                }
                if (area.MasterID.IsEmpty())
                {
                    continue;
                }
                else
                    this._Gates.Add(item);
            } 
            foreach (ParkCarModel item in ShareData.CarModels.Values)
                 this._CarModels.Add(item);
            foreach (ParkCarType item in ShareData.CarTypes.Values)
                this._CardTypes.Add(item);
            this.dgincarTimes.ItemsSource = this._Timeserieses;
            this.cmbcardtype.SelectedIndex = 0;
            this.cmbcartype.SelectedIndex = 0;
            this.cmbingate.SelectedIndex = 0;
            // Changing page reruns the whole query with the pager's new CurrentPage.
            this.myDataPager.OnPageChanged += new System.EventHandler(this.myDataPager_OnPageChanged);
        }

        private void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            this.BindNestAreaData();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range runs from today's midnight to the next midnight.
            datestart.Value = DateTime.Now.Date;
            dateend.Value = DateTime.Now.Date.AddDays(1);
            cmbtimecout.Items.Add("全部"); 
            // Index 0 is "全部" and index i+1 means i days, so the list holds 33 entries covering 0
            // to 31 days.
            for (int i = 0; i <= 31; i++)
            {
                cmbtimecout.Items.Add(i.ToString() + "天");
            }

            cmbtimecout.SelectedIndex = 0;
        }

        private void BindNestAreaData()
        {
            // Rows are cleared before any validation, so an incomplete date range leaves the grid
            // empty.
            _Timeserieses.Clear();

            ParkCarModel carModel = cmbcartype.SelectedItem as ParkCarModel;
            ParkCarType cardType = cmbcardtype.SelectedItem as ParkCarType;
            ParkGate inGate = cmbingate.SelectedItem as ParkGate;
            ParkGate inGateID = null;
            ParkGate outGateID = null;
            // The chosen gate's IoState decides whether it filters by entrance or by exit. Any
            // state other than In, including the placeholder's, puts the gate in the exit slot,
            // where an empty GateID sends "".
            if (inGate.IoState == IoState.In)
                inGateID = inGate;
            else
                outGateID = inGate;

            // The index maps back to days, so "全部" gives -1 and index 4 ("3天") gives 3.
            int timeOut = cmbtimecout.SelectedIndex - 1;
            int totalCount = 0; string outMsg = "";
            // A cleared date picker leaves no range to query.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            DateTime inTime = datestart.Value.Value;
            DateTime outTime = dateend.Value.Value;

            int state = 0;
            // When checked, the query asks for state 0 and the exit time and exit gate columns are
            // hidden. When unchecked, state 1 is requested and both columns are shown.
            if (chkInRecord.IsChecked.Value)
            {
                state = 0;
                //出场时间
                this.dataColumOutTime.Visibility = Visibility.Collapsed;
                //出场道闸
                this.dataColumOutGateName.Visibility = Visibility.Collapsed;
            }
            else
            {
                state = 1;
                //出场时间
                this.dataColumOutTime.Visibility = Visibility.Visible;
                //出场道闸
                this.dataColumOutGateName.Visibility = Visibility.Visible;
            }
           
            // The car type goes in as a one-item list, so "全部" sends a list holding one empty
            // string. totalCount comes back as the total across all pages, not the page size.
            var data = ParkTimeseriesServices.GetTimeseriesIORecordWhitPageTab(ShareData.Parkinfo.PKID, this.myDataPager.PageSize, this.myDataPager.CurrentPage, new List<string>() { cardType.CarTypeID }, carModel.CarModelID, txtlp.Text, inGateID == null ? "" : inGateID.GateID, outGateID == null ? "" : outGateID.GateID, inTime, outTime, ref totalCount, ref outMsg, state, timeOut);

            // The pager computes its page count from this total.
            myDataPager.RecordCount = totalCount;
            foreach (var item in data)
            { 
                // Any exception in these lookups, such as a missing IO record or an unknown car
                // type or model, is swallowed. The row is still added with whatever fields were
                // filled before the failure.
                try
                {  
                    ParkIORecord record = ParkIORecordServices.GetIORecord(item.IORecordID, out outMsg);
                    if (record != null)
                    {
                        item.IORecord = record;
                    }
                    ParkGate gate = ShareData.Gates.Values.ToList().Find(o => o.GateID == item.EnterGateID);
                    if (gate != null)
                    {
                        item.InGateName = gate.GateName;
                    }
                    gate = ShareData.Gates.Values.ToList().Find(o => o.GateID == item.ExitGateID);
                    if (gate != null)
                    {
                        item.OutGateName = gate.GateName;
                    }
                    // The car type name comes from the time-series row's own type when it has one,
                    // and otherwise from the IO record's type.
                    if (item.CarTypeID == null)
                        item.IORecord.CarTypeName = ShareData.CarTypes.Values.ToList().Find(o => o.CarTypeID == item.IORecord.CarTypeID).CarTypeName;
                    else
                        item.IORecord.CarTypeName = ShareData.CarTypes.Values.ToList().Find(o => o.CarTypeID == item.CarTypeID).CarTypeName;
                    item.IORecord.CarModelName = ShareData.CarModels.Values.ToList().Find(o => o.CarModelID == item.IORecord.CarModelID).CarModelName;
                }
                catch
                {

                } 
                _Timeserieses.Add(item);
            } 
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindNestAreaData();
        }

        private void dgincar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ParkTimeseries item = dgincarTimes.SelectedItem as ParkTimeseries;
            if (item == null)
            {
                return;
            }
            // Both image controls take the selected row as DataContext. Their bindings live in the
            // XAML.
            this.imgInGate.DataContext = item;
            this.imgOutGate.DataContext = item;
        }

        private void imgInGate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ParkTimeseries item = dgincarTimes.SelectedItem as ParkTimeseries;
            if (item == null)
            {
                return;
            }
            // The "hh" format writes the hour on a 12-hour clock, so afternoon and morning times
            // look the same in the viewer title.
            ImageViewWin vw = new ImageViewWin(item.EnterImage, item.EnterTime.ToString("yyyy_MM_dd_hh_mm_ss"));
            vw.Owner = ShareData.MainWindow;
            vw.ShowDialog();
        }

        private void miCopyPlateNumber_Click(object sender, RoutedEventArgs e)
        {
            ParkTimeseries item = dgincarTimes.SelectedItem as ParkTimeseries;
            if (item == null || item.IORecord == null)
            {
                return;
            }
            Clipboard.SetDataObject(item.IORecord.PlateNumber);
        }

        private void imgOutGate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ParkTimeseries item = dgincarTimes.SelectedItem as ParkTimeseries;
            // Unlike the entrance image, the exit image is checked for emptiness, because a record
            // that has not exited may have none.
            if (item == null  || item.ExitImage.IsEmpty())
            {
                return;
            }
            string img = item.ExitImage;
            DateTime outTime = item.ExitTime;
            ImageViewWin vw = new ImageViewWin(img, outTime.ToString("yyyy_MM_dd_hh_mm_ss"));
            vw.Owner = ShareData.MainWindow;
            vw.ShowDialog();
        }


        private void btnRemoveInCar_Click(object sender, RoutedEventArgs e)
        {
            // The check compares the upper-cased account name, so any casing of "admin" passes.
            if (ShareData.LoginUser.UserAccount.ToUpper() != "ADMIN")
            {
                MessageHelper.Show("只有管理员可进行此操作。", Framework.Utils.Enums.MessageType.Attention, 5);
                return;
            }
            if (dgincarTimes.SelectedItem == null)
            {
                MessageHelper.Show("请选择要操作的记录", Framework.Utils.Enums.MessageType.Correct, 5);
                return;
            }
            if (MessageHelper.MessageYesNo( this, "确定要删除选中的在场记录么？") != MessageBoxResult.Yes)
            {
                return;
            }
            List<ParkTimeseries> removeList = new List<ParkTimeseries>();
            // Every selected row is checked, not only SelectedItem. Rows already marked IsExit are
            // skipped silently.
            foreach (var item in dgincarTimes.SelectedItems)
            {
                var parktem = item as ParkTimeseries;
                //如果已经出场
                if (parktem.IsExit)
                {
                    continue;
                }
                else
                    removeList.Add(parktem);
            }
            foreach (var item in removeList)
            {
                // Records are removed one by one by TimeseriesID. The success message below
                // appears even when every selected row was skipped.
                ParkTimeseriesServices.RemoveTimeseries(item.TimeseriesID);
            }
            MessageHelper.Show("删除成功", Framework.Utils.Enums.MessageType.Correct, 5);
            // Reloading keeps the current page and filters and brings RecordCount up to date after
            // the removal.
            BindNestAreaData();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The grid's current contents, meaning only the loaded page, are passed to the Excel
            // helper, whose boolean result chooses the message.
            if (Common.Utilities.ExcelHelper.ExportDataGridSaveAs(true, dgincarTimes))
            {
                MessageHelper.Show("导出成功", Framework.Utils.Enums.MessageType.Correct, 5);
            }
            else
                MessageHelper.Show("导出失败", Framework.Utils.Enums.MessageType.Correct, 5);
        }
    }
}
