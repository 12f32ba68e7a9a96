using System.Collections.Generic;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 计费规则基类:名称、下级规则、免费时长、最高收费
    /// </summary>
    /// <typeparam name="TSub">下级规则类型</typeparam>
    public class ParkingFeeRuleBase<TSub>
    {
        public ParkingFeeRuleBase(string name)
        {
            this.Name = name;
            this.MinRules = new List<TSub>();
        }
        public string Name { get; set; }
        /// <summary>
        /// 下级规则
        /// </summary>
        public List<TSub> MinRules { get; set; }
        /// <summary>
        /// 免费时长(秒),为空则无免费时长
        /// </summary>
        public int? Freetime { get; set; }
        /// <summary>
        /// 最高收费,为空则不封顶
        /// </summary>
        public float? HighestFee { get; set; }
    }
}
