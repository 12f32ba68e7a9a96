/*
 * Car-type fee rule keyed by RecordID that names its car type and car model by CarTypeId and
 * CarModelId; ParkAreaFeeRuleEX rows point back to it through CarTypeFeeRuleID.
 */
namespace Common.Entities
{
    /// <summary>
    /// 车类收费规则（同步键 RecordID）
    /// </summary>
    public class ParkCarTypeFeeRuleEX : SyncEntity
    {
        public string RecordID { get; set; }
        public string ParkingID { get; set; }
        public string CarTypeId { get; set; }
        public string CarModelId { get; set; }
        public string FeeRuleDes { get; set; }
        public string StrCrossRegionalRule { get; set; }
        public string StrCrossUnitDayPattern { get; set; }
        public string StrCrossUnitDayRule { get; set; }
        public int FreeTime { get; set; }
        public int DataStatus { get; set; }
        public decimal MaxFee { get; set; }
        /// <summary>
        /// Each typed rule field has a Str-prefixed string twin; nothing in this class keeps a twin
        /// in step with its typed value.
        /// </summary>
        public CalculateParkingFeeRule CrossRegionalRule { get; set; }
        public CalculateParkingFeeRule CrossUnitDayRule { get; set; }
        public FeeType CrossUnitDayPattern { get; set; }
        public YesOrNo CrossUnitDayFillTime { get; set; }
    }
}
