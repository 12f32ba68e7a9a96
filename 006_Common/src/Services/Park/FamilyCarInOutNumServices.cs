using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 亲情规则：某授权车辆（GID）的亲情车在有效期内可进出的次数
    /// </summary>
    public static class FamilyCarInOutNumServices
    {
        private const string Columns = "PKID,GID,Remark,StartDate,EndDate,InOutNum";

        /// <summary>The rules of a park; the owner's plate, name and phone filter by containing the text (empty: no filter).</summary>
        public static List<FamilyCarInOutNum> GetFamilyCarInOutNumByParkingId(string pkid, string plateNumber, string userName, string phone)
        {
            return EntitySql.Query<FamilyCarInOutNum>(@"select f.* from FamilyCarInOutNum f left join ParkGrant g on g.GID=f.GID
left join EmployeePlate p on p.PlateID=g.PlateID left join BaseEmployee e on e.EmployeeID=p.EmployeeID
where f.PKID=@PKID and (@PlateNo='' or p.PlateNo like concat('%',@PlateNo,'%')) and (@EmployeeName='' or e.EmployeeName like concat('%',@EmployeeName,'%'))
and (@MobilePhone='' or e.MobilePhone like concat('%',@MobilePhone,'%')) order by f.ID",
                "PKID", pkid, "PlateNo", plateNumber ?? "", "EmployeeName", userName ?? "", "MobilePhone", phone ?? "");
        }

        /// <summary>The plates granted in a park, each with the GID of its grant.</summary>
        public static List<EmployeePlate> SearchOwernPlateNo(string pkid)
        {
            return EntitySql.Query<EmployeePlate>(@"select p.PlateID,p.PlateNo,p.EmployeeID,p.EmployeeName,p.CarColor,p.Color,p.Balance,g.GID
from ParkGrant g inner join EmployeePlate p on p.PlateID=g.PlateID where g.PKID=@PKID and g.DataStatus=0 and p.DataStatus=0 order by p.PlateNo", "PKID", pkid);
        }

        /// <summary>Inserts the rule; a new RecordID is given when it has none.</summary>
        public static bool Add(FamilyCarInOutNum model)
        {
            if (model.RecordID.IsEmpty()) model.RecordID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "RecordID," + Columns);
        }

        public static bool Update(FamilyCarInOutNum model)
        {
            return EntitySql.Update(model, "RecordID", Columns);
        }

        public static bool Delete(string recordId)
        {
            return EntitySql.Execute("delete from FamilyCarInOutNum where RecordID=@RecordID", "RecordID", recordId) > 0;
        }
    }
}
