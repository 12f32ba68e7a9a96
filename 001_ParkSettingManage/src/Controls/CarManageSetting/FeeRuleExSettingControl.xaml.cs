/*
 * Manages two linked grids of extended fee rules for the current parking lot: car-type rules in
 * the upper grid, and the per-area rules of whichever car-type rule is selected in the lower one.
 * Each grid is bound once to its own collection, and reloads clear and refill that collection in
 * place. Selecting a car-type rule loads the area grid. The add, modify and delete handlers check
 * a permission code, then open a modal editor or ask for confirmation, and reload only the grid
 * they changed.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Core;
using Common.Entities;
using Common.Services;
using Common.Utilities.Helpers;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// FeeRuleExSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class FeeRuleExSettingControl : UserControl
    {
        /// <summary>
        /// Makes LoadData run on the first Loaded event only; WPF raises Loaded again each time the
        /// control is re-attached to the visual tree.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Backing list for dgModels. It stays one instance so the binding set in the constructor
        /// keeps working across reloads.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ParkCarTypeFeeRuleEX> _FeeRuleExes = new System.Collections.ObjectModel.ObservableCollection<ParkCarTypeFeeRuleEX>();
        /// <summary>
        /// Backing list for dgAreaFeerule. It holds only the area rules of the currently selected
        /// car-type rule.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ParkAreaFeeRuleEX> _ParkAreaFeeRuleEXs = new System.Collections.ObjectModel.ObservableCollection<ParkAreaFeeRuleEX>();

        public FeeRuleExSettingControl()
        {
            this.InitializeComponent();
            this.dgModels.ItemsSource = this._FeeRuleExes;
            this.dgAreaFeerule.ItemsSource = this._ParkAreaFeeRuleEXs;
            Loaded += FeeRuleManageControl_Loaded;
            InitLang();
        }

        private void InitLang()
        {
            // Any LangType other than 0 hides the holiday button.
            if (LanguagerManager.LangType != 0)
            {//不是中文-》则是英文-》
                this.btnHoliday.Visibility = Visibility.Collapsed;//蛋疼外国放节日干嘛啦
            }
        }

        private void FeeRuleManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.isLoaded)
            {
                return;
            }

            this.isLoaded = true;
            this.LoadData();
        }

        private void LoadData()
        {
            // The area list is cleared too: after a reload the selected car-type rule may be gone,
            // and dgModels_SelectionChanged ignores a null selection, so old area rows would
            // otherwise stay visible.
            this._FeeRuleExes.Clear();
            this._ParkAreaFeeRuleEXs.Clear();

            foreach (ParkCarTypeFeeRuleEX model in ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByParkingID(ShareData.Parkinfo.PKID))
            {
                // Fills display text for the three cross-rule enum values from their enum
                // descriptions.
                model.StrCrossRegionalRule = EnumHelper.GetDescription(model.CrossRegionalRule);
                model.StrCrossUnitDayPattern = EnumHelper.GetDescription(model.CrossUnitDayPattern);
                model.StrCrossUnitDayRule = EnumHelper.GetDescription(model.CrossUnitDayRule);
                this._FeeRuleExes.Add(model);
            }
        }

        private void LoadAreaFeeRuleData(ParkCarTypeFeeRuleEX rule)
        {
            this._ParkAreaFeeRuleEXs.Clear();
            // Does one area lookup per row by PKAreaID. If the area is not found, AreaName keeps
            // whatever value the query returned.
            foreach (var model in ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(rule.RecordID))
            {
                var area = ParkAreaServices.QueryByRecordId(model.PKAreaID);
                if (area != null)
                {
                    model.AreaName = area.AreaName;
                }
                model.StrCrossPhaseRegionalRule = EnumHelper.GetDescription(model.CrossPhaseRegionalRule);

                this._ParkAreaFeeRuleEXs.Add(model);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Every handler that changes data first checks the logged-in user against a permission
            // code. Add, modify and delete each have their own code.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020301"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error);
                return;
            }
            // No existing rule is passed, unlike modify. The grid reloads only when the dialog
            // returns true.
            var win = new FeeRuleExEditWin(null);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                this.LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020302"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error);
                return;
            }

            // The grid row object itself is handed to the editor.
            var model = this.dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (model == null)
            {
                MessageHelper.Show("请选择要修改的项", MessageType.Error);
                return;
            }
            var win = new FeeRuleExEditWin(model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                this.LoadData();
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020303"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error);
                return;
            }

            ParkCarTypeFeeRuleEX model = this.dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (model == null)
            {
                MessageHelper.Show("请选择要删除的项", MessageType.Error);
                return;
            }

            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes)
            {
                return;
            }
            // Only the car-type rule record is deleted here, by its RecordID. LoadData then also
            // empties the area grid.
            ParkCarTypeFeeRuleEXServices.Delete(model.RecordID);
            this.LoadData();
        }

        private void dgModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the lower grid in step with the upper selection. A null selection, as during a
            // reload, is ignored and leaves the area rows as they are.
            var model = this.dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (model == null)
            {
                return;
            }
            this.LoadAreaFeeRuleData(model);
        }

        private void btnAddAreaRule_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same permission code as btnAdd_Click. An area rule can only be added under
            // a selected car-type rule, which is passed to the editor with it.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020301"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error);
                return;
            }

            var carTypeFeeRule = this.dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (carTypeFeeRule == null)
            {
                MessageHelper.Show("请先选择车型规则", MessageType.Error);
                return;
            }

            var win = new AreaFeeRuleEditWin(carTypeFeeRule, null);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                this.LoadAreaFeeRuleData(carTypeFeeRule);
            }
        }

        private void btnModifyAreaRule_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020302"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error);
                return;
            }

            // Both a car-type rule and an area rule must be selected. If either is missing, the
            // handler returns without a message, so a double-click with nothing selected does
            // nothing.
            var carTypeFeeRule = this.dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (carTypeFeeRule == null)
            {
                return;
            }

            var areaFeeRule = this.dgAreaFeerule.SelectedItem as ParkAreaFeeRuleEX;
            if (areaFeeRule == null)
            {
                return;
            }
            var win = new AreaFeeRuleEditWin(carTypeFeeRule, areaFeeRule);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // Only the area rules of the same car-type rule are reloaded, so the upper grid's
                // selection is kept.
                this.LoadAreaFeeRuleData(carTypeFeeRule);
            }
        }

        private void btnDeleteAreaRule_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020303"))
            {
                MessageHelper.Show("你无权进行此操作", MessageType.Error);
                return;
            }
            var carTypeFeeRule = this.dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (carTypeFeeRule == null)
            {
                return;
            }

            var areaFeeRule = this.dgAreaFeerule.SelectedItem as ParkAreaFeeRuleEX;
            if (areaFeeRule == null)
            {
                MessageHelper.Show("请选择要删除的项", MessageType.Error);
                return;
            }

            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes)
            {
                return;
            }
            // Deletes the area rule by its RecordID, then reloads the area rules of the
            // still-selected car-type rule.
            ParkAreaFeeRuleEXServices.Delete(areaFeeRule.RecordID);
            this.LoadAreaFeeRuleData(carTypeFeeRule);
        }

        private void btnRefreshAreaRule_Click(object sender, RoutedEventArgs e)
        {
            var model = this.dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (model == null)
            {
                return;
            }
            this.LoadAreaFeeRuleData(model);
        }

        private void DgModels_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reuses the modify handler, including its permission and selection checks. That
            // handler never reads sender or e, so nulls are fine.
            this.btnModify_Click(null, null);
        }

        private void DgAreaFeerule_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.btnModifyAreaRule_Click(null, null);
        }

        private void btnHoliday_Click(object sender, RoutedEventArgs e)
        {
            // Holiday dates are looked up by parking lot, not by rule, so no selection is needed.
            // The first record for the lot goes to the window, and nothing reloads afterwards.
            var obj = ParkHolidayDateServices.QueryFirstParkHolidayDateByParkingID(ShareData.Parkinfo.PKID);
            var win = new HolidaySettingWin(obj);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

        private void btnTestFee_Click(object sender, RoutedEventArgs e)
        {
            var carTypeFeeRules = this.dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (carTypeFeeRules == null)
            {
                return;
            }

            var areaFeeRule = this.dgAreaFeerule.SelectedItem as ParkAreaFeeRuleEX;
            if (areaFeeRule == null)
            {
                MessageHelper.Show("请选择要操作的项", MessageType.Error);
                return;
            }
            // Re-queries the area rules instead of using the grid row, takes the first one with
            // the same PKAreaID, and attaches the selected car-type rule before the fee test
            // window receives it.
            var lst = ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(carTypeFeeRules.RecordID);
            var current = lst.Find(a => a.PKAreaID == areaFeeRule.PKAreaID);
            current.CarTypeFeeRuleEX = carTypeFeeRules;
            var win = new TestFeeWin(current);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }

    }
}
