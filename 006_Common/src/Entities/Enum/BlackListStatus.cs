/*
 * Values start at 1, so a default 0 matches no member, yet Enum.ToObject accepts 0 without error.
 */
using System.ComponentModel;

namespace Common.Entities.Enum
{
    /// <summary>
    /// 黑名单规则（存 1 起的值）
    /// </summary>
    public enum BlackListStatus
    {
        [Description("不可进不可出")]
        NoInNoOut = 1,
        [Description("可进不可出")]
        CanInNoOut = 2,
        [Description("可进可出")]
        CanInCanOut = 3,
        [Description("可出不可进")]
        CanOutNoIn = 4
    }
}
