/*
 * Billing period numbered from 1, so a default 0 FeeType matches none of the five members.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 计费周期（存 1 起的值）
    /// </summary>
    public enum FeeType
    {
        [Description("24小时")]
        Hours24 = 1,
        [Description("12小时")]
        Hours12 = 2,
        [Description("白天黑夜")]
        DayAndNight = 3,
        [Description("自然天")]
        NaturalDay = 4,
        [Description("自定义")]
        Custom = 5
    }
}
