/*
 * Fee rule keyed by FeeRuleID for an area, a parking lot, a car type and a car model, with its
 * details in FeeRuleDetails, each of which points back through FeeRuleID. The list has no
 * initializer and stays null until filled.
 */
using System.Collections.Generic;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 收费规则（同步键 FeeRuleID）；FeeRuleDetails 为其明细：第一条为白天（或唯一）时段，第二条为黑夜时段
    /// </summary>
    public class ParkFeeRule : SyncEntity
    {
        public string FeeRuleID { get; set; }
        public string AreaID { get; set; }
        public string ParkingID { get; set; }
        public string CarTypeID { get; set; }
        public string CarModelID { get; set; }
        public string RuleName { get; set; }
        public string RuleText { get; set; }
        public string Remark { get; set; }
        public FeeType FeeType { get; set; }
        public int DataStatus { get; set; }
        public List<ParkFeeRuleDetail> FeeRuleDetails { get; set; }
    }
}
