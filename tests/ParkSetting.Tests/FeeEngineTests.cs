/*
 * Checks the fee amounts that ParkingFeeUtil.CalcFee gives for one registered car-type rule, built
 * from areas and time bands. The cases cover free time, minimum tiers, area and day caps, a stay
 * across midnight in two areas, day types and an unknown rule ID. FeeRules and GetUserDayType are
 * static, so each test instance installs an empty rule set and puts both values back in Dispose,
 * which xUnit calls after every test. Stays are given as hour offsets from a fixed Wednesday, so
 * an offset such as 26 means 02:00 the next day.
 */
using System;
using System.Linq;
using Common.PKFeeUtility;
using Common.PKFeeUtility.Model;
using Xunit;

namespace ParkSetting.Tests
{
    /// <summary>
    /// Fees through ParkingFeeUtil.CalcFee over a registered car-type rule.
    /// </summary>
    public class FeeEngineTests : IDisposable
    {
        private const string CarType = "临时车";
        private const string RuleID = "R1";
        private static readonly DateTime Day = new DateTime(2024, 5, 15); // a Wednesday
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the rules that were in
        /// place before the constructor replaces them.
        /// </summary>
        private readonly ParkingFeeRules savedRules = ParkingFeeUtil.FeeRules;
        private readonly ParkingFeeHelper.delegateGetUserDayType savedDayType = ParkingFeeHelper.GetUserDayType;

        public FeeEngineTests()
        {
            ParkingFeeUtil.FeeRules = new ParkingFeeRules();
        }

        public void Dispose()
        {
            ParkingFeeUtil.FeeRules = savedRules;
            ParkingFeeHelper.GetUserDayType = savedDayType;
        }

        /// <summary>
        /// A band named begin-end that charges perHour per 3600 s interval; a started interval
        /// counts in full, as the figures below show. "00:00"-"00:00" serves as an all-day band,
        /// and an end before the begin, such as "20:00"-"08:00", as a band crossing midnight.
        /// </summary>
        private static ParkingFeeRuleDuring Band(string begin, string end, float perHour, EnumParkingFeeDayType dayType = EnumParkingFeeDayType.None)
        {
            return new ParkingFeeRuleDuring(begin + "-" + end, dayType, TimeSpan.Parse(begin), TimeSpan.Parse(end)) { PerTime = 3600, PerCost = perHour };
        }

        private static ParkingFeeRuleArea Area(string name, params ParkingFeeRuleDuring[] bands)
        {
            ParkingFeeRuleArea area = new ParkingFeeRuleArea(name);
            area.MinRules.AddRange(bands);
            return area;
        }

        private static ParkingFeeRuleCarType Register(params ParkingFeeRuleArea[] areas)
        {
            // The rule is keyed by CarType and RuleID. Stay sets the same car type and Fee asks
            // for the same rule ID, so the two meet here.
            ParkingFeeRuleCarType rule = new ParkingFeeRuleCarType(CarType, RuleID);
            rule.MinRules.AddRange(areas);
            ParkingFeeUtil.FeeRules.SetCarTypeRule(rule);
            // Returned so a test can set car-type values such as Freetime or HighestFee.
            return rule;
        }

        /// <summary>Pieces as (area, begin, end) in hours from Day 00:00.</summary>
        private static ParkingRecord Stay(params (string area, double begin, double end)[] pieces)
        {
            ParkingRecord record = new ParkingRecord { CarTypeName = CarType };
            foreach (var p in pieces)
            {
                // Each piece becomes a ParkingDuringInfo for its area. For example, ("A", 18, 20 +
                // 20 / 60.0) is area A from 18:00 to 20:20.
                record.SubInfos.Add(new ParkingDuringInfo(p.area, "", Day.AddHours(p.begin), Day.AddHours(p.end)));
            }
            return record;
        }

        private static float Fee(IParkingFeeCalc calc, ParkingRecord record)
        {
            return ParkingFeeUtil.CalcFee(calc, record, RuleID).CalcFee;
        }

        [Fact]
        public void StayInsideFreeTimeIsFree()
        {
            // 900 s of free time. A 10-minute stay costs 0, while a 20-minute stay passes the free
            // time and is charged one started hour at 5.
            Register(Area("A", Band("00:00", "00:00", 5))).Freetime = 900;

            Assert.Equal(0f, Fee(ParkingFeeCalcDayFirst.Current, Stay(("A", 10, 10 + 10 / 60.0))));
            Assert.Equal(5f, Fee(ParkingFeeCalcDayFirst.Current, Stay(("A", 10, 10 + 20 / 60.0))));
        }

        [Fact]
        public void BandFreeTimeNoLongerAppliesOnceTheAreaHasCharged()
        {
            ParkingFeeRuleDuring night = Band("20:00", "08:00", 1);
            // On its own, these 1800 s would cover the 20 night minutes.
            night.Freetime = 1800;
            Register(Area("A", Band("08:00", "20:00", 2), night));

            // 18:00-20:20: two day hours, then 20 minutes of the night band, charged as one hour
            Assert.Equal(5f, Fee(ParkingFeeCalcDayFirst.Current, Stay(("A", 18, 20 + 20 / 60.0))));
        }

