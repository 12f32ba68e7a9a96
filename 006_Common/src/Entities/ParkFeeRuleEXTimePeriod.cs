/*
 * Time period in an area fee rule, tied to it by ParkAreaFeeRuleID, with its tiers in
 * SubTimeReriods. StartTime and EndTime are strings, so for a window from 22:00:00 to 06:00:00 a
 * plain string comparison sees the end as earlier than the start.
 */
using System.Collections.Generic;

namespace Common.Entities
{
    /// <summary>
    /// 区域收费规则的时段（同步键 RecordID）；StartTime/EndTime 为 HH:mm:ss
    /// </summary>
    public class ParkFeeRuleEXTimePeriod : SyncEntity
    {
        public string RecordID { get; set; }
        public string ParkAreaFeeRuleID { get; set; }
        public string TimePeriodName { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public AvailableRange AvailableRange { get; set; }
        public int FreeTime { get; set; }
        public int UnitTimePeriod { get; set; }
        public int DataStatus { get; set; }
        public decimal UnitFee { get; set; }
        public decimal MaxFee { get; set; }
        /// <summary>
        /// No initializer; null until filled.
        /// </summary>
        public List<ParkFeeRuleEXSubTimePeriod> SubTimeReriods { get; set; }
    }
}
