/*
 * Top-level rule for one car type under one rule ID. It holds the area rules, the free time and
 * daily cap from the base class, and how pricing continues across days and areas. GetAreaRule
 * matches by area name only and takes the first area rule in list order.
 */
using System.Linq;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 车类计费规则,下级为区域规则;HighestFee 为每天最高收费
    /// </summary>
    public class ParkingFeeRuleCarType : ParkingFeeRuleBase<ParkingFeeRuleArea>
    {
        public ParkingFeeRuleCarType(string carTypeName, string ruleID)
            : base(carTypeName)
        {
            this.RuleID = ruleID;
        }
        public string RuleID { get; set; }
        /// <summary>
        /// 跨天后的计费方式
        /// </summary>
        public EnumParkingFeeDuringCalcMode CrossDayCalcMode { get; set; }
        /// <summary>
        /// 跨区域后的计费方式
        /// </summary>
        public EnumParkingFeeDuringCalcMode CrossAreaCalcMode { get; set; }
        /// <summary>
        /// 跨天时,前一天已付费未用完的时长是否借到下一天
        /// </summary>
        public bool CrossDayBorrow { get; set; }

        /// <summary>
        /// 按区域名称取区域规则,没有返回null(该区域不收费);区域规则不分类型,areaType 不参与匹配
        /// </summary>
        public ParkingFeeRuleArea GetAreaRule(string areaName, string areaType)
        {
            return this.MinRules.FirstOrDefault(a => a.Name == areaName);
        }
    }
}
