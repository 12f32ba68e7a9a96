/*
 * Merchant discount definition keyed by DerateID and tied to a seller through SellerID;
 * ParkCarDerate coupons and ParkDerateIntervar periods carry the same DerateID. It holds an
 * amount, free time and discount alongside limits such as MaxTimes and a StartTime to EndTime
 * window.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 商家优免（同步键 DerateID）
    /// </summary>
    public class ParkDerate : SyncEntity
    {
        public string DerateID { get; set; }
        public string SellerID { get; set; }
        public string Name { get; set; }
        public string FeeRuleID { get; set; }
        public DerateType DerateType { get; set; }
        public int FreeTime { get; set; }
        public int DerateSwparate { get; set; }
        public int ExpireType { get; set; }
        public int ExpireDay { get; set; }
        public int MaxTimesCycle { get; set; }
        public int MaxTimes { get; set; }
        public int ValidityTime { get; set; }
        public int DerateNum { get; set; }
        public int Superposition { get; set; }
        public int DataStatus { get; set; }
        public decimal DerateMoney { get; set; }
        public decimal DeductionDiscount { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Display text held apart from DerateType and not derived from it here.
        /// </summary>
        public string StrDerateType { get; set; }
    }
}
