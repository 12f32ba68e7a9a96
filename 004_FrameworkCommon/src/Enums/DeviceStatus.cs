/*
 * Device connection state: 0 online, 1 partly disconnected, 2 disconnected, each with a Chinese
 * label.
 */
using System.ComponentModel;

namespace Framework.Common.Enums
{
    public enum DeviceStatus
    {
        [Description("在线")]
        Online = 0,
        [Description("部分断开")]
        PartialOffline = 1,
        [Description("断开")]
        Offline = 2,
    }
}
