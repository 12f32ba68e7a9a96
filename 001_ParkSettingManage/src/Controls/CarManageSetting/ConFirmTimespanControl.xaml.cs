/*
 * Holds one removable start/end date-time row whose properties read and write the two pickers
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    ///     ConFirmTimespanControl.xaml 的交互逻辑
    /// </summary>
    public partial class ConFirmTimespanControl : UserControl
    {
        public DateTime StartSpan
        {
            // Throws InvalidOperationException if the picker has been cleared, because the
            // nullable Value is read without a check.
            get { return this.dtConfirmStart.Value.Value; }
            set { this.dtConfirmStart.Value = value; }
        }

        public DateTime EndSpan
        {
            get { return this.dtConfirmEnd.Value.Value; }
            set { this.dtConfirmEnd.Value = value; }
        }

        public ConFirmTimespanControl()
        {
            this.InitializeComponent();
            this.dtConfirmStart.Value = DateTime.Now.Date;
            // The end defaults to one second before today's midnight, which is 23:59:59 of the
            // previous day.
            this.dtConfirmEnd.Value = DateTime.Now.Date.AddSeconds(-1);
        }

        private void btnRemoveTimespan_Click(object sender, RoutedEventArgs e)
        {
            // Only a StackPanel parent is handled; under any other parent the button does nothing.
            var panel = this.Parent as StackPanel;
            if (panel != null)
            {
                panel.Children.Remove(this);
            }
        }
    }
}
