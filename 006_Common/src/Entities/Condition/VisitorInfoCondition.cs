/*
 * Visitor query filter.
 */
using System;

namespace Common.Entities.Condition
{
    /// <summary>
    /// 访客查询条件
    /// </summary>
    public class VisitorInfoCondition
    {
        public string VisitorName { get; set; }
        public string VisitorMobilePhone { get; set; }
        public string PlateNumber { get; set; }
        public int VisitorState { get; set; }
        /// <summary>
        /// StartTime and EndTime are not nullable, so an unset bound is DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
