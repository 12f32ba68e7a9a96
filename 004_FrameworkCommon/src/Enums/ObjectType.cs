/*
 * Kinds of managed object, running from company and village through parking, area, box, gate, gate
 * devices, security area and owner.
 */
using System.ComponentModel;

namespace Framework.Common.Enums
{
    public enum ObjectType
    {
        [Description("未知")]
        Unknown = 0,
        /// <summary>
        /// Shares the value 0 with Unknown, so the two compare equal and a stored 0 cannot tell
        /// them apart.
        /// </summary>
        [Description("公司")]
        Company = 0,
        [Description("小区")]
        Village = 1,
        [Description("车场")]
        Parking = 2,
        [Description("区域")]
        Area = 3,
        [Description("岗亭")]
        Box = 4,
        [Description("通道")]
        Gate = 5,
        [Description("通道设备")]
        GateDevices = 6,
        [Description("安防区域")]
        DMArea = 7,
        [Description("业主")]
        Owner = 8,
    }
}
