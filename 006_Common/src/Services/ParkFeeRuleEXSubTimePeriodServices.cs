/*
 * Stores the tiers inside a fee rule time period. Tiers are linked to their period by
 * AreaTimePeriodID, which holds the period's RecordID. Deletes mark a tier with DataStatus=1 and
 * HaveUpdate=1.
 */
using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 时段内的阶梯（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkFeeRuleEXSubTimePeriodServices
    {
        /// <summary>Saves the tier as ParkFeeRuleEXTimePeriodServices.Add saves a period.</summary>
        public static void Add(ParkFeeRuleEXSubTimePeriod model)
        {
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            // The upsert is keyed on RecordID and writes AreaTimePeriodID, TimePeriod and Fee. A
            // tier without an id gets a fresh GUID, so it does not match an existing row.
            EntitySql.Upsert(model, "RecordID", "AreaTimePeriodID,TimePeriod,Fee");
        }

        public static void Delete(string recordId)
        {
            EntitySql.Execute("update ParkFeeRuleEXSubTimePeriod set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RecordID=@RecordID", "RecordID", recordId);
        }

        public static List<ParkFeeRuleEXSubTimePeriod> QueryParkFeeRuleEXSubTimePeriodByAreaTimePeriodID(string areaTimePeriodId)
        {
            return EntitySql.Query<ParkFeeRuleEXSubTimePeriod>("select * from ParkFeeRuleEXSubTimePeriod where AreaTimePeriodID=@AreaTimePeriodID and DataStatus=0 order by ID",
                "AreaTimePeriodID", areaTimePeriodId);
        }
    }
}
