/*
 * Tier row tied to its parent period by AreaTimePeriodID; TimePeriod is kept as text, so callers
 * parse it before comparing times.
 */
namespace Common.Entities
{
    /// <summary>
    /// 收费时段内的阶梯（同步键 RecordID）；TimePeriod 为 HH:mm:ss
    /// </summary>
    public class ParkFeeRuleEXSubTimePeriod : SyncEntity
    {
        public string RecordID { get; set; }
        public string AreaTimePeriodID { get; set; }
        public string TimePeriod { get; set; }
        public decimal Fee { get; set; }
        public int DataStatus { get; set; }
    }
}
