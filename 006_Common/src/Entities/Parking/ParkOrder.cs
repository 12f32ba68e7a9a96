/*
 * Holds one parking order, joined to its entry/exit record through TagID, with car type, operator,
 * payment, source and amount fields and a set of print and list display strings. OrderType,
 * PayWay, OrderSource and DataStatus are enum-typed, while Status and ReleaseType stay plain ints.
 * The display strings and OldMoney and NewMoney are plain properties that nothing here fills.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 订单（同步键 RecordID）；TagID 为出入场记录 RecordID，Status 为 OrderStatus 值
    /// </summary>
    public class ParkOrder : SyncEntity
    {
        public string RecordID { get; set; }
        public string OrderNo { get; set; }
        public string TagID { get; set; }
        public string PKID { get; set; }
        public string PlateNumber { get; set; }
        public string CarTypeID { get; set; }
        public string CarTypeName { get; set; }
        public string PKLot { get; set; }
        public string CarderateID { get; set; }
        public string UserID { get; set; }
        public string Operator { get; set; }
        public string EmployeeName { get; set; }
        public string EmpRemark { get; set; }
        public string Remark { get; set; }
        public OrderType OrderType { get; set; }
        public OrderPayWay PayWay { get; set; }
        public OrderSource OrderSource { get; set; }
        /// <summary>
        /// Because Status is an int and not the OrderStatus type, nothing here rejects a value
        /// outside that enum.
        /// </summary>
        public int Status { get; set; }
        public int ReleaseType { get; set; }
        public int RenewalMonth { get; set; }
        public int IsUpload { get; set; }
        public decimal Amount { get; set; }
        public decimal PayAmount { get; set; }
        public decimal UnPayAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal CashMoney { get; set; }
        /// <summary>
        /// CashMoney and CashTime mirror RateInfo's CashMoney and CashTime in name and type.
        /// </summary>
        public int CashTime { get; set; }
        public DateTime OrderTime { get; set; }
        public DateTime PayTime { get; set; }
        public DateTime EntranceTime { get; set; }
        public DateTime ExitTime { get; set; }
        public DateTime NewUserBegin { get; set; }
        public DateTime NewUsefulDate { get; set; }
        /// <summary>
        /// Here DataStatus is the DataStatus enum, while every other entity in these files keeps
        /// DataStatus as a plain int.
        /// </summary>
        public DataStatus DataStatus { get; set; }

        // 打印与列表显示字段
        public string AmountChinese { get; set; }
        public string PayWayName { get; set; }
        public string OrderSourceName { get; set; }
        public string StrReleaseType { get; set; }
        public string ChargeTime { get; set; }
        public string LongTime { get; set; }
        public string PKName { get; set; }
        public string CarModelName { get; set; }
        public string MobilePhone { get; set; }
        public string FamilyAddr { get; set; }
        public string OldUserulDateToString { get; set; }
        public string NewUsefulDateToString { get; set; }
        public decimal OldMoney { get; set; }
        public decimal NewMoney { get; set; }
    }
}
