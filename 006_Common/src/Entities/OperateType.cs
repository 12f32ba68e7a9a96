/*
 * Operation kinds numbered 0 to 3; every member except 新增 carries a Description attribute for
 * display text.
 */
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// 操作日志的操作类型
    /// </summary>
    public enum OperateType
    {
        新增 = 0,
        [Description("修改")]
        Update = 1,
        [Description("删除")]
        Delete = 2,
        [Description("充值退款")]
        Repair = 3
    }
}
