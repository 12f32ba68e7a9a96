/*
 * Events and settings that select an LED display rule, numbered 1 to 15. Each carries a Chinese
 * label in its Description attribute.
 */
using System.ComponentModel;

namespace Framework.Common.Enums
{
    public enum LedRuleType
    {
        [Description("剩余车位数")]
        CarBitNum = 1,
        [Description("临时车入场成功")]
        TempCarInOK = 2,
        [Description("临时车入场失败")]
        TempCarInFailed = 3,
        [Description("固定车入场成功")]
        FixedCarInOk = 4,
        [Description("固定车出场成功")]
        FixedCarOutOk = 5,
        [Description("固定车入场失败")]
        FixedCarInFailed = 6,
        [Description("临时车出场待支付")]
        TempCarOutWaitPay = 7,
        [Description("临时车出场成功")]
        TempCarOutOk = 8,
        /// <summary>
        /// Values 9 and 10 have TempCar names, but their labels describe cancelled and exception
        /// exit release without naming a car type.
        /// </summary>
        [Description("出场取消放行")]
        TempCarCancelOut = 9,
        [Description("出场异常放行")]
        TempCarExceptOut = 10,
        [Description("固定车出场失败")]
        FixedCarOutFailed = 11,
        [Description("临时车出场失败")]
        TempCarOutFailed = 12,
        [Description("储值卡入场成功")]
        ValueCarInOk = 13,
        [Description("储值卡出场成功")]
        ValueCarOutOk = 14,
        [Description("余位屏设置")]
        ResidualScreen = 15,
    }
}
