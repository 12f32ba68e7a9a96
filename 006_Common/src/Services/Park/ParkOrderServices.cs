using System;
using System.Collections.Generic;
using Common.Entities.Parking;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 订单
    /// </summary>
    public static class ParkOrderServices
    {
        private const string Columns = "OrderNo,TagID,PKID,PlateNumber,CarTypeID,CarTypeName,PKLot,CarderateID,UserID,Operator,EmployeeName,EmpRemark,Remark,"
            + "OrderType,PayWay,OrderSource,Status,ReleaseType,RenewalMonth,Amount,PayAmount,UnPayAmount,DiscountAmount,CashMoney,CashTime,"
            + "OrderTime,PayTime,EntranceTime,ExitTime,NewUserBegin,NewUsefulDate,OldMoney,NewMoney";

        /// <summary>
        /// Inserts the order of the plate (to be uploaded); new RecordID and OrderNo are given when
        /// missing. The saved order, or null with the reason in errMsg.
        /// </summary>
        public static ParkOrder AddOrder(ParkOrder order, string plateNumber, ref string errMsg)
        {
            if (order.RecordID.IsEmpty()) order.RecordID = GuidGenerator.GetGuidString();
            if (order.OrderNo.IsEmpty()) order.OrderNo = GuidGenerator.GetGuidString();
            order.PlateNumber = plateNumber;
            if (EntitySql.Insert(order, "RecordID," + Columns)) return order;
            errMsg = "保存订单失败";
            return null;
        }

        /// <summary>Writes every field of the order (by RecordID).</summary>
        public static bool ModifyOrder(ParkOrder order, ref string errMsg)
        {
            if (EntitySql.Update(order, "RecordID", Columns)) return true;
            errMsg = "修改订单失败";
            return false;
        }

        public static bool ModifyOrderStatus(string recordId, int status, ref string errMsg)
        {
            return SetOrder("Status=@Status", recordId, status, 0, ref errMsg);
        }

        public static bool ModifyOrderStatusAndPayway(string recordId, int status, int payWay, ref string errMsg)
        {
            return SetOrder("Status=@Status,PayWay=@PayWay", recordId, status, payWay, ref errMsg);
        }

        /// <summary>The order with this number, or null.</summary>
        public static ParkOrder QueryByOrderNo(string orderNo)
        {
            return EntitySql.QueryFirst<ParkOrder>("select * from ParkOrder where OrderNo=@OrderNo", "OrderNo", orderNo);
        }

        /// <summary>The orders of the in/out record (TagID), oldest first; deleted ones (Status -1) are left out.</summary>
        public static List<ParkOrder> GetOrderByIORecordID(string ioRecordId, ref string errormsg)
        {
            return EntitySql.Try(() => EntitySql.Query<ParkOrder>("select * from ParkOrder where TagID=@TagID and DataStatus=0 and Status<>-1 order by OrderTime,ID",
                "TagID", ioRecordId), new List<ParkOrder>(), ref errormsg);
        }

        /// <summary>The orders of the in/out record with this status, oldest first.</summary>
        public static List<ParkOrder> GetOrderByIORecordIDByStatus(string ioRecordId, int status, ref string errormsg)
        {
            return EntitySql.Try(() => EntitySql.Query<ParkOrder>("select * from ParkOrder where TagID=@TagID and DataStatus=0 and Status=@Status order by OrderTime,ID",
                "TagID", ioRecordId, "Status", status), new List<ParkOrder>(), ref errormsg);
        }

        /// <summary>The park's orders made in the period, deleted ones left out.</summary>
        public static List<ParkOrder> GetOrdersByParkingID(string pkid, DateTime start, DateTime end)
        {
            return EntitySql.Query<ParkOrder>("select * from ParkOrder where PKID=@PKID and DataStatus=0 and Status<>-1 and OrderTime>=@Start and OrderTime<@End order by OrderTime",
                "PKID", pkid, "Start", start, "End", end);
        }

        /// <summary>The park's orders made in the period for cars that left through the booth's gates.</summary>
        public static List<ParkOrder> GetOrdersByBoxID(string pkid, string boxId, DateTime start, DateTime end)
        {
            return EntitySql.Query<ParkOrder>(@"select o.* from ParkOrder o inner join ParkIORecord r on r.RecordID=o.TagID inner join ParkGate g on g.GateID=r.ExitGateID
where o.PKID=@PKID and g.BoxID=@BoxID and o.DataStatus=0 and o.Status<>-1 and o.OrderTime>=@Start and o.OrderTime<@End order by o.OrderTime",
                "PKID", pkid, "BoxID", boxId, "Start", start, "End", end);
        }

        private static bool SetOrder(string set, string recordId, int status, int payWay, ref string errMsg)
        {
            try
            {
                if (EntitySql.Execute("update ParkOrder set " + set + ",HaveUpdate=1,LastUpdateTime=now() where RecordID=@RecordID",
                    "RecordID", recordId, "Status", status, "PayWay", payWay) > 0) return true;
                errMsg = "订单不存在";
            }
            catch (System.Exception ex)
            {
                errMsg = ex.Message;
            }
            return false;
        }
    }
}
