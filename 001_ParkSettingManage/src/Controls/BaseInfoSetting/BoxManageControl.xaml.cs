/*
 * Implements a WPF control for a four-level drill-down: an area tree, the boxes of the selected
 * area, the gates of the selected box and the devices of the selected gate. On Loaded, the area
 * tree is rebuilt from the shared ShareData.Areas dictionary. Each later selection change clears
 * the lower levels and fills the next one from its service query. The add, modify and delete
 * buttons each check a permission code for the logged-in user, require the right selection, then
 * open an edit dialog or ask for confirmation. Box and gate changes are mirrored into the
 * ShareData.Boxs and ShareData.Gates dictionaries before the grid reloads; device changes only
 * reload the grid.
 */
using Common.Core;
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// BoxManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class BoxManageControl : UserControl
    {
        /// <summary>
        /// Holds the root nodes of the tree. These are areas with an empty MasterID, areas whose
        /// MasterID is not a key in ShareData.Areas, and areas whose AreaID was already present
        /// under their parent. Every other area lives in its parent's Areas list instead.
        /// </summary>
        private ObservableCollection<ParkArea> _Areas = new ObservableCollection<ParkArea>();
        /// <summary>
        /// Boxes of the selected area, gates of the selected box and devices of the selected gate.
        /// Each list is only ever cleared and refilled, never reassigned, so the bindings set in
        /// the constructor keep working.
        /// </summary>
        private ObservableCollection<ParkBox> _Models = new ObservableCollection<ParkBox>();
        private ObservableCollection<ParkGate> _GateModels = new ObservableCollection<ParkGate>();
        private ObservableCollection<ParkDevice> _DeviceModels = new ObservableCollection<ParkDevice>();
        public BoxManageControl()
        {
            InitializeComponent();

            // The bindings are made once, against these exact collection instances.
            trArea.ItemsSource = _Areas;
            dgModels.ItemsSource = _Models;
            dgGateModels.ItemsSource = _GateModels;
            dgDeviceModels.ItemsSource = _DeviceModels;

            // Loading is deferred to the Loaded event, which WPF can raise more than once; each
            // time, LoadData rebuilds the tree from scratch.
            this.Loaded += new RoutedEventHandler(BoxManageControl_Loaded);
            InitLan();
        }
        private void InitLan()
        {
            // Each lookup receives a language key plus the caption text as set in XAML. The gate
            // remark column and the box remark column share the key ln_ctr_remark.
            lbBoxManage.Text = LanguagerManager.GetLngValue("ln_ctr_boxmanage", lbBoxManage.Text);//岗亭管理
            lbDevicesmanage.Text = LanguagerManager.GetLngValue("ln_ctr_devicesmanage", lbDevicesmanage.Text);//设备管理
            lbGateManage.Text = LanguagerManager.GetLngValue("ln_ctr_gatemanage", lbGateManage.Text);//通道管理

            dcBoxIp.Header = LanguagerManager.GetLngValue("ln_ctr_boxip", dcBoxIp.Header.ToString());//岗亭IP
            dcBoxName.Header = LanguagerManager.GetLngValue("ln_ctr_boxname", dcBoxName.Header.ToString());//岗亭名称
            dcBoxNo.Header = LanguagerManager.GetLngValue("ln_ctr_boxno", dcBoxNo.Header.ToString());//岗亭编号

            dcDeviceIP.Header = LanguagerManager.GetLngValue("ln_ctr_deviceip", dcDeviceIP.Header.ToString());//设备IP
            dcDeviceNo.Header = LanguagerManager.GetLngValue("ln_ctr_deviceno", dcDeviceNo.Header.ToString());//设备编号
            dcDevicePort.Header = LanguagerManager.GetLngValue("ln_ctr_deviceport", dcDevicePort.Header.ToString());//设备端口
            dcDeviceType.Header = LanguagerManager.GetLngValue("ln_ctr_devicetype", dcDeviceType.Header.ToString());//设备类型

            dcGatename.Header = LanguagerManager.GetLngValue("ln_ctr_gatename", dcGatename.Header.ToString());//通道名称
            dcGateno.Header = LanguagerManager.GetLngValue("ln_ctr_gateno", dcGateno.Header.ToString());//通道编号
            dcGateRemark.Header = LanguagerManager.GetLngValue("ln_ctr_remark", dcGateRemark.Header.ToString());//备注
            dcIostate.Header = LanguagerManager.GetLngValue("ln_ctr_iostate", dcIostate.Header.ToString());//方向状态
            dcIsTempInOut.Header = LanguagerManager.GetLngValue("ln_ctr_tempinout", dcIsTempInOut.Header.ToString());//临时车机器出入标识
            dcOpenPlateBlurryMatch.Header = LanguagerManager.GetLngValue("ln_ctr_openplateblurrymatch", dcOpenPlateBlurryMatch.Header.ToString());//车牌模糊匹配
            dcRecordNo.Header = LanguagerManager.GetLngValue("ln_ctr_recordno", dcRecordNo.Header.ToString());//记录编号
            dcRemark.Header = LanguagerManager.GetLngValue("ln_ctr_remark", dcRemark.Header.ToString());//备注

            dcUserName.Header = LanguagerManager.GetLngValue("ln_ctr_username", dcUserName.Header.ToString());//用户名
            dcUserPwd.Header = LanguagerManager.GetLngValue("ln_ctr_userpwd", dcUserPwd.Header.ToString());//密码
        }
        void BoxManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }
        private void LoadData()
        {

            // Clearing all four levels means a reload shows no boxes, gates or devices left over
            // from an earlier selection.
            _Areas.Clear();
            _Models.Clear();
            _GateModels.Clear();
            _DeviceModels.Clear();

            // The area objects are shared through ShareData, so the same instances are reused by
            // every load.
            var datas = ShareData.Areas;
            foreach (var model in datas.Values)
            {
                // Resetting the links first is required. Without it, on a second load every child
                // would already be found in its parent's Areas list by the check below, and would
                // wrongly be added as a root.
                model.Areas.Clear();
                model.ParentArea = null;
            }
            // Links are made by key lookup rather than by visiting order, so the order of the
            // dictionary's values does not matter.
            foreach (var model in datas.Values)
            {
                // An empty MasterID, as judged by IsEmpty, marks a top-level area.
                if (model.MasterID.IsEmpty())
                {
                    _Areas.Add(model);
                }
                else
                {
                    if (datas.ContainsKey(model.MasterID))
                    {
                        var p = datas[model.MasterID];
                        model.ParentArea = p;
                        // If an area with the same AreaID is already under this parent, the
                        // duplicate is shown at the root instead of being nested twice.
                        if (p.Areas.Find(c => c.AreaID == model.AreaID) == null)
                        {
                            p.Areas.Add(model);
                        }
                        else
                        {
                            _Areas.Add(model);
                        }
                    }
                    else
                    {
                        // An area whose parent key is missing is kept visible as a root rather
                        // than dropped.
                        _Areas.Add(model);
                    }
                }
            }
        }
        /// <summary>
        /// 加载通道数据
        /// </summary>
        private void LoadGateData()
        {
            // Devices are cleared as well, because the gate they belonged to is no longer shown.
            _GateModels.Clear();
            _DeviceModels.Clear();


            var p = dgModels.SelectedItem as ParkBox;
            // With no box selected, both the gate and device grids stay empty.
            if (p == null)
            {
                return;
            }

            // Gates are always queried fresh from the service by the box's BoxID, not read from
            // ShareData.Gates.
            var datas = ParkGateServices.QueryByParkBoxRecordId(p.BoxID);
            foreach (var model in datas)
            {
                _GateModels.Add(model);
            }
        }
        /// <summary>
        /// 加载岗亭数据
        /// </summary>
        private void LoadBoxData()
        {
            // Clears every level below the area, so the loader does not rely on selection-change
            // events cascading from the emptied grids.
            _Models.Clear();
            _GateModels.Clear();
            _DeviceModels.Clear();

            var p = trArea.SelectedItem as ParkArea;
            if (p == null)
            {
                return;
            }

            // Boxes are queried by the selected tree node's AreaID. A child node yields only its
            // own boxes.
            var datas = ParkBoxServices.QueryByParkAreaId(p.AreaID);
            foreach (var model in datas)
            {
                _Models.Add(model);
            }
        }
        /// <summary>
        /// 加载设备数据
        /// </summary>
        private void LoadDeviceData()
        {
            _DeviceModels.Clear();

            var p = dgGateModels.SelectedItem as ParkGate;
            if (p == null)
            {
                return;
            }

            var datas = ParkDeviceServices.QueryParkDeviceByGateRecordId(p.GateID);

            foreach (var model in datas)
            {
                // DeviceTypeName is filled here from the enum's description, giving the grid a
                // display text for the type.
                model.DeviceTypeName = EnumHelper.GetDescription(model.DeviceType);
                _DeviceModels.Add(model);
            }
        }
        private void trArea_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            LoadBoxData();
        }
        private void dgModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadGateData();
        }

        private void dgGateModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadDeviceData();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Box operations use codes PK01010501, PK01010502 and PK01010503 for add, modify and
            // delete. A failed check shows a message and stops before any selection is read.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010501"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有增加岗亭信息的权限"), MessageType.Error, 5);
                return;
            }
            // A new box needs an owning area, so adding is refused when no tree node is selected.
            var area = trArea.SelectedItem as ParkArea;
            if (area == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请先选中要操作的项"), MessageType.Error, 5);
                return;
            }
            // A null second argument opens the dialog for a new box. The modify handler passes the
            // selected box instead.
            var win = new BoxEditWin(area, null);
            win.Owner = ShareData.MainWindow;
            // Only a true dialog result leads to caching and reloading. On cancel nothing changes.
            if (win.ShowDialog().Value)
            {
                // The saved box is cached only if its BoxID is not already a key, so an existing
                // entry is never overwritten here.
                if (!ShareData.Boxs.ContainsKey(win._model.BoxID))
                {
                    ShareData.Boxs.Add(win._model.BoxID, win._model);
                }
                // The grid is reloaded from the service rather than having the new box inserted
                // directly.
                LoadBoxData();
            }
        }
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010502"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有修改岗亭信息的权限"), MessageType.Error, 5);
                return;
            }

            // Without a selected area this returns silently, with no message, unlike the
            // missing-box case below.
            var area = trArea.SelectedItem as ParkArea;
            if (area == null)
            {
                return;
            }

            var model = dgModels.SelectedItem as ParkBox;
            if (model == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要修改的项"), MessageType.Error, 5);
                return;
            }
            var win = new BoxEditWin(area, model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // The cache is updated only for a BoxID it already holds, keyed by the originally
                // selected box. A box absent from the cache stays absent.
                if (ShareData.Boxs.ContainsKey(model.BoxID))
                {
                    ShareData.Boxs[model.BoxID] = win._model;
                }
                LoadBoxData();
            }
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010503"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有删除岗亭信息的权限"), MessageType.Error, 5);
                return;
            }

            var model = dgModels.SelectedItem as ParkBox;
            if (model == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要删除的项"), MessageType.Error, 5);
                return;
            }

            // Anything other than Yes cancels, before the service is called.
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要删除选中的项么？")) != MessageBoxResult.Yes)
            {
                return;
            }

            // The service delete comes first. The cache and grid are only touched when it reports
            // success, so a failed delete leaves both unchanged.
            if (!ParkBoxServices.Delete(model.BoxID))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "删除失败"), MessageType.Error, 5);
                return;
            }
            if (ShareData.Boxs.ContainsKey(model.BoxID))
            {
                ShareData.Boxs.Remove(model.BoxID);
            }
            // Only the deleted row is removed; the box list is not requeried.
            _Models.Remove(model);
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadBoxData();
        }

        private void btnAddGate_Click(object sender, RoutedEventArgs e)
        {
            // Gate operations use their own codes, PK01010601 to PK01010603, even though the
            // fallback texts mention boxes.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010601"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有增加岗亭信息的权限"), MessageType.Error, 5);
                return;
            }
            var model = dgModels.SelectedItem as ParkBox;
            if (model == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请先选中岗亭信息"), MessageType.Error, 5);
                return;
            }
            // The selected box is passed so the new gate can be tied to it.
            var win = new GateEditWin(model, null);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // As with boxes, an existing GateID entry in the cache is left untouched on add.
                if (!ShareData.Gates.ContainsKey(win._model.GateID))
                {
                    ShareData.Gates.Add(win._model.GateID, win._model);
                }
                LoadGateData();
            }
        }
        private void btnModifyGate_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010602"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有修改岗亭信息的权限"), MessageType.Error, 5);
                return;
            }
            // A box selection is required here too, because the dialog receives the box along with
            // the gate.
            var box = dgModels.SelectedItem as ParkBox;
            if (box == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请先选中岗亭信息"), MessageType.Error, 5);
                return;
            }
            var model = dgGateModels.SelectedItem as ParkGate;
            if (model == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要修改的项"), MessageType.Error, 5);
                return;
            }
            var win = new GateEditWin(box, model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // This is keyed by the GateID of the dialog's saved model, whereas box modify keys
                // by the selected box's BoxID.
                if (ShareData.Gates.ContainsKey(win._model.GateID))
                {
                    ShareData.Gates[win._model.GateID] = win._model;
                }
                LoadGateData();
            }
        }
        private void btnDeleteGate_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010603"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有删除岗亭信息的权限"), MessageType.Error, 5);
                return;
            }

            var model = dgGateModels.SelectedItem as ParkGate;
            if (model == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要删除的项"), MessageType.Error, 5);
                return;
            }

            if (MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要删除选中的项么？")) != MessageBoxResult.Yes)
            {
                return;
            }

            // As with boxes, the cache and grid change only after the service reports a successful
            // delete.
            if (!ParkGateServices.Delete(model.GateID))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "删除失败"), MessageType.Error, 5);
                return;
            }
            if (ShareData.Gates.ContainsKey(model.GateID))
            {
                ShareData.Gates.Remove(model.GateID);
            }
            _GateModels.Remove(model);
        }
        private void btnRefreshGate_Click(object sender, RoutedEventArgs e)
        {
            LoadGateData();
        }

        private void btnAddDevice_Click(object sender, RoutedEventArgs e)
        {
            // Device operations use codes PK01010701 to PK01010703.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010701"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有增加设备信息的权限"), MessageType.Error, 5);
                return;
            }
            var model = dgGateModels.SelectedItem as ParkGate;
            if (model == null)
            {
                // Without a selected gate, this returns without any message.
                return;
            }
            var win = new DeviceEditWin(model, null);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // Devices have no ShareData cache, so a successful save only requeries the device
                // grid.
                LoadDeviceData();
            }
        }
        private void btnModifyDevice_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010702"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有修改设备信息的权限"), MessageType.Error, 5);
                return;
            }
            var gate = dgGateModels.SelectedItem as ParkGate;
            if (gate == null)
            {
                return;
            }
            // The gate is checked first and fails silently; only a missing device selection shows
            // a message.
            var model = dgDeviceModels.SelectedItem as ParkDevice;
            if (model == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要修改的项"), MessageType.Error, 5);
                return;
            }
            var win = new DeviceEditWin(gate, model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                LoadDeviceData();
            }
        }
        private void btnDeleteDevice_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010703"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有删除设备信息的权限"), MessageType.Error, 5);
                return;
            }

            var model = dgDeviceModels.SelectedItem as ParkDevice;
            if (model == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要删除的项"), MessageType.Error, 5);
                return;
            }

            if (MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要删除选中的项么？")) != MessageBoxResult.Yes)
            {
                return;
            }

            // Deletion uses the device's DeviceID. The row is removed only when the service
            // returns true.
            if (!ParkDeviceServices.Delete(model.DeviceID))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "删除失败"), MessageType.Error, 5);
                return;
            }
            _DeviceModels.Remove(model);
        }
        private void btnRefreshDevice_Click(object sender, RoutedEventArgs e)
        {
            LoadDeviceData();
        }

        private void DgModels_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The modify handler is reused and ignores its sender and event arguments, so passing
            // null is harmless. The permission and selection checks still run on every
            // double-click.
            btnModify_Click(null, null);
        }

        private void DgGateModels_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnModifyGate_Click(null, null);
        }

        private void DgDeviceModels_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnModifyDevice_Click(null, null);
        }

        private void btnSetinoutRule_Click(object sender, RoutedEventArgs e)
        {
            //允许出入的车辆类型
            var gate = dgGateModels.SelectedItem as ParkGate;
            // The rule dialog works on a single gate, so a gate must be selected.
            if (gate == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要修改的项"), MessageType.Error, 5);
                return;
            }
            var win = new GateInOutRuleWin(gate);
            win.Owner = ShareData.MainWindow;
            // The dialog's result is not used, and no grid is reloaded afterwards.
            win.ShowDialog();
        }
        #region 添加设备类型
        private void BtnSettingDevice_Click(object sender, RoutedEventArgs e)
        {
            // This uses the same code as device modify, PK01010702. It needs no selection, since
            // the type dialog receives no arguments.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01010702"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "没有修改设备信息的权限"), MessageType.Error, 5);
                return;
            }
            var win = new SettingDeviceTypeWin();
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        #endregion
    }
}
