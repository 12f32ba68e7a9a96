/*
 * Lists the basic fee rules of the current parking lot in one grid, filling in area, car model and
 * car type names from dictionaries held in ShareData. The grid is bound once to _ParkFeeRules.
 * LoadData clears and refills that list, and it runs in the constructor, after a confirmed add or
 * edit, and on refresh. Delete removes the row locally instead of reloading. The holiday and
 * fee-test buttons open modal windows without refreshing afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core;

using Common.Entities;
using Common.Services;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
using ParkSetting.Common;
using Common.Services.Park;
using Common.Entities.Parking;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// FeeRuleSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class FeeRuleSettingControl : UserControl
    {
        //收费规则，
        private ObservableCollection<ParkFeeRuleView> _ParkFeeRules = new ObservableCollection<ParkFeeRuleView>();

        public FeeRuleSettingControl()
        {
            InitializeComponent();
            dgAreaFeerule.ItemsSource = this._ParkFeeRules;
            // Data loads in the constructor, so each new instance queries the service at once. No
            // Loaded guard is involved.
            LoadData();
            InitLang();
        }

        private void InitLang()
        {
            // Each header's current XAML text is the fallback when no translation is found, so
            // this must run after InitializeComponent.
            dcRuleName.Header = LanguagerManager.GetLngValue("ln_ctr_Rulename", dcRuleName.Header.ToString());
            dcareaname.Header = LanguagerManager.GetLngValue("ln_ctr_areaname", dcareaname.Header.ToString());
            dcfeetype.Header = LanguagerManager.GetLngValue("ln_ctr_Ruletype", dcfeetype.Header.ToString());
            dccarmodelname.Header = LanguagerManager.GetLngValue("ln_ctr_carmodelname", dccarmodelname.Header.ToString());
            dccartypename.Header = LanguagerManager.GetLngValue("ln_ctr_cartypename", dccartypename.Header.ToString());
            if (LanguagerManager.LangType != 0)
            {//不是中文-》则是英文-》
                btnHoliday.Visibility = Visibility.Collapsed;//蛋疼外国放节日干嘛啦
                // Any LangType other than 0 hides the holiday button and the remark column.
                dcRemark.Visibility = Visibility.Collapsed;//同上
            }
        }
        private void LoadData()
        {
            this._ParkFeeRules.Clear();
            var feeRule = ParkFeeRuleServices.QueryParkFeeRuleByParkingId(ShareData.Parkinfo.PKID);
            foreach (var f in feeRule)
            {
                var model = ParkFeeRuleExtensions.ToParkFeeRuleView(f);
                // Each name is resolved by id from the ShareData dictionaries. A missing key
                // leaves the name as ToParkFeeRuleView set it.
                if (ShareData.Areas.ContainsKey(model.AreaID))
                {
                    model.AreaName = ShareData.Areas[model.AreaID].AreaName;
                }
                if (ShareData.CarModels.ContainsKey(model.CarModelID))
                {
                    model.CarModelName = ShareData.CarModels[model.CarModelID].CarModelName;
                }
                if (ShareData.CarTypes.ContainsKey(model.CarTypeID))
                {
                    model.CarTypeName = ShareData.CarTypes[model.CarTypeID].CarTypeName;
                }
                this._ParkFeeRules.Add(model);
            }
        }

        private void DgAreaFeerule_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reuses the modify handler with its selection check. That handler never reads sender
            // or e, so nulls are fine.
            this.btnModify_Click(null, null);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var win = new FeeRuleEditWin(null);
            win.Owner = ShareData.MainWindow;
            // The list reloads only when the editor's dialog result is true.
            if (win.ShowDialog().Value)
            {
                this.LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgAreaFeerule.SelectedItem == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择收费规则"),MessageType.Error);
                return;
            }

            var model = this.dgAreaFeerule.SelectedItem as ParkFeeRuleView;
            var win = new FeeRuleEditWin(model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                this.LoadData();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgAreaFeerule.SelectedItem == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择收费规则"),MessageType.Error);
                return;
            }

            if (MessageHelper.MessageYesNo(this, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要删除选中的项么？")) != MessageBoxResult.Yes)
            {
                return;
            }

            var model = this.dgAreaFeerule.SelectedItem as ParkFeeRuleView;
            // Deletes by FeeRuleID. Only on success is the row removed from the bound list, which
            // updates the grid without another query. On failure the list is left unchanged.
            bool re = ParkFeeRuleServices.Delete(model.FeeRuleID);
            if (!re)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "删除失败"),MessageType.Error);
                return;
            }
            this._ParkFeeRules.Remove(model);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }

        private void btnTestFee_Click(object sender, RoutedEventArgs e)
        {
            var model = this.dgAreaFeerule.SelectedItem as ParkFeeRuleView;
            if (model == null)
            {
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_selectitemtomodify", "请选择要操作的项"),MessageType.Error);
                return;
            }
            // The selected view row is passed straight to the fee test window, with no re-query.
            var win = new TestFeeWin(model);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnHoliday_Click(object sender, RoutedEventArgs e)
        {
            // Passes the first holiday record for the lot. Nothing reloads when the window closes.
            var obj = ParkHolidayDateServices.QueryFirstParkHolidayDateByParkingID(ShareData.Parkinfo.PKID);
            var win = new HolidaySettingWin(obj);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

    }
}
