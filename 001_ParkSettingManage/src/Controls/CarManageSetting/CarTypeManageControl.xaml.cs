/*
 * Shows and maintains the car types of the current parking lot in a grid, with add, modify, delete
 * and refresh actions. LoadData is the single path that fills the grid: it queries the service and
 * derives the display text for each row. Each edit action first checks the login user's permission
 * code, then opens CarTypeEditWin as a modal dialog. Only when the dialog is accepted does it
 * update the shared ShareData.CarTypes cache and reload. Deletion goes straight to the service
 * after a yes/no confirmation, then removes the cache entry and reloads.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using Common.Core;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// CarTypeManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class CarTypeManageControl : UserControl
    {
        /// <summary>
        /// The grid is bound to this one instance in the constructor, so LoadData clears and
        /// refills it instead of replacing it, and the grid follows each change.
        /// </summary>
        ObservableCollection<ParkCarType> _ParkCarTypes = new ObservableCollection<ParkCarType>();

        public CarTypeManageControl()
        {
            InitializeComponent();

            dgModes.ItemsSource = _ParkCarTypes;

            LoadData();

            InitLan();
        }

        /// <summary>
        /// Each column header is replaced by its localized text, and the header text set in the
        /// markup is the fallback; the remark label stays visible only for the CN language type.
        /// </summary>
        private void InitLan()
        {
            dcaffirmin.Header = LanguagerManager.GetLngValue("ln_ctr_affirmin", dcaffirmin.Header.ToString());
            dcaffirmout.Header = LanguagerManager.GetLngValue("ln_ctr_affirmout", dcaffirmout.Header.ToString());
            dcallowlose.Header = LanguagerManager.GetLngValue("ln_ctr_allowlose", dcallowlose.Header.ToString());
            dcamount.Header = LanguagerManager.GetLngValue("ln_ctr_monthamount", dcamount.Header.ToString());
            dcbasecartype.Header = LanguagerManager.GetLngValue("ln_ctr_basecartype", dcbasecartype.Header.ToString());
            dccarnolike.Header = LanguagerManager.GetLngValue("ln_ctr_carnolike", dccarnolike.Header.ToString());
            dccartypename.Header = LanguagerManager.GetLngValue("ln_ctr_cartypename", dccartypename.Header.ToString());
            dcinouteditcar.Header = LanguagerManager.GetLngValue("ln_ctr_inouteditcar", dcinouteditcar.Header.ToString());
            dclotoccupy.Header = LanguagerManager.GetLngValue("ln_ctr_lotoccupy", dclotoccupy.Header.ToString());
            dcoverdue.Header = LanguagerManager.GetLngValue("ln_ctr_overdue", dcoverdue.Header.ToString());
            dcrepeatin.Header = LanguagerManager.GetLngValue("ln_ctr_repeatin", dcrepeatin.Header.ToString());
            dcrepeatout.Header = LanguagerManager.GetLngValue("ln_ctr_repeatout", dcrepeatout.Header.ToString());

            if (LanguagerManager.LangType!=Common.Core.Enums.LanguageType.CN)
            {
                lbremark.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        void LoadData()
        {
            // Clearing first makes every reload a full replacement, so rows deleted elsewhere
            // disappear and no row is listed twice.
            _ParkCarTypes.Clear();

            var types = ParkCarTypeServices.QueryParkCarTypeByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in types)
            {
                // The StrXxx properties are display text only, filled here because the service
                // returns only the enum values.
                item.StrBaseType = Common.Utilities.Helpers.EnumHelper.GetDescription(item.BaseTypeID);
                // Only two labels exist for each enum. OverdueToTemp.ConvertTemporary gets the
                // convert-to-temporary text and any other value gets the no-access text. LotOccupy
                // on the next line is mapped the same way, with SwitchTemporary as its converting
                // value.
                item.StrOverdueToTemp = item.OverdueToTemp == OverdueToTemp.ConvertTemporary ? LanguagerManager.GetLngValue("ln_ctr_converttemporary", "转临停进出") : LanguagerManager.GetLngValue("ln_ctr_noaccess", "禁止进出");
                item.StrLotOccupy = item.LotOccupy == LotOccupy.SwitchTemporary ? LanguagerManager.GetLngValue("ln_ctr_converttemporary", "转临停进出") : LanguagerManager.GetLngValue("ln_ctr_noaccess", "禁止进出");
                _ParkCarTypes.Add(item);
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // The permission check comes before the selection check, so a user without rights sees
            // the permission error even when nothing is selected.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020102"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), Framework.Utils.Enums.MessageType.Error);
                return;
            }

            ParkCarType cartype = dgModes.SelectedItem as ParkCarType;
            if (cartype == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要修改的车类"), Framework.Utils.Enums.MessageType.Error);
                return;
            }
            CarTypeEditWin edit = new CarTypeEditWin(cartype);
            edit.Owner = ShareData.MainWindow;
            // A cancelled dialog leaves both the cache and the grid untouched.
            if (edit.ShowDialog().Value)
            {
                // Only an entry that is already cached is replaced with the dialog's model. A car
                // type missing from ShareData.CarTypes stays missing here and is only reloaded
                // into the grid.
                if (ShareData.CarTypes.ContainsKey(cartype.CarTypeID))
                {
                    ShareData.CarTypes[cartype.CarTypeID] = edit._model;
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
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020101"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), Framework.Utils.Enums.MessageType.Error);
                return;
            }


            CarTypeEditWin edit = new CarTypeEditWin(null);
            edit.Owner = ShareData.MainWindow;
            if (edit.ShowDialog().Value)
            {
                // The key guard keeps Dictionary.Add from throwing when the new CarTypeID is
                // already cached.
                if (!ShareData.CarTypes.ContainsKey(edit._model.CarTypeID))
                {
                    ShareData.CarTypes.Add(edit._model.CarTypeID, edit._model);
                }
                LoadData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020103"))
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_nopermissiontoedit", "你无权进行此操作"), Framework.Utils.Enums.MessageType.Error);
                return;
            }


            ParkCarType cartype = dgModes.SelectedItem as ParkCarType;
            if (cartype == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要修改的车类"), Framework.Utils.Enums.MessageType.Error);
                return;
            }


            // Any answer other than Yes, including closing the prompt, cancels the delete.
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要删除选中的项么？")) != MessageBoxResult.Yes)
            {
                return;
            }
            // The service delete runs before the cache removal and the reload. If the service
            // throws, the cache and the grid keep the old entry.
            ParkCarTypeServices.Delete(cartype.CarTypeID);
            if (ShareData.CarTypes.ContainsKey(cartype.CarTypeID))
            {
                ShareData.CarTypes.Remove(cartype.CarTypeID);
            }
            LoadData();
        }

        private void DgModes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on a row reuses the modify path, with its permission and selection
            // checks; the handler never reads its sender or args, so passing null is harmless.
            btnModify_Click(null, null);
        }
    }
}
