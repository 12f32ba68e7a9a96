using System;
using System.Collections.Generic;
using Common.Entities.Parking;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 出入场扩展（证件、体温、核酸）与车辆通行台账
    /// </summary>
    public static class ParkIORecordExendServices
    {
        public static List<ParkIORecordExend> GetRecordByIORecordID(string ioRecordId)
        {
            return EntitySql.Query<ParkIORecordExend>("select * from ParkIORecordExend where IORecordID=@IORecordID and DataStatus=0 order by ID desc", "IORecordID", ioRecordId);
        }

        /// <summary>
        /// One page of the health checks of cars that entered in the period, newest first;
        /// nucleacidTime above 0 keeps the checks of that result (24/48/72 hours, 99 negative).
        /// </summary>
        public static List<ParkIORecordExend> GetParkIORecordExendWhitPageTab(DateTime start, DateTime end, string gateId, string plateNumber, int nucleacidTime,
            int pageSize, int currentPage, ref int pageCount)
        {
            List<object> ps = new List<object> { "Start", start, "End", end, "GateID", gateId, "PlateNumber", "%" + plateNumber + "%", "NucleicAcidTime", nucleacidTime };
            string from = "from ParkIORecordExend where DataStatus=0 and EntranceTime>=@Start and EntranceTime<@End" + (gateId.IsEmpty() ? "" : " and EntranceGateID=@GateID")
                + (plateNumber.IsEmpty() ? "" : " and PlateNumber like @PlateNumber") + (nucleacidTime > 0 ? " and NucleicAcidTime=@NucleicAcidTime" : "");
            return EntitySql.Page<ParkIORecordExend>("*", from, "EntranceTime desc,ID desc", pageSize, currentPage, out pageCount, ps);
        }

        /// <summary>
        /// One page of the ledger of cars that entered in the period, newest first, with the
        /// registered data of the plate. Empty texts filter nothing; goods are matched in part.
        /// </summary>
        public static List<ParkIORecordManagebook> GetRecordManagebookWhitPageTab(DateTime start, DateTime end, string gateId, string plateNumber, string goodsName,
            string emissionStage, string carTypeId, int pageSize, int currentPage, ref int pageCount)
        {
            List<object> ps = new List<object> { "Start", start, "End", end, "GateID", gateId, "PlateNumber", "%" + plateNumber + "%", "GoodsName", "%" + goodsName + "%",
                "EmissionStage", emissionStage, "CarTypeID", carTypeId };
            string from = @"from ParkIORecordManagebook m left join ParkIORecord r on r.RecordID=m.IORecordID
left join EmployeePlate p on p.PlateNo=m.PlateNumber and p.DataStatus=0 left join ParkPlateExpand x on x.PlateID=p.PlateID and x.DataStatus=0
where m.DataStatus=0 and m.EntranceTime>=@Start and m.EntranceTime<@End" + (gateId.IsEmpty() ? "" : " and r.EntranceGateID=@GateID")
                + (plateNumber.IsEmpty() ? "" : " and m.PlateNumber like @PlateNumber") + (goodsName.IsEmpty() ? "" : " and m.GoodsName like @GoodsName")
                + (emissionStage.IsEmpty() ? "" : " and m.EmissionStage=@EmissionStage") + (carTypeId.IsEmpty() ? "" : " and r.CarTypeID=@CarTypeID");
            return EntitySql.Page<ParkIORecordManagebook>(@"m.*,date_format(m.EntranceTime,'%Y-%m-%d %H:%i:%s') as EntranceTime,
date_format(m.ExitTime,'%Y-%m-%d %H:%i:%s') as ExitTime,x.ECOCode,date_format(x.RegTime,'%Y-%m-%d') as RegTime,x.VehicleiIDnumber,x.Enginenumber,
x.DrivingPermit,x.FuelType as FuelTypeStr", from, "m.EntranceTime desc,m.ID desc", pageSize, currentPage, out pageCount, ps);
        }

        /// <summary>Saves the edited volume and remark of the ledger row (by ID), to be uploaded.</summary>
        public static bool ModifyIORecordManagebook(ParkIORecordManagebook book, ref string errMsg)
        {
            if (EntitySql.Update(book, "ID", "TrafficVolume,Remark")) return true;
            errMsg = "修改登记记录失败";
            return false;
        }
    }
}
