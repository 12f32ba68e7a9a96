/*
 * Shows either the quick booth form (BoxFastSettingControl) or the full booth management view
 * (BoxManageControl) in a transition element, and a toggle switches between them. On load,
 * CanFastSetting picks the starting view from the language and the stored booth, gate and device
 * layout, and the toggle handlers are attached only after that choice. Each view is built on first
 * use and then reused. The quick form is offered only when the language is Chinese; for other
 * languages the toggle is hidden.
 */
using Common.Core;
using Common.Core.Enums;
using Framework.Utils.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Transitionals;
using Transitionals.Transitions;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// BoxViewControl.xaml 的交互逻辑
    /// </summary>
    public partial class BoxViewControl : UserControl
    {
        BoxManageControl _boxManageControl=null;
        BoxFastSettingControl _BoxFastSettingControl = null;
        public BoxViewControl()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(BoxViewControl_Loaded);
            Unloaded += new RoutedEventHandler(BoxViewControl_Unloaded);
            InitLan();
        }
      
        private void InitLan()
        { 
            LanguageType lan = LanguagerManager.LangType;
            // Hiding the toggle keeps users of other languages on the management view, because
            // CanFastSetting also returns false for them.
            if (lan != LanguageType.CN)
            {
                toggleSwitchDisplayMode.Visibility = Visibility.Collapsed;
            }
        }

        private bool CanFastSetting()
        {
            if (LanguagerManager.LangType != LanguageType.CN)
            {
                return false;
            }

            // These checks repeat the gate and device checks in BoxFastSettingControl.LoadData, so
            // the quick form is chosen at load only for that layout; the booth test here rejects
            // only counts above one.
            if (ParkSetting.Common.ShareData.Boxs.Count > 1)
            {
                return false;
            }
            if (ParkSetting.Common.ShareData.Gates.Count != 2)
            {
                return false;
            }
            List<Common.Entities.ParkGate> lstGate = ParkSetting.Common.ShareData.Gates.Values.ToList<Common.Entities.ParkGate>();
            var EnterGates = lstGate.FindCollection(c => c.IoState == Common.Entities.IoState.In);
            if (EnterGates.Count != 1)
            {
                return false;
            }
            var OutGates = lstGate.FindCollection(c => c.IoState == Common.Entities.IoState.Out);
            if (OutGates.Count != 1)
            {
                return false;
            }
            var enterdevices = Common.Services.ParkDeviceServices.QueryParkDeviceByGateRecordId(EnterGates[0].GateID);
            if (enterdevices.Count != 1)
            {
                return false;
            }
            var outdevices = Common.Services.ParkDeviceServices.QueryParkDeviceByGateRecordId(OutGates[0].GateID);
            if (outdevices.Count != 1)
            {
                return false;
            }
            return true;
        }

        private void SwitchFastSetting(bool iscyviria)
        {
            // A new StarTransition is set before every content change, so each switch is animated.
            SetTran();
            if (iscyviria)
            {
                // Views are created on first use and kept, so switching back reuses the same
                // instance instead of building a new one.
                if (_BoxFastSettingControl == null)
                {
                    _BoxFastSettingControl = new BoxFastSettingControl();
                }
                transitionElement.Content = _BoxFastSettingControl;
            }
            else
            {
                if (_boxManageControl == null)
                {
                    _boxManageControl = new BoxManageControl();
                }
                transitionElement.Content = _boxManageControl;
            }
        }

        private void SetTran()
        {
            transitionElement.Transition = new StarTransition();
        }

        void BoxViewControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the handlers on unload pairs with adding them in Loaded, so a control that
            // is loaded again does not get them twice and switch views twice per toggle.
            toggleSwitchDisplayMode.Checked -= new RoutedEventHandler(ToggleSwitchDisplayMode_Checked);
            toggleSwitchDisplayMode.Unchecked -= new RoutedEventHandler(ToggleSwitchDisplayMode_Unchecked);
        }

        void BoxViewControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (CanFastSetting())
            {
                // IsChecked is set before the Checked handler is attached, so it does not call
                // SwitchFastSetting a second time.
                toggleSwitchDisplayMode.IsChecked = true;
                SwitchFastSetting(true);
            }
            else
            {
                SwitchFastSetting(false);
            }
            toggleSwitchDisplayMode.Checked += new RoutedEventHandler(ToggleSwitchDisplayMode_Checked);
            toggleSwitchDisplayMode.Unchecked += new RoutedEventHandler(ToggleSwitchDisplayMode_Unchecked);
        }

        private void ToggleSwitchDisplayMode_Unchecked(object sender, RoutedEventArgs e)
        {
            SwitchFastSetting(false);
        }

        private void ToggleSwitchDisplayMode_Checked(object sender, RoutedEventArgs e)
        {
            SwitchFastSetting(true);
        }
    }
}
