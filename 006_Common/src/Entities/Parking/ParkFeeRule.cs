namespace Common.Entities.Parking
{
    /// <summary>
    /// 收费规则（同步键 FeeRuleID）
    /// </summary>
    public class ParkFeeRule : SyncEntity
    {
        public string FeeRuleID { get; set; }
        public string AreaID { get; set; }
        public int DataStatus { get; set; }
    }
}
