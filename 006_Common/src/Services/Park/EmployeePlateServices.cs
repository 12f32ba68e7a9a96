using System.Collections.Generic;
using Common.Entities;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 车牌与车牌扩展信息（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class EmployeePlateServices
    {
        private const string ExpandColumns = "PlateID,PlateRemark,ProduceDate,VehicleiIDnumber,Enginenumber,DrivingPermit,EmissionStage,FuelType,ECOCode,GreenRegNo,"
            + "MechanicalType,MechanicalprotectionCode,AssignmentContent,CarlineName,GoodsName,GoodsType,SendUnit,TakeUnit,TransUnit,ImagePath,PlatePath,EnginePath,"
            + "ECOCodePath,DeviceImagePath,GoodsImagePath,RegTime,Deadweight,TrafficVolume,IsHaveOBD,IsInside";

        /// <summary>The plate with this id, or null.</summary>
        public static EmployeePlate Query(string plateId)
        {
            return EntitySql.QueryFirst<EmployeePlate>("select * from EmployeePlate where PlateID=@PlateID", "PlateID", plateId);
        }

        /// <summary>The registered (not deleted) plate with this number, or null; a failure is told in errormsg.</summary>
        public static EmployeePlate GetEmployeePlateNumberByPlateNumber(string plateNumber, ref string errormsg)
        {
            return EntitySql.Try(() => EntitySql.QueryFirst<EmployeePlate>("select * from EmployeePlate where PlateNo=@PlateNo and DataStatus=0 order by ID desc",
                "PlateNo", plateNumber), null, ref errormsg);
        }

        /// <summary>Every registered plate with its owner's name, by plate number; a failure is told in errormsg.</summary>
        public static List<EmployeePlate> GetAllSysPlateNumbers(ref string errormsg)
        {
            return EntitySql.Try(() => OwnedPlates(""), new List<EmployeePlate>(), ref errormsg);
        }

        /// <summary>The registered plates of the owners whose name contains the text.</summary>
        public static List<EmployeePlate> QueryByEmployeeName(string employeeName)
        {
            return OwnedPlates(" and ifnull(e.EmployeeName,p.EmployeeName) like @EmployeeName", "EmployeeName", "%" + employeeName + "%");
        }

        private static List<EmployeePlate> OwnedPlates(string where, params object[] parameters)
        {
            return EntitySql.Query<EmployeePlate>(@"select p.*,ifnull(e.EmployeeName,p.EmployeeName) as EmployeeName from EmployeePlate p
left join BaseEmployee e on e.EmployeeID=p.EmployeeID where p.DataStatus=0" + where + " order by p.PlateNo", parameters);
        }

        public static void Delete(string plateId)
        {
            EntitySql.Execute("update EmployeePlate set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where PlateID=@PlateID", "PlateID", plateId);
        }

        /// <summary>The extension of a plate, or null.</summary>
        public static ParkPlateExpand QueryPlateExpand(string plateId)
        {
            return EntitySql.QueryFirst<ParkPlateExpand>("select * from ParkPlateExpand where PlateID=@PlateID and DataStatus=0 order by ID desc", "PlateID", plateId);
        }

        /// <summary>Inserts the extension; a new RecordID is given when it has none.</summary>
        public static void AddPlateExpand(ParkPlateExpand expand)
        {
            if (expand.RecordID.IsEmpty()) expand.RecordID = GuidGenerator.GetGuidString();
            EntitySql.Insert(expand, "RecordID," + ExpandColumns);
        }

        public static void UpdatePlateExpand(ParkPlateExpand expand)
        {
            EntitySql.Update(expand, "RecordID", ExpandColumns);
        }
    }
}
