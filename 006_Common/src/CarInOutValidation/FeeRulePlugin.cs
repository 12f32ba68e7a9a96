/*
 * Prices a stay in one area. It rebuilds the stored car-type rule, with all its area rules,
 * periods and steps, as an engine rule, registers it in the shared ParkingFeeUtil.FeeRules, and
 * runs ParkingFeeUtil.CalcFee with a day-first or area-first calculator.
 * ParkingFeeHelper.GetUserDayType is process-wide state: GetAmount swaps in a holiday-aware
 * callback for the duration of the call and puts the previous one back in finally.
 */
using System;
using System.Linq;
using Common.Entities;
using Common.PKFeeUtility;
using Common.PKFeeUtility.Model;
using Common.Services;

namespace Common.CarInOutValidation
{
    /// <summary>
    /// 新版收费规则算费：把库中的车类规则（ParkCarTypeFeeRuleEX）及其区域规则、时段、阶梯
    /// 换成计费引擎的规则（ParkingFeeRuleCarType → ParkingFeeRuleArea → ParkingFeeRuleDuring），由 ParkingFeeUtil 计算。
    /// 时长字段为分钟，金额为 0 表示不封顶；引擎中的车类名为车类 ID、区域名为区域 ID、规则 ID 为车类规则的 RecordID。
    /// </summary>
    public class FeeRulePlugin
    {
        private readonly string _ParkingID;

        public FeeRulePlugin(string parkingId)
        {
            _ParkingID = parkingId;
        }

        /// <summary>
        /// 在区域规则 rule 的区域内从 beginTime 停到 endTime 的费用，按 rule 所属车类规则的库中内容计算。
        /// firstFreeTimeDisabled：第一天不计免费时长；dayFirst：先按天（自入场起每 24 小时）再按区域计算，否则先区域后天；
        /// useHoliday：按本车场的节假日设置区分工作日与非工作日，否则只有周六周日为非工作日。
        /// </summary>
        public decimal GetAmount(ParkAreaFeeRuleEX rule, bool firstFreeTimeDisabled, DateTime beginTime, DateTime endTime, bool dayFirst, bool useHoliday)
        {
            // Uses the car-type rule already attached to the area rule, as RateProcesser attaches
            // it; otherwise looks it up among this parking lot's rules by RecordID.
            ParkCarTypeFeeRuleEX carTypeRule = rule.CarTypeFeeRuleEX
                ?? ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByParkingID(_ParkingID).Find(r => r.RecordID == rule.CarTypeFeeRuleID);
            if (carTypeRule == null)
            {
                // With no car-type rule the stay costs nothing rather than failing.
                return 0;
            }
            // Replaces any earlier registration with the same car-type ID and RecordID, so the
            // CalcFee call below finds this freshly built copy by RecordID.
            ParkingFeeUtil.FeeRules.SetCarTypeRule(ToEngineRule(carTypeRule));
            ParkingRecord record = new ParkingRecord { CarTypeName = carTypeRule.CarTypeId };
            // The whole stay is one segment in one area; the area type is left empty because
            // GetAreaRule ignores it.
            record.SubInfos.Add(new ParkingDuringInfo(rule.PKAreaID, "", beginTime, endTime));

            // Kept so the finally block can restore whatever callback was active before this call.
            ParkingFeeHelper.delegateGetUserDayType saved = ParkingFeeHelper.GetUserDayType;
            ParkHolidayDate holiday = useHoliday ? ParkHolidayDateServices.QueryFirstParkHolidayDateByParkingID(_ParkingID) : null;
            // A null callback hands day typing back to ParkingFeeHelper's own rule; otherwise
            // every date is classified by GetDayType with this lot's holiday settings.
            ParkingFeeHelper.GetUserDayType = holiday == null ? null : new ParkingFeeHelper.delegateGetUserDayType(dt => GetDayType(holiday, dt));
            try
            {
                IParkingFeeCalc calc = dayFirst ? (IParkingFeeCalc)ParkingFeeCalcDayFirst.Current : ParkingFeeCalcAreaFirst.Current;
                // The engine returns a float; it is converted to decimal and rounded with
                // Math.Round's default to-even rule, so 2.125 becomes 2.12.
                return Math.Round((decimal)ParkingFeeUtil.CalcFee(calc, record, carTypeRule.RecordID, firstFreeTimeDisabled).CalcFee, 2);
            }
            finally
            {
                // Restored even when the calculation throws, so later calls do not keep this lot's
                // holiday callback.
                ParkingFeeHelper.GetUserDayType = saved;
            }
        }

