/*
 * Two grant states; the default value 0 is Normal, so any unset field of this type reads as
 * Normal.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 授权状态
    /// </summary>
    public enum ParkGrantState
    {
        [Description("正常")]
        Normal = 0,
        [Description("停用")]
        Stop = 1
    }
}
