/*
 * Dialog that writes one camera type and one board type onto every park device. The constructor
 * checks the first radio button and fills the board combo from the DeviceTypeBK enum. On OK it
 * requires a board selection and a yes from the user. It then takes the device type, port and
 * credentials from the checked radio button and updates each device returned by QueryParkDeviceAll
 * one by one.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using Common.Core;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    public partial class SettingDeviceTypeWin : Framework.Controls.BaseWindow
    {
        private ObservableCollection<EnumContext> _Bktypes = new ObservableCollection<EnumContext>();

        public SettingDeviceTypeWin()
        {
            InitializeComponent();
            // Pre-checks one option so that a radio branch in BtnOk_Click normally applies.
            this.rdTQY.IsChecked = true;

            this.cbBktype.ItemsSource = _Bktypes;
            foreach (var item in EnumHelper.GetEnumContextList(typeof(DeviceTypeBK)))
            {
                _Bktypes.Add(item);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if(this.cbBktype.SelectedIndex<0)
            {
                MessageHelper.Show("请选择板卡类型", MessageType.Warning, WarningDialog.Warning);
                return;
            }
            var r = MessageHelper.MessageYesNo(this, "确定要按次类型配置所有的相机和板卡类型么,设置后，系统中所有设备(包含非相机设备)都会按此配置修改，确定要继续么？");
            if (r != MessageBoxResult.Yes) return;

            // These defaults are used if no radio button is checked; bk is always overwritten from
            // the combo below.
            DeviceType dt = DeviceType.yisui;
            DeviceTypeBK bk = DeviceTypeBK.东方德安;
            int port = 80;
            string user = "admin";
            string pwd = "admin";
            // Example: rdThx gives type hx, port 0 and empty user and password, while rdThy gives
            // port 80 with admin/admin.
            if (this.rdTQY.IsChecked.Value)
            {
                dt = DeviceType.yisui;
                port = 30000;
                user = "admin";
                pwd = "admin";
            }
            else if (this.rdThx.IsChecked.Value)
            {
                dt = DeviceType.hx;
                port = 0;
                user = "";
                pwd = "";
            }
            else if (this.rdThy.IsChecked.Value)
            {
                dt = DeviceType.hy;
                port = 80;
                user = "admin";
                pwd = "admin";
            }
            // SelectedIndex was checked to be at least zero above, so SelectedItem is set here.
            bk = (DeviceTypeBK)(this.cbBktype.SelectedItem as EnumContext).EnumValue;

            var devices = ParkDeviceServices.QueryParkDeviceAll();
            // Every device is overwritten, non-camera devices included, as the confirmation text
            // warns. Update's result is not checked, so the loop continues past failures.
            foreach (var device in devices)
            {
                device.IpPort = port;
                device.UserName = user;
                device.UserPwd = pwd;
                device.DeviceType = dt;
                device.ControllerType = bk;
                ParkDeviceServices.Update(device);
            }

            // Setting DialogResult closes the dialog once this handler returns, after the success
            // message is dismissed.
            this.DialogResult = true;
            MessageHelper.Show("设置成功", MessageType.Warning, Framework.Utils.Enums.WarningDialog.Warning);

        }
    }
}
