/*
 * Vehicle grant query filter; a new one has State 0, RegbookType -1, LimitStart null and every
 * string filter null.
 */
using System;

namespace Common.Entities.Condition
{
    /// <summary>
    /// 车辆授权查询条件；State：0 全部 1 正常 2 停用 3 已过期 4 未过期；LimitStart 为到期日起点（null 不限）
    /// </summary>
    public class ParkGrantCondition
    {
        public string ParkingId { get; set; }
        public string PlateNumber { get; set; }
        public string EmployeeNameOrMoblie { get; set; }
        public string CarTypeId { get; set; }
        public string CarModelId { get; set; }
        public string DeptID { get; set; }
        public string HomeAddress { get; set; }
        public string ParkingLot { get; set; }
        public string CarBitID { get; set; }
        public int State { get; set; }
        /// <summary>
        /// This is the only property with an initializer; the other ints start at 0.
        /// </summary>
        public int RegbookType { get; set; } = -1;
        public DateTime? LimitStart { get; set; }
    }
}
