/*
 * Lists, adds, updates and deletes the vehicles of one family-car rule, linked to it by FCIONID.
 * Add and Update save exactly the columns named in Columns, so a new table column is neither
 * inserted nor updated until it is added there.
 */
using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 亲情车：一条亲情规则（FamilyCarInOutNum）下的车辆
    /// </summary>
    public static class FamilyCarServices
    {
        private const string Columns = "FCIONID,PlateNumber,CarModelID,FamilyName,FamilyTelephone,Remark,NumOutIsIn";

        /// <summary>The vehicles of a rule.</summary>
        public static List<FamilyCar> GetFamilyCarByFCIONID(string fcionId)
        {
            // Rows come back in ID order.
            return EntitySql.Query<FamilyCar>("select * from FamilyCar where FCIONID=@FCIONID order by ID", "FCIONID", fcionId);
        }

        /// <summary>Inserts the vehicle; a new RecordID is given when it has none.</summary>
        public static bool Add(FamilyCar model)
        {
            // When RecordID is empty, a new id is filled in on the caller's object before the
            // insert, so the caller can read the id afterwards.
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "RecordID," + Columns);
        }

        public static bool Update(FamilyCar model)
        {
            return EntitySql.Update(model, "RecordID", Columns);
        }

        public static bool Delete(string recordId)
        {
            // The row is deleted outright, not marked with DataStatus. The method returns false
            // when no row had that id.
            return EntitySql.Execute("delete from FamilyCar where RecordID=@RecordID", "RecordID", recordId) > 0;
        }
    }
}
