/*
 * Code-behind for a user control: the constructor builds the XAML-defined content, and three
 * toggle-button Checked handlers are declared with empty bodies, so checking those buttons runs no
 * code here.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.SendCarSetting
{
    /// <summary>
    /// SendCarSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class SendCarSettingControl : UserControl
    {

        public SendCarSettingControl()
        {
            InitializeComponent();
        }

        private void btnSendCarState_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void btnSendCar_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void btnSendCarRecord_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
