/*
 * Works out what a car still in the lot owes. Fee prices a time span under the new or the old
 * rules. Rate subtracts completed payments, then applies coupons: time coupons first, by
 * re-pricing the stay cut short by their minutes, then money coupons. The two public methods
 * differ only in how they choose area, car model and start time before going through Rate. Rate
 * lowers each coupon's FreeTime in memory as it uses it, so the caller gets the coupons back
 * showing the time left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Entities;
using Common.Entities.Parking;
using Common.Entities.Validation;
using Common.Services;
using Common.Services.Park;
using Framework.Utils.Helpers;

namespace Common.CarInOutValidation
{
    /// <summary>
    /// 在场车辆的计费：车场启用新版收费（BaseParkinfo.NewFeeUnit）时按车类收费规则经计费引擎计算，
    /// 否则按旧版收费规则；减去该在场记录已支付的订单，再用发给该记录的优免券抵扣。
    /// </summary>
    public static class RateProcesser
    {
        /// <summary>
        /// 在场记录 record 停到 recTime 的应缴费用。gate 所在岗亭有区域时按该区域计费，否则按记录的区域；
        /// carModelID 为空时用记录的车型。
        /// </summary>
        public static ResultAgs GetRateResult(ParkIORecord record, ParkGate gate, DateTime recTime, string carModelID)
        {
            // No gate, or a gate without a box, leaves box null, and the record's own area is
            // used.
            ParkBox box = gate == null || gate.BoxID.IsEmpty() ? null : EntitySql.QueryFirst<ParkBox>("select * from ParkBox where BoxID=@BoxID", "BoxID", gate.BoxID);
            string areaId = box == null || box.AreaID.IsEmpty() ? record.AreaID : box.AreaID;
            // Priced from the entrance time, with the coupons issued to this record.
            return Rate(record, areaId, carModelID.IsEmpty() ? record.CarModelID : carModelID, record.EntranceTime, recTime, null);
        }

        /// <summary>
        /// 车牌最近一条未出场记录在区域 areaID 停到 recTime 的应缴费用，没有在场记录返回 null。
        /// 车辆授权在入场时已生效的，授权有效期内不收费，只计到期之后的时间。
        /// carderates 为要使用的优免券，为空时用发给该在场记录的全部优免券。
        /// </summary>
        public static ResultAgs VerificationAndGetRateResult(string plateNumber, string areaID, DateTime recTime, List<ParkCarDerate> carderates = null)
        {
            // Newest record for the exact plate that has not exited and is still active.
            ParkIORecord record = EntitySql.QueryFirst<ParkIORecord>("select * from ParkIORecord where PlateNumber=@PlateNumber and IsExit=0 and DataStatus=0 order by EntranceTime desc",
                "PlateNumber", plateNumber);
            if (record == null)
            {
                return null;
            }
            DateTime begin = record.EntranceTime;
            // Among active grants that began by the entrance time, the one ending latest.
            ParkGrant grant = EntitySql.QueryFirst<ParkGrant>("select * from ParkGrant where PKID=@PKID and PlateNo=@PlateNo and DataStatus=0 and State=0 and BeginDate<=@EntranceTime order by EndDate desc",
                "PKID", record.ParkingID, "PlateNo", plateNumber, "EntranceTime", record.EntranceTime);
            if (grant != null && grant.EndDate > begin)
            {
                // The start moves to the grant's end but never past recTime. Entry 08:00, grant
                // ending 10:00, recTime 12:00 gives 10:00 to 12:00; with recTime 09:00 the start
                // becomes 09:00 and Fee returns 0.
                begin = grant.EndDate < recTime ? grant.EndDate : recTime;
            }
            return Rate(record, areaID, record.CarModelID, begin, recTime, carderates);
        }

        private static ResultAgs Rate(ParkIORecord record, string areaId, string carModelId, DateTime begin, DateTime end, List<ParkCarDerate> carderates)
        {
            ResultAgs result = new ResultAgs { Rate = new RateInfo() };
            // Loaded coupons come in ID order, and that order decides whose minutes are used
            // first.
            result.Carderates = carderates ?? EntitySql.Query<ParkCarDerate>("select * from ParkCarDerate where IORecordID=@IORecordID and DataStatus=0 order by ID",
                "IORecordID", record.RecordID);
            // Completed orders for this record count both their paid and their discounted parts.
            decimal paid = EntitySql.Query<ParkOrder>("select * from ParkOrder where TagID=@TagID and Status=@Status and DataStatus=0",
                "TagID", record.RecordID, "Status", (int)OrderStatus.PayCompleted).Sum(o => o.PayAmount + o.DiscountAmount);
            decimal total = Fee(record, areaId, carModelId, begin, end);
            // Amount is never negative: total 20 with 25 already paid gives 0.
            result.Rate.Amount = Math.Max(total - paid, 0);

            // 时长券从停车结束处抵扣，按券的顺序用掉；金额券抵扣其余
            int stayMinutes = (int)Math.Ceiling(Math.Max((end - begin).TotalMinutes, 0));
            // Coupon minutes are capped at the stay length: coupons of 30 and 60 minutes on a
            // 50-minute stay give CashTime 50.
            result.Rate.CashTime = Math.Min(result.Carderates.Sum(d => d.FreeTime), stayMinutes);
            int left = result.Rate.CashTime;
            // Minutes are taken in coupon order. With the example above, the first coupon drops to
            // 0 and the second to 40.
            foreach (ParkCarDerate derate in result.Carderates)
            {
                int used = Math.Min(derate.FreeTime, left);
                derate.FreeTime -= used;
                left -= used;
            }
            // The time discount is the full fee minus the fee of the stay ending CashTime minutes
            // earlier: total 20 and a shortened fee of 12 give 8.
            decimal timeDiscount = result.Rate.CashTime > 0 ? total - Fee(record, areaId, carModelId, begin, end.AddMinutes(-result.Rate.CashTime)) : 0;
            // Money coupons cover at most what is left of Amount after the time discount: Amount
            // 20, time discount 8 and FreeMoney 15 give 12.
            result.Rate.CashMoney = Math.Min(result.Carderates.Sum(d => d.FreeMoney), Math.Max(result.Rate.Amount - timeDiscount, 0));
            // The combined discount is capped at Amount, here 8 + 12 = 20.
            result.Rate.DiscountAmount = Math.Min(timeDiscount + result.Rate.CashMoney, result.Rate.Amount);
            // What is still owed after discounts and CardTransactionsAmount: with a card amount of
            // 0 the example above owes 0.
            result.Rate.UnPayAmount = result.Rate.Amount - result.Rate.DiscountAmount - result.Rate.CardTransactionsAmount;
            return result;
        }

        /// <summary>该车类、车型在区域停车 begin 到 end 的费用；没有规则时为 0</summary>
        private static decimal Fee(ParkIORecord record, string areaId, string carModelId, DateTime begin, DateTime end)
        {
            // An empty or reversed span costs nothing, which also covers a grant that runs up to
            // recTime.
            if (end <= begin)
            {
                return 0;
            }
            BaseParkinfo park = EntitySql.QueryFirst<BaseParkinfo>("select * from BaseParkinfo where PKID=@PKID", "PKID", record.ParkingID);
            // The new engine is used only when the parking lot is flagged for it; if the lot's
            // info is missing, the old rules apply.
            if (park != null && park.NewFeeUnit == YesOrNo.Y)
            {
                // The car-type rule must match both the record's car type and the chosen car
                // model.
                ParkCarTypeFeeRuleEX rule = ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByParkingID(record.ParkingID)
                    .Find(r => r.CarTypeId == record.CarTypeID && r.CarModelId == carModelId);
                ParkAreaFeeRuleEX areaRule = rule == null ? null : ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByPKAreaID(rule.RecordID, areaId).FirstOrDefault();
                if (areaRule == null)
                {
                    return 0;
                }
                // Attaching the car-type rule lets GetAmount skip its own lookup.
                areaRule.CarTypeFeeRuleEX = rule;
                // Here GetAmount is called with first-day free time on, day-first splitting and
                // the lot's holiday settings.
                return new FeeRulePlugin(record.ParkingID).GetAmount(areaRule, false, begin, end, true, true);
            }
            // Old rules: the first fee rule for this area among those for the car type and model.
            return ParkFeeRuleServices.CalculateFee(ParkFeeRuleServices.QueryFeeRules(record.ParkingID, record.CarTypeID, carModelId).Find(r => r.AreaID == areaId), begin, end);
        }
    }
}
