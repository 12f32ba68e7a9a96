/*
 * Works out a test fee for a chosen time range. Which constructor was used decides the
 * calculation: a ParkAreaFeeRuleEX goes through FeeRulePlugin, and a ParkFeeRuleView goes through
 * ParkFeeRuleServices.TestCalculateFee by its FeeRuleID. The range defaults to today from midnight
 * to 1 AM. The result is written into txtUnitFee, and the window stays open.
 */
using Common.CarInOutValidation;
using Common.Core;
using Common.Entities;
using Common.Services.Park;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Windows;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// TestFeeWin.xaml 的交互逻辑
    /// </summary>
    public partial class TestFeeWin : Framework.Controls.BaseWindow
    {
        FeeRulePlugin _FeeRulePlugin = null;
        ParkAreaFeeRuleEX _ParkAreaFeeRuleEX = null;
        ParkSettingManage.Controls.CarManageSetting.ParkFeeRuleView _ParkFeeRuleView = null;
        public TestFeeWin(ParkAreaFeeRuleEX feerule)
        {
            InitializeComponent();
            _ParkAreaFeeRuleEX = feerule;
            _FeeRulePlugin = new FeeRulePlugin(ShareData.Parkinfo.PKID);
            dtTimeStart.Value = DateTime.Now.Date;
            dtTimeEnd.Value = DateTime.Now.Date.AddHours(1);

        }

        /// <summary>
        /// No plugin is created in this constructor. btnSave_Click uses the plugin only when
        /// _ParkFeeRuleView is null, which is the case only with the other constructor.
        /// </summary>
        public TestFeeWin(ParkSettingManage.Controls.CarManageSetting.ParkFeeRuleView feerule)
        {
            InitializeComponent();
            _ParkFeeRuleView = feerule;
            dtTimeStart.Value = DateTime.Now.Date;
            dtTimeEnd.Value = DateTime.Now.Date.AddHours(1);

        }


        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (_ParkFeeRuleView == null)
            {
                // GetAmount is called with the picked start and end times and fixed flag
                // arguments.
                txtUnitFee.Text = _FeeRulePlugin.GetAmount(_ParkAreaFeeRuleEX, false, dtTimeStart.Value.Value, dtTimeEnd.Value.Value, true, true).ToString();
            }
            else
            {
                txtUnitFee.Text = ParkFeeRuleServices.TestCalculateFee(dtTimeStart.Value.Value, dtTimeEnd.Value.Value, _ParkFeeRuleView.FeeRuleID).ToString();

            }
        }


        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
