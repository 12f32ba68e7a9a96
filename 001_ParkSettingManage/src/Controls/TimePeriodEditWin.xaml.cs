/*
 * Creates or edits one time period of an area fee rule. Without a model, both pickers start at
 * today's date and save builds a new period. With a model, the fields are filled from it and save
 * writes the changes back into that same object. Start and end are kept as HH:mm:ss strings. The
 * caller reads the result from _Model after DialogResult is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common.Entities;
using Common.Utilities;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// TimePeriodEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class TimePeriodEditWin : BaseWindow
    {
        public TimePeriodEditWin(ParkFeeRuleEXTimePeriod model = null)
        {
            InitializeComponent();
            _Model = model;
            // Only the time of day is kept on save; today's date just gives the pickers a valid
            // starting value.
            dtTimeStart.Value = DateTime.Now.Date;
            dtTimeEnd.Value = DateTime.Now.Date;

            if (_Model != null)
            {
                // The combo index is cast directly to and from AvailableRange, so the item order
                // 不限/非工作日/工作日 must match that enum's values. It is set first: its
                // selection handler replaces the name, so the stored name is filled in after it.
                this.cbDatType.SelectedIndex = (int) model.AvailableRange;
                // The HH:mm:ss strings that save writes are turned back into DateTime values for
                // the pickers.
                this.dtTimeStart.Value = (DateTime)model.StartTime.ToDateTime();
                this.dtTimeEnd.Value =(DateTime) model.EndTime.ToDateTime();
                this.txtName.Text = model.TimePeriodName;
                this.txtfreeTime.Text = model.FreeTime.ToString();
                this.txtMaxFee.Text = model.MaxFee.ToString();
                this.txtUnitFee.Text = model.UnitFee.ToString();
                this.txtUnitTime.Text = model.UnitTimePeriod.ToString();
            }

        }

        /// <summary>
        /// 区域时段规则
        /// </summary>
        public ParkFeeRuleEXTimePeriod _Model = null;


        #region 事件
        /// <summary>
        /// 保存事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The name is the only field checked; numeric text goes through ToDecimal and ToInt
            // without further checks.
            if (txtName.Text.IsEmpty())
            {
                Framework.Utils.Helpers.MessageHelper.Show("请输入名称");
                return;
            }

            if (_Model == null)
            {
                _Model = new ParkFeeRuleEXTimePeriod();
                _Model.AvailableRange = (AvailableRange) cbDatType.SelectedIndex;
                // Value.Value requires both pickers to hold a value. Example: a start of 08:30 is
                // stored as "08:30:00".
                _Model.EndTime = dtTimeEnd.Value.Value.ToString("HH:mm:ss");
                _Model.StartTime = dtTimeStart.Value.Value.ToString("HH:mm:ss");
                _Model.TimePeriodName = txtName.Text;
                _Model.UnitFee = txtUnitFee.Text.ToDecimal();
                _Model.UnitTimePeriod = txtUnitTime.Text.ToInt();
                _Model.MaxFee = txtMaxFee.Text.ToDecimal();
                _Model.FreeTime = txtfreeTime.Text.ToInt();

                DialogResult = true;
            }
            else
            {
                // Writing into the caller's object means AreaFeeRuleEditWin's period list holds
                // the changes without adding the period again.
                _Model.AvailableRange = (AvailableRange)cbDatType.SelectedIndex;
                _Model.EndTime = dtTimeEnd.Value.Value.ToString("HH:mm:ss");
                _Model.StartTime = dtTimeStart.Value.Value.ToString("HH:mm:ss");
                _Model.TimePeriodName = txtName.Text;
                _Model.UnitFee = txtUnitFee.Text.ToDecimal();
                _Model.UnitTimePeriod = txtUnitTime.Text.ToInt();
                _Model.MaxFee = txtMaxFee.Text.ToDecimal();
                _Model.FreeTime = txtfreeTime.Text.ToInt();

                DialogResult = true;
            }
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void CbDatType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The check guards against the handler firing during InitializeComponent. Choosing a
            // day type overwrites any typed name with that type's default label, for example index
            // 0 gives 不限.
            if (txtName == null) return;
            if(cbDatType.SelectedIndex == 0)
                txtName.Text="不限";
            else if (cbDatType.SelectedIndex == 1)
                txtName.Text = "非工作日收费";
            else if (cbDatType.SelectedIndex == 2)
                txtName.Text = "工作日收费";
        }

        #endregion
    }
}
