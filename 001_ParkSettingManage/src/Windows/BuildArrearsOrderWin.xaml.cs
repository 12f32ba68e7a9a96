/*
 * Creates a cash arrears order for a vehicle still recorded inside the park, tied to the park
 * event passed in, whose picture the constructor shows. btnFind looks up the in-park temporary
 * record by partial plate and asks RateProcesser for the fee up to the event's RecTime. It keeps
 * the record in CurrIORecord and the fee in Arrearsmoney. btnSave builds a ParkOrder from them, so
 * a successful search must come first. Each search clears both fields first, so a failed search
 * leaves no stale record behind.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Utilities;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// BuildArrearsOrderWin.xaml 的交互逻辑
    /// </summary>
    public partial class BuildArrearsOrderWin : BaseWindow
    {
        /// <summary>
        /// Set only by a successful search; Save refuses to run while it is null.
        /// </summary>
        private Common.Entities.Parking.ParkIORecord CurrIORecord = null;
        /// <summary>
        /// 当前事件记录
        /// </summary>
        private Common.Entities.Parking.ParkEvent Eventreocrd = null;
        /// <summary>
        /// Reset to 0 on each search. It stays 0 when the rate result or its Rate is null, which
        /// blocks saving.
        /// </summary>
        private decimal Arrearsmoney = 0;//截至当前时间的欠费

        public BuildArrearsOrderWin(Common.Entities.Parking.ParkEvent eventreocrd)
        {
            InitializeComponent();

            // The event must not be null, since its PictureName is read here and its RecTime is
            // read by search and save.
            Eventreocrd = eventreocrd;

            GetContrastsImage(Eventreocrd.PictureName);

        }

        /// <summary>
        /// Accepts an absolute path or one relative to the park's ImagePath. The path is tried as
        /// given, then combined with ImagePath. If neither file exists, the image is left
        /// unchanged. Exceptions are only logged.
        /// </summary>
        private void GetContrastsImage(string path)
        {
            try
            {
                string imagepath = path;
                FileInfo fileInfo = new FileInfo(path); // 实例化FileInfo类
                if (fileInfo.Exists == false)
                {
                    imagepath = System.IO.Path.Combine(ShareData.Parkinfo.ImagePath, path); ;
                }

                if (File.Exists(imagepath))
                {
                    img.Source = null;//先清除

                    img.Source = ImageHelper.LoadBitmapByFileName(imagepath, 600);
                }
            }
            catch (Exception ex)
            {
                ShareData.Loger.Error(ex);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (CurrIORecord == null)
            {
                MessageHelper.Show("未查到对应的记录");
                return;
            }
            if (Arrearsmoney <= 0)
            {
                MessageHelper.Show("未产生费用");
                return;
            }

            ParkOrder order = new ParkOrder();
            // The new GUID serves as both record ID and order number. TagID links the order to the
            // in-park IO record.
            order.RecordID = GuidGenerator.GetGuidString();
            order.OrderNo = order.RecordID;
            order.TagID = CurrIORecord.RecordID;
            order.PayWay = OrderPayWay.PayCash;
            order.Amount = Arrearsmoney;
            order.DiscountAmount = 0;
            // The whole fee is recorded as paid in cash, with no discount and no unpaid remainder.
            order.PayAmount = Arrearsmoney;
            order.UnPayAmount = 0;
            order.Status = 0;
            order.OrderSource = OrderSource.人工录入;
            // Uses the event time rather than now, matching the fee, which was computed up to that
            // same moment.
            order.OrderTime = Eventreocrd.RecTime;
            order.Remark = "跟车车辆，人工生成欠费订单";
            order.LastUpdateTime = DateTime.Now;
            order.HaveUpdate = 1;
            order.OrderType = OrderType.车费单;
            order.PKID = ShareData.Parkinfo.PKID;
            order.DataStatus = DataStatus.正常;
            order.CarderateID = "";
            order.UserID = "";
            string errMsg = "";
            // Failure is detected only by a null return.
            ParkOrder orderRe = Common.Services.Park.ParkOrderServices.AddOrder(order, CurrIORecord.PlateNumber, ref errMsg);

            if (orderRe == null)
            {
                MessageHelper.Show("添加订单失败");
                return;
            }

            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            CurrIORecord = null;
            lbPlatenumber.Text = "";
            Arrearsmoney = 0;

            if (this.txtPlatenumber.Text.IsEmpty())
            {
                MessageHelper.Show(Common.Core.LanguagerManager.GetLngValue("ln_ctr_entervehiclelicense", @"请输入车牌号码"), MessageType.Error);
                return;
            }
            // Search text must be longer than five characters.
            if (this.txtPlatenumber.Text.Length <= 5)
            {
                MessageHelper.Show("至少输入五位", MessageType.Error);
                return;
            }

            // Matches the plate loosely and yields a single record, or null. A record already
            // marked as exited is treated as not found.
            Common.Entities.Parking.ParkIORecord record = Common.Services.Park.ParkIORecordServices.QueryInCarTempIORecordByLikePlateNumber(ShareData.Parkinfo.PKID, this.txtPlatenumber.Text);

            if (record == null || record.IsExit)
            {
                MessageHelper.Show("未找到对应的在场车辆", MessageType.Error);
                return;
            }

            // Only IoState is set to In on this gate before it is passed to the rate calculation.
            Common.Entities.ParkGate gageModel = new ParkGate();
            gageModel.IoState = IoState.In;

            // Computes the fee for this record up to the event's RecTime, using the record's own
            // car model.
            Common.Entities.Validation.ResultAgs re = Common.CarInOutValidation.RateProcesser.GetRateResult(record, gageModel, Eventreocrd.RecTime, record.CarModelID);
            if (re != null && re.Rate != null)
            {
                Arrearsmoney = re.Rate.UnPayAmount;
            }
            CurrIORecord = record;
            // Shows the plate, entry time and fee to two decimals, so the user can check the match
            // before saving.
            lbPlatenumber.Text = string.Format("{0},入场时间{1},截止跟车时间产生费用{2}", CurrIORecord.PlateNumber, CurrIORecord.EntranceTime.ToString("yyyy-MM-dd HH:mm:ss"), Arrearsmoney.ToString("f2"));
        }
    }
}
