using System;
using System.Collections.Generic;
using Common.Entities;
using Common.Entities.Parking;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 车场事件（EventID 为 ResultCode 值）与充电车位占位记录
    /// </summary>
    public static class ParkEventServices
    {
        public static void DelParkEvent(string recordId)
        {
            EntitySql.Execute("delete from ParkEvent where RecordID=@RecordID", "RecordID", recordId);
        }

        /// <summary>How many events of the type the gate had in the period.</summary>
        public static int GetEventRecCount(string gateId, DateTime start, DateTime end, int eventId)
        {
            return EntitySql.Count("select count(1) from ParkEvent where GateID=@GateID and EventID=@EventID and RecTime>=@Start and RecTime<@End",
                "GateID", gateId, "EventID", eventId, "Start", start, "End", end);
        }

        /// <summary>
        /// One page of the events of the park's gates in the period, newest first. Empty ids and
        /// texts and -1 numbers filter nothing; the plate is matched in part.
        /// </summary>
        public static List<ParkEvent> GetEventRecWhitPageTab(string pkid, int pageSize, int currentPage, string carTypeId, string carModelId, string operatorId,
            string gateId, int eventId, DateTime start, DateTime end, int dataStatus, string plateNumber, ref int pageCount)
        {
            List<object> ps = new List<object> { "PKID", pkid, "CarTypeID", carTypeId, "CarModelID", carModelId, "OperatorID", operatorId, "GateID", gateId,
                "EventID", eventId, "Start", start, "End", end, "DataStatus", dataStatus, "PlateNumber", "%" + plateNumber + "%" };
            string from = @"from ParkEvent e inner join ParkGate g on g.GateID=e.GateID inner join ParkBox b on b.BoxID=g.BoxID inner join ParkArea a on a.AreaID=b.AreaID
where a.PKID=@PKID and e.RecTime>=@Start and e.RecTime<@End" + (carTypeId.IsEmpty() ? "" : " and e.CarTypeID=@CarTypeID")
                + (carModelId.IsEmpty() ? "" : " and e.CarModelID=@CarModelID") + (operatorId.IsEmpty() ? "" : " and e.OperatorID=@OperatorID")
                + (gateId.IsEmpty() ? "" : " and e.GateID=@GateID") + (eventId < 0 ? "" : " and e.EventID=@EventID")
                + (dataStatus < 0 ? "" : " and e.DataStatus=@DataStatus") + (plateNumber.IsEmpty() ? "" : " and e.PlateNumber like @PlateNumber");
            return EntitySql.Page<ParkEvent>("e.*", from, "e.RecTime desc,e.ID desc", pageSize, currentPage, out pageCount, ps);
        }

        /// <summary>
        /// One page of charging-bay occupations that began in the period, newest first. states 1:
        /// unpaid, 2: paid (by a paid order of the in/out record), else any; eventType -1 any.
        /// </summary>
        public static List<ChargeSeizeSeatFee> GetChargeSeizeSeatFeeWhitPageTab(DateTime start, DateTime end, string carBitNo, string plateNumber, string zoneId,
            int states, int eventType, int pageSize, int currentPage, ref int pageCount)
        {
            List<object> ps = new List<object> { "Start", start, "End", end, "ParkId", carBitNo, "PlateNumber", "%" + plateNumber + "%", "ZoneId", zoneId, "EventType", eventType };
            string paid = "exists(select 1 from ParkOrder o where o.TagID=f.iorecordId and o.Status=" + (int)OrderStatus.PayCompleted + ")";
            string from = "from ChargeSeizeSeatFee f where f.enterTime>=@Start and f.enterTime<@End" + (carBitNo.IsEmpty() ? "" : " and f.parkId=@ParkId")
                + (plateNumber.IsEmpty() ? "" : " and f.plateNo like @PlateNumber") + (zoneId.IsEmpty() ? "" : " and f.zoneId=@ZoneId")
                + (eventType < 0 ? "" : " and f.eventType=@EventType") + (states == 1 ? " and not " + paid : states == 2 ? " and " + paid : "");
            return EntitySql.Page<ChargeSeizeSeatFee>("f.*", from, "f.enterTime desc,f.ID desc", pageSize, currentPage, out pageCount, ps);
        }
    }
}
