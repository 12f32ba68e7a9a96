/*
 * Edits the parking holiday-date record for the current park, or creates one when none is passed
 * in. The constructor copies an existing record into the Saturday and Sunday check boxes and the
 * two date text boxes. On save, UpdateModel copies the controls back into a record, which
 * ParkHolidayDateServices then updates or adds. Only success sets DialogResult to true. Picking
 * days in either calendar rewrites the matching text box.
 */
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Services;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 节假日设置窗体
    /// </summary>
    public partial class HolidaySettingWin : BaseWindow
    {
        #region Field

        /// <summary>
        /// 当前节假日
        /// </summary>
        ParkHolidayDate _Model;

        #endregion Field

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        public HolidaySettingWin(Common.Entities.ParkHolidayDate model = null)
        {
            InitializeComponent();
            _Model = model;
            // The calendar display ranges are set only when a record is passed in; a new record
            // leaves the calendars at their defaults.
            if (_Model != null)
            {
                chkSataday.IsChecked = _Model.ContainSaturday;
                chkSunday.IsChecked = _Model.ContainSunday;
                txtHoliday.Text = _Model.HolidayDate;
                txtNoHoliday.Text = _Model.ExcludeDate;
                // For a current year Y, each calendar spans January 1 of Y-1 through December 31
                // of Y+10.
                calendarHoliday.DisplayDateStart = new DateTime(DateTime.Now.Year - 1, 1, 1);
                calendarHoliday.DisplayDateEnd = new DateTime(DateTime.Now.Year + 10, 12, 31);
                calendarNoHoliday.DisplayDateStart = new DateTime(DateTime.Now.Year - 1, 1, 1);
                calendarNoHoliday.DisplayDateEnd = new DateTime(DateTime.Now.Year + 10, 12, 31);
            }
        }

        #endregion Constructor

        #region Event

        /// <summary>
        /// 保存事件
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_Model != null)
                {

                    UpdateModel(_Model);

                    // On failure the method returns before setting DialogResult, so the window
                    // stays open and the user can retry.
                    if (!ParkHolidayDateServices.Update(_Model))
                    {
                        MessageHelper.Show("设置黑名单失败", MessageType.Error);
                        return;
                    }
                    this.DialogResult = true;
                }
                else
                {
                    ParkHolidayDate entity = new ParkHolidayDate();

                    UpdateModel(entity);

                    if (!ParkHolidayDateServices.Add(entity))
                    {
                        MessageHelper.Show("设置黑名单失败", MessageType.Error);
                        return;
                    }
                    // Keeping the added entity means a later save in this window updates that
                    // record instead of adding another.
                    _Model = entity;
                    this.DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and shown, and DialogResult is left unset, so the window
                // stays open.
                ExceptionsServices.AddExceptions(ex, "设置黑名单失败");
                MessageHelper.Show("设置黑名单失败", MessageType.Error);

            }
        }

        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="model"></param>
        private void UpdateModel(ParkHolidayDate model)
        {
            // IsChecked is a nullable bool, and .Value needs each check box to hold true or false,
            // not the indeterminate state.
            model.ContainSaturday = chkSataday.IsChecked.Value;
            model.ContainSunday = chkSunday.IsChecked.Value;
            model.HolidayDate = txtHoliday.Text;
            model.ExcludeDate = txtNoHoliday.Text;
            // Ties the record to the park currently held in ShareData, so ShareData.Parkinfo must
            // be set before saving.
            model.ParkingID = ShareData.Parkinfo.PKID;
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// 选择日期改变事件
        /// </summary>
        private void CalendarHoliday_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // Replaces any typed text with the selected days, each formatted yyyy-MM-dd and joined
            // by commas. For example, two selected days give two dates separated by a single
            // comma.
            this.txtHoliday.Text = calendarHoliday.SelectedDates.Join(",", c => c.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// 选择日期改变事件
        /// </summary>
        private void CalendarNoHoliday_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            this.txtNoHoliday.Text = calendarNoHoliday.SelectedDates.Join(",", c => c.ToString("yyyy-MM-dd"));
        }

        #endregion Event
    }
}