        [Fact]
        public void MinimumTiersThenPerInterval()
        {
            ParkingFeeRuleDuring band = Band("00:00", "00:00", 3);
            // After the tiers, the band charges 3 per started 1800 s.
            band.PerTime = 1800;
            // Two minimum tiers: 60 min for 10 and 15 min for 5. A 40-minute stay is more than the
            // 15-minute tier covers, so it takes the 60-minute one.
            band.MinRules.Add(new ParkingFeeRuleSubDuring(3600, 10));
            band.MinRules.Add(new ParkingFeeRuleSubDuring(900, 5));
            Register(Area("A", band));

            // 40 min: the 60-min tier, 20 min of it left unused
            ParkingFeeResult tier = ParkingFeeUtil.CalcFee(ParkingFeeCalcDayFirst.Current, Stay(("A", 10, 10 + 40 / 60.0)), RuleID);
            Assert.Equal(10f, tier.CalcFee);
            // RemainDuration is the unused part of the tier, in seconds: 3600 − 2400 = 1200.
            Assert.Equal(1200, tier.RemainDuration);
            // 100 min: the 60-min tier, then 40 min as two started 30-min intervals
            Assert.Equal(16f, Fee(ParkingFeeCalcDayFirst.Current, Stay(("A", 10, 10 + 100 / 60.0))));
        }

        [Fact]
        public void AreaCapThenDayCap()
        {
            ParkingFeeRuleArea a = Area("A", Band("00:00", "00:00", 5));
            a.HighestFee = 30;
            // HighestFee on an area caps that area; on the car-type rule returned by Register it
            // caps the whole day.
            Register(a, Area("B", Band("00:00", "00:00", 5))).HighestFee = 40;

            ParkingFeeResult result = ParkingFeeUtil.CalcFee(ParkingFeeCalcDayFirst.Current, Stay(("A", 8, 18), ("B", 18, 22)), RuleID);

            // A is 10 h × 5 = 50, cut to 30; B is 4 h × 5 = 20. Together they make 50, cut to the
            // day cap of 40.
            Assert.Equal(new[] { 30f, 20f }, result.DayResults.Single().AreaResults.Select(r => r.CalcFee));
            Assert.Equal(40f, result.CalcFee);
        }

        [Fact]
        public void AcrossMidnightAndTwoAreas_DayFirstAgainstAreaFirst()
        {
            // A: day 2/h, night 1/h across midnight; B: 3/h; at most 20 a day
            Register(Area("A", Band("08:00", "20:00", 2), Band("20:00", "08:00", 1)), Area("B", Band("00:00", "00:00", 3))).HighestFee = 20;

            // A 10:00-02:00, B 02:00-12:00 next day
            ParkingFeeResult dayFirst = ParkingFeeUtil.CalcFee(ParkingFeeCalcDayFirst.Current, Stay(("A", 10, 26), ("B", 26, 36)), RuleID);
            // The same stay through the area-first calculator, which gives each area its own day
            // instead of sharing a 24-hour window.
            ParkingFeeResult areaFirst = ParkingFeeUtil.CalcFee(ParkingFeeCalcAreaFirst.Current, Stay(("A", 10, 26), ("B", 26, 36)), RuleID);

            // day first: 24 h from 10:00 hold both areas (20+6 + 24, capped 20), then B 2 h (6)
            Assert.Equal(new[] { 20f, 6f }, dayFirst.DayResults[0].AreaResults[0].DuringResults.Select(r => r.CalcFee));
            Assert.Equal(new[] { 20f, 6f }, dayFirst.DayResults.Select(r => r.CalcFee));
            // area first: each area its own day, each capped at 20
            Assert.Equal(new[] { 20f, 20f }, areaFirst.DayResults.Select(r => r.CalcFee));
            // Day first: 20 + 6 = 26. Area first: A's 10 × 2 + 6 × 1 = 26 and B's 10 × 3 = 30 are
            // each cut to 20, giving 40.
            Assert.Equal(26f, dayFirst.CalcFee);
            Assert.Equal(40f, areaFirst.CalcFee);
            foreach (ParkingFeeResult result in new[] { dayFirst, areaFirst })
            {
                // Either way, the calculated range runs from the first piece's begin to the last
                // piece's end, 10:00 to 12:00 the next day.
                Assert.Equal(Day.AddHours(10), result.CalcDateTimeRange.BeginTime);
                Assert.Equal(Day.AddHours(36), result.CalcDateTimeRange.EndTime);
            }
        }

        [Fact]
        public void HolidayFromUserDayTypeTakesTheNonWorkdayBand()
        {
            Register(Area("A", Band("00:00", "00:00", 2, EnumParkingFeeDayType.Workday), Band("00:00", "00:00", 5, EnumParkingFeeDayType.NotWorkday)));

            // Without an override this day counts as a workday, so the 2/h band applies: 2 h × 2 =
            // 4.
            Assert.Equal(4f, Fee(ParkingFeeCalcDayFirst.Current, Stay(("A", 10, 12))));
            // The override marks this date as not a workday, so the 5/h band applies instead: 2 h
            // × 5 = 10.
            ParkingFeeHelper.GetUserDayType = dt => dt.Date == Day ? EnumParkingFeeDayType.NotWorkday : EnumParkingFeeDayType.Workday;
            Assert.Equal(10f, Fee(ParkingFeeCalcDayFirst.Current, Stay(("A", 10, 12))));
        }

        [Fact]
        public void UnknownRuleGivesEmptyResult()
        {
            Register(Area("A", Band("00:00", "00:00", 5)));

            // R2 was never registered. The result has an empty RuleID, no day results and a fee of
            // 0, and no exception is thrown.
            ParkingFeeResult result = ParkingFeeUtil.CalcFee(ParkingFeeCalcDayFirst.Current, Stay(("A", 10, 12)), "R2");

            Assert.Equal("", result.RuleID);
            Assert.Empty(result.DayResults);
            Assert.Equal(0f, result.CalcFee);
        }
    }
}
