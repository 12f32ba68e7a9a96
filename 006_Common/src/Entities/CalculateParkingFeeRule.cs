/*
 * ReCalc is 0, so a new or unset CalculateParkingFeeRule means recalculate.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 跨区域/跨天/跨时段的计费方式（对应计费引擎的 EnumParkingFeeDuringCalcMode）
    /// </summary>
    public enum CalculateParkingFeeRule
    {
        [Description("重新计算")]
        ReCalc = 0,
        [Description("按间隔计费")]
        PerCostMode = 1
    }
}
