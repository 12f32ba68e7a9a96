/*
 * Creates or edits a single parking space. The constructor copies an existing record into the
 * form. On confirm, a space number is required, UpdateModel writes the form back into a new or the
 * existing object, and the matching add or update service call saves it. A service failure shows
 * the message returned through txt and keeps the window open.
 */
using Common.Entities;
using Common.Services.Park;
using Common.Utilities;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// EditCarBitWin.xaml 的交互逻辑
    /// </summary>
    public partial class EditCarBitWin : BaseWindow
    {
        /// <summary>
        /// Null means add mode; otherwise this object is edited in place.
        /// </summary>
        ParkCarBit _ParkCarBit = null;

        public EditCarBitWin(ParkCarBit parkCarBit = null)
        {
            InitializeComponent();
            _ParkCarBit = parkCarBit;
            if (_ParkCarBit != null)
            {
                this.txtAddress.Text = _ParkCarBit.Address;
                this.txtCarbitNo.Text = _ParkCarBit.CarBitNo;
                this.txtRemark.Text = _ParkCarBit.Remark;

                // Enum values and combo indexes convert directly both ways, so the combo items
                // must be in the same order as the enum's numeric values: a CarBitType with value
                // 1 selects the second item.
                this.cbCarbitLocation.SelectedIndex = (int)_ParkCarBit.CarBitLocation;
                this.cbCarbitType.SelectedIndex = (int)_ParkCarBit.CarBitType;
            }
        }

        /// <summary>
        /// 完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes with a positive result without saving.
            this.DialogResult = true;
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnok_Click(object sender, RoutedEventArgs e)
        {
            // The check uses the trimmed text, so a number made only of spaces is rejected.
            if (this.txtCarbitNo.Text.Trim().IsEmpty())
            {
                MessageHelper.Show("请输入车位号码", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            var txt = "";
            if (_ParkCarBit == null)
            {
                var parkCarBit = new ParkCarBit();
                this.UpdateModel(parkCarBit);
                if (!ParkGrantServices.AddParkCarBit(parkCarBit, ref txt))
                {
                    MessageHelper.Show(txt, Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
            }
            else
            {
                this.UpdateModel(_ParkCarBit);
                if (!ParkGrantServices.UpdateParkCarBit(_ParkCarBit, ref txt))
                {
                    MessageHelper.Show(txt, Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
            }
            this.DialogResult = true;
        }
        /// <summary>
        /// 更新模型
        /// </summary>
        /// <param name="parkCarBit"></param>
        private void UpdateModel(ParkCarBit parkCarBit)
        {
            parkCarBit.Address = this.txtAddress.Text;
            parkCarBit.CarBitLocation = (CarBitLocation)this.cbCarbitLocation.SelectedIndex;
            parkCarBit.CarBitNo = this.txtCarbitNo.Text;
            parkCarBit.CarBitType = (CarBitType)this.cbCarbitType.SelectedIndex;
            // The park id always comes from the current shared park, also when an existing space
            // is edited.
            parkCarBit.PKID = ShareData.Parkinfo.PKID;
            parkCarBit.Remark = this.txtRemark.Text;

        }
    }
}
