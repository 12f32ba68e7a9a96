/*
 * Only 時段減免, which is value 0 and the default of a new field, has no Description.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 优免类型
    /// </summary>
    public enum DerateType
    {
        时段减免 = 0,
        [Description("全免授权")]
        FullFeeAuthorization = 1,
        [Description("限时全免")]
        FullFeeOnTime = 2
    }
}
