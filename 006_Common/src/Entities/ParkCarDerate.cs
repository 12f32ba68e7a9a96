/*
 * Merchant coupon record with two groups of fields: stored columns first, then report-only values
 * filled by queries, including a nested ParkDerate. FreeTime and FreeMoney are separate int and
 * decimal amounts, and Status and DataStatus are raw ints. Every DateTime here is non-nullable, so
 * an unset time reads as DateTime.MinValue.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 商家优免券（同步键 CarDerateID）；查询报表时另带出显示字段
    /// </summary>
    public class ParkCarDerate : SyncEntity
    {
        public string CarDerateID { get; set; }
        public string CarDerateNo { get; set; }
        public string DerateID { get; set; }
        public string DerateQRCodeID { get; set; }
        public string PKID { get; set; }
        public string AreaID { get; set; }
        public string IORecordID { get; set; }
        public string PlateNumber { get; set; }
        public string CardNo { get; set; }
        public string Remark { get; set; }
        public string OperatorId { get; set; }
        public string CancelOperatorId { get; set; }
        public string CancelRemark { get; set; }
        public int FreeTime { get; set; }
        public int Status { get; set; }
        public int DataStatus { get; set; }
        public decimal FreeMoney { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime ExpiryTime { get; set; }
        public DateTime BuildTime { get; set; }
        public DateTime CancelTime { get; set; }

        // 以下为报表显示字段
        public string DerateCode { get; set; }
        public string ParkingName { get; set; }
        public string ConsumeParkName { get; set; }
        public string SellerName { get; set; }
        public decimal DerateValue { get; set; }
        public decimal RealCharge { get; set; }
        public DateTime InTime { get; set; }
        public DateTime OutTime { get; set; }
        /// <summary>
        /// A property named DateTime of type DateTime; the language's same-name rule still lets the
        /// type name resolve inside the class.
        /// </summary>
        public DateTime DateTime { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Navigation object kept apart from the DerateID string; it starts null, and nothing here
        /// keeps the two in step.
        /// </summary>
        public ParkDerate Derate { get; set; }
    }
}
