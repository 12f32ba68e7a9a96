using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 商家优免规则（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkDerateServices
    {
        private const string Columns = "SellerID,Name,DerateType";

        /// <summary>Inserts the rule; a new DerateID is given when it has none.</summary>
        public static bool Add(ParkDerate derate)
        {
            if (derate.DerateID.IsEmpty()) derate.DerateID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(derate, "DerateID," + Columns);
        }

        public static bool Update(ParkDerate derate)
        {
            return EntitySql.Update(derate, "DerateID", Columns);
        }

        public static bool Delete(string derateId)
        {
            return EntitySql.Execute("update ParkDerate set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where DerateID=@DerateID", "DerateID", derateId) > 0;
        }

        /// <summary>The merchant's rules not deleted, in the order they were added.</summary>
        public static List<ParkDerate> QueryBySellerID(string sellerId)
        {
            return EntitySql.Query<ParkDerate>("select * from ParkDerate where SellerID=@SellerID and DataStatus=0 order by ID", "SellerID", sellerId);
        }
    }
}
