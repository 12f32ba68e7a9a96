/*
 * Pass remark kinds with display text. The values start at 1, so a default 0 names no member.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 放行备注类型
    /// </summary>
    public enum PassRemarkType
    {
        [Description("入场放行")]
        Enter = 1,
        [Description("出场放行")]
        Exit = 2
    }
}
