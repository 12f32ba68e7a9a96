/*
 * Plate colors with Description display text. Blue is 0, so a PlateColor that was never set reads
 * as Blue.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 车牌颜色
    /// </summary>
    public enum PlateColor
    {
        [Description("蓝色")]
        Blue = 0,
        [Description("黄色")]
        Yellow = 1,
        [Description("白色")]
        White = 2,
        [Description("黑色")]
        Black = 3,
        [Description("绿色")]
        Green = 4,
        /// <summary>
        /// All is -1, outside the 0–4 range used by the actual colors.
        /// </summary>
        [Description("全部")]
        All = -1
    }
}
