/*
 * Computes the fee for a whole stay by first splitting the record into its contiguous area
 * segments and then cutting each segment into 24-hour slices counted from that segment's start.
 * Each slice is rebuilt as day info and charged through the inherited CarTypeCalcFee, and the day
 * results are appended in order to one ParkingFeeResult. The free-time flag and the calculation
 * mode carry over from slice to slice. They start from the caller's values; once any fee has
 * accrued, free time is turned off and the rule's CrossAreaCalcMode is used.
 */
using System;
using System.Linq;
using Common.PKFeeUtility.Model;
namespace Common.PKFeeUtility
{
    /// <summary>
    /// 先区间计算类
    /// </summary>
    public class ParkingFeeCalcAreaFirst:ParkingFeeDayCalc,IParkingFeeCalc
    {

        /// <summary>
        /// One shared instance, holding no fields of its own.
        /// </summary>
        public static ParkingFeeCalcAreaFirst Current = new ParkingFeeCalcAreaFirst();
        /// <summary>
        /// 计算指定车辆，指定规则的计费， parkinginfo
        /// value:计费值
        /// firstDayFreeTimeDisabled:当停车时间到达账单的头一天时，判断是否有免费时长的问题，true要肯定没免费，false由规则决定
        /// </summary>
        /// <param name="rule">计费规则</param>
        /// <param name="record">停车记录</param>
        /// <returns></returns>

        public ParkingFeeResult CalcFee(ParkingFeeRuleCarType rule, ParkingRecord record,bool firstDayFreeTimeDisabled, EnumParkingFeeDuringCalcMode firstDayCalcMode)
        {
            if (rule == null)
            {
                // A missing rule gives an empty-named result with no days, which reports a fee of
                // 0.
                return new ParkingFeeResult("","");
            }
            ParkingFeeResult retPFResult = new ParkingFeeResult(rule.Name, rule.RuleID);
            if (record == null)
            {
                return retPFResult;
            }
            if (record.SubInfos.Count <= 0)
            {
                return retPFResult;
            }
            //计费的范围
            DateTimeRange dateRange = ParkingFeeHelper.GetDuringDateTimeRange(record);
            retPFResult.CalcDateTimeRange = dateRange;
            // dateRange is null only when the record has no sub-records; a zero or negative span
            // also returns the empty result.
            if (dateRange == null || dateRange.Duration.TotalSeconds <= 0)
            {
                return retPFResult;
            }
            //先算年票类，再算绿牌类，如前期已计算年票类，则免费时长算0
            #region 免费设设置
            if (rule.Freetime.HasValue)
            {
                // A stay no longer than the rule's free time costs nothing unless the caller has
                // already disabled free time. Once the stay exceeds it, every lower level is told
                // that free time is used up.
                if (dateRange.Duration.TotalSeconds <= rule.Freetime && !firstDayFreeTimeDisabled)
                {
                    return retPFResult;
                }
                //未免费时,后面的免费时长禁用
                firstDayFreeTimeDisabled = true;
            }
            #endregion
            bool freeTimeDisabled = firstDayFreeTimeDisabled;
            EnumParkingFeeDuringCalcMode calcMode = firstDayCalcMode;
            // recordInfos holds the non-overlapping area segments of the whole stay, so the loop
            // below handles one segment at a time.
            ParkingDuringInfos recordInfos = ParkingFeeHelper.GetDuringInfos(record, dateRange.BeginTime, dateRange.EndTime);
            foreach (var para in recordInfos.SubInfos)
            {
                DateTime dtBegin=para.Range.BeginTime;
                DateTime dtEnd = para.Range.BeginTime;
                while (dtBegin < para.Range.EndTime)
                {
                    // Each slice runs at most 24 hours from its own start, which keeps
                    // CarTypeCalcFee within its one-day limit. For example, a segment from 09:00
                    // to 11:00 two days later gives 09:00–09:00, 09:00–09:00 and 09:00–11:00.
                    dtEnd = dtBegin.AddDays(1);
                    if (dtEnd > para.Range.EndTime)
                    {
                        dtEnd = para.Range.EndTime;
                    }
                    #region 取当前的天计费
                    ParkingDuringInfos dayInfos = ParkingFeeHelper.GetDuringInfos(record, dtBegin, dtEnd);
                    ParkingFeeResultDay curDayFee = CarTypeCalcFee(this, rule, dayInfos, freeTimeDisabled, calcMode);
                    #endregion
                    retPFResult.DayResults.Add(curDayFee);
                    retPFResult.CalcFee += curDayFee.CalcFee;
                    // Only the last slice's remaining duration is kept.
                    retPFResult.RemainDuration = curDayFee.RemainDuration;
                    // The check uses the running total, so after the first charged slice every
                    // later slice loses free time and uses CrossAreaCalcMode.
                    if (retPFResult.CalcFee > 0)
                    {
                        freeTimeDisabled = true;
                        calcMode = rule.CrossAreaCalcMode;
                    }
                    dtBegin = dtEnd;
                }
            }
            return retPFResult;
        }
    }
}
