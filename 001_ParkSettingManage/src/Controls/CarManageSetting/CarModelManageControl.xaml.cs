/*
 * Lists the car models of the current park in a grid and lets the user add, edit and delete them
 * through permission-checked actions. The grid is bound once to an observable collection, which
 * LoadData clears and refills from the service using the park's PKID. Besides the database, each
 * action keeps the shared ShareData.CarModels dictionary, keyed by CarModelID, in step. Edits
 * replace an existing entry, adds insert a missing one and deletes remove one. Other screens
 * reading that dictionary therefore see the change without reloading.
 */
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// CarModelManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class CarModelManageControl : UserControl
    {
        /// <summary>
        /// Bound to dgModes in the constructor and only ever cleared and refilled, so the binding
        /// never needs resetting.
        /// </summary>
        ObservableCollection<Common.Entities.ParkCarModel> _ParkCarModels = new ObservableCollection<Common.Entities.ParkCarModel>();
        public CarModelManageControl()
        {
            InitializeComponent();
            dgModes.ItemsSource = _ParkCarModels;
            LoadData();
            InitLan();
        }

        private void InitLan()
        {
            // Header.ToString requires each of these column headers to be set in XAML; the
            // language manager receives that text along with the key.
            dccarmodelname.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_carmodelname", dccarmodelname.Header.ToString());
            dcisdefault.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_isdefault", dcisdefault.Header.ToString());
            dcisnaturaday.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_isnaturaday", dcisnaturaday.Header.ToString());
            dcmaxchargefee.Header = Common.Core.LanguagerManager.GetLngValue("ln_ctr_maxchargefee", dcmaxchargefee.Header.ToString());
            if (Common.Core.LanguagerManager.LangType != Common.Core.Enums.LanguageType.CN)
            {
                lbremark.Visibility = Visibility.Collapsed;
            }
        }

        private void LoadData()
        {
            _ParkCarModels.Clear();
            // Loads only models belonging to the park in ShareData.Parkinfo, so Parkinfo must be
            // set before this control is constructed.
            var parkcarmodels = Common.Services.ParkCarModelServices.QueryByParkingId(ParkSetting.Common.ShareData.Parkinfo.PKID);
            foreach (var item in parkcarmodels)
            {
                _ParkCarModels.Add(item);
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020202"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error, 5);
                return;
            }
            var parkcarmodel = dgModes.SelectedItem as Common.Entities.ParkCarModel;
            if (parkcarmodel == null)
            {
                MessageHelper.Show("请选择要修改的车型", MessageType.Error, 5);
                return;
            }
            CarModelEditWin win = new CarModelEditWin(parkcarmodel);
            win.Owner = ParkSetting.Common.ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // The cached entry is replaced with the dialog's _model, not the grid row, and
                // only when the key is already cached. A model missing from the cache is not added
                // here.
                if (ShareData.CarModels.ContainsKey(parkcarmodel.CarModelID))
                {
                    ShareData.CarModels[parkcarmodel.CarModelID] = win._model;
                }
                LoadData();
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020201"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error, 5);
                return;
            }
            CarModelEditWin win = new CarModelEditWin(null);
            win.Owner = ParkSetting.Common.ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // The add is guarded by ContainsKey, so an entry already cached under that
                // CarModelID is never overwritten or added twice.
                if (!ShareData.CarModels.ContainsKey(win._model.CarModelID))
                {
                    ShareData.CarModels.Add(win._model.CarModelID, win._model);
                }
                LoadData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!Common.Services.SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020203"))
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), MessageType.Error, 5);
                return;
            }
            // Only the single SelectedItem is deleted, even if several rows are selected.
            var parkcarmodel = dgModes.SelectedItem as Common.Entities.ParkCarModel;
            if (parkcarmodel == null)
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要删除的车类"), MessageType.Error, 5);
                return;
            }
            if (MessageHelper.MessageYesNo(ParkSetting.Common.ShareData.MainWindow, Common.Core.LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要删除选中的项么？")) != MessageBoxResult.Yes)
            {
                return;
            }
            // The service delete runs first, so the cache entry is removed and the grid reloaded
            // only after the database call returns.
            Common.Services.ParkCarModelServices.Delete(parkcarmodel.CarModelID);
            if (ShareData.CarModels.ContainsKey(parkcarmodel.CarModelID))
            {
                ShareData.CarModels.Remove(parkcarmodel.CarModelID);
            }
            LoadData();
        }

        private void DgModes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the modify handler with null arguments, which it does not read,
            // so the permission and selection checks still apply.
            btnModify_Click(null, null);
        }
    }
}
