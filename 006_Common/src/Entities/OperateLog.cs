/*
 * Plain property bag with no logic; OperateTime is a non-nullable DateTime, so an unset time reads
 * as DateTime.MinValue.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public class OperateLog
    {
        public string Operator { get; set; }
        public string OperatorName { get; set; }
        public string PlateNumber { get; set; }
        public string Describe { get; set; }
        public DateTime OperateTime { get; set; }
    }
}
