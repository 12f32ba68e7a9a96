/*
 * Registry of car-type rules keyed by car-type name plus rule ID. Every read and write locks the
 * private list, so a replace (remove then add) is never seen half done.
 */
using System.Collections.Generic;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 全部车类计费规则,按车类名称和规则ID查找
    /// </summary>
    public class ParkingFeeRules
    {
        private readonly List<ParkingFeeRuleCarType> m_CarTypeRules = new List<ParkingFeeRuleCarType>();

        /// <summary>
        /// 加入车类规则,车类名称和规则ID相同的旧规则被替换
        /// </summary>
        public void SetCarTypeRule(ParkingFeeRuleCarType rule)
        {
            lock (m_CarTypeRules)
            {
                // Since every add goes through here, each name and rule ID pair has at most one
                // rule.
                m_CarTypeRules.RemoveAll(r => r.Name == rule.Name && r.RuleID == rule.RuleID);
                m_CarTypeRules.Add(rule);
            }
        }

        /// <summary>
        /// 取车类规则,未定义返回null
        /// </summary>
        public ParkingFeeRuleCarType GetCarTypeRule(string carTypeName, string ruleID)
        {
            lock (m_CarTypeRules)
            {
                return m_CarTypeRules.Find(r => r.Name == carTypeName && r.RuleID == ruleID);
            }
        }
    }
}
