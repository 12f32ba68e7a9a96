/*
 * Tests that the park-settings services save, reload, update and delete car types, car models, fee
 * rules, holidays and car bits, and that the fee engines price stays from what was saved. Each
 * test gets a fresh park id and area id, so rows left by one test never match another test's
 * queries. SaveRuleTree and SaveClassicRule build the two kinds of fee rule that several tests
 * price against. Rows the services do not write, such as the park record, coupons and grants, are
 * inserted with raw SQL through TestDb.Execute, which takes parameter name and value pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.CarInOutValidation;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Condition;
using Common.Entities.Parking;
using Common.Entities.Validation;
using Common.Services;
using Common.Services.Park;
using Xunit;

using static ParkSetting.Tests.TestDb;

namespace ParkSetting.Tests
{
    /// <summary>
    /// Car types, car models, fee rules (old and new), holidays, fee test and car bits,
    /// through the service calls their screens make. Each test works in a park of its own (a fresh PKID).
    /// </summary>
    public class CarFeeTests
    {
        /// <summary>
        /// All stay times are offsets in hours from this day, so a test's expected fee depends on
        /// whether the fee rules treat it as a workday or as a holiday.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 5, 15); // a Wednesday
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own park
        /// id and area id.
        /// </summary>
        private readonly string pkid = Guid.NewGuid().ToString("N");
        private readonly string areaId = Guid.NewGuid().ToString("N");

        /// <summary>
        /// The extended rule tree as FeeRuleExEditWin, AreaFeeRuleEditWin, TimePeriodEditWin and SubTimePeriodEditWin
        /// save it: 15 free minutes; in the area at most 30 a day; workdays 5 for the first hour then 3 an hour,
        /// other days 6 an hour.
        /// </summary>
        private ParkAreaFeeRuleEX SaveRuleTree(string carTypeId, string carModelId)
        {
            // Saving this rule sets its RecordID, and the area rule below uses that id to hang off
            // it.
            var carTypeRule = new ParkCarTypeFeeRuleEX { ParkingID = pkid, CarTypeId = carTypeId, CarModelId = carModelId, FeeRuleDes = "临停", FreeTime = 15 };
            Assert.True(ParkCarTypeFeeRuleEXServices.Add(carTypeRule));
            // MaxFee here is the daily cap for the area, used later in the 8:00 to 20:00 cases
            // that would otherwise cost more than 30.
            var area = new ParkAreaFeeRuleEX { RecordID = Guid.NewGuid().ToString(), CarTypeFeeRuleID = carTypeRule.RecordID, PKAreaID = areaId, MaxFee = 30 };
            Assert.True(ParkAreaFeeRuleEXServices.Add(area));
            // Start and end are both midnight, so each period covers the whole day; only
            // AvailableRange decides which of the two periods prices a given day.
            var workday = new ParkFeeRuleEXTimePeriod { ParkAreaFeeRuleID = area.RecordID, TimePeriodName = "工作日收费", StartTime = "00:00:00", EndTime = "00:00:00",
                AvailableRange = AvailableRange.Workday, UnitTimePeriod = 60, UnitFee = 3 };
            var holiday = new ParkFeeRuleEXTimePeriod { ParkAreaFeeRuleID = area.RecordID, TimePeriodName = "非工作日收费", StartTime = "00:00:00", EndTime = "00:00:00",
                AvailableRange = AvailableRange.NotWorkday, UnitTimePeriod = 60, UnitFee = 6 };
            // These Add results are not asserted; the Single() reload at the end fails if the tree
            // did not come back whole.
            ParkFeeRuleEXTimePeriodServices.Add(workday);
            ParkFeeRuleEXTimePeriodServices.Add(holiday);
            // This tier makes the first hour of a workday cost 5; later hours fall back to the
            // period's unit fee of 3 per 60 minutes.
            ParkFeeRuleEXSubTimePeriodServices.Add(new ParkFeeRuleEXSubTimePeriod { AreaTimePeriodID = workday.RecordID, TimePeriod = "01:00:00", Fee = 5 });
            // The rule is read back rather than returned as built, so callers test the shape the
            // service loads, including its period and tier lists.
            return ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(carTypeRule.RecordID).Single();
        }

        /// <summary>
        /// An old-style day/night rule as FeeRuleEditWin saves it: day 08:00-20:00 15 free minutes, 5 for the
        /// first hour, then 2 each half hour, at most 20; night 1 an hour, at most 5.
        /// </summary>
        private ParkFeeRule SaveClassicRule(string carTypeId, string carModelId)
        {
            // The first detail is the day period and the second the night period; the night period
            // wraps past midnight (20:00 to 08:00).
            var rule = new ParkFeeRule { ParkingID = pkid, AreaID = areaId, CarTypeID = carTypeId, CarModelID = carModelId, RuleName = "标准", FeeType = FeeType.DayAndNight,
                FeeRuleDetails = new List<ParkFeeRuleDetail>
                {
                    new ParkFeeRuleDetail { StartTime = "08:00", EndTime = "20:00", LoopType = LoopType.ExcludeFreeAndFirst, FreeTime = 15, FirstTime = 60, FirstFee = 5,
                        Loop1PerTime = 30, Loop1PerFee = 2, MaxFee = 20 },
                    new ParkFeeRuleDetail { StartTime = "20:00", EndTime = "08:00", LoopType = LoopType.ExcludeFreeAndFirst, FreeTime = 15, Loop1PerTime = 60, Loop1PerFee = 1, MaxFee = 5 }
                } };
            // Add sets FeeRuleID on the object, which callers later pass to TestCalculateFee and
            // Delete.
            Assert.True(ParkFeeRuleServices.Add(rule));
            return rule;
        }

        [Fact]
        public void J38_CarTypes_AddListUpdateDelete()
        {
            // five confirm periods, as many as CarTypeEditWin allows; a name with a four-byte character
            const string spans = "08:00-09:00;10:00-11:00;12:00-13:00;14:00-15:00;18:00-19:00";
            // Five spans separated by semicolons, plus a name with a character outside the Basic
            // Multilingual Plane, check that the stored text round-trips unchanged.
            var type = new ParkCarType { PKID = pkid, CarTypeName = "月卡𠮷", BaseTypeID = BaseCarType.Month, Amount = 200, AffirmIn = YesOrNo.Y, IsBillingmonthlycard = true,
                AffirmBegin = "00:00", AffirmEnd = "23:59", AffirmSpanTime = spans, MaxMonth = 6 };
            Assert.True(ParkCarTypeServices.Add(type));
            // The service, not the test, assigns CarTypeID on Add.
            Assert.False(string.IsNullOrEmpty(type.CarTypeID));
            ParkCarType stored = ParkCarTypeServices.QueryParkCarTypeByParkingId(pkid).Single();
            // The values are compared as one array so that a failure shows every field at once;
            // 200m and 6 must match the stored types exactly, since boxed values are compared with
            // Equals.
            Assert.Equal(new object[] { "月卡𠮷", BaseCarType.Month, 200m, YesOrNo.Y, true, spans, 6 },
                new object[] { stored.CarTypeName, stored.BaseTypeID, stored.Amount, stored.AffirmIn, stored.IsBillingmonthlycard, stored.AffirmSpanTime, stored.MaxMonth });

            stored.CarTypeName = "月卡B";
            stored.LotOccupy = LotOccupy.SwitchTemporary;
            Assert.True(ParkCarTypeServices.Update(stored));
            // Reloading by record id, not by park, checks that Update wrote to the same row and
            // did not add a second one.
            ParkCarType updated = ParkCarTypeServices.QueryParkCarTypeByRecordId(type.CarTypeID);
            Assert.Equal("月卡B", updated.CarTypeName);
            Assert.Equal(LotOccupy.SwitchTemporary, updated.LotOccupy);

            ParkCarTypeServices.Delete(type.CarTypeID);
            Assert.Empty(ParkCarTypeServices.QueryParkCarTypeByParkingId(pkid));
            // A lookup of a deleted id gives null rather than throwing.
            Assert.Null(ParkCarTypeServices.QueryParkCarTypeByRecordId(type.CarTypeID));
        }

        [Fact]
        public void J39_CarModels_AddListUpdateDelete()
        {
            var model = new ParkCarModel { PKID = pkid, CarModelName = "小型车", IsDefault = YesOrNo.Y, MaxUseMoney = 50, NaturalDayAddFee = "5.00;10.00",
                DayStartTime = Day.AddHours(8), DayEndTime = Day.AddHours(20), NightStartTime = Day.AddHours(20), NightEndTime = Day.AddHours(8) };
            Assert.True(ParkCarModelServices.Add(model));
            ParkCarModel stored = ParkCarModelServices.QueryByParkingId(pkid).Single();
            Assert.Equal(model.CarModelID, stored.CarModelID);
            Assert.Equal(YesOrNo.Y, stored.IsDefault);
            Assert.Equal("5.00;10.00", stored.NaturalDayAddFee);
            // The check is on DayEndTime, a full DateTime, so the date part must survive storage
            // along with the hour.
            Assert.Equal(Day.AddHours(20), stored.DayEndTime);

            stored.MaxUseMoney = 80;
            Assert.True(ParkCarModelServices.Update(stored));
            // MaxUseMoney is read back as decimal, hence 80m.
            Assert.Equal(80m, ParkCarModelServices.QueryByParkingId(pkid).Single().MaxUseMoney);
            ParkCarModelServices.Delete(model.CarModelID);
            Assert.Empty(ParkCarModelServices.QueryByParkingId(pkid));
        }

        /// <summary>The switch of FeeRuleManageControl decides which rules price a stay.</summary>
        [Fact]
        public void J40_NewFeeUnitSwitchChoosesTheRules()
        {
            // The park row is written directly with NewFeeUnit off, so the first price comes from
            // the old-style rules.
            Execute("insert into BaseParkinfo(PKID,PKName,NewFeeUnit) values(@PKID,'测试车场',0)", "PKID", pkid);
            // Both rule kinds exist for the same car type and model, so only the park switch can
            // account for the different prices.
            SaveClassicRule("T1", "M1");
            SaveRuleTree("T1", "M1");
            var record = new ParkIORecord { RecordID = Guid.NewGuid().ToString(), ParkingID = pkid, AreaID = areaId, CarTypeID = "T1", CarModelID = "M1",
                PlateNumber = "测A" + pkid.Substring(0, 5), EntranceTime = Day.AddHours(10) };

            // Old-style rule, 10:00 to 12:00: the test expects 9, which fits 5 for the first hour
            // plus 2 for each of the two half hours after it.
            Assert.Equal(9m, RateProcesser.GetRateResult(record, new ParkGate(), Day.AddHours(12), record.CarModelID).Rate.UnPayAmount);
            var park = new BaseParkinfo { PKID = pkid, PKName = "测试车场", NewFeeUnit = YesOrNo.Y };
            // With NewFeeUnit set to Y the same stay is priced by the rule tree.
            Assert.True(ParkingServices.Update(park, true));
            // 5 for the first workday hour plus 3 for the second hour gives 8.
            Assert.Equal(8m, RateProcesser.GetRateResult(record, new ParkGate(), Day.AddHours(12), record.CarModelID).Rate.UnPayAmount);
            // another car model has no rule: nothing to pay
            Assert.Equal(0m, RateProcesser.GetRateResult(record, new ParkGate(), Day.AddHours(12), "M2").Rate.UnPayAmount);
        }

        [Fact]
        public void J41_ClassicRules_SavedWithBothPeriodsAndUpdatedInPlace()
        {
            // The rule object returned by Add is kept for its FeeRuleID, which is used for the
            // delete and the fee test at the end.
            ParkFeeRule rule = SaveClassicRule("T1", "M1");
            ParkFeeRule stored = ParkFeeRuleServices.QueryParkFeeRuleByParkingId(pkid).Single();
            // The details come back in the order day then night, and the later index 0 edit relies
            // on that order.
            Assert.Equal(new[] { "08:00", "20:00" }, stored.FeeRuleDetails.Select(d => d.StartTime));
            Assert.Equal(new[] { 20m, 5m }, stored.FeeRuleDetails.Select(d => d.MaxFee));
            Assert.Equal(rule.FeeRuleID, ParkFeeRuleServices.QueryFeeRules(pkid, "T1", "M1").Single().FeeRuleID);
            // QueryFeeRules filters on car model as well as car type, so a model with no rule gets
            // an empty list.
            Assert.Empty(ParkFeeRuleServices.QueryFeeRules(pkid, "T1", "M2"));

            // FeeRuleEditWin saves a fresh rule object (no detail ids): the stored details are updated, not doubled
            stored.FeeRuleDetails = stored.FeeRuleDetails.Select(d => new ParkFeeRuleDetail { StartTime = d.StartTime, EndTime = d.EndTime, LoopType = d.LoopType,
                FreeTime = d.FreeTime, FirstTime = d.FirstTime, FirstFee = d.FirstFee, Loop1PerTime = d.Loop1PerTime, Loop1PerFee = d.Loop1PerFee, MaxFee = d.MaxFee }).ToList();
            stored.FeeType = FeeType.Hours24;
            stored.FeeRuleDetails[0].MaxFee = 30;
            Assert.True(ParkFeeRuleServices.Update(stored));
            ParkFeeRule updated = ParkFeeRuleServices.QueryParkFeeRuleByParkingId(pkid).Single();
            Assert.Equal(FeeType.Hours24, updated.FeeType);
            // Only the day cap changed, from 20 to 30; the night cap stays 5.
            Assert.Equal(new[] { 30m, 5m }, updated.FeeRuleDetails.Select(d => d.MaxFee));

            Assert.True(ParkFeeRuleServices.Delete(rule.FeeRuleID));
            Assert.Empty(ParkFeeRuleServices.QueryParkFeeRuleByParkingId(pkid));
            // Once the rule is deleted, a fee test on its id gives 0 rather than failing.
            Assert.Equal(0m, ParkFeeRuleServices.TestCalculateFee(Day.AddHours(10), Day.AddHours(12), rule.FeeRuleID));
        }

        [Fact]
        public void J42_ExtendedRuleTree_SavedLoadedAndResavedByTheAreaEditor()
        {
            ParkAreaFeeRuleEX area = SaveRuleTree("T1", "M1");
            // The period and tier lists are spelled TimeReriods and SubTimeReriods on the
            // entities.
            Assert.Equal(new[] { "工作日收费", "非工作日收费" }, area.TimeReriods.Select(p => p.TimePeriodName));
            Assert.Equal("01:00:00", area.TimeReriods[0].SubTimeReriods.Single().TimePeriod);
            // The model query is not limited to one park, so the assert counts only this test's
            // rows.
            Assert.Single(ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByCarModelid("M1"), r => r.ParkingID == pkid);
            Assert.Single(ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByPKAreaID(area.CarTypeFeeRuleID, areaId));

            // AreaFeeRuleEditWin on save: update the rule, delete every stored period and tier, add the edited ones again
            area.MaxFee = 40;
            Assert.True(ParkAreaFeeRuleEXServices.Update(area));
            // Each period is read from the store before it is deleted, so the loop still knows its
            // tiers' ids when it deletes them.
            foreach (var period in ParkFeeRuleEXTimePeriodServices.QueryParkFeeRuleEXTimePeriodByParkAreaFeeRuleID(area.RecordID))
            {
                ParkFeeRuleEXTimePeriodServices.Delete(period.RecordID);
                period.SubTimeReriods.ForEach(s => ParkFeeRuleEXSubTimePeriodServices.Delete(s.RecordID));
            }
            // Dropping the non-workday period from the in-memory tree before re-adding checks that
            // the reload shows only what the editor saved last.
            area.TimeReriods.RemoveAt(1);
            foreach (var period in area.TimeReriods)
            {
                // The period keeps its old RecordID, and its tiers still point to it through
                // AreaTimePeriodID.
                ParkFeeRuleEXTimePeriodServices.Add(period);
                period.SubTimeReriods.ForEach(ParkFeeRuleEXSubTimePeriodServices.Add);
            }
            ParkAreaFeeRuleEX reloaded = ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(area.CarTypeFeeRuleID).Single();
            Assert.Equal(40m, reloaded.MaxFee);
            Assert.Equal("工作日收费", reloaded.TimeReriods.Single().TimePeriodName);
            Assert.Single(reloaded.TimeReriods[0].SubTimeReriods);

            // Deleting the car-type rule is the only delete here, yet both queries below come back
            // empty, so its area rules go with it.
            ParkCarTypeFeeRuleEXServices.Delete(area.CarTypeFeeRuleID);
            Assert.Empty(ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByParkingID(pkid));
            Assert.Empty(ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(area.CarTypeFeeRuleID));
        }

        [Fact]
        public void J43_Holidays_AddFirstUpdate()
        {
            // A park with no holiday row gives null, not an empty object.
            Assert.Null(ParkHolidayDateServices.QueryFirstParkHolidayDateByParkingID(pkid));
            // a year's holidays, joined as HolidaySettingWin joins the calendar's dates
            string dates = string.Join(",", Enumerable.Range(0, 28).Select(i => new DateTime(2024, 1, 1).AddDays(i * 13).ToString("yyyy-MM-dd")));
            var holiday = new ParkHolidayDate { ParkingID = pkid, HolidayDate = dates, ContainSunday = true };
            Assert.True(ParkHolidayDateServices.Add(holiday));
            ParkHolidayDate stored = ParkHolidayDateServices.QueryFirstParkHolidayDateByParkingID(pkid);
            Assert.Equal(dates, stored.HolidayDate);
            Assert.True(stored.ContainSunday);
            // ExcludeDate takes the same long list, checking that the second field stores as much
            // text as the first.
            stored.ExcludeDate = dates;
            Assert.True(ParkHolidayDateServices.Update(stored));
            Assert.Equal(dates, ParkHolidayDateServices.QueryFirstParkHolidayDateByParkingID(pkid).ExcludeDate);
        }

        /// <summary>TestFeeWin on an area rule of the new rules: free time, first-hour tier, then per hour, area cap, a holiday.</summary>
        [Fact]
        public void J44_TestFee_NewRulesFromTheTables()
        {
            ParkAreaFeeRuleEX area = SaveRuleTree("T1", "M1");
            // GetAmount is first given the area rule with its parent car-type rule attached; the
            // last call below tests it without the parent.
            area.CarTypeFeeRuleEX = ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByParkingID(pkid).Single();
            var plugin = new FeeRulePlugin(pkid);
            // The lambda turns hour offsets into times on Day; 10 + 10 / 60.0 is 10:10.
            Func<double, double, decimal> fee = (from, to) => plugin.GetAmount(area, false, Day.AddHours(from), Day.AddHours(to), true, true);

            // 10 minutes is inside the 15 free minutes, so nothing is charged.
            Assert.Equal(0m, fee(10, 10 + 10 / 60.0));
            // 2.5 hours on a workday: 5 for the first hour, then 3 for each of the two started
            // hours after it, 11 in all.
            Assert.Equal(11m, fee(10, 12.5));
            // 12 hours would cost 5 + 11 × 3 = 38, but the area cap of 30 applies.
            Assert.Equal(30m, fee(8, 20));
            // Day is now a holiday, so the non-workday period at 6 an hour prices the stay.
            Assert.True(ParkHolidayDateServices.Add(new ParkHolidayDate { ParkingID = pkid, HolidayDate = "2024-05-01," + Day.ToString("yyyy-MM-dd") }));
            // 2.5 hours as three started hours at 6 gives 18.
            Assert.Equal(18m, fee(10, 12.5));
            // With the last argument false the same stay costs 11, the workday price, though the
            // day is stored as a holiday.
            Assert.Equal(11m, plugin.GetAmount(area, false, Day.AddHours(10), Day.AddHours(12.5), true, false));
            // the area rule without its parent object is priced from the stored car-type rule
            area.CarTypeFeeRuleEX = null;
            // The previous day, a Tuesday, 08:00 to 20:00: the car-type rule is loaded from the
            // store, and the workday price is capped at 30.
            Assert.Equal(30m, plugin.GetAmount(area, false, Day.AddHours(-24 + 8), Day.AddHours(-24 + 20), true, true));
        }

        /// <summary>TestFeeWin on an old-style rule: free time, day cap, then the night period (the first period and half hours).</summary>
        [Fact]
        public void J44_TestFee_ClassicRule()
        {
            string id = SaveClassicRule("T1", "M1").FeeRuleID;
            // TestCalculateFee loads the rule by id, so it prices from stored details only.
            Func<double, double, decimal> fee = (from, to) => ParkFeeRuleServices.TestCalculateFee(Day.AddHours(from), Day.AddHours(to), id);

            Assert.Equal(0m, fee(10, 10 + 10 / 60.0));
            // 10:00 to 20:00 would cost more than 20 in the day period, so its cap of 20 applies;
            // 20:00 to 23:00 adds three hours at 1, giving 23.
            Assert.Equal(23m, fee(10, 23));
        }

        /// <summary>The fee MonthChargeWin settles: unknown plate, paid orders and discount coupons.</summary>
        [Fact]
        public void RateProcesser_SubtractsPaidOrdersAndUsesCoupons()
        {
            // NewFeeUnit is 1 here, so this park prices stays with the rule tree.
            Execute("insert into BaseParkinfo(PKID,PKName,NewFeeUnit) values(@PKID,'测试车场',1)", "PKID", pkid);
            SaveRuleTree("T1", "M1");
            string plate = "测B" + pkid.Substring(0, 5);
            var record = new ParkIORecord { RecordID = Guid.NewGuid().ToString(), ParkingID = pkid, AreaID = areaId, CarTypeID = "T1", CarModelID = "M1",
                PlateNumber = plate, EntranceTime = Day.AddHours(10) };
            string err = "";
            // The stay must be stored as an entry record, because the verification below finds the
            // car by plate and area, not from this object.
            Assert.NotNull(ParkIORecordServices.AddIORecord(record, ref err));
            // A plate with no entry record in the area gives a null result.
            Assert.Null(RateProcesser.VerificationAndGetRateResult("测Z00000" + pkid, areaId, Day.AddHours(12.5)));

            // The paid order is linked to the stay through TagID set to the entry record id.
            Assert.NotNull(ParkOrderServices.AddOrder(new ParkOrder { TagID = record.RecordID, PKID = pkid, Amount = 4, PayAmount = 4, Status = (int)OrderStatus.PayCompleted }, plate, ref err));
            // A coupon of 40 free minutes for this stay.
            Execute("insert into ParkCarDerate(CarDerateID,IORecordID,PKID,FreeTime) values(@ID,@IORecordID,@PKID,40)", "ID", Guid.NewGuid().ToString(), "IORecordID", record.RecordID, "PKID", pkid);
            // The stay is 2.5 hours, which alone costs 11 on this workday.
            ResultAgs result = RateProcesser.VerificationAndGetRateResult(plate, areaId, Day.AddHours(12.5));

            // 11 for 2.5 h, 4 already paid; 40 free minutes make it 8 (5 + 3), a discount of 3
            Assert.Equal(new[] { 7m, 3m, 4m }, new[] { result.Rate.Amount, result.Rate.DiscountAmount, result.Rate.UnPayAmount });
            // CashTime reports the 40 coupon minutes used.
            Assert.Equal(40, result.Rate.CashTime);
            // The coupon returned in the result has FreeTime 0 after the 40 minutes are used.
            Assert.Equal(0, result.Carderates.Single().FreeTime);
        }

        [Fact]
        public void J45_CarBitsAndGroups()
        {
            // Part of the park id is used as a prefix, so the number searches below match only
            // this test's car bits and group.
            string prefix = "Z" + pkid.Substring(0, 6);
            string err = "";
            // Car bit 1 gets type 0 and bits 2 and 3 get type 1, which the type filter below tells
            // apart.
            var bits = Enumerable.Range(1, 3).Select(i => new ParkCarBit { PKID = pkid, CarBitNo = prefix + i, CarBitType = (CarBitType)(i == 1 ? 0 : 1) }).ToList();
            bits.ForEach(b => Assert.True(ParkGrantServices.AddParkCarBit(b, ref err)));
            // A second car bit with a number already in use is refused, and the error text names
            // that number.
            Assert.False(ParkGrantServices.AddParkCarBit(new ParkCarBit { PKID = pkid, CarBitNo = prefix + 1 }, ref err));
            Assert.Contains(prefix + 1, err);
            bits[2].Address = "B1";
            // Update returns its result and an error message through the ref parameter, like Add.
            Assert.True(ParkGrantServices.UpdateParkCarBit(bits[2], ref err));
            Assert.Equal("B1", ParkGrantServices.GetParkCarBitByRecordID(bits[2].RecordID).Address);

            // the group editor: add the group, link two car bits to it
            var group = new ParkCarBitGroup { RecordID = Guid.NewGuid().ToString(), PKID = pkid, CarBitName = prefix + "组", CarBitNum = 3 };
            Assert.True(ParkGrantServices.AddBitGroup(group));
            foreach (var bit in bits.Take(2))
            {
                bit.GroupID = group.RecordID;
                // Linking is done by updating each car bit's GroupID; the group itself holds no
                // list.
                Assert.True(ParkGrantServices.UpdateParkCarBit(bit, ref err));
            }
            Assert.Equal(group.RecordID, ParkGrantServices.GetParkCarBitGroup(pkid, prefix + "组").RecordID);
            Assert.Equal(new[] { prefix + 1, prefix + 2 }, ParkGrantServices.QueryCarBitByGroupID(group.RecordID).Select(b => b.CarBitNo));
            int count = 0;
            // The group page query matches the prefix against the group name and sets count by ref
            // to the total number of matches.
            Assert.Equal(prefix + "组", ParkGrantServices.QueryCarBitGroupPage(prefix, 10, 1, ref count).Single().CarBitName);
            Assert.Equal(1, count);

            // pages: all of them, one type, only the car bits in no group (CarBitSelectWin)
            Func<ParkCarbitCondition, int, List<string>> page = (c, size) => ParkGrantServices.QueryCarBitPage(c, size, 1, ref count).Select(b => b.CarBitNo).ToList();
            // CarBitType and BitLocation at −1 mean no filter; with page size 2 only the first two
            // come back, yet count reports all 3.
            Assert.Equal(new[] { prefix + 1, prefix + 2 }, page(new ParkCarbitCondition { CarBitNo = prefix, CarBitType = -1, BitLocation = -1 }, 2));
            Assert.Equal(3, count);
            Assert.Equal(new[] { prefix + 1 }, page(new ParkCarbitCondition { CarBitNo = prefix, CarBitType = 0, BitLocation = -1 }, 10));
            // CanUserCarbit keeps only car bits in no group, which leaves car bit 3.
            Assert.Equal(new[] { prefix + 3 }, page(new ParkCarbitCondition { CarBitNo = prefix, CarBitType = -1, BitLocation = -1, CanUserCarbit = true }, 10));

            // a grant on the car bit (CarbitManageControl refuses to delete it), moved to the group by EditCarBitGroupWin
            var grant = new ParkGrant { GID = Guid.NewGuid().ToString(), PKID = pkid, CarbitID = bits[0].RecordID, PlateNo = prefix };
            // The grant is inserted with raw SQL, then read back through the service that looks up
            // grants by car bit.
            Execute("insert into ParkGrant(GID,PKID,CarbitID,PlateNo) values(@GID,@PKID,@CarbitID,@PlateNo)", "GID", grant.GID, "PKID", pkid, "CarbitID", grant.CarbitID, "PlateNo", grant.PlateNo);
            ParkGrant onBit = ParkGrantServices.GetCardgrantsByCarbit(pkid, bits[0].RecordID, ref err).Single();
            onBit.PKLot = group.CarBitName;
            onBit.PKLotNum = group.CarBitNum;
            // The grant takes the group's name and size; no return value is checked, so the reload
            // below is the test.
            ParkGrantServices.Update(onBit);
            // The two reloads go through QueryByGrantId, not the object just edited, so the values
            // must come from the store.
            Assert.Equal(new object[] { prefix + "组", 3 }, new object[] { ParkGrantServices.QueryByGrantId(grant.GID).PKLot, ParkGrantServices.QueryByGrantId(grant.GID).PKLotNum });

            // The method name is spelled DeleteCarBitGruop; after it, no car bit is found by the
            // group's id.
            Assert.True(ParkGrantServices.DeleteCarBitGruop(group.RecordID));
            Assert.Null(ParkGrantServices.GetParkCarBitGroupByRecordID(group.RecordID));
            Assert.Empty(ParkGrantServices.QueryCarBitByGroupID(group.RecordID));
            // Car bit 3 has no grant, so deleting it succeeds and a lookup by its id then gives
            // null.
            Assert.True(ParkGrantServices.DeleteParkCarBit(bits[2].RecordID));
            Assert.Null(ParkGrantServices.GetParkCarBitByRecordID(bits[2].RecordID));
        }
    }
}
