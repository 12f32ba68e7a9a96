/*
 * Converts between a fee rule with its list of details and a flat editing view that holds one set
 * of fields per detail. ToParkFeeRule builds a rule with two details: the First* fields go into
 * position 0 and the Last* fields into position 1. ToParkFeeRuleView reads positions 0 and 1 back
 * into those fields. The header fields map across by name, and FirstLimit/LastLimit map to the
 * detail's MaxFee. AreaName, CarTypeName and CarModelName are neither read from nor written to
 * ParkFeeRule by either conversion.
 */
using System.Collections.Generic;
using Common.Entities;
using Common.Entities.Parking;

namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// 旧版收费规则的编辑视图：规则头加两条明细，First* 为第一条（白天或唯一时段），Last* 为第二条（黑夜）；
    /// 名称字段只用于列表显示
    /// </summary>
    public class ParkFeeRuleView
    {
        public string FeeRuleID { get; set; }
        public string ParkingID { get; set; }
        public string AreaID { get; set; }
        /// <summary>
        /// Neither conversion sets or reads this, nor CarTypeName or CarModelName; they hold
        /// whatever the caller puts in them.
        /// </summary>
        public string AreaName { get; set; }
        public string CarTypeID { get; set; }
        public string CarTypeName { get; set; }
        public string CarModelID { get; set; }
        public string CarModelName { get; set; }
        public string RuleName { get; set; }
        public string RuleText { get; set; }
        public string Remark { get; set; }
        public FeeType FeeType { get; set; }

        public string FirstStartTime { get; set; }
        public string FirstEndTime { get; set; }
        public LoopType FirstLoopType { get; set; }
        /// <summary>
        /// Stored in the first detail's MaxFee, not in a field called Limit.
        /// </summary>
        public decimal FirstLimit { get; set; }
        public int FirstFeeRuleTypes { get; set; }
        public int FirstSupplement { get; set; }
        public int FirstFreeTime { get; set; }
        public int FirstFirstTime { get; set; }
        public decimal FirstFirstFee { get; set; }
        public int FirstLoop1PerTime { get; set; }
        public decimal FirstLoop1PerFee { get; set; }
        public int FirstLoop2Start { get; set; }
        public int FirstLoop2PerTime { get; set; }
        public decimal FirstLoop2PerFee { get; set; }

        public string LastStartTime { get; set; }
        public string LastEndTime { get; set; }
        public LoopType LastLoopType { get; set; }
        public decimal LastLimit { get; set; }
        public int LastFeeRuleTypes { get; set; }
        public int LastSupplement { get; set; }
        public int LastFreeTime { get; set; }
        public int LastFirstTime { get; set; }
        public decimal LastFirstFee { get; set; }
        public int LastLoop1PerTime { get; set; }
        public decimal LastLoop1PerFee { get; set; }
        public int LastLoop2Start { get; set; }
        public int LastLoop2PerTime { get; set; }
        public decimal LastLoop2PerFee { get; set; }

        /// <summary>规则与它的两条明细（明细 ID 由保存时按位置对应）</summary>
        public ParkFeeRule ToParkFeeRule()
        {
            // The result holds two details in a fixed order, whatever the view was made from. A
            // rule that had a single detail and goes through ToParkFeeRuleView and back comes out
            // with two details: the second is a copy of the first.
            return new ParkFeeRule
            {
                FeeRuleID = FeeRuleID, ParkingID = ParkingID, AreaID = AreaID, CarTypeID = CarTypeID, CarModelID = CarModelID,
                RuleName = RuleName, RuleText = RuleText, Remark = Remark, FeeType = FeeType,
                FeeRuleDetails = new List<ParkFeeRuleDetail>
                {
                    new ParkFeeRuleDetail { StartTime = FirstStartTime, EndTime = FirstEndTime, LoopType = FirstLoopType, MaxFee = FirstLimit,
                        FeeRuleTypes = FirstFeeRuleTypes, Supplement = FirstSupplement, FreeTime = FirstFreeTime, FirstTime = FirstFirstTime,
                        FirstFee = FirstFirstFee, Loop1PerTime = FirstLoop1PerTime, Loop1PerFee = FirstLoop1PerFee, Loop2Start = FirstLoop2Start,
                        Loop2PerTime = FirstLoop2PerTime, Loop2PerFee = FirstLoop2PerFee },
                    new ParkFeeRuleDetail { StartTime = LastStartTime, EndTime = LastEndTime, LoopType = LastLoopType, MaxFee = LastLimit,
                        FeeRuleTypes = LastFeeRuleTypes, Supplement = LastSupplement, FreeTime = LastFreeTime, FirstTime = LastFirstTime,
                        FirstFee = LastFirstFee, Loop1PerTime = LastLoop1PerTime, Loop1PerFee = LastLoop1PerFee, Loop2Start = LastLoop2Start,
                        Loop2PerTime = LastLoop2PerTime, Loop2PerFee = LastLoop2PerFee }
                }
            };
        }
    }

    /// <summary>
    /// Extension methods that turn a stored rule into the editing view.
    /// </summary>
    public static class ParkFeeRuleExtensions
    {
        /// <summary>规则与其第一、第二条明细（没有第二条时黑夜同第一条）</summary>
        public static ParkFeeRuleView ToParkFeeRuleView(this ParkFeeRule rule)
        {
            // A null detail list is treated as empty, so rules saved without details still
            // convert.
            List<ParkFeeRuleDetail> details = rule.FeeRuleDetails ?? new List<ParkFeeRuleDetail>();
            // With no details, the First* fields take whatever a newly constructed
            // ParkFeeRuleDetail holds.
            ParkFeeRuleDetail first = details.Count > 0 ? details[0] : new ParkFeeRuleDetail();
            // With fewer than two details, last is the same object as first, so both sets of
            // fields show one period. Details after the second are ignored. Example: details [A]
            // gives First = A and Last = A; details [A, B, C] gives First = A and Last = B, and C
            // is dropped.
            ParkFeeRuleDetail last = details.Count > 1 ? details[1] : first;
            return new ParkFeeRuleView
            {
                FeeRuleID = rule.FeeRuleID, ParkingID = rule.ParkingID, AreaID = rule.AreaID, CarTypeID = rule.CarTypeID, CarModelID = rule.CarModelID,
                RuleName = rule.RuleName, RuleText = rule.RuleText, Remark = rule.Remark, FeeType = rule.FeeType,
                FirstStartTime = first.StartTime, FirstEndTime = first.EndTime, FirstLoopType = first.LoopType, FirstLimit = first.MaxFee,
                FirstFeeRuleTypes = first.FeeRuleTypes, FirstSupplement = first.Supplement, FirstFreeTime = first.FreeTime, FirstFirstTime = first.FirstTime,
                FirstFirstFee = first.FirstFee, FirstLoop1PerTime = first.Loop1PerTime, FirstLoop1PerFee = first.Loop1PerFee, FirstLoop2Start = first.Loop2Start,
                FirstLoop2PerTime = first.Loop2PerTime, FirstLoop2PerFee = first.Loop2PerFee,
                LastStartTime = last.StartTime, LastEndTime = last.EndTime, LastLoopType = last.LoopType, LastLimit = last.MaxFee,
                LastFeeRuleTypes = last.FeeRuleTypes, LastSupplement = last.Supplement, LastFreeTime = last.FreeTime, LastFirstTime = last.FirstTime,
                LastFirstFee = last.FirstFee, LastLoop1PerTime = last.Loop1PerTime, LastLoop1PerFee = last.Loop1PerFee, LastLoop2Start = last.Loop2Start,
                LastLoop2PerTime = last.Loop2PerTime, LastLoop2PerFee = last.Loop2PerFee
            };
        }
    }
}
