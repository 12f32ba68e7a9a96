/*
 * Edits, in one form, a layout of a single booth with one entry gate and one exit gate, each gate
 * having exactly one device. On load, LoadData checks that layout in ShareData and the device
 * service, keeps the box, gates and devices in fields, and fills the form through InitData while
 * _Initializing is set. After that, changing a device-type combo resets that device's port and
 * login through SetDeviceNetWork. btnSave_Click validates the required text, copies the form back
 * onto the five entities and updates each one through its service, collecting every failure into
 * one message.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// BoxFastSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class BoxFastSettingControl : UserControl
    {
        /// <summary>
        /// These five references stay null until LoadData has passed every layout check; the
        /// device-type handlers rely on a null device to ignore selections made before then.
        /// </summary>
        ParkBox _CurrBox = null;
        ParkGate _EnterGate = null;
        ParkGate _OutGate = null;
        ParkDevice _EnterDevice = null;
        ParkDevice _OutDevice = null;
        /// <summary>
        /// Each list backs two combo boxes, entry and exit, so both sides offer the same choices;
        /// because the lists are observable, items added after ItemsSource is set still appear.
        /// </summary>
        ObservableCollection<EnumContext> _Devicetypes = new ObservableCollection<EnumContext>();
        ObservableCollection<EnumContext> _Bktypes = new ObservableCollection<EnumContext>();
        /// <summary>
        /// True only while InitData fills the form, so selecting the stored device type does not
        /// trigger SetDeviceNetWork and overwrite the port and login that were loaded.
        /// </summary>
        bool _Initializing = false;

        public BoxFastSettingControl()
        {
            InitializeComponent();
            Loaded += BoxFastSettingControl_Loaded;
            cbEnterDeviceType.ItemsSource = _Devicetypes;
            cbOutDeviceType.ItemsSource = _Devicetypes;
            cbOutBkType.ItemsSource = _Bktypes;
            cbEnterBkType.ItemsSource = _Bktypes;
            // Only DeviceType values 2, 3 and 7 are offered; these are the same values
            // SetDeviceNetWork has defaults for, so every selectable type resets the network
            // settings.
            var lst = EnumHelper.GetEnumContextListWithNoObsolete(typeof(DeviceType)).ToList();
            foreach (EnumContext item in lst)
            {
                if (item.EnumValue != 2 && item.EnumValue != 3 && item.EnumValue != 7)
                {
                    continue;
                }
                _Devicetypes.Add(item);
            }
            foreach (EnumContext item in EnumHelper.GetEnumContextList(typeof(DeviceTypeBK)))
            {
                // When the platform address contains this host, the controller list holds only the
                // value 12; otherwise every DeviceTypeBK value is listed.
                if (ShareData.Parkinfo.PlatformIP.Contains("interface.platform.example"))
                {
                    if (item.EnumValue == 12)
                    {
                        _Bktypes.Add(item);
                    }
                }
                else
                {
                    _Bktypes.Add(item);
                }
            }
            // These selections raise SelectionChanged, but the device fields are still null at
            // this point, so the device handlers return without changing any device.
            cbEnterDeviceType.SelectedIndex = 0;
            cbOutDeviceType.SelectedIndex = 0;
            cbOutBkType.SelectedIndex = 0;
            cbEnterBkType.SelectedIndex = 0;
        }

        void  BoxFastSettingControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on each Loaded event, so whenever the control is loaded again the layout is
            // re-checked and the form is refilled from stored data.
            LoadData();
        }

        private void LoadData()
        {
            // The form is disabled first so that any failed check below leaves it disabled; it is
            // enabled only after every check passes. The checks run in order: one booth, two
            // gates, exactly one In gate and one Out gate, then exactly one device on each gate.
            // For example, two gates both marked In give EnterGates.Count 2 and stop here with an
            // error.
            IsEnabled = false;
            // Exactly one booth is required.
            if (ShareData.Boxs.Count != 1)
            {
                MessageHelper.Show("参数错误，请使用标准配置",MessageType.Error,5);
                return;
            }
            if (ShareData.Gates.Count != 2)
            {
                MessageHelper.Show("参数错误，请使用标准配置", MessageType.Error, 5);
                return;
            }
            List<ParkGate> lstGate = ShareData.Gates.Values.ToList<ParkGate>();
            var EnterGates = lstGate.FindCollection(c => c.IoState == IoState.In);
            if (EnterGates.Count != 1)
            {
                MessageHelper.Show("参数错误，请使用标准配置", MessageType.Error, 5);
                return;
            }
            var OutGates = lstGate.FindCollection(c => c.IoState == IoState.Out);
            if (OutGates.Count != 1)
            {
                MessageHelper.Show("参数错误，请使用标准配置", MessageType.Error, 5);
                return;
            }
            // Devices are read from the service by gate ID rather than taken from ShareData.
            var enterdevices = ParkDeviceServices.QueryParkDeviceByGateRecordId(EnterGates[0].GateID);
            if (enterdevices.Count != 1)
            {
                MessageHelper.Show("参数错误，请使用标准配置", MessageType.Error, 5);
                return;
            }
            var outdevices = ParkDeviceServices.QueryParkDeviceByGateRecordId(OutGates[0].GateID);
            if (outdevices.Count != 1)
            {
                MessageHelper.Show("参数错误，请使用标准配置", MessageType.Error, 5);
                return;
            }
           
            IsEnabled = true;
            _CurrBox = ShareData.Boxs.FirstOrDefault().Value;
            _EnterGate = EnterGates[0];
            _OutGate = lstGate.Find(c => c.IoState == IoState.Out);
            _EnterDevice = enterdevices[0];
            _OutDevice = outdevices[0];
            // The flag is cleared in finally so that, even if InitData throws, later combo changes
            // still reach SetDeviceNetWork.
            _Initializing = true;
            try
            {
                InitData();
            }
            finally
            {
                _Initializing = false;
            }
        }

        private void InitData()
        {
            // Check boxes show YesOrNo.Y as checked and any other value as unchecked; the yellow
            // and blue options are plain booleans. Combo items are matched to the stored type by
            // its numeric enum value.
            txtBoxIp.Text = _CurrBox.ComputerIP;
            txtEnterGateName.Text = _EnterGate.GateName;
            txtEnterGateNo.Text = _EnterGate.GateNo;
            txtEnterCamaraIP.Text = _EnterDevice.IpAddr;
            txtEnterTalkIP.Text = _EnterGate.TalkbackName;
            chkEnterAutoConfirm.IsChecked = _EnterGate.IsEnterConfirm == YesOrNo.Y ? true : false;
            chkEnterTempInout.IsChecked = _EnterGate.IsTempInOut == YesOrNo.Y ? true : false;
            chkEntermohushib.IsChecked = _EnterGate.OpenPlateBlurryMatch == YesOrNo.Y ? true : false;
            chkEnterYellowNoallow.IsChecked = _EnterGate.YelowIsInOut;
            chkEnterBlueNoallow.IsChecked = _EnterGate.BlueIsInOut;
            chkEnterSmartVoice.IsChecked = _EnterDevice.IsSVoice;
            cbEnterDeviceType.SelectedItem = _Devicetypes.Find(c => c.EnumValue == (int)_EnterDevice.DeviceType);
            cbEnterBkType.SelectedItem = _Bktypes.Find(c => c.EnumValue == (int)_EnterDevice.ControllerType);
            txtOutGateName.Text = _OutGate.GateName;
            txtOutGateNo.Text = _OutGate.GateNo;
            txtOutCamaraIP.Text = _OutDevice.IpAddr;
            txtOutTalkIP.Text = _OutGate.TalkbackName;
            chkOutAutoConfirm.IsChecked = _OutGate.IsEnterConfirm == YesOrNo.Y ? true : false;
            chkOutTempInout.IsChecked = _OutGate.IsTempInOut == YesOrNo.Y ? true : false;
            chkOutmohushib.IsChecked = _OutGate.OpenPlateBlurryMatch == YesOrNo.Y ? true : false;
            chkOutYellowNoallow.IsChecked = _OutGate.YelowIsInOut;
            chkOutBlueNoallow.IsChecked = _OutGate.BlueIsInOut;
            chkOutSmartVoice.IsChecked = _OutDevice.IsSVoice;
            cbOutDeviceType.SelectedItem = _Devicetypes.Find(c => c.EnumValue == (int)_OutDevice.DeviceType);
            cbOutBkType.SelectedItem = _Bktypes.Find(c => c.EnumValue == (int)_OutDevice.ControllerType);
        }

        private void cbOutDeviceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutDeviceType.SelectedItem == null)
            {
                return;
            }
            // Skips selections made by the constructor before the device is known, and by InitData.
            if (_OutDevice == null || _Initializing)
            {
                return;
            }
            EnumContext item = cbOutDeviceType.SelectedItem as EnumContext;
            SetDeviceNetWork(_OutDevice, item);
        }

        private void cbEnterDeviceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbEnterDeviceType.SelectedItem == null)
            {
                return;
            }
            if (_EnterDevice == null || _Initializing)
            {
                return;
            }
            EnumContext item = cbEnterDeviceType.SelectedItem as EnumContext;
            SetDeviceNetWork(_EnterDevice, item);
        }

        /// <summary>
        /// Overwrites port, password and user name on the in-memory device only; nothing is stored
        /// until btnSave_Click updates it. Example: value 7 sets port 30000 and both names to
        /// admin, while value 3 sets port 0 and clears both. Any other value leaves the device
        /// unchanged.
        /// </summary>
        private void SetDeviceNetWork(ParkDevice device,EnumContext enumContext)
        {
            switch (enumContext.EnumValue)//跟实体类枚举DeviceType的值对应
            {
                case 2:
                    device.IpPort = 80;
                    device.UserPwd = "admin";
                    device.UserName = "admin";
                    break;

                case 3:
                    device.IpPort = 0;
                    device.UserPwd = "";
                    device.UserName = "";
                    break;

                case 7:
                    device.IpPort = 30000;
                    device.UserPwd = "admin";
                    device.UserName = "admin";
                    break;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in this order and stop at the first empty field, before any entity is
            // changed; the box IP and talkback fields may be left empty.
            if(txtEnterGateName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入进通道名称", MessageType.Error, 5);
                return;
            }
            if (txtEnterGateNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入进通道编号", MessageType.Error, 5);
                return;
            }
            if (txtOutGateName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入出通道名称", MessageType.Error, 5);
                return;
            }
            if (txtOutGateNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入出通道编号", MessageType.Error, 5);
                return;
            }
            if (txtEnterCamaraIP.Text.IsEmpty())
            {
                MessageHelper.Show("请输入进通道相机IP", MessageType.Error, 5);
                return;
            }
            if (txtOutCamaraIP.Text.IsEmpty())
            {
                MessageHelper.Show("请输入出通道相机IP", MessageType.Error, 5);
                return;
            }
            // Form values are copied onto the entities held since LoadData, and combo selections
            // are cast back to their enums.
            _CurrBox.ComputerIP = txtBoxIp.Text;
            _EnterGate.GateName = txtEnterGateName.Text;
            _EnterGate.GateNo = txtEnterGateNo.Text;
            _EnterGate.TalkbackName = txtEnterTalkIP.Text;
            _EnterGate.IsTempInOut = chkEnterTempInout.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            _EnterGate.OpenPlateBlurryMatch = chkEntermohushib.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            _EnterGate.YelowIsInOut = chkEnterYellowNoallow.IsChecked.Value;
            _EnterGate.BlueIsInOut = chkEnterBlueNoallow.IsChecked.Value;
            _EnterDevice.IpAddr = txtEnterCamaraIP.Text;
            _EnterDevice.IsSVoice = chkEnterSmartVoice.IsChecked.Value;
            // A combo box with no selection keeps the stored type.
            if (cbEnterDeviceType.SelectedItem != null)
                _EnterDevice.DeviceType = (DeviceType)(cbEnterDeviceType.SelectedItem as EnumContext).EnumValue;
            if (cbEnterBkType.SelectedItem != null)
                _EnterDevice.ControllerType = (DeviceTypeBK)(cbEnterBkType.SelectedItem as EnumContext).EnumValue;
            _EnterGate.IsEnterConfirm = chkEnterAutoConfirm.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;

            _OutGate.GateName = txtOutGateName.Text;
            _OutGate.GateNo = txtOutGateNo.Text;
            _OutGate.TalkbackName = txtOutTalkIP.Text;
            _OutGate.IsTempInOut = chkOutTempInout.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            _OutGate.OpenPlateBlurryMatch = chkOutmohushib.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            _OutGate.YelowIsInOut = chkOutYellowNoallow.IsChecked.Value;
            _OutGate.BlueIsInOut = chkOutBlueNoallow.IsChecked.Value;
            _OutDevice.IpAddr = txtOutCamaraIP.Text;
            _OutDevice.IsSVoice = chkOutSmartVoice.IsChecked.Value;
            if (cbOutDeviceType.SelectedItem != null)
                _OutDevice.DeviceType = (DeviceType)(cbOutDeviceType.SelectedItem as EnumContext).EnumValue;
            if (cbOutBkType.SelectedItem != null)
                _OutDevice.ControllerType = (DeviceTypeBK)(cbOutBkType.SelectedItem as EnumContext).EnumValue;
            _OutGate.IsEnterConfirm = chkOutAutoConfirm.IsChecked.Value ? YesOrNo.Y : YesOrNo.N;
            // All five updates are attempted even after one fails, and updates that already
            // succeeded are not undone. Each failure appends its own message ending in a
            // semicolon, so an empty ErrorMsg means everything was saved. Example: if only the
            // exit gate update fails, ErrorMsg holds just that one message.
            string ErrorMsg = "";
            if (!ParkDeviceServices.Update(_EnterDevice))
            {
                ErrorMsg = "保存进通道设备失败;";
            }
            if (!ParkDeviceServices.Update(_OutDevice))
            {
                ErrorMsg += "保存出通道设备失败;";
            }
            if (!ParkGateServices.Update(_EnterGate))
            {
                ErrorMsg += "保存进通道失败;";
            }
            if (!ParkGateServices.Update(_OutGate))
            {
                ErrorMsg += "保存出通道失败;";
            }
            if (!ParkBoxServices.Update(_CurrBox))
            {
                ErrorMsg += "保存岗亭信息失败;";
            }
            if(!ErrorMsg.IsEmpty())
            {
                MessageHelper.Show(ErrorMsg, MessageType.Error, 5);
            }
            else
            {
                MessageHelper.Show("修改成功", MessageType.Error, 5);
            }
        }
    }
}
