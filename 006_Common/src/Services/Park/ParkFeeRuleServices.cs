/*
 * Keeps the old-style fee rules with their detail rows, and prices a stay under a stored rule. Add
 * and Update write the rule row first and only then, through SaveDetails, upsert each detail tied
 * to the rule's FeeRuleID. Reads go through WithDetails, which fills FeeRuleDetails in ID order.
 * CalculateFee cuts the stay into periods and sums PeriodFee over them, and takes its day and
 * night details from that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Entities;
using Common.Entities.Parking;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 收费规则（旧版）与其明细（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkFeeRuleServices
    {
        private const string Columns = "ParkingID,AreaID,CarTypeID,CarModelID,RuleName,RuleText,Remark,FeeType";
        private const string DetailColumns = "FeeRuleID,StartTime,EndTime,LoopType,MaxFee,FeeRuleTypes,Supplement,FreeTime,FirstTime,FirstFee,Loop1PerTime,Loop1PerFee,"
            + "Loop2Start,Loop2PerTime,Loop2PerFee";

        /// <summary>Inserts the rule and its details; new ids are given where there are none.</summary>
        public static bool Add(ParkFeeRule rule)
        {
            if (rule.FeeRuleID.IsEmpty()) rule.FeeRuleID = GuidGenerator.GetGuidString();
            // The && means the details are written only when the rule row was inserted.
            return EntitySql.Insert(rule, "FeeRuleID," + Columns) && SaveDetails(rule);
        }

        /// <summary>Saves the rule and its details; a detail without id takes the id of the stored detail at its place.</summary>
        public static bool Update(ParkFeeRule rule)
        {
            return EntitySql.Update(rule, "FeeRuleID", Columns) && SaveDetails(rule);
        }

        private static bool SaveDetails(ParkFeeRule rule)
        {
            // Stored details are read before any write so ids can be matched by position. With two
            // stored details and three sent without ids, the first two reuse the stored ids and
            // the third gets a new one. Stored details past the sent count are left as they are.
            List<ParkFeeRuleDetail> stored = QueryDetails(rule.FeeRuleID);
            bool ok = true;
            for (int i = 0; rule.FeeRuleDetails != null && i < rule.FeeRuleDetails.Count; i++)
            {
                ParkFeeRuleDetail detail = rule.FeeRuleDetails[i];
                if (detail.RuleDetailID.IsEmpty()) detail.RuleDetailID = i < stored.Count ? stored[i].RuleDetailID : GuidGenerator.GetGuidString();
                detail.FeeRuleID = rule.FeeRuleID;
                // &= keeps upserting the remaining details after a failure and still reports false
                // at the end.
                ok &= EntitySql.Upsert(detail, "RuleDetailID", DetailColumns);
            }
            return ok;
        }

        /// <summary>Marks the rule and its details deleted.</summary>
        public static bool Delete(string feeRuleId)
        {
            return EntitySql.Execute(@"update ParkFeeRuleDetail set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where FeeRuleID=@FeeRuleID and DataStatus=0;
update ParkFeeRule set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where FeeRuleID=@FeeRuleID", "FeeRuleID", feeRuleId) > 0;
        }

        /// <summary>The rules of the car park, with their details.</summary>
        public static List<ParkFeeRule> QueryParkFeeRuleByParkingId(string parkingId)
        {
            return WithDetails(EntitySql.Query<ParkFeeRule>("select * from ParkFeeRule where ParkingID=@ParkingID and DataStatus=0 order by ID", "ParkingID", parkingId));
        }

        /// <summary>The rules of a car type and car model in the car park (one per area), with their details.</summary>
        public static List<ParkFeeRule> QueryFeeRules(string parkingId, string carTypeId, string carModelId)
        {
            return WithDetails(EntitySql.Query<ParkFeeRule>("select * from ParkFeeRule where ParkingID=@ParkingID and CarTypeID=@CarTypeID and CarModelID=@CarModelID and DataStatus=0 order by ID",
                "ParkingID", parkingId, "CarTypeID", carTypeId, "CarModelID", carModelId));
        }

        private static List<ParkFeeRule> WithDetails(List<ParkFeeRule> rules)
        {
            // This runs one detail query per rule, so N rules cost N+1 queries.
            rules.ForEach(r => r.FeeRuleDetails = QueryDetails(r.FeeRuleID));
            return rules;
        }

        private static List<ParkFeeRuleDetail> QueryDetails(string feeRuleId)
        {
            return EntitySql.Query<ParkFeeRuleDetail>("select * from ParkFeeRuleDetail where FeeRuleID=@FeeRuleID and DataStatus=0 order by ID", "FeeRuleID", feeRuleId);
        }

        /// <summary>The fee of a stay from dtStart to dtEnd under the stored rule; 0 for an unknown rule.</summary>
        public static decimal TestCalculateFee(DateTime dtStart, DateTime dtEnd, string feeRuleId)
        {
            // An unknown or deleted id gives null here, which CalculateFee turns into 0.
            ParkFeeRule rule = WithDetails(EntitySql.Query<ParkFeeRule>("select * from ParkFeeRule where FeeRuleID=@FeeRuleID and DataStatus=0", "FeeRuleID", feeRuleId)).FirstOrDefault();
            return CalculateFee(rule, dtStart, dtEnd);
        }

        /// <summary>
        /// 按旧版规则算一段停车的费用。停车按周期切段：24小时、12小时自入场起算，自然天到每天零点，
        /// 白天黑夜按第一条明细的起止时间切成白天段（第一条明细）与黑夜段（第二条明细）；自定义脚本不能执行，按 24 小时计。
        /// 每段按其明细计费并以明细的最高收费封顶；第一段计免费时长与首时段，之后各段按明细的过度策略：
        /// 不含免费段与首段 / 含首段不含免费段 / 都含。跨段补时的明细，上一段最后一个计费间隔未用完的分钟数从下一段扣除。
        /// </summary>
        internal static decimal CalculateFee(ParkFeeRule rule, DateTime begin, DateTime end)
        {
            if (rule == null || rule.FeeRuleDetails == null || rule.FeeRuleDetails.Count == 0) return 0;
            // Day is the first detail and night the last. With a single detail both are the same
            // row, so day and night periods are priced alike.
            ParkFeeRuleDetail day = rule.FeeRuleDetails[0], night = rule.FeeRuleDetails[rule.FeeRuleDetails.Count - 1];
            TimeSpan dayStart = day.StartTime.IsEmpty() ? TimeSpan.Zero : TimeSpan.Parse(day.StartTime);
            TimeSpan dayEnd = day.EndTime.IsEmpty() ? TimeSpan.Zero : TimeSpan.Parse(day.EndTime);
            decimal fee = 0;
            bool first = true;
            DateTime from = begin;
            while (from < end)
            {
                ParkFeeRuleDetail detail = day;
                // Any FeeType other than the three below, custom scripts included, gets 24-hour
                // periods counted from the entry time.
                DateTime to = from.AddDays(1);
                if (rule.FeeType == FeeType.Hours12) to = from.AddHours(12);
                else if (rule.FeeType == FeeType.NaturalDay) to = from.Date.AddDays(1);
                else if (rule.FeeType == FeeType.DayAndNight)
                {
                    TimeSpan t = from.TimeOfDay;
                    // When dayStart < dayEnd the day is [start, end). Otherwise the day wraps past
                    // midnight: 20:00 to 08:00 makes 23:00 and 07:00 day, and equal times make
                    // every moment day.
                    detail = (dayStart < dayEnd ? t >= dayStart && t < dayEnd : t >= dayStart || t < dayEnd) ? day : night;
                    // The period runs to the nearest later boundary, today's or tomorrow's. With
                    // day 08:00 to 20:00 and from at 07:30, the night detail prices 30 minutes up
                    // to 08:00.
                    to = new[] { from.Date + dayStart, from.Date + dayEnd, from.Date.AddDays(1) + dayStart, from.Date.AddDays(1) + dayEnd }.Where(d => d > from).Min();
                }
                // The last period is clipped to the exit time; a part minute rounds up to a whole
                // one below.
                if (to > end) to = end;
                int unused;
                // Free time counts in the first period, and in later ones only with
                // IncludeFreeAndFirst. The first-time charge counts in the first period, and in
                // later ones except with ExcludeFreeAndFirst.
                fee += PeriodFee(detail, (int)Math.Ceiling((to - from).TotalMinutes), first || detail.LoopType == LoopType.IncludeFreeAndFirst,
                    first || detail.LoopType != LoopType.ExcludeFreeAndFirst, out unused);
                first = false;
                // With Supplement 1 the next period starts the unused minutes later, so minutes
                // already paid for are not charged again. If that passes the exit, the loop ends.
                from = detail.Supplement == 1 ? to.AddMinutes(unused) : to;
            }
            return fee;
        }

        /// <summary>
        /// 一段停车（分钟）按一条明细的费用：不超过免费时长免费；按次计费收首时段金额；按时计费先收首时段金额，
        /// 超过首时段后每 Loop1PerTime 分钟收 Loop1PerFee，自第 Loop2Start 分钟起每 Loop2PerTime 分钟收 Loop2PerFee，不足一个间隔按一个计。
        /// unused 为最后一个间隔未用完的分钟数。
        /// </summary>
        private static decimal PeriodFee(ParkFeeRuleDetail d, int minutes, bool withFreeTime, bool withFirstTime, out int unused)
        {
            unused = 0;
            // Free time covers only a period that fits in it entirely; a period one minute longer
            // pays from minute zero.
            if (withFreeTime && minutes <= d.FreeTime) return 0;
            decimal fee = 0;
            int passed = 0;
            if (d.FeeRuleTypes == 1 || (withFirstTime && d.FirstTime > 0))
            {
                fee = d.FirstFee;
                // Per-time charging (FeeRuleTypes 1) marks the whole period as covered, so the
                // interval loop never runs and the fee is FirstFee alone.
                passed = d.FeeRuleTypes == 1 ? minutes : d.FirstTime;
            }
            while (passed < minutes)
            {
                // Example: FirstTime 60 with FirstFee 5, Loop1 every 30 minutes at 2, and Loop2
                // from minute 120 every 60 minutes at 3, over 200 minutes. The fee is 5, then 2 at
                // 60 and 90, then 3 at 120 and 180: 15 in all, with passed 240 and unused 40.
                bool second = d.Loop2Start > 0 && d.Loop2PerTime > 0 && passed >= d.Loop2Start;
                int per = second ? d.Loop2PerTime : d.Loop1PerTime;
                // A zero or negative interval would never advance passed, so the loop stops and
                // the minutes left go uncharged.
                if (per <= 0) break;
                fee += second ? d.Loop2PerFee : d.Loop1PerFee;
                passed += per;
            }
            // Unused is also positive when the first time alone outlasts the period: FirstTime 60
            // on a 20-minute period gives 40.
            unused = Math.Max(passed - minutes, 0);
            // The cap applies per period, so a multi-day stay can cost MaxFee for each period. A
            // MaxFee of 0 or less means no cap.
            return d.MaxFee > 0 ? Math.Min(fee, d.MaxFee) : fee;
        }
    }
}
