/*
 * Supplies the calendar and time-slicing helpers the calculators depend on. GetDayType classes a
 * date as a workday or not, through a replaceable static hook. GetDuringDateTimeRange finds a
 * record's overall span. GetDuringInfos cuts any requested span of a record into ordered,
 * non-overlapping area segments. The calculators call GetDuringInfos for every day slice, so every
 * slice sees the same segment boundaries.
 */
using System;
using System.Linq;
using Common.PKFeeUtility.Model;

namespace Common.PKFeeUtility
{
    public class ParkingFeeHelper
    {
        #region 定义节假日类型
        /// <summary>
        /// The built-in rule makes Saturday and Sunday NotWorkday and every other day Workday, with
        /// no public holidays.
        /// </summary>
        private static EnumParkingFeeDayType _GetDayType(DateTime dt)
        {
            var dayType = EnumParkingFeeDayType.Workday;
            switch (dt.DayOfWeek)
	        {
                case DayOfWeek.Sunday:
                case DayOfWeek.Saturday:
                    dayType = EnumParkingFeeDayType.NotWorkday;
                    break;
	        }
            return dayType;
        }

        public delegate EnumParkingFeeDayType delegateGetUserDayType(DateTime dt);
        /// <summary>
        /// 用户定义节假日
        /// </summary>
        public static delegateGetUserDayType GetUserDayType;

        public static EnumParkingFeeDayType GetDayType(DateTime dt)
        {
            if (GetUserDayType != null)
            {
                return GetUserDayType(dt);
            }
            else
            {
                return _GetDayType(dt);
            }
        }
        #endregion

        /// <summary>
        /// 取记录的时间段,如果记录集为空或者无数,则为空
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public static DateTimeRange GetDuringDateTimeRange(ParkingRecord record)
        {
            DateTimeRange retDateTimeRange = null;
            if (record == null || 0>=record.SubInfos.Count)
            {
                return retDateTimeRange;
            }
            // The span runs from the earliest entry to the latest exit, so gaps between
            // sub-records fall inside it. For example, 08:00–09:00 and 13:00–14:00 give
            // 08:00–14:00.
            ParkingDuringInfo minItem = record.SubInfos.OrderBy(si => si.Range.BeginTime).FirstOrDefault();
            ParkingDuringInfo maxItem = record.SubInfos.OrderBy(si => si.Range.EndTime).LastOrDefault();
            if (minItem == null || maxItem == null)
            {
                return retDateTimeRange;
            }
            retDateTimeRange = new DateTimeRange(minItem.Range.BeginTime, maxItem.Range.EndTime);
            return retDateTimeRange;
        }
        /// <summary>
        /// 取指定时间段的停车记录
        /// </summary>
        /// <param name="record">原停车记录表</param>
        /// <param name="duringBegin">重新取记录的开始时间</param>
        /// <param name="duringEnd">重新取记录结束时间</param>
        /// <returns></returns>
        public static ParkingDuringInfos GetDuringInfos(ParkingRecord record, DateTime duringBegin, DateTime duringEnd)
        {
            // The result always carries the requested span, even when it has no segments.
            ParkingDuringInfos retDuringInfos=new ParkingDuringInfos(duringBegin,duringEnd);
            if (record == null || 0 >= record.SubInfos.Count)
            {
                return retDuringInfos;
            }
            DateTimeRange recordRange = GetDuringDateTimeRange(record);
            if (recordRange == null || recordRange.Duration.TotalSeconds <= 0)
            {
                return retDuringInfos;
            }
            // The start is moved up to the record's first entry. The end is not clamped, because
            // segments already stop where the sub-records end.
            if (recordRange.BeginTime > duringBegin)
            {
                duringBegin = recordRange.BeginTime;
            }
            if (duringBegin > duringEnd)
            {
                return retDuringInfos;
            }
            //取符含的范围
            //取指定时间段的记录表
            //1.该行停车表行，开始时间在指定时间范围之间
            //2.该行停车表行，结束时间在指定时间范围之间
            //3.该行停车表行，开始时间在指定内，结束时间大于指定的结束时间
            DateTime dtBegin = duringBegin;
            DateTime dtEnd = duringEnd;
            while (dtBegin < duringEnd)
            {
                //求与当前开始时间相交的
                ParkingDuringInfo maxItemFront = record.SubInfos.Where(si => si.Range.BeginTime <= dtBegin && si.Range.EndTime > dtBegin).OrderByDescending(si => si.Range.BeginTime).FirstOrDefault();

                //求包含于begin与end之间时间段的开始时间
                ParkingDuringInfo minItemBehind = record.SubInfos.Where(si => si.Range.BeginTime > dtBegin).OrderBy(si => si.Range.BeginTime).FirstOrDefault();
                if (maxItemFront == null)
                {
                    //当前时间不在任何停车记录内,跳到下一条记录的开始时间
                    if (minItemBehind == null || minItemBehind.Range.BeginTime >= duringEnd)
                    {
                        break;
                    }
                    dtBegin = minItemBehind.Range.BeginTime;
                    continue;
                }
                dtEnd = maxItemFront.Range.EndTime;
                // A later sub-record that starts inside the current one cuts it short, so overlaps
                // are never counted twice. For example, A 08:00–10:00 and B 09:00–11:00 yield A
                // 08:00–09:00, then B 09:00–11:00.
                if (minItemBehind!=null && minItemBehind.Range.BeginTime < maxItemFront.Range.EndTime)
                {
                    dtEnd = minItemBehind.Range.BeginTime;
                }
                if (dtEnd > duringEnd)
                {
                    dtEnd = duringEnd;
                }
                retDuringInfos.SubInfos.Add(new ParkingDuringInfo(maxItemFront.AreaName,maxItemFront.AreaType, dtBegin, dtEnd));
                // dtEnd is always after dtBegin, because the covering sub-record ends after it,
                // the next one starts after it, and duringEnd is later still, so the loop always
                // advances.
                dtBegin = dtEnd;
            }

            return retDuringInfos;
        }

    }
}
