/*
 * Computes the fee for a whole stay by cutting its overall range into 24-hour slices from the
 * first entry time, then letting CarTypeCalcFee split each slice by area and window. Unlike the
 * area-first path, no whole-stay free-time check is made here; free time is judged per day and
 * below. Once a fee has accrued, later days lose free time and use the rule's CrossDayCalcMode.
 * Prepaid time left at the end of a day can push the next day's start forward.
 */
using System;
using System.Linq;
using Common.PKFeeUtility.Model;

namespace Common.PKFeeUtility
{
    /// <summary>
    /// 先天后区间，再计算
    /// </summary>
    public class ParkingFeeCalcDayFirst : ParkingFeeDayCalc, IParkingFeeCalc
    {
        /// <summary>
        /// One shared instance, holding no fields of its own.
        /// </summary>
        public static ParkingFeeCalcDayFirst Current = new ParkingFeeCalcDayFirst();

        public ParkingFeeResult CalcFee(ParkingFeeRuleCarType rule, ParkingRecord record, bool firstDayFreeTimeDisabled , EnumParkingFeeDuringCalcMode firstDayCalcMode )
        {
            if (rule == null)
            {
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
            //保存计算的范围
            retPFResult.CalcDateTimeRange = dateRange;
            if (dateRange == null || dateRange.Duration.TotalSeconds <= 0)
            {
                return retPFResult;
            }
            bool freeTimeDisabled = firstDayFreeTimeDisabled;
            EnumParkingFeeDuringCalcMode calcMode = firstDayCalcMode;
            DateTime dtBegin=dateRange.BeginTime;
            DateTime dtEnd=dateRange.BeginTime;
            while (dtBegin < dateRange.EndTime)
            {
                dtEnd = dtBegin.AddDays(1);
                if (dtEnd > dateRange.EndTime)
                {
                    dtEnd = dateRange.EndTime;
                }
                bool isMustFree = false;
                ParkingDuringInfos dayInfos = ParkingFeeHelper.GetDuringInfos(record, dtBegin, dtEnd);
                ParkingFeeResultDay curDayFee = CarTypeCalcFee(this, rule, dayInfos,freeTimeDisabled,calcMode);
                //如果未计费,并且未达到结束时间,并且，则免费时间禁用否重新计算
                if (retPFResult.CalcFee <= 0 && curDayFee.CalcFee <= 0 && dtEnd < dateRange.EndTime)
                {
                    // When nothing has been charged yet and this is not the last slice, the day is
                    // charged again with free time disabled, and that result replaces the free
                    // one.
                    curDayFee = CarTypeCalcFee(this, rule, dayInfos, true, calcMode);
                    isMustFree = true;
                }
                retPFResult.DayResults.Add(curDayFee);
                retPFResult.CalcFee += curDayFee.CalcFee;
                // Only the latest day's remaining seconds are kept, and they drive the shift
                // below.
                retPFResult.RemainDuration = curDayFee.RemainDuration;
                if (retPFResult.CalcFee > 0)
                {
                    freeTimeDisabled = true;
                    //如果用户到达账单时间,则配置项内不符合要求的全部退出
                    calcMode = rule.CrossDayCalcMode;
                }
                dtBegin = dtEnd;
                //如果跨天的计算,可以借时,则计费从余后时间段开始继续计费
                //如果后段的计算有计费,为了不直接退出,则需要余后时间计费
                if (rule.CrossDayBorrow || isMustFree)
                {
                    // If the day's last charged step runs 20 minutes past the slice end,
                    // RemainDuration is 1200 and the next slice starts 20 minutes later, so those
                    // minutes are not charged twice.
                    dtBegin = dtBegin.AddSeconds(curDayFee.RemainDuration);
                }
            }

            return retPFResult;
        }
    }
}
