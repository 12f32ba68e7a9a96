/*
 * Location hierarchy levels, from widest to narrowest: area, building, floor, room, numbered 1 to
 * 4.
 */
using System.ComponentModel;

namespace Framework.Common.Enums
{
    public enum DMAreaType
    {
        [Description("区域")]
        Area = 1,
        [Description("大楼")]
        Building = 2,
        [Description("楼层")]
        Floor = 3,
        [Description("房间")]
        Room = 4,
    }
}
