/*
 * Hosts one of two fee-rule editors in gdContent and lets the user switch between them with a
 * toggle, which is hidden for non-CN languages. The parking lot's NewFeeUnit flag picks the
 * editor. Y shows FeeRuleExSettingControl with the toggle unchecked, and otherwise
 * FeeRuleSettingControl is shown with it checked. Each switch asks for confirmation and stores the
 * new flag through ParkingServices.Update. Toggle handlers are attached on Loaded and removed on
 * Unloaded, so reloading the control never stacks duplicate handlers.
 */
using Common.Core;
using Common.Services;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// FeeRuleManageControl.xaml 的交互逻辑
    /// </summary>
    public partial class FeeRuleManageControl : UserControl
    {


        /// <summary>
        /// Both editors are created lazily and then kept, so switching back and forth reuses the
        /// same instances and keeps their state.
        /// </summary>
        private FeeRuleExSettingControl _FeeRuleExSettingControl = null;
        private FeeRuleSettingControl _FeeRuleSettingControl = null;

        public FeeRuleManageControl()
        {
            InitializeComponent();

            if (ShareData.Parkinfo.NewFeeUnit == Common.Entities.YesOrNo.Y)
            {
                SwitchFeeRule(true);
            }
            else
            {
                SwitchFeeRule(false);
            }

            this.Loaded += FeeRuleManageControl_Loaded;

            this.Unloaded += FeeRuleManageControl_Unloaded;

            InitLan();

        }

        private void InitLan()
        {
            if (LanguagerManager.LangType!=Common.Core.Enums.LanguageType.CN)
            {
                this.toggleSwitchDisplayMode.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void FeeRuleManageControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // These removals pair with the additions in the Loaded handler. A new delegate of the
            // same method removes the earlier one, including the one added by method group.
            this.toggleSwitchDisplayMode.Checked -= new RoutedEventHandler(ToggleSwitchDisplayMode_Checked);
            this.toggleSwitchDisplayMode.Unchecked -= new RoutedEventHandler(ToggleSwitchDisplayMode_Unchecked);
        }

        private void FeeRuleManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting IsChecked before the handlers are attached keeps the initial state from
            // raising a confirmation prompt. SwitchFeeRule writes nothing here, because the flag
            // already matches.
            if (ShareData.Parkinfo.NewFeeUnit == Common.Entities.YesOrNo.Y)
            {
                SwitchFeeRule(true);

                this.toggleSwitchDisplayMode.IsChecked = false;
            }
            else
            {
                SwitchFeeRule(false);

                this.toggleSwitchDisplayMode.IsChecked = true;

            }
            this.toggleSwitchDisplayMode.Checked += ToggleSwitchDisplayMode_Checked;
            this.toggleSwitchDisplayMode.Unchecked += new RoutedEventHandler(ToggleSwitchDisplayMode_Unchecked);
        }

        private void ToggleSwitchDisplayMode_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking means the user wants the new fee rule. The prompt defaults to No.
            if (MessageBox.Show("切换收费规则后，需要重启收费端才可生效。是否确认切换收费规则?", "切换收费规则注意事项", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                SwitchFeeRule(true);
            }
            else
            {
                // When the user declines, the toggle is set back to checked with the Checked
                // handler detached. Otherwise reverting would call that handler and ask a second
                // time.
                this.toggleSwitchDisplayMode.Checked -= new RoutedEventHandler(ToggleSwitchDisplayMode_Checked);
                this.toggleSwitchDisplayMode.IsChecked = true;
                this.toggleSwitchDisplayMode.Checked += new RoutedEventHandler(ToggleSwitchDisplayMode_Checked);
            }
        }

        private void ToggleSwitchDisplayMode_Checked(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("切换收费规则后，需要重启收费端才可生效。是否确认切换收费规则?", "切换收费规则注意事项", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                SwitchFeeRule(false);
            }
            else
            {
                // Same revert as in the Unchecked handler, mirrored: the toggle goes back to
                // unchecked without raising Unchecked.
                this.toggleSwitchDisplayMode.Unchecked -= new RoutedEventHandler(ToggleSwitchDisplayMode_Unchecked);
                this.toggleSwitchDisplayMode.IsChecked = false;
                this.toggleSwitchDisplayMode.Unchecked += new RoutedEventHandler(ToggleSwitchDisplayMode_Unchecked);

            }

        }

        private void SwitchFeeRule(bool isfeeleex)
        {
            // Clearing first guarantees that exactly one editor is hosted after the call.
            gdContent.Children.Clear();
            if (isfeeleex)

            {
                if (_FeeRuleExSettingControl == null)
                {
                    _FeeRuleExSettingControl = new FeeRuleExSettingControl();
                }
                gdContent.Children.Add(_FeeRuleExSettingControl);


                // The parking record is written only when the flag actually changes, so the
                // constructor and Loaded calls with a matching flag cause no service update.
                if (ShareData.Parkinfo.NewFeeUnit != Common.Entities.YesOrNo.Y)
                {
                    ShareData.Parkinfo.NewFeeUnit = Common.Entities.YesOrNo.Y;
                    ParkingServices.Update(ShareData.Parkinfo, true);
                }

            }

            else
            {
                if (_FeeRuleSettingControl == null)
                {
                    _FeeRuleSettingControl = new FeeRuleSettingControl();
                }
                gdContent.Children.Add(_FeeRuleSettingControl);

                if (ShareData.Parkinfo.NewFeeUnit == Common.Entities.YesOrNo.Y)
                {
                    // Any value other than Y already counts as the old rule, so only a Y is
                    // rewritten to N.
                    ShareData.Parkinfo.NewFeeUnit = Common.Entities.YesOrNo.N;
                    ParkingServices.Update(ShareData.Parkinfo, true);
                }
            }

        }
    }
}
