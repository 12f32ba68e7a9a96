/*
 * Hosts the log views: one OperatorLogControl is created with this control and placed in gdContent
 * only when that panel is still empty.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.LogSetting
{
    /// <summary>
    /// LogSettingControl.xaml 的交互逻辑
    /// </summary>
    public partial class LogSettingControl : UserControl
    {
        OperatorLogControl _OperatorLogControl = new OperatorLogControl();
        public LogSettingControl()
        {
            InitializeComponent();

            if (gdContent.Children.Count <= 0)
            {
                gdContent.Children.Add(_OperatorLogControl);
            }
        }
        /// <summary>
        /// 右侧菜单选项变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLogin_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Like the other menu toggle handlers, this body is empty, so switching toggles leaves the
        /// operator log view in place.
        /// </summary>
        private void btnOperator_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void btnException_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
