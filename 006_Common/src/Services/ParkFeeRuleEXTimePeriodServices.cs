using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 区域收费规则的时段（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkFeeRuleEXTimePeriodServices
    {
        /// <summary>
        /// Saves the period; a new RecordID is given when it has none. A period that was deleted
        /// before (the area editor deletes all and saves them again) is restored with the new values.
        /// </summary>
        public static void Add(ParkFeeRuleEXTimePeriod model)
        {
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            EntitySql.Upsert(model, "RecordID", "ParkAreaFeeRuleID,TimePeriodName,StartTime,EndTime,AvailableRange,FreeTime,UnitTimePeriod,UnitFee,MaxFee");
        }

        public static void Delete(string recordId)
        {
            EntitySql.Execute("update ParkFeeRuleEXTimePeriod set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RecordID=@RecordID", "RecordID", recordId);
        }

        /// <summary>The periods of an area rule, each with its tiers.</summary>
        public static List<ParkFeeRuleEXTimePeriod> QueryParkFeeRuleEXTimePeriodByParkAreaFeeRuleID(string parkAreaFeeRuleId)
        {
            List<ParkFeeRuleEXTimePeriod> list = EntitySql.Query<ParkFeeRuleEXTimePeriod>("select * from ParkFeeRuleEXTimePeriod where ParkAreaFeeRuleID=@ParkAreaFeeRuleID and DataStatus=0 order by ID",
                "ParkAreaFeeRuleID", parkAreaFeeRuleId);
            foreach (ParkFeeRuleEXTimePeriod period in list)
            {
                period.SubTimeReriods = ParkFeeRuleEXSubTimePeriodServices.QueryParkFeeRuleEXSubTimePeriodByAreaTimePeriodID(period.RecordID);
            }
            return list;
        }
    }
}
