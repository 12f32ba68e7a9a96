/*
 * Order origins; only PaidFeeOut (0) carries a Description attribute.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 订单来源
    /// </summary>
    public enum OrderSource
    {
        [Description("缴费出场")]
        PaidFeeOut = 0,
        人工录入 = 1
    }
}
