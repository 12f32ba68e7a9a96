/*
 * Shows a dialog that sets gate permissions in bulk for one car type, where only temporary and
 * monthly car types can be chosen. The constructor copies the qualifying car types and every gate
 * from the shared data into two bound collections and localizes the labels. The OK handler
 * validates the car type and gate choice, asks for confirmation, then saves the car type id and a
 * comma-joined gate id list in one service call. Ticking "all" sends an empty list and hides the
 * gate panel.
 */
using Common.Core;
using Common.Entities;
using Common.Services;
using Common.Services.Park;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// CarModifyGateWin.xaml 的交互逻辑
    /// </summary>
    public partial class CarModifyGateWin : BaseWindow
    {
        /// <summary>
        /// Filled once in the constructor with the car types whose base type is Temporary or Month,
        /// and bound to the car type combo box.
        /// </summary>
        private ObservableCollection<ParkCarType> _CarTypes = new ObservableCollection<ParkCarType>();
        /// <summary>
        /// Holds every shared gate; the OK handler reads each gate's IsChecked to build the id
        /// list.
        /// </summary>
        private ObservableCollection<ParkGate> _ParkGates = new ObservableCollection<ParkGate>();
        public CarModifyGateWin()
        {
            InitializeComponent();
            // The collections are bound before they are filled; ObservableCollection raises change
            // notifications, so items added afterwards still appear in the controls.
            cbCarType.ItemsSource = _CarTypes;
            lbGates.ItemsSource = _ParkGates;
            foreach (var item in ParkSetting.Common.ShareData.CarTypes.Values)
            {
                if (item.BaseTypeID == BaseCarType.Temporary || item.BaseTypeID == BaseCarType.Month)
                {
                    _CarTypes.Add(item);
                }
            }
            foreach (var item in ParkSetting.Common.ShareData.Gates.Values)
            {
                _ParkGates.Add(item);
            }
            // Selects the first qualifying car type; if none qualifies, nothing is selected and OK
            // shows the choose-car-type error.
            cbCarType.SelectedIndex = 0;

            // Each lookup passes the text already set in XAML as the second argument.
            Title = LanguagerManager.GetLngValue("ln_ctr_setgateview", this.Title);
            this.lbCartype.Text = LanguagerManager.GetLngValue("ln_ctr_cartypename", this.lbCartype.Text);
            chkAllPurview.Content = LanguagerManager.GetLngValue("ln_ctr_all", chkAllPurview.Content.ToString());
            this.lbGate.Text = LanguagerManager.GetLngValue("ln_ctr_gate", this.lbGate.Text);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The window stays disabled through validation, confirmation and saving to block
            // repeated clicks; every early return re-enables it.
            this.IsEnabled = false;

            ParkCarType carType = cbCarType.SelectedItem as ParkCarType;
            if (carType == null)
            {
                this.IsEnabled = true;
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_PleaseChoosecarmodel", "请选择车类."), MessageType.Error);
                return;
            }

            string gateIds = "";
            // With "all" ticked the checked gates are ignored and the id list stays empty.
            if (chkAllPurview.IsChecked.Value)
            {
                gateIds = "";
            }
            else
            {
                // Gate ids are joined with commas, for example "3,7,12". If "all" is unticked and
                // no gate is checked, the list would be empty like "all", so the user is asked to
                // choose a gate instead.
                gateIds = _ParkGates.FindCollection(g => g.IsChecked).Join(",", g => g.GateID);
                if (string.IsNullOrEmpty(gateIds))
                {
                    this.IsEnabled = true;
                    MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_PleaseChoosegate", "请选择通道."), MessageType.Error);
                    return;
                }
            }

            // The confirmation is owned by the main window rather than this dialog.
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, LanguagerManager.GetLngValue("ln_ctr_suretocontinue", "确定要批量设置通道权限么吗？")) != MessageBoxResult.Yes)
            {
                this.IsEnabled = true;
                return;
            }

            // If saving fails the dialog stays open and editable, so the user can retry or cancel.
            if (!ParkGrantServices.ModifyGatePurviews(carType.CarTypeID, gateIds))
            {
                this.IsEnabled = true;
                MessageHelper.Show(LanguagerManager.GetLngValue("ln_ctr_operationfailed", "修改失败."), MessageType.Error);
                return;
            }
            this.DialogResult = true;
        }

        private void ChkAllPurview_Checked(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked can fire while the XAML is still loading, before spGate is
            // assigned.
            if (this.spGate == null) return;
            this.spGate.Visibility = Visibility.Collapsed;
        }

        private void ChkAllPurview_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.spGate == null) return;
            this.spGate.Visibility = Visibility.Visible;
        }
    }
}
