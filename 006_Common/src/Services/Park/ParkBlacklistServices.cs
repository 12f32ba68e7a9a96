using System.Collections.Generic;
using Common.Entities.Parking;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 黑名单：删除的记录标记 DataStatus=1，留作历史黑名单
    /// </summary>
    public static class ParkBlacklistServices
    {
        private const string Columns = "PKID,PlateNumber,Remark,ImagePath,Status,EndTime";

        /// <summary>Inserts the entry; a new RecordID is given when it has none.</summary>
        public static bool Add(ParkBlacklist model)
        {
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "RecordID," + Columns);
        }

        public static bool Update(ParkBlacklist model)
        {
            return EntitySql.Update(model, "RecordID", Columns);
        }

        /// <summary>Moves the entry to the history.</summary>
        public static void Delete(string recordId)
        {
            EntitySql.Execute("update ParkBlacklist set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RecordID=@RecordID", "RecordID", recordId);
        }

        /// <summary>The current entry of a plate in a park, or null; a failure is told in error.</summary>
        public static ParkBlacklist GetBlacklist(string pkid, string plateNumber, ref string error)
        {
            return EntitySql.Try(() => Query(pkid, plateNumber), null, ref error);
        }

        /// <summary>The current entry of a plate in a park, or null.</summary>
        public static ParkBlacklist Query(string pkid, string plateNumber)
        {
            return EntitySql.QueryFirst<ParkBlacklist>("select * from ParkBlacklist where PKID=@PKID and PlateNumber=@PlateNumber and DataStatus=0 order by ID desc",
                "PKID", pkid, "PlateNumber", plateNumber);
        }

        /// <summary>The current entries whose plate contains the text.</summary>
        public static List<ParkBlacklist> QueryByLike(string plateNumber)
        {
            return EntitySql.Query<ParkBlacklist>("select * from ParkBlacklist where PlateNumber like @PlateNumber and DataStatus=0 order by ID desc",
                "PlateNumber", "%" + plateNumber + "%");
        }

        /// <summary>The history: deleted entries whose plate contains the text, the latest first.</summary>
        public static List<ParkBlacklist> QueryDeleteByLike(string plateNumber)
        {
            return EntitySql.Query<ParkBlacklist>("select * from ParkBlacklist where PlateNumber like @PlateNumber and DataStatus<>0 order by LastUpdateTime desc,ID desc",
                "PlateNumber", "%" + plateNumber + "%");
        }
    }
}
