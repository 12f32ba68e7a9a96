/*
 * Points the chart's items at the same collection as the DataGrid named dgincar, found through
 * this control's parent. Rows added to or removed from that collection then show up in the chart.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.StatisticsSetting
{
    /// <summary>
    /// 月报柱状图：显示同一月报界面表格（dgincar）中的各月实收金额，随表格行的增减更新
    /// </summary>
    public partial class MonthDetailsViewControl : UserControl
    {
        public MonthDetailsViewControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the parent is not a FrameworkElement or has no dgincar in its name scope, the
            // chart stays empty. The grid's ItemsSource is read once per load, so replacing it
            // later is not picked up.
            DataGrid grid = (Parent as FrameworkElement)?.FindName("dgincar") as DataGrid;
            if (grid != null)
            {
                icMonths.ItemsSource = grid.ItemsSource;
            }
        }
    }
}
