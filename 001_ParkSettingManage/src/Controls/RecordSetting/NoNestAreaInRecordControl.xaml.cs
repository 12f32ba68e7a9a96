/*
 * Lists a park's entry and exit records page by page, filtered by car type, car model, plate text,
 * gate and a date range, and shows the photos of the selected record. The constructor fills the
 * three combo boxes from ShareData, each list led by a "全部" item with an empty ID. The query
 * button and every pager page change both call BindNestAreaData. That method reads the current
 * selections, sends the chosen gate as either an entrance or an exit filter, and resolves display
 * names for each returned record. Row selection binds the two image controls, and clicking either
 * image opens an ImageViewWin dialog.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.Parking;
using Common.Utilities;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// NoNestAreaInRecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class NoNestAreaInRecordControl : UserControl
    {
        ObservableCollection<ParkCarType> _CardTypes = new ObservableCollection<ParkCarType>();

        ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();

        ObservableCollection<ParkGate> _Gates = new ObservableCollection<ParkGate>();

        ObservableCollection<ParkIORecord> _ParkIORecords = new ObservableCollection<ParkIORecord>();

        public NoNestAreaInRecordControl()
        {
            InitializeComponent();
            cmbingate.ItemsSource = _Gates;
            cmbcardtype.ItemsSource = _CardTypes;
            cmbcartype.ItemsSource = _CarModels;
            // These placeholders are added before the shared items so that SelectedIndex 0 below
            // selects them, and their empty IDs are what BindNestAreaData sends to the service.
            _Gates.Add(new ParkGate { GateName = "全部", GateID = "" });
            _CarModels.Add(new ParkCarModel { CarModelName = "全部", CarModelID = "" });
            _CardTypes.Add(new ParkCarType { CarTypeName = "全部", CarTypeID = "" });
            // A gate is listed only when its box and that box's area are both found and the area's
            // MasterID is empty, so gates of areas with a MasterID never appear.
            foreach (var item in ShareData.Gates.Values)
            {
                ParkBox box = ShareData.Boxs.Values.Find(f => f.BoxID == item.BoxID);
                if (box == null)
                    continue;
                ParkArea area = ShareData.Areas.Values.Find(a => a.AreaID == box.AreaID);
                if (area == null)
                    continue;

                if (!area.MasterID.IsEmpty())
                    continue;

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
            dgincarTimes.ItemsSource = _ParkIORecords;
            cmbcardtype.SelectedIndex = 0;
            cmbcartype.SelectedIndex = 0;
            cmbingate.SelectedIndex = 0;
            // The pager re-runs the same query with its new CurrentPage, so the filters in the
            // combo boxes at that moment apply.
            myDataPager.OnPageChanged += myDataPager_OnPageChanged;
        }
        void myDataPager_OnPageChanged(object sender, EventArgs e)
        {
            BindNestAreaData();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range runs from midnight today to midnight tomorrow.
            this.datestart.Value = DateTime.Now.Date;
            this.dateend.Value = DateTime.Now.Date.AddDays(1);
        }

        void BindNestAreaData()
        {
            _ParkIORecords.Clear();
            var cartype = this.cmbcartype.SelectedItem as ParkCarModel;
            var cardtype = this.cmbcardtype.SelectedItem as ParkCarType;
            var selectgate = this.cmbingate.SelectedItem as ParkGate;


            ParkGate ingate = null;
            ParkGate outgate = null;

            // The selected gate fills only one side: for example, an exit gate sends "" as the
            // entrance gate ID and its own GateID as the exit gate ID.
            if (selectgate.IoState == IoState.In)
            {
                ingate = selectgate;
            }
            else
            {
                outgate = selectgate;
            }

            int pagecount = 0;
            string fsql = "";

            // The grid was cleared just above, so it stays empty when either date is missing.
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                return;
            }
            // Both bounds are cut to midnight, so a start of 14:30 is sent as 00:00 of that day.
            DateTime minDate = datestart.Value.Value.Date;
            DateTime maxDate = dateend.Value.Value.Date;

            // Page size and page come from the pager, and the single card type is wrapped in a
            // one-item list. The count returned through pagecount becomes the pager's RecordCount,
            // and fsql is not read afterwards.
            var res = Common.Services.Park.ParkIORecordServices.GetNoInNestareaIORecordBySelectTypeWhitPageTab(ShareData.Parkinfo.PKID, myDataPager.PageSize, myDataPager.CurrentPage, new List<string>() { cardtype.CarTypeID }, cartype.CarModelID, txtlp.Text, ingate == null ? "" : ingate.GateID, outgate == null ? "" : outgate.GateID, minDate, maxDate, out pagecount, out fsql);
            myDataPager.RecordCount = pagecount;
            foreach (var item in res)
            {
                try
                {
                    var iggate = ShareData.Gates.Values.ToList().Find(o => o.GateID == item.EntranceGateID);
                    if (iggate != null)
                    {
                        item.InGateName = iggate.GateName;
                    }
                    // Find is dereferenced directly, so an unknown CarTypeID throws here and the
                    // empty catch swallows it; the model name is then left unset, but the record
                    // is still added.
                    item.CarTypeName = ShareData.CarTypes.Values.ToList().Find(o => o.CarTypeID == item.CarTypeID).CarTypeName;
                    var carmodel = ShareData.CarModels.Values.ToList().Find(o => o.CarModelID == item.CarModelID);
                    if (carmodel != null)
                    {
                        item.CarModelName = carmodel.CarModelName;
                    }
                }
                catch
                {

                }
                _ParkIORecords.Add(item);
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            BindNestAreaData();
        }

        private void dgincar_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var p = dgincarTimes.SelectedItem as ParkIORecord;
            if (p == null)
                return;
            // Both image controls bind to the same record, one showing its entrance image and one
            // its exit image.
            this.imgInGate.DataContext = p;
            this.imgOutGate.DataContext = p;
        }

        private void imgInGate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var p = dgincarTimes.SelectedItem as ParkIORecord;
            if (p == null)
                return;
            // The second argument is the entrance time formatted as underscore-separated digits;
            // unlike the exit handler, no empty-image check is made here.
            ImageViewWin win = new ImageViewWin(p.EntranceImage, p.EntranceTime.ToString("yyyy_MM_dd_hh_MM_ss"));
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void miCopyPlateNumber_Click(object sender, RoutedEventArgs e)
        {
            var p = dgincarTimes.SelectedItem as ParkIORecord;
            if (p == null)
                return;
            Clipboard.SetDataObject(p.PlateNumber);
        }

        private void imgOutGate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var p = dgincarTimes.SelectedItem as ParkIORecord;
            // Records without an exit image open no viewer.
            if (p == null || p.ExitImage.IsEmpty())
                return;
            string filePath = p.ExitImage;
            // Despite its name, plateNumber holds the formatted exit time, not a plate.
            string plateNumber = p.ExitTime.ToString("yyyy_MM_dd_hh_MM_ss");
            ImageViewWin win = new ImageViewWin(filePath, plateNumber);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

    }
}
