/*
 * Collects a start time and a fee for one sub time period of a fee rule. On save it builds a
 * ParkFeeRuleEXSubTimePeriod into the public model field, which the caller reads once DialogResult
 * is true.
 */
using Common.Entities;
using Common.Services.Park;
using Framework.Utils.Helpers;
using System;
using System.Windows;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// SubTimePeriodEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class SubTimePeriodEditWin : Framework.Controls.BaseWindow
    {
        public ParkFeeRuleEXSubTimePeriod model = null;
        public SubTimePeriodEditWin()
        {
            InitializeComponent();
            dtTimeStart.Value = DateTime.Now.Date;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The picker starts at today's midnight, and a time of day of zero seconds is
            // rejected, so the user must pick a later time.
            if (dtTimeStart.Value.Value.TimeOfDay.TotalSeconds <= 0)
            {
                MessageHelper.Show("请输入有效时段");
                return;
            }
            model = new ParkFeeRuleEXSubTimePeriod();
            model.Fee = txtUnitFee.Text.ToDecimal();
            // Only the time of day is kept, as text such as 08:30:00.
            model.TimePeriod = dtTimeStart.Value.Value.ToString("HH:mm:ss");
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

    }
}
