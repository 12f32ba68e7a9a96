/*
 * Per-area fee rule that points up to its car-type rule by CarTypeFeeRuleID and, in memory, by
 * CarTypeFeeRuleEX, and down to its time periods through TimeReriods.
 */
using System.Collections.Generic;

namespace Common.Entities
{
    /// <summary>
    /// 区域收费规则（同步键 RecordID），属于一条车类收费规则（CarTypeFeeRuleID）
    /// </summary>
    public class ParkAreaFeeRuleEX : SyncEntity
    {
        public string RecordID { get; set; }
        public string CarTypeFeeRuleID { get; set; }
        public string PKAreaID { get; set; }
        public string AreaName { get; set; }
        public string FeeRuleText { get; set; }
        public string StrCrossPhaseRegionalRule { get; set; }
        public int FeeType { get; set; }
        public int FreeTime { get; set; }
        public int DataStatus { get; set; }
        public decimal MaxFee { get; set; }
        /// <summary>
        /// Sits beside the string StrCrossPhaseRegionalRule; nothing in this class keeps the two in
        /// step.
        /// </summary>
        public CalculateParkingFeeRule CrossPhaseRegionalRule { get; set; }
        public YesOrNo CrossTimePeriodFillTime { get; set; }
        public ParkCarTypeFeeRuleEX CarTypeFeeRuleEX { get; set; }
        /// <summary>
        /// No initializer, so the period list stays null until filled.
        /// </summary>
        public List<ParkFeeRuleEXTimePeriod> TimeReriods { get; set; }
    }
}
