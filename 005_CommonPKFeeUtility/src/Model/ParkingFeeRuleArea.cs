/*
 * Area-level fee rule: it holds the time-period rules of one area and says how pricing continues
 * when a stay crosses from one period into the next. GetDuringRule picks the period that covers a
 * given moment, optionally filtered by the day type, and throws when no period covers it.
 */
using System;
using System.Linq;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 区域计费规则,下级为时段规则
    /// </summary>
    public class ParkingFeeRuleArea : ParkingFeeRuleBase<ParkingFeeRuleDuring>
    {
        public ParkingFeeRuleArea(string areaName)
            : base(areaName)
        { }
        /// <summary>
        /// 跨时段后的计费方式
        /// </summary>
        public EnumParkingFeeDuringCalcMode CrossPhaseRegionalCalcMode { get; set; }
        /// <summary>
        /// 跨时段时,前一时段已付费未用完的时长是否借到下一时段
        /// </summary>
        public bool CrossDuringBorrow { get; set; }

        /// <summary>
        /// 取该时刻所在的时段规则(含开始,不含结束;开始等于结束为全天)。
        /// byDayType 为 true 时只取不分日期类型或与该天日期类型相同的时段,同类型优先。
        /// </summary>
        /// <exception cref="ArgumentException">没有时段包含该时刻</exception>
        public ParkingFeeRuleDuring GetDuringRule(DateTime dt, bool byDayType)
        {
            TimeSpan time = dt.TimeOfDay;
            // Direct decides how the window is tested: 0 matches any time, a positive value means
            // a same-day window, and a negative value wraps past midnight, so 22:00 to 07:00
            // matches 23:00 and 06:00 but not 12:00.
            var rules = this.MinRules.Where(r => r.Direct == 0
                || (r.Direct > 0 && r.DuringBegin <= time && time < r.DuringEnd)
                || (r.Direct < 0 && (r.DuringBegin <= time || time < r.DuringEnd)));
            ParkingFeeRuleDuring rule = rules.FirstOrDefault();
            if (byDayType)
            {
                EnumParkingFeeDayType dayType = ParkingFeeHelper.GetDayType(dt);
                // A period with the day's own type wins over a None period, and a period of the
                // other day type never matches. Without byDayType, the first covering period in
                // list order is taken, whatever its type.
                rule = rules.FirstOrDefault(r => r.DayType == dayType)
                    ?? rules.FirstOrDefault(r => r.DayType == EnumParkingFeeDayType.None);
            }
            if (rule == null)
            {
                throw new ArgumentException("未定义该时间的计费时段:" + dt.ToString("yyyy-MM-dd HH:mm:ss"), "dt");
            }
            return rule;
        }
    }
}
