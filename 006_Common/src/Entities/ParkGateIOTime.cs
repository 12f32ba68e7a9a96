/*
 * One time rule for a gate and car-type pair, not a SyncEntity; RuleType picks whether WeekIndex
 * or RuleDate applies, so WeekIndex 1 means Monday.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 通道进出时间规则；RuleType 0=按星期(WeekIndex 0=星期日) 1=按日期(RuleDate)，StartTime/EndTime 为 HH:mm:ss，InOutState 0=允许进出
    /// </summary>
    public class ParkGateIOTime
    {
        public string GateID { get; set; }
        public string CarTypeID { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public DateTime RuleDate { get; set; }
        public int RuleType { get; set; }
        public int WeekIndex { get; set; }
        public int InOutState { get; set; }
    }
}
