using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 区域收费规则，属于一条车类收费规则（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkAreaFeeRuleEXServices
    {
        private const string Columns = "CarTypeFeeRuleID,PKAreaID,FeeRuleText,FeeType,FreeTime,MaxFee,CrossPhaseRegionalRule,CrossTimePeriodFillTime";

        /// <summary>Inserts the rule (its periods are saved on their own); a new RecordID is given when it has none.</summary>
        public static bool Add(ParkAreaFeeRuleEX model)
        {
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "RecordID," + Columns);
        }

        public static bool Update(ParkAreaFeeRuleEX model)
        {
            return EntitySql.Update(model, "RecordID", Columns);
        }

        public static void Delete(string recordId)
        {
            EntitySql.Execute("update ParkAreaFeeRuleEX set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RecordID=@RecordID", "RecordID", recordId);
        }

        /// <summary>The area rules of a car-type rule, each with its periods and their tiers.</summary>
        public static List<ParkAreaFeeRuleEX> QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(string carTypeFeeRuleId)
        {
            List<ParkAreaFeeRuleEX> list = EntitySql.Query<ParkAreaFeeRuleEX>("select * from ParkAreaFeeRuleEX where CarTypeFeeRuleID=@CarTypeFeeRuleID and DataStatus=0 order by ID",
                "CarTypeFeeRuleID", carTypeFeeRuleId);
            foreach (ParkAreaFeeRuleEX rule in list)
            {
                rule.TimeReriods = ParkFeeRuleEXTimePeriodServices.QueryParkFeeRuleEXTimePeriodByParkAreaFeeRuleID(rule.RecordID);
            }
            return list;
        }

        /// <summary>The rules of a car-type rule for one area (more than one means a duplicate).</summary>
        public static List<ParkAreaFeeRuleEX> QueryParkAreaFeeRuleEXByPKAreaID(string carTypeFeeRuleId, string areaId)
        {
            return EntitySql.Query<ParkAreaFeeRuleEX>("select * from ParkAreaFeeRuleEX where CarTypeFeeRuleID=@CarTypeFeeRuleID and PKAreaID=@PKAreaID and DataStatus=0 order by ID",
                "CarTypeFeeRuleID", carTypeFeeRuleId, "PKAreaID", areaId);
        }
    }
}