        /// <summary>排除日期为工作日，节假日期为非工作日，其余周六、周日按设置，其他为工作日</summary>
        private static EnumParkingFeeDayType GetDayType(ParkHolidayDate holiday, DateTime dt)
        {
            // Dates are compared as yyyy-MM-dd text against comma-separated lists, so an entry
            // with a space after its comma never matches.
            string day = dt.ToString("yyyy-MM-dd");
            // The exclusion list is checked first, so a day in both lists, or an excluded Saturday
            // when ContainSaturday is set, counts as a workday.
            if ((holiday.ExcludeDate ?? "").Split(',').Contains(day)) return EnumParkingFeeDayType.Workday;
            if ((holiday.HolidayDate ?? "").Split(',').Contains(day)
                || (dt.DayOfWeek == DayOfWeek.Saturday && holiday.ContainSaturday)
                || (dt.DayOfWeek == DayOfWeek.Sunday && holiday.ContainSunday)) return EnumParkingFeeDayType.NotWorkday;
            return EnumParkingFeeDayType.Workday;
        }

        /// <summary>车类规则及库中它的全部区域规则、时段、阶梯</summary>
        private static ParkingFeeRuleCarType ToEngineRule(ParkCarTypeFeeRuleEX carTypeRule)
        {
            // Minutes become seconds and a zero amount becomes no cap; the cross-mode numbers are
            // cast straight to the enum, so 0 means ReCalc and 1 means PerCostMode.
            ParkingFeeRuleCarType engineRule = new ParkingFeeRuleCarType(carTypeRule.CarTypeId, carTypeRule.RecordID)
            {
                Freetime = Seconds(carTypeRule.FreeTime),
                HighestFee = Cap(carTypeRule.MaxFee),
                CrossAreaCalcMode = (EnumParkingFeeDuringCalcMode)carTypeRule.CrossRegionalRule,
                CrossDayCalcMode = (EnumParkingFeeDuringCalcMode)carTypeRule.CrossUnitDayRule,
                CrossDayBorrow = carTypeRule.CrossUnitDayFillTime == YesOrNo.Y
            };
            // Every area rule of this car-type rule is converted, not only the area being priced,
            // so the registered rule is complete.
            foreach (ParkAreaFeeRuleEX area in ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(carTypeRule.RecordID))
            {
                ParkingFeeRuleArea areaRule = new ParkingFeeRuleArea(area.PKAreaID)
                {
                    Freetime = Seconds(area.FreeTime),
                    HighestFee = Cap(area.MaxFee),
                    CrossPhaseRegionalCalcMode = (EnumParkingFeeDuringCalcMode)area.CrossPhaseRegionalRule,
                    CrossDuringBorrow = area.CrossTimePeriodFillTime == YesOrNo.Y
                };
                // 规则类型 1 为自定义脚本，不能执行：该区域没有时段，不收费
                foreach (ParkFeeRuleEXTimePeriod period in area.FeeType == 1 ? Enumerable.Empty<ParkFeeRuleEXTimePeriod>() : area.TimeReriods)
                {
                    // Times are read with TimeSpan.Parse, e.g. "08:00"; text it cannot parse
                    // throws a FormatException out of GetAmount. The unit length goes from minutes
                    // to seconds, so 30 becomes 1800.
                    ParkingFeeRuleDuring during = new ParkingFeeRuleDuring(period.TimePeriodName, ToDayType(period.AvailableRange),
                        TimeSpan.Parse(period.StartTime), TimeSpan.Parse(period.EndTime))
                    {
                        Freetime = Seconds(period.FreeTime),
                        HighestFee = Cap(period.MaxFee),
                        PerTime = period.UnitTimePeriod * 60,
                        PerCost = (float)period.UnitFee
                    };
                    // Each step's TimePeriod text is parsed as a TimeSpan and paired with its fee,
                    // kept in stored order.
                    during.MinRules.AddRange(period.SubTimeReriods.Select(s => new ParkingFeeRuleSubDuring(TimeSpan.Parse(s.TimePeriod), (float)s.Fee)));
                    areaRule.MinRules.Add(during);
                }
                engineRule.MinRules.Add(areaRule);
            }
            return engineRule;
        }

        /// <summary>
        /// Any range other than Workday or NotWorkday maps to None, meaning the period applies on
        /// every day.
        /// </summary>
        private static EnumParkingFeeDayType ToDayType(AvailableRange range)
        {
            return range == AvailableRange.Workday ? EnumParkingFeeDayType.Workday
                : range == AvailableRange.NotWorkday ? EnumParkingFeeDayType.NotWorkday : EnumParkingFeeDayType.None;
        }

        /// <summary>
        /// Zero or negative minutes mean no free time (null); 15 minutes gives 900 seconds.
        /// </summary>
        private static int? Seconds(int minutes)
        {
            return minutes > 0 ? minutes * 60 : (int?)null;
        }

        /// <summary>
        /// Zero or negative money means no cap (null); a positive amount is passed on as a float.
        /// </summary>
        private static float? Cap(decimal fee)
        {
            return fee > 0 ? (float)fee : (float?)null;
        }
    }
}
