namespace Common.Entities.Parking
{
    /// <summary>
    /// 收费规则明细（同步键 RuleDetailID）
    /// </summary>
    public class ParkFeeRuleDetail : SyncEntity
    {
        public string RuleDetailID { get; set; }
        public int DataStatus { get; set; }
    }
}
