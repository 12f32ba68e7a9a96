/*
 * Lets the operator set a new end date for one monthly grant when there is no order. The
 * constructor fills in the plate, the name and both date pickers. LoadPlatenumberFee then looks up
 * the car's last record that has not exited. When the grant has lapsed, or the car entered on or
 * before its begin date, it asks RateProcesser for the rate result at the current time. The day
 * buttons move the new end date forward, and saving after a yes/no confirmation writes only the
 * GID and new end date, then logs the change.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Framework.Controls;
using Framework.Utils.Helpers;
using Framework.Utils.Enums;
using Common.Entities;
using Common.Services;
using ParkSetting.Common;
using Common.Services.Park;
using Common.Entities.Parking;
using Common.Entities.Validation;
using Common.CarInOutValidation;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 月租自定义续期
    /// </summary>
    public partial class MonthCustomizeLimitWin : BaseWindow
    {
        ParkGrantView _Model = null;

        /// <summary>
        /// Rate result for the car still inside. It stays null when there is no open record, no
        /// area, or when the grant is still valid and the car entered after its begin date.
        /// </summary>
        ResultAgs _currResultAgs = null;

        ParkIORecord _parkIORecord = null;

        public MonthCustomizeLimitWin(ParkGrantView model)
        {
            InitializeComponent();

            _Model = model;

            txtPlatenumber.Text = _Model.PlateNo;
            txtUserName.Text = _Model.EmployeeName;

            // An EndDate of DateTime.MinValue counts as unset, so both pickers start at today's
            // date instead.
            dtOlddateEnd.Value = _Model.EndDate == DateTime.MinValue ? DateTime.Now.Date : _Model.EndDate;
            dtNewdateEnd.Value = _Model.EndDate == DateTime.MinValue ? DateTime.Now.Date : _Model.EndDate;

            LoadPlatenumberFee(model.PlateNo);
        }

        /// <summary>
        /// 加载费用
        /// </summary>
        /// <param name="platenumber">The platenumber.</param>
        private void LoadPlatenumberFee(string platenumber)
        {
            _currResultAgs = null;
            _parkIORecord = ParkIORecordServices.QueryCarLastNotExitIORecord(ShareData.Parkinfo.PKID, platenumber);
            if (_parkIORecord == null)
            {
                //车场里访问不到的订单没办法计费
                return;
            }

            // The grant is still valid and the car entered after its begin date, so nothing is
            // computed and _currResultAgs stays null.
            if (_Model.EndDate > DateTime.Now && _parkIORecord.EntranceTime > _Model.BeginDate)
            {
                //续期期未到，而且有进场，不存定金
                return;
            }

            ParkGate parkGate = new ParkGate()
            {
                IoState = IoState.Out
            };
            if (_parkIORecord.AreaID.IsEmpty())
            {
                return;
            }
            // The area of the open record and the current time decide the rate result kept in
            // _currResultAgs.
            _currResultAgs = RateProcesser.VerificationAndGetRateResult(_parkIORecord.PlateNumber, _parkIORecord.AreaID, DateTime.Now);

            if (_currResultAgs == null)
            {
                return;
            }
            if (_currResultAgs.Rate == null || _currResultAgs.Rate.UnPayAmount <= 0)
            {
                return;
            }
            ParkGate entranceGate = null;
            if (!_parkIORecord.EntranceGateID.IsEmpty())
            {
                entranceGate = ParkGateServices.QueryByRecordId(_parkIORecord.EntranceGateID);
            }
        }

        #region "按钮事件"

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!dtNewdateEnd.Value.HasValue)
            {
                MessageHelper.Show("请选择开始和结束日期");
                return;
            }
            // The operator must confirm because the extension is saved with no order behind it.
            if (Framework.Utils.Helpers.MessageHelper.MessageYesNo(this, "自定义有效期，没有订单信息，确定要继续吗？") != System.Windows.MessageBoxResult.Yes)
            {
                return;
            }

            var grants=new List<ParkGrant>();
            // Only GID and EndDate are set, so UpdateEndTime receives a one-item list naming the
            // grant and its new end date.
            var item=new ParkGrant();
            item.GID = _Model.GID;
            item.EndDate = dtNewdateEnd.Value.Value;
            grants.Add(item);
            bool result = ParkGrantServices.UpdateEndTime(grants);

            if (!result)
            {
                MessageHelper.Show("续期失败");
                return;
            }
            // The log stores the new end date as yyyy-MM-dd, without the time part.
            OperateLogServices.AddOperateLog("车辆管理", "自定义续期", OperateType.Update, string.Format("自定义续期,没有订单信息,有效期:{0}",dtNewdateEnd.Value.Value.ToString("yyyy-MM-dd")));
           

            MessageHelper.Show("续期成功");

            DialogResult = true;
        }

        #endregion

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnAddOne_Click(object sender, RoutedEventArgs e)
        {
            //增加一天
            if (!dtNewdateEnd.Value.HasValue)
            {
                return;
            }
            // Adds to the new end date currently shown, so presses stack: +1 then +2 ends three
            // days after the starting value.
            dtNewdateEnd.Value = dtNewdateEnd.Value.Value.AddDays(1);

        }

        private void btnAddTwo_Click(object sender, RoutedEventArgs e)
        {
            //增加二天
            if (!dtNewdateEnd.Value.HasValue)
            {
                return;
            }
            dtNewdateEnd.Value=dtNewdateEnd.Value.Value.AddDays(2);
        }

        private void btnAddThree_Click(object sender, RoutedEventArgs e)
        {
            //增加三天
            if (!dtNewdateEnd.Value.HasValue)
            {
                return;
            }
            dtNewdateEnd.Value = dtNewdateEnd.Value.Value.AddDays(3);
        }
    }
}
