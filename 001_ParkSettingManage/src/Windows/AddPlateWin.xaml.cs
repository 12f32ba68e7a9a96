/*
 * Collects one plate number in a modal dialog. The OK handler trims the text box and rejects empty
 * input with an error message. Otherwise it stores the plate in Platenumber and returns
 * DialogResult true. Closing the dialog also returns true, so callers tell a cancel from an entry
 * by checking Platenumber for empty.
 */
using ParkSetting.Common;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// AddPlateWin.xaml 的交互逻辑
    /// </summary>
    public partial class AddPlateWin : BaseWindow
    {
        /// <summary>
        /// Stays empty unless OK passes validation.
        /// </summary>
        public string Platenumber = "";

        public AddPlateWin()
        {
            InitializeComponent();
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnok_Click(object sender, RoutedEventArgs e)
        {
            string platenumber = txtPlateNumber.Text.Trim();

            if (platenumber.IsEmpty())
            {
                MessageHelper.Show("请输入车牌号码", MessageType.Error);
                return;
            }

            Platenumber = platenumber;

            this.DialogResult = true;
        }
    }
}
