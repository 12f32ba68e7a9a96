/*
 * Holds one vehicle entry/exit record with entrance and exit gates, images, operators and times,
 * ID card data, amounts and upload flags, plus the ID, HaveUpdate and LastUpdateTime columns
 * inherited from SyncEntity. The list display strings are plain settable properties that nothing
 * here fills. Only EntranceTimeStr and ExitTimeToString are computed, and they are worked out
 * again from the DateTime fields on every read.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 出入场记录（同步键 RecordID）
    /// </summary>
    public class ParkIORecord : SyncEntity
    {
        public string RecordID { get; set; }
        public string ParkingID { get; set; }
        public string AreaID { get; set; }
        public string PlateNumber { get; set; }
        public string OldPlateNumber { get; set; }
        public string CarTypeID { get; set; }
        public string CarTypeName { get; set; }
        public string CarModelID { get; set; }
        public string CarModelName { get; set; }
        public string EmployeeName { get; set; }
        public string MobilePhone { get; set; }
        public string DeptName { get; set; }
        public string OrderNo { get; set; }
        public string Remark { get; set; }
        public PlateColor PlateColor { get; set; }
        public string EntranceGateID { get; set; }
        public string EntranceImage { get; set; }
        public string EntranceCertificateImage { get; set; }
        public string EntranceOperatorID { get; set; }
        public DateTime EntranceTime { get; set; }
        public bool IsExit { get; set; }
        public string ExitGateID { get; set; }
        public string ExitImage { get; set; }
        public string ExitcertificateImage { get; set; }
        public string ExitOperatorID { get; set; }
        /// <summary>
        /// ExitTimeToString reads ExitTime only when IsExit is true. While IsExit is false it
        /// returns an empty string whatever ExitTime holds, so a stale ExitTime never shows.
        /// </summary>
        public DateTime ExitTime { get; set; }
        public string IDCardName { get; set; }
        public string IDCardNo { get; set; }
        public string IDCardAddress { get; set; }
        public decimal Money { get; set; }
        public decimal PayAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public int IsUploadIn { get; set; }
        public int IsUploadOut { get; set; }
        public int DataStatus { get; set; }

        // 列表显示字段
        public string InGateName { get; set; }
        public string OutGateName { get; set; }
        public string InOperatorName { get; set; }
        public string OutOperatorName { get; set; }
        public string LongTime { get; set; }
        public string ExittimeName { get; set; }
        public string NestEntranceTimeStr { get; set; }
        public string NestExitTimeStr { get; set; }

        /// <summary>
        /// This formats without any check. A record whose EntranceTime was never set reads as
        /// 0001-01-01 00:00:00, which is DateTime's default, in this 24-hour form.
        /// </summary>
        public string EntranceTimeStr { get { return EntranceTime.ToString("yyyy-MM-dd HH:mm:ss"); } }

        /// <summary>
        /// 未出场时为空
        /// </summary>
        public string ExitTimeToString { get { return IsExit ? ExitTime.ToString("yyyy-MM-dd HH:mm:ss") : ""; } }
    }
}
