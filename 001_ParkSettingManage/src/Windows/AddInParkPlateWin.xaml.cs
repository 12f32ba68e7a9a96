/*
 * Lets an operator manually add an entry record for a plate that is not yet in the park. The
 * constructor fills the gate combo box with the entrance gates from ShareData. btnok_Click checks,
 * in order, the plate, the gate, the gate's box, that no open record exists, a temporary car type,
 * a car model and the entrance time. It then builds a ParkIORecord and saves it through
 * ParkIORecordServices.AddIORecord. Each failed check shows an error and returns with the window
 * left open.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

using Framework.Utils.Enums;

using Framework.Utils.Helpers;
using ParkSetting.Common;
using Common.Entities;
using Common.Services.Park;
using Framework.Controls;
using Framework.Common;
using Common.Entities.Parking;
using System.Linq;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// AddInParkPlateWin.xaml 的交互逻辑
    /// </summary>
    public partial class AddInParkPlateWin : BaseWindow
    {
        /// <summary>
        /// Bound as the combo box's ItemsSource in the constructor, so gates added to it appear in
        /// the list.
        /// </summary>
        private ObservableCollection<ParkGate> InGateList = new ObservableCollection<ParkGate>();
        public AddInParkPlateWin()
        {
            InitializeComponent();
            cbGate.ItemsSource = InGateList;
            // Only gates whose IoState is In are offered, because the record being created is an
            // entrance.
            var gates = ShareData.Gates.Values.FindCollection(c => c.IoState == IoState.In);
            foreach (var gate in gates)
            {
                InGateList.Add(gate);
            }

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing sets DialogResult to true, the same value a successful save sets.
            this.DialogResult = true;
        }

        private void btnok_Click(object sender, RoutedEventArgs e)
        {
            string plat = this.txtPlateNumber.Text.Trim();
            if (plat.IsEmpty())
            {
                MessageHelper.Show("请输入车牌号码", MessageType.Error);
                return;
            }
            ParkGate gate = this.cbGate.SelectedItem as ParkGate;
            if (gate == null)
            {
                MessageHelper.Show("请选择通道", MessageType.Error);
                return;
            }

            // The box supplies the record's AreaID, so a gate whose BoxID matches no box is
            // rejected.
            var box = ShareData.Boxs.Values.Find(c => c.BoxID == gate.BoxID);
            if (box == null)
            {
                MessageHelper.Show("参数异常", MessageType.Error);
                return;
            }
            string message = "";
            // A non-null result means this plate already has an entry with no exit in this park;
            // the message output is not read here.
            var ioRecord = ParkIORecordServices.GetNoExitIORecordByPlateNumber(ShareData.Parkinfo.PKID, plat, out message);

            if (ioRecord != null)
            {
                MessageHelper.Show("车牌已经在场,无法录入", MessageType.Error);
                return;
            }
            // The record takes the first car type found whose base type is Temporary.
            var cartype = ShareData.CarTypes.Values.Find(c => c.BaseTypeID == BaseCarType.Temporary);
            if (cartype == null)
            {
                MessageHelper.Show("没有临时车类,无法录入", MessageType.Error);
                return;
            }

            // Prefers the car model flagged as default and otherwise falls back to the first model
            // in the collection.
            var model = ShareData.CarModels.Values.Find(c => c.IsDefault == YesOrNo.Y);
            if (model == null)
            {
                model = ShareData.CarModels.Values.First();
            }
            if (!this.datestart.Value.HasValue)
            {
                MessageHelper.Show("请选择开始和结束日期", MessageType.Error);
                return;
            }
            ParkIORecord ior = new ParkIORecord
            {
                EntranceTime = this.datestart.Value.Value,
                PlateNumber = plat,
                AreaID = box.AreaID,
                CarTypeID = cartype.CarTypeID,
                CarModelID = model.CarModelID,

                EntranceGateID = gate.GateID,
                ParkingID = ShareData.Parkinfo.PKID,
                Remark = "管理端补录记录"
            };
            // AddIORecord returns null on failure and fills message by ref, which is then shown to
            // the user.
            ior = ParkIORecordServices.AddIORecord(ior, ref message);
            if (ior == null)
            {
                MessageHelper.Show(message, MessageType.Error);
                return;
            }
            this.DialogResult = true;


        }


    }
}
