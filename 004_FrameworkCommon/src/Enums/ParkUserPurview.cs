/*
 * Booth operator permissions. PK0107 is the group, and each child PK0107xx has the value xx minus
 * one, so PK010701 is 0 and PK010713 is 12.
 */
using System.ComponentModel;

namespace Framework.Common.Enums
{
    public enum ParkUserPurview
    {
        /// <summary>
        /// At -1, the group value stays outside the 0 to 12 range used by the children.
        /// </summary>
        [Description("岗亭管理")]
        PK0107 = -1,
        [Description("退出权限")]
        PK010701 = 0,
        [Description("异常放行")]
        PK010702 = 1,
        [Description("免费放行")]
        PK010703 = 2,
        [Description("当班详情")]
        PK010704 = 3,
        [Description("常用工具")]
        PK010705 = 4,
        [Description("系统设置")]
        PK010706 = 5,
        [Description("手动出入场")]
        PK010707 = 6,
        [Description("消费打折")]
        PK010708 = 7,
        [Description("手动放行")]
        PK010709 = 8,
        [Description("车队模式")]
        PK010710 = 9,
        [Description("取消放行")]
        PK010711 = 10,
        [Description("进出记录")]
        PK010712 = 11,
        [Description("修改金额")]
        PK010713 = 12,
    }
}
