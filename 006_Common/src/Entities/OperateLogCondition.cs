/*
 * Property bag for a log query; the time bounds are non-nullable, so unset ones read as
 * DateTime.MinValue, and LogFrom defaults to ClientSide (0).
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 操作日志查询条件
    /// </summary>
    public class OperateLogCondition
    {
        public string UserAccount { get; set; }
        public string KeyWord { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public LogFrom LogFrom { get; set; }
    }
}
