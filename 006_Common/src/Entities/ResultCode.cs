/*
 * Parking event codes 0 to 5, each with Description display text. VALID_PASS is 0, so an event
 * code that was never set reads as a normal pass.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 车场事件类型（ParkEvent.EventID）
    /// </summary>
    public enum ResultCode
    {
        [Description("正常通行")]
        VALID_PASS = 0,
        [Description("出场通行")]
        EXIT_SAME_TRUN_PASS = 1,
        [Description("手动开闸")]
        BARRIER_GATE_OPEN = 2,
        [Description("引导开闸")]
        LEADGATE_OPEN = 3,
        [Description("禁止入场")]
        DENY_CAR_IN = 4,
        [Description("掉头车辆")]
        DENY_CAR_TRUN = 5
    }
}
