/*
 * Charging-space occupation record; its camel-case names still match differently cased columns,
 * because DataReaderToModel ignores case.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 充电车位占位记录（属性名即平台字段名）
    /// </summary>
    public class ChargeSeizeSeatFee
    {
        public string plateNo { get; set; }
        public string iorecordId { get; set; }
        public string camerIp { get; set; }
        public string parkId { get; set; }
        public string zoneId { get; set; }
        public string eventTypeName { get; set; }
        public string enterImage { get; set; }
        public string leaveImage { get; set; }
        public string PayWayName { get; set; }
        public DateTime enterTime { get; set; }
        public DateTime leaveTime { get; set; }
        /// <summary>
        /// chargeStart and chargeEnd are nullable, so a NULL column stays null and a missing charge
        /// period can be told apart from DateTime.MinValue.
        /// </summary>
        public DateTime? chargeStart { get; set; }
        public DateTime? chargeEnd { get; set; }
        /// <summary>
        /// The three timeout figures are plain ints; their unit is not set here.
        /// </summary>
        public int preChargeTimeout { get; set; }
        public int preLeaveTimeout { get; set; }
        public int totalTimeout { get; set; }
        public decimal totalTimeoutFee { get; set; }
    }
}
