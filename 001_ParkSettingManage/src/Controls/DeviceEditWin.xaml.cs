/*
 * Provides a modal WPF dialog that adds a new parking device to a gate or edits an existing one.
 * The constructor fills the device-type and controller-type combo boxes from enums, then either
 * copies an existing ParkDevice into the controls or proposes the next device number. Choosing a
 * device type fills port, user and password defaults for that type and shows or hides the
 * car-position checkbox. On save, UpdateModel copies every control back into a ParkDevice, which
 * ParkDeviceServices then updates or adds, and the dialog closes with DialogResult true only when
 * that call succeeds. Helper buttons let the user pick a host IP or launch a vendor's external
 * camera setup tool.
 */
using Common.Core;
using Common.Core.Enums;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// DeviceEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceEditWin : BaseWindow
    {
        /// <summary>
        /// The device being edited, or null while adding. btnSave_Click uses null to choose between
        /// Add and Update, and after a successful Add it holds the new record.
        /// </summary>
        ParkDevice _model = null;
        /// <summary>
        /// The gate the device belongs to. UpdateModel reads only its GateID, so it must not be
        /// null when saving.
        /// </summary>
        ParkGate _gate = null;
        /// <summary>
        /// Bound as the ItemsSource of the device-type combo box, so items added here appear in the
        /// list directly.
        /// </summary>
        ObservableCollection<EnumContext> _Devicetypes = new ObservableCollection<EnumContext>();
        /// <summary>
        /// Bound as the ItemsSource of the controller-type combo box. Its contents depend on the
        /// platform address, as the constructor shows.
        /// </summary>
        ObservableCollection<EnumContext> _Bktypes = new ObservableCollection<EnumContext>();
        /// <summary>
        /// Pass model as null to add a new device under gate, or pass an existing device to edit
        /// it.
        /// </summary>
        public DeviceEditWin(ParkGate gate,ParkDevice model=null)
        {
            InitializeComponent();
            _model = model;
            _gate = gate;
            cbDeviceType.ItemsSource = _Devicetypes;
            cbBkType.ItemsSource = _Bktypes;
            // Only non-obsolete device types are offered. They are sorted by Description in
            // descending order rather than by enum value, so SelectedIndex 0 picks the first item
            // of that sorted list.
            List<EnumContext> DeviceTypeList = EnumHelper.GetEnumContextListWithNoObsolete(typeof(DeviceType));
            
            DeviceTypeList = DeviceTypeList.OrderByDescending(c => c.Description).ToList();
            foreach (EnumContext ec in DeviceTypeList)
            {
                    _Devicetypes.Add(ec);
            }
            // Controller types are filtered by the configured platform address. When it contains
            // the specific host name, only AKCOLOLED is added and the display mode is forced to
            // index 1. Otherwise every controller type is added. The continue skips the
            // unconditional Add below.
            foreach (EnumContext ec in EnumHelper.GetEnumContextList(typeof(DeviceTypeBK)))
            {
                if (ShareData.Parkinfo.PlatformIP.Contains("interface.parkcloud.example"))
                {
                    if (ec.EnumValue == (int)DeviceTypeBK.AKCOLOLED)
                    {
                        _Bktypes.Add(ec);
                        cbDisplayType.SelectedIndex =1;
                    }
                    continue;
                }
                _Bktypes.Add(ec);
            }
            // Sets default selections before any model values are applied. The edit branch then
            // overrides them with the stored types.
            cbDeviceType.SelectedIndex = 0;
            cbBkType.SelectedIndex = 0;
            // The port, user and password assignments come after the device type is selected. The
            // stored values therefore stay in the boxes even though the selection handler writes
            // per-type defaults into the same fields.
            if (_model != null)
            {
                txtDeviceNo.Text = model.DeviceNo;
                cbBkType.SelectedItem = _Bktypes.Find(c => c.EnumValue == (int)model.ControllerType);
                cbDeviceType.SelectedItem = _Devicetypes.Find(c => c.EnumValue == (int)model.DeviceType);
                // DisplayMode and NoeffectOpenGate are stored as plain combo indexes, so the order
                // of items in those combo boxes must match the stored numbers. UpdateModel writes
                // the indexes back the same way.
                cbDisplayType.SelectedIndex =(int)model.DisplayMode;
                txtIP.Text = model.IpAddr;
                txtPort.Text = model.IpPort.ToString();
                chkIscap.IsChecked = model.IsCapture;
                chkCarbit.IsChecked = model.IsCarBit;
                chkContionsControl.IsChecked = model.IsContestDev;
                chkUseMonitor.IsChecked = model.IsMonitor;
                chkSmartVoice.IsChecked = model.IsSVoice;
                txtUser.Text = model.UserName;
                txtPwd.Text = model.UserPwd;
                cbSendOpenGate.SelectedIndex = (int)model.NoeffectOpenGate;
                chkIsAutotriggetNoPlate.IsChecked = model.IsAutotriggetNoPlate;
                chkcollaborate.IsChecked = model.Iscollaborate;
            }
            else
            {
                // The proposed number is the current maximum id plus one, left-padded with zeros
                // to four characters. For example, a maximum of 27 gives "0028". PadLeft never
                // truncates, so a maximum of 9999 gives "10000". Nothing here checks that the
                // number is unique.
                int Id = ParkDeviceServices.GetDeviceMaxId();
                txtDeviceNo.Text = (Id + 1).ToString().PadLeft(4, '0');
                // New devices default to the JH2 controller type.
                cbBkType.SelectedItem = _Bktypes.Find(c => c.EnumValue == (int)DeviceTypeBK.JH2);
            }
            InitLan();
        }

        /// <summary>
        /// Replaces visible captions with localized strings. The current caption is passed as the
        /// fallback to each lookup, so a missing key leaves the XAML text unchanged.
        /// </summary>
        void InitLan()
        {
            this.Title = LanguagerManager.GetLngValue("ln_ctr_devicesmanage", this.Title);
            this.gb485.Header = LanguagerManager.GetLngValue("ln_ctr_485setting", gb485.Header.ToString());
            this.lb485Type.Text = LanguagerManager.GetLngValue("ln_ctr_485type", lb485Type.Text);
            this.lbDeviceIP.Text = LanguagerManager.GetLngValue("ln_ctr_deviceip", lbDeviceIP.Text);
            this.lbDeviceNo.Text = LanguagerManager.GetLngValue("ln_ctr_deviceno", lbDeviceNo.Text);
            this.lbDevicePort.Text = LanguagerManager.GetLngValue("ln_ctr_deviceport", lbDevicePort.Text);
            this.lbDeviceType.Text = LanguagerManager.GetLngValue("ln_ctr_devicetype", lbDeviceType.Text);
            this.lbDisplayModel.Text = LanguagerManager.GetLngValue("ln_ctr_displaymodel", lbDisplayModel.Text);
            this.lbPwd.Text = LanguagerManager.GetLngValue("ln_login_pwd", lbPwd.Text);
            this.lbuser.Text = LanguagerManager.GetLngValue("ln_login_dbuser", lbuser.Text);
            this.chkSmartVoice.Content = LanguagerManager.GetLngValue("ln_ctr_Tbuiv", chkSmartVoice.Content.ToString());
            // In any language other than Chinese, the advanced options panel and the camera-tool
            // button are hidden. This also makes btnSetupCameraTool_Click unreachable through the
            // UI.
            if (LanguagerManager.LangType != LanguageType.CN)
            {
                this.wpgaoji.Visibility = Visibility.Hidden;
                this.btnSetupCameraTool.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The only validation is a non-empty device number. IP, port and the other fields are
        /// saved as typed.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtDeviceNo.Text.IsEmpty())
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_entername", "请输入编号"), Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            // In edit mode the existing _model is changed in place before the service call. If
            // Update fails, _model already holds the edited values while the window stays open for
            // another try.
            if (_model != null)
            {
                UpdateModel(_model);
                if (!ParkDeviceServices.Update(_model))
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "修改通道失败"), Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
            }
            else
            {
                ParkDevice model = new ParkDevice();
                UpdateModel(model);
                // On failure the window stays open and DialogResult is left unset, so the user can
                // correct the input and save again.
                if (!ParkDeviceServices.Add(model))
                {
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "添加通道失败"), Framework.Utils.Enums.MessageType.Warning);
                    return;
                }
                else
                {
                    // From here on the window treats the newly added record as the one being
                    // edited.
                    _model = model;
                }
            }
            // Setting DialogResult closes a window shown with ShowDialog and returns true to the
            // caller. It is reached only after a successful Add or Update.
            DialogResult = true;
        }

        /// <summary>
        /// Copies the form into the given model. Both combo boxes must have a selection, because
        /// their SelectedItem is cast and dereferenced directly. The checkboxes must not be in the
        /// indeterminate state, because IsChecked.Value is read.
        /// </summary>
        void UpdateModel(ParkDevice model)
        {
            model.ControllerType = (DeviceTypeBK)(this.cbBkType.SelectedItem as EnumContext).EnumValue;
            model.DeviceNo = this.txtDeviceNo.Text;
            model.DeviceType = (DeviceType)(this.cbDeviceType.SelectedItem as EnumContext).EnumValue;
            model.DisplayMode = this.cbDisplayType.SelectedIndex;
            model.GateID = _gate.GateID;
            model.IpAddr = this.txtIP.Text;
            // The port text goes through the ToInt extension. The per-type defaults include an
            // empty port for huaehao, so that extension decides what an empty box becomes.
            model.IpPort = this.txtPort.Text.ToInt();
            model.IsCapture = chkIscap.IsChecked.Value;
            model.IsCarBit = chkCarbit.IsChecked.Value;
            model.IsMonitor = chkUseMonitor.IsChecked.Value;
            model.IsSVoice = chkSmartVoice.IsChecked.Value;
            // PortType is always saved as COM, whatever the device type or IP.
            model.PortType = PortType.COM;
            model.UserName=this.txtUser.Text;
            model.UserPwd=this.txtPwd.Text;
            model.NoeffectOpenGate = cbSendOpenGate.SelectedIndex;
            model.IsAutotriggetNoPlate =chkIsAutotriggetNoPlate.IsChecked.Value;
            model.Iscollaborate = chkcollaborate.IsChecked.Value;
            // IsContestDev is always saved as true. The value loaded into chkContionsControl in
            // the constructor is not read back here.
            model.IsContestDev = true;
        }


        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Fills connection defaults for the newly chosen device type. It returns early when the
        /// selection is cleared, because the cast below would otherwise dereference null.
        /// </summary>
        private void cbDeviceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbDeviceType.SelectedItem == null)
            {
                return;
            }
            int type = (cbDeviceType.SelectedItem as EnumContext).EnumValue;
            // The IP box is unlocked on every change so that only the WDQRCode case below leaves
            // it read-only. Switching away from WDQRCode therefore makes the IP editable again.
            txtIP.IsReadOnly = false;
            // Each case overwrites port, user and password with that type's defaults. For example,
            // choosing hk gives port 8000 and admin/admin, and choosing hx gives port 0 with blank
            // credentials. Any value the user typed earlier is replaced.
            switch (type)
            {
                case (int)DeviceType.dh:
                case (int)DeviceType.zh_car: //宗化车牌摄像机
                    txtPort.Text = "37777";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.hk:
                    txtPort.Text = "8000";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.hy:
                    txtPort.Text = "80";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.hx:
                    txtPort.Text = "0";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.taipan:
                    txtPort.Text = "5000";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.ytsl:
                    txtPort.Text = "0";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.yisui:
                    txtPort.Text = "30000";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.fldz:
                    txtPort.Text = "7";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.dhheitian:
                    txtPort.Text = "37777";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.tianhuaconvenient:
                case (int)DeviceType.tianhua: 
                    txtPort.Text = "12345";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.lxc:
                    txtPort.Text = "5000";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.chuwei:
                    txtPort.Text = "8888";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.heiying:
                    txtPort.Text = "5000";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.juanzi:
                    txtPort.Text = "50001";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.jiayan:
                    txtPort.Text = "8557";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.xinlu:
                    txtPort.Text = "9527";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.dahao:
                    txtPort.Text = "8099";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.jiewei:
                    txtPort.Text = "8088";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                // xinlinchuang and any type without a case keep whatever port and credentials are
                // already in the boxes.
                case (int)DeviceType.xinlinchuang:
                    break;
                case (int)DeviceType.yeto:
                    txtPort.Text = "5000";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.winjoin:
                    txtPort.Text = "4001";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                // WDQRCode is the only type that sets a fixed IP and locks the IP box against
                // editing.
                case (int)DeviceType.WDQRCode:
                    txtPort.Text = "8000";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    txtIP.Text = "203.0.113.10";
                    txtIP.IsReadOnly = true;
                    break;
                case (int)DeviceType.WDQRCodeSheShi:
                    txtPort.Text = "8000";
                    txtUser.Text = "";
                    txtPwd.Text = "FFFFFFFF";
                    break;
                case (int)DeviceType.hbdq:
                    txtPort.Text = "5000";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.keya:
                    txtPort.Text = "0";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.emt:
                    txtPort.Text = "0";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.llvision:
                    txtPort.Text = "8090";
                    txtUser.Text = "";
                    txtPwd.Text = "12345678";
                    break;
                case (int)DeviceType.aobo:
                    txtPort.Text = "8800";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.chuwei_usb:
                    txtPort.Text = "8800";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.lianrui:
                    txtPort.Text = "7788";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.gardeto:
                    txtPort.Text = "5566";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                // ankuaiface also clears the IP box, unlike most other types, which leave the IP
                // untouched.
                case (int)DeviceType.ankuaiface:
                    txtPort.Text = "9000";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    txtIP.Text = "";
                    break;
                case (int)DeviceType.hangyang:
                    txtPort.Text = "7200";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.weigeng:
                    txtPort.Text = "8849";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.yingshijingjian:
                    txtPort.Text = "8234";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.jingli:
                    txtPort.Text = "21003";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.huaehao:
                    txtPort.Text = "";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.diyi:
                    txtPort.Text = "8080";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.hanbangqiqiao:
                    txtPort.Text = "30000";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.dhheibaibing:
                    txtPort.Text = "7788";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.gengchen:
                    txtPort.Text = "4201";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.xindalu:
                    txtPort.Text = "9008";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.feishen:
                    txtPort.Text = "9527";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.huanling:
                    txtPort.Text = "6060";
                    txtUser.Text = "admin";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.huanling_wifi:
                    txtPort.Text = "80";
                    txtUser.Text = "admin";
                    txtPwd.Text = "123456";
                    break;
                case (int)DeviceType.juanzi_usb:
                    txtPort.Text = "17788";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.yingshi:
                    txtPort.Text = "49152";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.lianrui_rtsp:
                    txtPort.Text = "21003";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.Baolan:
                    txtPort.Text = "80";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.lingpai:
                    txtPort.Text = "6000";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.baolan_http:
                    txtPort.Text = "80";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                case (int)DeviceType.wangchu_rtsp:
                    txtPort.Text = "0";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.hanglv:
                    txtPort.Text = "8080";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.keyadc:
                    txtPort.Text = "8866";
                    txtUser.Text = "";
                    txtPwd.Text = "";
                    break;
                case (int)DeviceType.hiklatch:
                    txtPort.Text = "8857";
                    txtUser.Text = "admin";
                    txtPwd.Text = "admin";
                    break;
                default:
                    break;
            }
            // The car-position checkbox is offered only for fldz and hangyang. For every other
            // type it is hidden and unchecked, so UpdateModel saves IsCarBit as false for them.
            if (type == (int)DeviceType.fldz|| type== (int)DeviceType.hangyang)
            {
                chkCarbit.Visibility = Visibility.Visible;
            }
            else
            {
                chkCarbit.Visibility = Visibility.Hidden;
                chkCarbit.IsChecked = false;
            }
        }

        /// <summary>
        /// Opens the host IP picker owned by the main window. The IP box is overwritten only when
        /// the picker returns true. A cancelled picker leaves the current text as it is.
        /// </summary>
        private void btnSelectIp_Click(object sender, RoutedEventArgs e)
        {
            ParkSettingManage.Windows.HostIPSelectWin win = new ParkSettingManage.Windows.HostIPSelectWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                this.txtIP.Text = win.CurrIP;
            }
        }

        /// <summary>
        /// Starts a vendor's configuration tool for the selected camera type. Only yisui, hy and hx
        /// are supported, and every other type gets a warning.
        /// </summary>
        private void btnSetupCameraTool_Click(object sender, RoutedEventArgs e)
        {
            if (cbDeviceType.SelectedItem == null)
            {
                MessageHelper.Show("请选择相机类型", Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            int type = (cbDeviceType.SelectedItem as EnumContext).EnumValue;
            if (type != (int)DeviceType.yisui && type != (int)DeviceType.hy && type != (int)DeviceType.hx)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "该类型不支持"), Framework.Utils.Enums.MessageType.Warning);
                return;
            }
            try
            {
                // The running assembly's directory is found by cutting the full path at its last
                // backslash. It becomes the working directory of the launched tool.
                string currFullPath = Assembly.GetExecutingAssembly().Location;  //获取程序集文件完整文件名
                currFullPath = currFullPath.Substring(0, currFullPath.LastIndexOf('\\'));
                ProcessStartInfo Sinfo = new ProcessStartInfo();
                // yisui and hx use bare executable names, while hy uses a path under the
                // application base directory. The three checks match the supported types allowed
                // above, so FileName is always set before Process.Start.
                if (type == (int)DeviceType.yisui )
                {
                    Sinfo.FileName = "QYCameraTool.exe";
                }
                else if(type == (int)DeviceType.hx)
                {
                    Sinfo.FileName = "HXCameraTool.exe";
                }
                else if (type == (int)DeviceType.hy)
                {
                    Sinfo.FileName = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "//HYCameraTool//LPRConfigTool.exe";
                }
                Sinfo.WorkingDirectory = currFullPath;
                Process.Start(Sinfo);
            }
            catch
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "没有找到对应程序"), Framework.Utils.Enums.MessageType.Warning);
            }

        }
    }
}
