/*
 * Stores car-type fee rules, the root of the new fee rule tree; the area rules below a rule point
 * to it through CarTypeFeeRuleID. Rows are keyed by a GUID RecordID, deletes only mark rows
 * (DataStatus=1, HaveUpdate=1), and both queries skip marked rows and return them in insertion
 * (ID) order.
 */
using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 车类收费规则（新版收费规则的根；删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkCarTypeFeeRuleEXServices
    {
        /// <summary>
        /// Add and Update write only these columns, so a new field on the rule must be listed here
        /// to be saved.
        /// </summary>
        private const string Columns = "ParkingID,CarTypeId,CarModelId,FeeRuleDes,FreeTime,MaxFee,CrossRegionalRule,CrossUnitDayRule,CrossUnitDayPattern,CrossUnitDayFillTime";

        /// <summary>Inserts the rule; a new RecordID is given when it has none.</summary>
        public static bool Add(ParkCarTypeFeeRuleEX model)
        {
            // The id is set on the passed model, so after Add the caller can read it and use it as
            // CarTypeFeeRuleID for the area rules.
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "RecordID," + Columns);
        }

        public static bool Update(ParkCarTypeFeeRuleEX model)
        {
            return EntitySql.Update(model, "RecordID", Columns);
        }

        /// <summary>Marks the rule and its area rules deleted.</summary>
        public static void Delete(string recordId)
        {
            // The second statement marks the rule's live area rules. Their periods and tiers are
            // not marked here. Area rules that were already deleted keep their old LastUpdateTime.
            EntitySql.Execute(@"update ParkCarTypeFeeRuleEX set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RecordID=@RecordID;
update ParkAreaFeeRuleEX set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where CarTypeFeeRuleID=@RecordID and DataStatus=0", "RecordID", recordId);
        }

        public static List<ParkCarTypeFeeRuleEX> QueryParkCarTypeFeeRuleEXByCarModelid(string carModelId)
        {
            return EntitySql.Query<ParkCarTypeFeeRuleEX>("select * from ParkCarTypeFeeRuleEX where CarModelId=@CarModelId and DataStatus=0 order by ID", "CarModelId", carModelId);
        }

        public static List<ParkCarTypeFeeRuleEX> QueryParkCarTypeFeeRuleEXByParkingID(string parkingId)
        {
            return EntitySql.Query<ParkCarTypeFeeRuleEX>("select * from ParkCarTypeFeeRuleEX where ParkingID=@ParkingID and DataStatus=0 order by ID", "ParkingID", parkingId);
        }
    }
}
