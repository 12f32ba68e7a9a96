using System;
using System.Collections.Generic;
using Common.Entities.Parking;
using Common.Entities.Statistics;

namespace Common.Services.Park
{
    /// <summary>
    /// 交接班记录与班次收费分类
    /// </summary>
    public static class ParkChangeshiftrecordServices
    {
        /// <summary>The shifts of the user that started in the period, earliest first.</summary>
        public static List<ParkChangeshiftrecord> GetChangeShiftByUserID(string userId, DateTime start, DateTime end)
        {
            return Shifts("UserID=@ID", userId, start, end);
        }

        /// <summary>The shifts of the booth that started in the period, earliest first.</summary>
        public static List<ParkChangeshiftrecord> GetChangeShiftRecordByBoxid(string boxId, DateTime start, DateTime end)
        {
            return Shifts("BoxID=@ID", boxId, start, end);
        }

        /// <summary>
        /// The user's orders made in the shift, per car type: count (CarNum), charged (YSJE),
        /// paid (SSJE) and discount (XFJM); deleted orders (Status -1) are left out. A shift still
        /// open has no end (DateTime.MinValue) and counts up to now.
        /// </summary>
        public static List<OnDutyFL> GetOnDutyByUserID(string userId, DateTime start, DateTime end)
        {
            return EntitySql.Query<OnDutyFL>(@"select ifnull(max(ct.CarTypeName),max(o.CarTypeName)) as CardType,count(1) as CarNum,sum(o.Amount) as YSJE,
sum(o.PayAmount) as SSJE,sum(o.DiscountAmount) as XFJM from ParkOrder o left join ParkCarType ct on ct.CarTypeID=o.CarTypeID
where o.UserID=@UserID and o.DataStatus=0 and o.Status<>-1 and o.OrderTime>=@Start and o.OrderTime<@End group by o.CarTypeID order by CardType",
                "UserID", userId, "Start", start, "End", end == DateTime.MinValue ? DateTime.Now : end);
        }

        private static List<ParkChangeshiftrecord> Shifts(string where, string id, DateTime start, DateTime end)
        {
            return EntitySql.Query<ParkChangeshiftrecord>("select * from ParkChangeshiftrecord where " + where
                + " and DataStatus=0 and StartWorkTime>=@Start and StartWorkTime<@End order by StartWorkTime", "ID", id, "Start", start, "End", end);
        }
    }
}
