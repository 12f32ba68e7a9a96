/*
 * Holds one period's charge settings as separate fields: free time, a first time and fee, two loop
 * time and fee pairs with Loop2Start, and a MaxFee cap. LoopType defines only 1 to 3, so a default
 * instance holds 0, which matches no member.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 收费规则明细（同步键 RuleDetailID）：一个时段的收费标准，时长为分钟，StartTime/EndTime 为 HH:mm
    /// </summary>
    public class ParkFeeRuleDetail : SyncEntity
    {
        public string RuleDetailID { get; set; }
        public string FeeRuleID { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public LoopType LoopType { get; set; }
        public decimal MaxFee { get; set; }
        public int FeeRuleTypes { get; set; }
        public int Supplement { get; set; }
        public int FreeTime { get; set; }
        public int FirstTime { get; set; }
        public decimal FirstFee { get; set; }
        public int Loop1PerTime { get; set; }
        public decimal Loop1PerFee { get; set; }
        public int Loop2Start { get; set; }
        public int Loop2PerTime { get; set; }
        public decimal Loop2PerFee { get; set; }
        public int DataStatus { get; set; }
    }
}
