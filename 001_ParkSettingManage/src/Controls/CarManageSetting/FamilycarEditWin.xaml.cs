/*
 * Modal dialog that adds or edits one family car under a given rule. Passing only the rule opens
 * empty fields for adding; passing a car as well fills the fields and car model from that car.
 * Save checks plate, name, phone and model in that order, then calls FamilyCarServices.Add or
 * Update. DialogResult is set to true only when the service succeeds, and the caller uses that to
 * reload its car grid.
 */
using Common.Entities;
using Common.Services.Park;
using Common.Utilities;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// Result holder with a success flag, a message and an untyped payload.
    /// </summary>
    public  class PayStatus
    {
        public bool result { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
    }

    /// <summary>
    /// FamilycarEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class FamilycarEditWin : BaseWindow
    {

        /// <summary>
        /// Null means add mode and non-null means edit mode; this decides which branch
        /// btnSave_Click takes.
        /// </summary>
        private FamilyCar _FamilyCar = null;
        /// <summary>
        /// Parent rule; in both modes its RecordID is written to the car's FCIONID.
        /// </summary>
        private FamilyCarInOutNum _FamilyCarInOutNum = null;

        public FamilycarEditWin(FamilyCarInOutNum familyCarInOutNum,FamilyCar familyCar = null)
        {
            InitializeComponent();
            // The items source is set before the edited car's model is selected, so that selection
            // can take effect.
            cbCarModel.ItemsSource = ShareData.CarModels.Values;
            _FamilyCar = familyCar;
            _FamilyCarInOutNum = familyCarInOutNum;
            if(familyCar != null)
            {
                // The model is matched by CarModelID against the shared model list rather than
                // taken from the car object.
                cbCarModel.SelectedItem = ShareData.CarModels.Values.Find(c => c.CarModelID == familyCar.CarModelID);
                txtName.Text = familyCar.FamilyName;
                txtPlateNo.Text = familyCar.PlateNumber;
                txtRemark.Text = familyCar.Remark;
                txtPhone.Text = familyCar.FamilyTelephone;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Validation stops at the first empty field and leaves the window open.
            if(txtPlateNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入车牌");
                return;
            }

            if(txtName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入姓名");
                return;
            }
            if(txtPhone.Text.IsEmpty())
            {
                MessageHelper.Show("请输入电话");
                return;
            }

            var carmodel = cbCarModel.SelectedItem as ParkCarModel;
            if(carmodel == null)
            {
                MessageHelper.Show("请选择车型");
                return;
            }

            if(_FamilyCar == null)
            {
                FamilyCar familyCar = new FamilyCar();
                familyCar.FCIONID = _FamilyCarInOutNum.RecordID;
                familyCar.PlateNumber = txtPlateNo.Text;
                familyCar.FamilyName = txtName.Text;
                familyCar.FamilyTelephone = txtPhone.Text;
                // Both add and edit write 0 to NumOutIsIn.
                familyCar.NumOutIsIn = 0;
                familyCar.Remark = txtRemark.Text;
                familyCar.CarModelID = carmodel.CarModelID;

                bool result= FamilyCarServices.Add(familyCar);
                // On failure a message is shown and DialogResult is left unset, so the dialog
                // stays open for another try.
                if (!result)
                {
                    MessageHelper.Show("添加亲情车辆信息失败");
                    return;
                }

                // Setting DialogResult closes the modal window and makes the caller's ShowDialog
                // return true.
                this.DialogResult = true;
            }
            else
            {
                FamilyCar familyCar = new FamilyCar();
                // The edited car is handed to CloneUtil.Clone with a fresh object, and every later
                // assignment goes to that fresh object, so the instance in the caller's grid is
                // not changed by them.
                CloneUtil.Clone(familyCar, _FamilyCar);
                familyCar.FCIONID = _FamilyCarInOutNum.RecordID;
                familyCar.PlateNumber = txtPlateNo.Text;
                familyCar.FamilyName = txtName.Text;
                familyCar.FamilyTelephone = txtPhone.Text;
                familyCar.NumOutIsIn = 0;
                familyCar.Remark = txtRemark.Text;
                familyCar.CarModelID = carmodel.CarModelID;

                bool result  = FamilyCarServices.Update(familyCar);
                if (!result)
                {
                    MessageHelper.Show("修改亲情车辆信息失败");
                    return;
                }

                this.DialogResult = true;
            }

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing with false makes the caller skip its reload.
            this.DialogResult = false;
        }
    }
}
