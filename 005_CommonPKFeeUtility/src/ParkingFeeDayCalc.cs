/*
 * Holds the three nested levels of a single day's fee. CarTypeCalcFee walks the day's area
 * segments, AreaCalcFee walks the time-of-day windows inside one area segment, and DuringCalc
 * prices one window slice from its minimum tiers and per-step charge. Each level applies its own
 * free time and fee cap, and passes down a free-time flag and a calculation mode that change once
 * money has been charged. The calc argument is the object whose AreaCalcFee and DuringCalc are
 * called, so a subclass can replace a lower level while keeping these loops. Prepaid seconds flow
 * back up through RemainDuration, where the area and day loops may skip them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.PKFeeUtility.Model;

namespace Common.PKFeeUtility
{
    /// <summary>
    /// 停车费按天计算,基础类
    /// </summary>
    public class ParkingFeeDayCalc:IParkingFeeDayCalc
    {
        #region IParkingFeeDayCalc 成员

        /// <summary>
        /// 时段计费
        /// </summary>
        /// <param name="rule">时段规则</param>
        /// <param name="calcDatetimeRange">计费时段</param>
        /// <param name="freeTimeDisabled">免费时长禁用</param>
        /// <returns></returns>
        public virtual ParkingFeeResultDuring DuringCalc(ParkingFeeRuleDuring rule,DateTimeRange calcDatetimeRange,bool freeTimeDisabled,EnumParkingFeeDuringCalcMode calcMode)
        {
#region 规则为空,金额为0
            // With no rule, the slice is free and keeps its range.
            if (rule == null)
            {
                return new ParkingFeeResultDuring("", calcDatetimeRange);
            }
#endregion
#region 时长检查
            // The cast drops fractional seconds. A slice longer than the window's Duration is a
            // caller error and throws.
            int totalSeconds = (int)calcDatetimeRange.Duration.TotalSeconds;
            if (totalSeconds > rule.Duration)
            {
                throw new ArgumentException("计费时长超出本时段总时长", "calcDatetimeRange");
            }
#endregion
#region 计费结果初始化,时长为0,金额为0
            ParkingFeeResultDuring retParkingFeeResultDuring = new ParkingFeeResultDuring(rule.Name, calcDatetimeRange);
            //时长为0
            if (totalSeconds <= 0)
            {
                return retParkingFeeResultDuring;
            }
#endregion
#region 免费时长禁用设置
            // A slice within the window's free time is free unless an upper level has already
            // disabled free time.
            if (rule.Freetime.HasValue)
            {
                if (totalSeconds <= rule.Freetime && !freeTimeDisabled)
                {
                    //计费为0
                    return retParkingFeeResultDuring;
                }
                freeTimeDisabled = true;
            }
#endregion
            //计算时长
            int remainSeconds = totalSeconds;
#region 计算小于的时间
            // Tiers are sorted by covered length. MinRules must not be null here, even in a mode
            // that skips the tiers.
            List<ParkingFeeRuleSubDuring> subDurings = rule.MinRules.OrderBy(items => items.DurationSeconds).ToList();
            ParkingFeeRuleSubDuring sRule = null;
            // Minimum tiers apply only in ReCalc mode; in any other mode the whole slice goes to
            // the per-step charge.
            if (calcMode == EnumParkingFeeDuringCalcMode.ReCalc && rule.MinRules.Count > 0)
            {
                int index = 0;
                for (index = 0; index <= subDurings.Count - 1; index++)
                {
                    sRule = subDurings[index];
                    // The first tier long enough takes the whole slice. For example, tiers 900s/5,
                    // 3600s/10 and 7200s/15 with 1800 seconds charge 10 and leave 1800 prepaid
                    // seconds.
                    if (remainSeconds <= sRule.DurationSeconds)
                    {
                        //赋值计费
                        retParkingFeeResultDuring.CalcFee = sRule.Fee;
                        //赋值剩余时长
                        retParkingFeeResultDuring.RemainDuration = sRule.DurationSeconds - remainSeconds;
                        break;
                    }
                }
                // When no tier covers the slice, the longest tier's fee is charged and its length
                // deducted. With the tiers above, 9000 seconds charge 15 and leave 1800 seconds
                // for the per-step charge.
                if (index >= subDurings.Count)
                {
                    sRule = subDurings.Last();
                    retParkingFeeResultDuring.CalcFee = sRule.Fee;
                    remainSeconds -= sRule.DurationSeconds;
                }
                else
                {
                    // A covering tier settles the whole slice, so no per-step charge follows.
                    remainSeconds = 0;
                }
            }
#endregion
#region 计算时间大于或等于
            // Per-step charging needs a positive PerTime and PerCost.
            if (rule.PerTime > 0 && rule.PerCost > 0 && remainSeconds > 0)
            {
                int times = remainSeconds / rule.PerTime;
                //取余后整除表示多计一次
                if (remainSeconds % rule.PerTime > 0)
                {
                    // Example: PerTime 3600, PerCost 5 and 5400 seconds left. 5400/3600 is 1 with
                    // 1800 over, so 2 steps add 10 and RemainDuration becomes 7200 - 5400 = 1800.
                    times++;
                }
                retParkingFeeResultDuring.CalcFee += times * rule.PerCost;
                retParkingFeeResultDuring.RemainDuration = (times * rule.PerTime) - remainSeconds;
            }
#endregion
#region 计费最大值
            // This cap applies to one window slice, before the area and day caps.
            if (rule.HighestFee.HasValue && retParkingFeeResultDuring.CalcFee > rule.HighestFee)
            {
                retParkingFeeResultDuring.CalcFee = (float)rule.HighestFee;
            }
#endregion
#region 计费小于等于0,剩余时间为0
            if (retParkingFeeResultDuring.CalcFee <= 0)
            {
                // A free slice never reports prepaid time, so nothing is skipped after it.
                retParkingFeeResultDuring.RemainDuration = 0;
            }
#endregion
            return retParkingFeeResultDuring;
        }

        /// <summary>
        /// 区域计费
        /// </summary>
        /// <param name="calc">计费实现</param>
        /// <param name="rule">区域规则</param>
        /// <param name="calcDatetimeRange">计算区间</param>
        /// <param name="firstDuringFreeTimeDisabled">首个时段免费时长禁用</param>
        /// <returns></returns>
        public virtual ParkingFeeResultArea AreaCalcFee(IParkingFeeDayCalc calc,ParkingFeeRuleArea rule, DateTimeRange calcDatetimeRange,bool firstDuringFreeTimeDisabled, EnumParkingFeeDuringCalcMode firstDuringCalcMode)
        {
#region 如街道规则为空,返回0
            // With no area rule, the segment is free.
            if (rule == null)
	        {
                return new ParkingFeeResultArea("", calcDatetimeRange);
            }
#endregion
#region 计费结果初始化
            ParkingFeeResultArea retParkingFeeResultArea = new ParkingFeeResultArea(rule.Name, calcDatetimeRange);
            // An area with no window rules charges nothing.
            if (rule.MinRules == null || rule.MinRules.Count == 0)
            {
                return retParkingFeeResultArea;
            }
#endregion
#region 时长检查
            double totalSeconds = calcDatetimeRange.Duration.TotalSeconds;
            // An area slice may not exceed one day. This holds when CarTypeCalcFee calls it with
            // segments of a one-day range.
            if (totalSeconds > ParkingConst.DAYSECENDS)
            {
                throw new ArgumentException("计费时长超出24小时", "calcDatetimeRange");
            }
#endregion
#region 计费时长小于0返回
            if (totalSeconds <= 0)
            {
                return retParkingFeeResultArea;
            }
#endregion
#region 免费设置
            if (rule.Freetime.HasValue)
            {
                if (totalSeconds <= rule.Freetime && !firstDuringFreeTimeDisabled)
                {
                    return retParkingFeeResultArea;
                }
                //未免费时,后面的免费时长要禁用
                firstDuringFreeTimeDisabled = true;
            }
#endregion
#region 循环保存街道费用
            bool freeTimeDisable = firstDuringFreeTimeDisabled;
            EnumParkingFeeDuringCalcMode calcMode = firstDuringCalcMode;
            DateTime dtCur = calcDatetimeRange.BeginTime;
            DateTime dtEnd=dtCur;
            DateTimeRange subDatetimeRange = null;
            while (dtCur < calcDatetimeRange.EndTime)
            {
                #region 取规则,计费范围
                ParkingFeeRuleDuring duringRule = rule.GetDuringRule(dtCur,true);
                if(duringRule.Direct==0)
                {
                    // A full-day window, where begin equals end, ends 86400 seconds after dtCur.
                    dtEnd = dtCur.AddSeconds(duringRule.Duration);
                }
                else if(duringRule.Direct>0)
                {
                    // A window inside one day ends at its DuringEnd on dtCur's date.
                    dtEnd = dtCur.Date.AddSeconds(duringRule.DuringEnd.TotalSeconds);
                }
                else
                {
                    dtEnd = dtCur.Date.AddSeconds(duringRule.DuringEnd.TotalSeconds);
                    // A window across midnight ends at DuringEnd today when dtCur is in its
                    // morning part, or tomorrow when dtCur is at or after DuringBegin. For
                    // example, 20:00–08:00 with dtCur 22:00 ends at 08:00 the next day; with dtCur
                    // 03:00 it ends at 08:00 the same day.
                    if (dtCur.TimeOfDay.TotalSeconds >= duringRule.DuringBegin.TotalSeconds)
                    {
                        dtEnd = dtEnd.AddDays(1);
                    }
                }
                if(duringRule.DayType!=EnumParkingFeeDayType.None)
                {
                    // A window tied to a day type is cut at the next midnight when its computed
                    // end falls on a day of a different type.
                    if (duringRule.DayType != ParkingFeeHelper.GetDayType(dtEnd))
                    {
                        dtEnd = dtCur.Date.AddDays(1);
                    }
                }
                subDatetimeRange = new DateTimeRange(dtCur, dtEnd);
                // The last window is clipped to the area segment's end.
                if (dtEnd >= calcDatetimeRange.EndTime)
                {
                    subDatetimeRange.EndTime = calcDatetimeRange.EndTime;
                }
                #endregion
                bool isMustFree = false;
                ParkingFeeResultDuring duringResult = calc.DuringCalc(duringRule, subDatetimeRange,freeTimeDisable,calcMode);
                //如果未计费,并且未达到结束时间,并且，则免费时间禁用否重新计算I如停车时长2.5小时,第一个区间是2小时,第二个区间的第一次在前20分钟,那么8元计费是按2属计算还是3小时计算
                //8元计费一枝在第第2个区间开始计算费用
                if (retParkingFeeResultArea.CalcFee <= 0 && duringResult.CalcFee <= 0 && dtEnd < calcDatetimeRange.EndTime) 
                {
                    // While nothing has been charged and more windows follow, a free window is
                    // charged again with free time disabled. isMustFree then makes the next window
                    // start after the prepaid part.
                    duringResult = calc.DuringCalc(duringRule, subDatetimeRange, true, calcMode);
                    isMustFree = true;
                }
                retParkingFeeResultArea.DuringResults.Add(duringResult);
                retParkingFeeResultArea.CalcFee += duringResult.CalcFee;
                retParkingFeeResultArea.RemainDuration = duringResult.RemainDuration;
                // Once the running area fee is positive, later windows lose free time.
                if (retParkingFeeResultArea.CalcFee > 0)
                {
                    freeTimeDisable = true;
                    if(duringRule.MinRules!=null && duringRule.MinRules.Count>0 && duringRule.MinRules[0].Fee>0)
                    {
                        if (rule.CrossPhaseRegionalCalcMode == EnumParkingFeeDuringCalcMode.PerCostMode)
                        {
                            calcMode = EnumParkingFeeDuringCalcMode.PerCostMode;
                        }
                    }
                }
                // When the area's cross-window mode is PerCostMode, every window after the first
                // skips the minimum tiers and is charged per step only.
                if (rule.CrossPhaseRegionalCalcMode == EnumParkingFeeDuringCalcMode.PerCostMode)
                {
                    calcMode = EnumParkingFeeDuringCalcMode.PerCostMode;
                }
                dtCur = dtEnd;
                if (rule.CrossDuringBorrow || isMustFree)
                {
                    // A window ending at 20:00 whose last step runs to 20:30 has RemainDuration
                    // 1800, so the next window is priced from 20:30. If that passes the segment
                    // end, the loop stops.
                    dtCur = dtCur.AddSeconds(duringResult.RemainDuration);
                }
            }
#endregion
#region 计算街道计费最大值
            // The area cap applies to the sum of the area's windows.
            if (rule.HighestFee != null)
            {
                if (retParkingFeeResultArea.CalcFee > rule.HighestFee)
                {
                    retParkingFeeResultArea.CalcFee = (float)rule.HighestFee;
                }
            }
#endregion

            return retParkingFeeResultArea;
        }

        /// <summary>
        /// 对单天的停车进行计费,day
        /// </summary>
        /// <param name="rule">车辆类型的规则</param>
        /// <param name="dayInfo">单天范围</param>
        /// <param name="firstAreaFreeTimeDisabled">第一个街道的免费时间禁用</param>
        /// <returns></returns>
        public virtual ParkingFeeResultDay CarTypeCalcFee(IParkingFeeDayCalc calc,ParkingFeeRuleCarType rule, ParkingDuringInfos dayInfo,bool firstAreaFreeTimeDisabled, EnumParkingFeeDuringCalcMode firstAreaCalcMode)
        {
#region 如果停车日期信息为空,返回
            if (dayInfo == null)
            {
                // Without day info, the result carries only the name "none" and a default range.
                return new ParkingFeeResultDay("none");
            }
#endregion
#region 如果规则为空,返回
            // A missing rule, or one whose MinRules is null, makes the day free.
            if (rule == null || rule.MinRules == null)//未定义规则,也返回0
            {
                return new ParkingFeeResultDay("none", dayInfo.Range);
            }
#endregion
#region 设置为当天的计费
            ParkingFeeResultDay retParkingFeeResultDay = new ParkingFeeResultDay(dayInfo.Range);
#endregion
#region 时长检查
            double totalSeconds = dayInfo.Range.Duration.TotalSeconds;
            // The callers cut slices of at most 24 hours, and this check enforces that limit.
            if (totalSeconds > ParkingConst.DAYSECENDS)
            {
                throw new ArgumentException("计费时长超出24小时", "dayInfo");
            }
#endregion
#region 计费时长小于0返回
            if (totalSeconds <= 0)
            {
                return retParkingFeeResultDay;
            }
#endregion
#region 统计是否需要免费
            if (rule.Freetime.HasValue)
            {
                if (totalSeconds <= rule.Freetime && !firstAreaFreeTimeDisabled)
                {
                    return retParkingFeeResultDay;
                }
                firstAreaFreeTimeDisabled = true;
            }
#endregion
#region 街道循环保存小时费用
            // The incoming flag, including the one just set by the free-time check, reaches the
            // first area only when the day has more than two area segments. With one or two
            // segments, the first area starts with free time allowed.
            bool freeTimeDisabled = false;
            if (dayInfo.SubInfos.Count > 2)
            {
                freeTimeDisabled = firstAreaFreeTimeDisabled;
            }
            EnumParkingFeeDuringCalcMode calcMode = firstAreaCalcMode;
            foreach (var subInfo in dayInfo.SubInfos)
            {
                // Each segment is priced under the area rule matched by its name and type.
                ParkingFeeRuleArea areaRule = rule.GetAreaRule(subInfo.AreaName, subInfo.AreaType);
                ParkingFeeResultArea areaResult = calc.AreaCalcFee(calc, areaRule, subInfo.Range, freeTimeDisabled, calcMode);
                retParkingFeeResultDay.AreaResults.Add(areaResult);
                retParkingFeeResultDay.CalcFee += areaResult.CalcFee;
                // Only the last area's remaining seconds reach the day result.
                retParkingFeeResultDay.RemainDuration = areaResult.RemainDuration;
                // After the first charged area, later areas lose free time and use the rule's
                // CrossAreaCalcMode.
                if (retParkingFeeResultDay.CalcFee > 0)
                {
                    freeTimeDisabled = true;
                    calcMode = rule.CrossAreaCalcMode;
                }
            }
#endregion
#region 如果每天的费用超出最大值,则返回费用
            if (rule.HighestFee != null)
            {
                // The day cap applies to the sum of the areas; for example, areas of 30 and 25
                // under a cap of 40 report 40.
                if (retParkingFeeResultDay.CalcFee > rule.HighestFee)
                {
                    retParkingFeeResultDay.CalcFee = (float)rule.HighestFee;
                }
            }
#endregion    
            return retParkingFeeResultDay;
        }
#endregion
    }
}
