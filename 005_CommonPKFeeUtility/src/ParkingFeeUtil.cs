/*
 * Entry point for fee calculation. It trims each sub-record's times to whole seconds, looks up the
 * rule for the record's car type and rule ID in the shared FeeRules, and hands the record and rule
 * to the chosen calculator. A missing or empty record, or an unknown rule, gives an empty result.
 */
using System;
using Common.PKFeeUtility.Model;


namespace Common.PKFeeUtility
{
    /// <summary>
    /// 停车费计算类
    /// </summary>
    public class ParkingFeeUtil
    {
        /// <summary>
        /// Shared by all callers; rules must be present here before CalcFee is used.
        /// </summary>
        public static ParkingFeeRules FeeRules = new ParkingFeeRules();
        #region 计费
        /// <summary>
        /// 停车计费
        /// </summary>
        /// <param name="calc"></param>
        /// <param name="record"></param>
        /// <param name="calcRuleID"></param>
        /// <returns></returns>
        public static ParkingFeeResult CalcFee(IParkingFeeCalc calc,ParkingRecord record, string calcRuleID,bool firstDayFreeTimeDisabled=false,EnumParkingFeeDuringCalcMode firstDayCalcMode=EnumParkingFeeDuringCalcMode.ReCalc)
        {
            if (record != null)
            {
                foreach (var item in record.SubInfos)
                {
                    DateTime dtTry = item.Range.EndTime;
                    // Formatting to yyyy-MM-dd HH:mm:ss and parsing back drops fractional seconds,
                    // so 10:15:30.750 becomes 10:15:30. The trimmed value is written back into the
                    // caller's record, and the original value stays if parsing fails.
                    if (!DateTime.TryParse(item.Range.EndTime.ToString("yyyy-MM-dd HH:mm:ss"), out dtTry))
                    {
                        dtTry= item.Range.EndTime;
                    }
                    item.Range.EndTime = dtTry;
                    dtTry = item.Range.BeginTime;
                    if (!DateTime.TryParse(item.Range.BeginTime.ToString("yyyy-MM-dd HH:mm:ss"), out dtTry))
                    {
                        dtTry = item.Range.BeginTime;
                    }
                    item.Range.BeginTime = dtTry;
                }
            }
            if (record == null||record.SubInfos.Count==0)
            {
                return new ParkingFeeResult("","");
            }
            ParkingFeeRuleCarType rule = FeeRules.GetCarTypeRule(record.CarTypeName, calcRuleID);
            if (rule == null)
            {
                return new ParkingFeeResult("","");
            }
            // With the defaults, the first day starts with free time allowed and the minimum tiers
            // applied (ReCalc).
            return calc.CalcFee(rule, record, firstDayFreeTimeDisabled,firstDayCalcMode);
        }
        #endregion
    }
}
