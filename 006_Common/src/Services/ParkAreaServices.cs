using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 区域（可嵌套：MasterID 为上级区域的 AreaID；删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkAreaServices
    {
        private const string Columns = "AreaName,AreaNo,MasterID,PKID,Remark,NeedToll,CarbitNum";

        /// <summary>Inserts the area; a new AreaID is given when it has none.</summary>
        public static bool Add(ParkArea model)
        {
            if (model.AreaID.IsEmpty()) model.AreaID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "AreaID," + Columns);
        }

        public static bool Update(ParkArea model)
        {
            return EntitySql.Update(model, "AreaID", Columns);
        }

        public static bool Delete(string areaId)
        {
            return EntitySql.Execute("update ParkArea set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where AreaID=@AreaID", "AreaID", areaId) > 0;
        }

        /// <summary>The largest row id (0 when there is none), the base of a new area number.</summary>
        public static int GetAreaMaxId()
        {
            return EntitySql.Count("select IFNULL(MAX(ID),0) from ParkArea");
        }

        /// <summary>The areas of the car park, in the order they were added.</summary>
        public static List<ParkArea> GetParkAreaByParkingId(string parkingId)
        {
            return EntitySql.Query<ParkArea>("select * from ParkArea where PKID=@PKID and DataStatus=0 order by ID", "PKID", parkingId);
        }

        /// <summary>The sub-areas of an area.</summary>
        public static List<ParkArea> GetParkAreaByMasterId(string masterId)
        {
            return EntitySql.Query<ParkArea>("select * from ParkArea where MasterID=@MasterID and DataStatus=0 order by ID", "MasterID", masterId);
        }

        /// <summary>The area of the booth that holds the gate, or null.</summary>
        public static ParkArea GetParkAreaByParkGateRecordId(string gateId)
        {
            return EntitySql.QueryFirst<ParkArea>(@"select a.* from ParkArea a inner join ParkBox b on b.AreaID=a.AreaID inner join ParkGate g on g.BoxID=b.BoxID
where g.GateID=@GateID and a.DataStatus=0", "GateID", gateId);
        }

        public static ParkArea QueryByRecordId(string areaId)
        {
            return EntitySql.QueryFirst<ParkArea>("select * from ParkArea where AreaID=@AreaID and DataStatus=0", "AreaID", areaId);
        }
    }
}
