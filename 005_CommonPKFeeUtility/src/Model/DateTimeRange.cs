/*
 * Start and end of a time span, used by parking segments and fee results; Duration is EndTime
 * minus BeginTime, so 10:00 to 11:30 gives 1:30.
 */
using System;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 时间范围
    /// </summary>
    [Serializable]
    public class DateTimeRange
    {
        /// <summary>
        /// Both ends start at ParkingConst.DATETIMEDEFAULT, so Duration is zero until they are set.
        /// </summary>
        public DateTimeRange()
            : this(ParkingConst.DATETIMEDEFAULT, ParkingConst.DATETIMEDEFAULT)
        { }
        public DateTimeRange(DateTime beginTime, DateTime endTime)
        {
            this.BeginTime = beginTime;
            this.EndTime = endTime;
        }
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 时长,结束早于开始时为负
        /// </summary>
        public TimeSpan Duration
        {
            get { return this.EndTime - this.BeginTime; }
        }
    }
}
