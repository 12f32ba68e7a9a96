using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.Other;
using Common.Entities.Parking;
using Common.Entities.Statistics;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services.Statistics
{
    /// <summary>
    /// 报表查询：分页结果的 Total 为总条数，AmountCount 汇总全部符合条件的行
    /// </summary>
    public static class StatisticsServices
    {
        /// <summary>One page of the merchant top-ups of the park in [StartTime, EndTime), newest first.</summary>
        public static Pagination Search_SellerRecharge(InParams sp, int pageSize, int currentPage)
        {
            string from = SellerRechargeFrom(sp);
            object[] ps = Parameters(sp, pageSize, currentPage);
            return new Pagination
            {
                Total = EntitySql.Count("select count(1)" + from, ps),
                OrderList = EntitySql.Query<ParkOrder>("select *" + from + " order by OrderTime desc,ID desc limit @Start,@Size", ps)
            };
        }

        /// <summary>YS and SS: the charged and paid sums of those top-ups.</summary>
        public static AmoutModel Search_SellerRechargeAmountCount(InParams sp)
        {
            return EntitySql.Query<AmoutModel>("select ifnull(sum(Amount),0) as YS,ifnull(sum(PayAmount),0) as SS" + SellerRechargeFrom(sp), Parameters(sp, 0, 1)).First();
        }

        /// <summary>
        /// One page of the discount coupons used in the park and created in [StartTime, EndTime),
        /// newest first, with their rule (Derate), merchant and in/out times; Status -1 means any.
        /// </summary>
        public static Pagination Search_CarDerates(InParams sp, int pageSize, int currentPage)
        {
            Pagination pagination = new Pagination { CarDerateList = new List<ParkCarDerate>() };
            using (DbOperator db = EntitySql.Open(Parameters(sp, pageSize, currentPage)))
            {
                pagination.Total = db.ExecuteScalar("select count(1)" + CarDeratesFrom(sp)).ToInt();
                using (DbDataReader dr = db.ExecuteReader(@"select cd.CarDerateID,cd.CarDerateNo as DerateCode,cd.PlateNumber,cd.Status,cd.FreeMoney as DerateValue,
cd.BuildTime as DateTime,cd.CreateTime as CreateDate,r.EntranceTime as InTime,r.ExitTime as OutTime,pk.PKName as ParkingName,cp.PKName as ConsumeParkName,
s.SellerName,d.DerateID,d.SellerID,d.Name,d.DerateType" + CarDeratesFrom(sp) + " order by cd.CreateTime desc,cd.ID desc limit @Start,@Size"))
                {
                    while (dr.Read())
                    {
                        ParkCarDerate item = DataReaderToModel<ParkCarDerate>.ToModel(dr);
                        item.Derate = DataReaderToModel<ParkDerate>.ToModel(dr);
                        pagination.CarDerateList.Add(item);
                    }
                }
            }
            return pagination;
        }

        /// <summary>ZK: the discount sum of those coupons.</summary>
        public static AmoutModel Search_CarDeratesAmountCount(InParams sp)
        {
            return EntitySql.Query<AmoutModel>("select ifnull(sum(cd.FreeMoney),0) as ZK" + CarDeratesFrom(sp), Parameters(sp, 0, 1)).First();
        }

        /// <summary>
        /// One page of the orders of monthly cars charged as temporary cars (the order's car type
        /// is of base type Month) in [StartTime, EndTime), newest first, with the car model of
        /// their in/out record and the stay; IsNoConfirm: unpaid ones only, Zero: zero amounts too.
        /// </summary>
        public static Pagination Search_MonthTurnTempUnPays(InParams sp, int pageSize, int currentPage)
        {
            string from = @" from ParkOrder o inner join ParkCarType ct on ct.CarTypeID=o.CarTypeID left join ParkIORecord r on r.RecordID=o.TagID
where o.PKID=@ParkingID and o.DataStatus=0 and ct.BaseTypeID=" + (int)BaseCarType.Month + " and o.OrderTime>=@StartTime and o.OrderTime<@EndTime"
                + (sp.IsNoConfirm ? " and o.Status<>" + (int)OrderStatus.PayCompleted : "") + (sp.Zero ? "" : " and o.Amount>0")
                + (sp.PlateNumber.IsEmpty() ? "" : " and o.PlateNumber like @PlateNumber");
            Pagination pagination = new Pagination
            {
                Total = EntitySql.Count("select count(1)" + from, Parameters(sp, pageSize, currentPage)),
                OrderList = EntitySql.Query<ParkOrder>("select o.*,r.CarModelName" + from + " order by o.OrderTime desc,o.ID desc limit @Start,@Size", Parameters(sp, pageSize, currentPage))
            };
            foreach (ParkOrder order in pagination.OrderList)
            {
                System.TimeSpan stay = (order.ExitTime > order.EntranceTime ? order.ExitTime : order.OrderTime) - order.EntranceTime;
                order.LongTime = string.Format("{0}天{1}小时{2}分", (int)stay.TotalDays, stay.Hours, stay.Minutes);
            }
            return pagination;
        }

        /// <summary>
        /// One page of the parking fees of temporary cars (temporary and arrears orders of cars not
        /// of base type Value) made in [StartTime, EndTime), newest first, with the car model and
        /// the stay. IsNoConfirm: the unpaid ones, else the paid ones; OnLineOffLine 0 offline,
        /// 1 online (Alipay, WeChat, bank, UnionPay), -1 both; ReleaseType -1 any; DiffAmount: those
        /// whose payment and discount do not make up the amount; Zero: zero amounts too; empty
        /// BoxID (the booth of the exit gate) and OutOperator, and OrderAmount 0, filter nothing.
        /// </summary>
        public static Pagination Search_TempPays(InParams sp, int pageSize, int currentPage)
        {
            return PayPage(sp, TempPaysWhere, pageSize, currentPage);
        }

        /// <summary>YS, SS, WS and ZK: charged, paid, unpaid and discount sums of those orders.</summary>
        public static AmoutModel Search_TempPayCount(InParams sp)
        {
            return Amounts(PaysFrom(sp, TempPaysWhere), sp);
        }

        /// <summary>
        /// As Search_TempPays, for the parking fees of stored-value cars (base type Value), but with
        /// OnLineOffLine as ValueCarPayRecordControl sends it: 0 online, 1 offline.
        /// </summary>
        public static Pagination Search_RechargePays(InParams sp, int pageSize, int currentPage)
        {
            return PayPage(sp, RechargePaysWhere, pageSize, currentPage, 0);
        }

        public static AmoutModel Search_RechargePayCount(InParams sp)
        {
            return Amounts(PaysFrom(sp, RechargePaysWhere, 0), sp);
        }

        /// <summary>
        /// One page of the monthly renewals made in [StartTime, EndTime), newest first, with the
        /// park name, the owner's phone and address and the old and new end dates; Owner (in
        /// part), AdminID (the operator) and OnLineOffLine as in Search_TempPays.
        /// </summary>
        public static Pagination Search_CardExtension(InParams sp, int pageSize, int currentPage)
        {
            Pagination pagination = CardPage(sp, OrderType.MonthCardExtend, pageSize, currentPage);
            foreach (ParkOrder order in pagination.OrderList)
            {
                order.OldUserulDateToString = order.NewUserBegin.ToString("yyyy-MM-dd");
                order.NewUsefulDateToString = order.NewUsefulDate.ToString("yyyy-MM-dd");
            }
            return pagination;
        }

        /// <summary>SS: the paid sum of those renewals (YS, WS, ZK as well).</summary>
        public static AmoutModel Search_CardExtensionsCount(InParams sp)
        {
            return Amounts(CardFrom(sp, OrderType.MonthCardExtend), sp);
        }

        /// <summary>As Search_CardExtension, for the stored-value top-ups (with the balance before and after).</summary>
        public static Pagination Search_CardRecharge(InParams sp, int pageSize, int currentPage)
        {
            return CardPage(sp, OrderType.StoredCardRecharge, pageSize, currentPage);
        }

        private static readonly string OnlinePayWays = "o.PayWay in (" + (int)OrderPayWay.PayAlipay + "," + (int)OrderPayWay.PayWechat + "," + (int)OrderPayWay.PayBank + ","
            + (int)OrderPayWay.PayUnion + ")";
        private static readonly string TempPaysWhere = "o.OrderType in (" + (int)OrderType.Temporary + "," + (int)OrderType.车费单 + ") and ifnull(ct.BaseTypeID,-1)<>"
            + (int)BaseCarType.Value;
        private static readonly string RechargePaysWhere = "ct.BaseTypeID=" + (int)BaseCarType.Value + " and o.OrderType<>" + (int)OrderType.StoredCardRecharge;

        private static Pagination PayPage(InParams sp, string where, int pageSize, int currentPage, int online = 1)
        {
            string from = PaysFrom(sp, where, online);
            Pagination pagination = new Pagination
            {
                Total = EntitySql.Count("select count(1)" + from, Parameters(sp, pageSize, currentPage)),
                OrderList = EntitySql.Query<ParkOrder>("select o.*,ifnull(o.EntranceTime,r.EntranceTime) as EntranceTime,ifnull(o.ExitTime,r.ExitTime) as ExitTime,"
                    + "ifnull(cm.CarModelName,r.CarModelName) as CarModelName" + from
                    + " order by o.OrderTime desc,o.ID desc limit @Start,@Size", Parameters(sp, pageSize, currentPage))
            };
            foreach (ParkOrder order in pagination.OrderList)
            {
                order.LongTime = Functions.CalLongTime(order.EntranceTime, order.ExitTime == System.DateTime.MinValue ? order.OrderTime : order.ExitTime);
            }
            return pagination;
        }

        private static string PaysFrom(InParams sp, string where, int online = 1)
        {
            return @" from ParkOrder o left join ParkCarType ct on ct.CarTypeID=o.CarTypeID left join ParkIORecord r on r.RecordID=o.TagID
left join ParkCarModel cm on cm.CarModelID=r.CarModelID" + OrdersWhere(sp, where, online)
                + " and o.Status" + (sp.IsNoConfirm ? "<>" : "=") + (int)OrderStatus.PayCompleted + (sp.ReleaseType < 0 ? "" : " and o.ReleaseType=@ReleaseType")
                + (sp.DiffAmount ? " and o.Amount<>o.PayAmount+o.DiscountAmount" : "") + (sp.Zero ? "" : " and o.Amount>0")
                + (sp.OrderAmount > 0 ? " and o.Amount>=@OrderAmount" : "") + (sp.OutOperator.IsEmpty() ? "" : " and o.UserID=@OutOperator")
                + (sp.BoxID.IsEmpty() ? "" : " and r.ExitGateID in (select GateID from ParkGate where BoxID=@BoxID)");
        }

        private static Pagination CardPage(InParams sp, OrderType type, int pageSize, int currentPage)
        {
            string from = CardFrom(sp, type);
            return new Pagination
            {
                Total = EntitySql.Count("select count(1)" + from, Parameters(sp, pageSize, currentPage)),
                OrderList = EntitySql.Query<ParkOrder>("select o.*,pk.PKName,e.MobilePhone,e.FamilyAddr" + from
                    + " order by o.OrderTime desc,o.ID desc limit @Start,@Size", Parameters(sp, pageSize, currentPage))
            };
        }

        private static string CardFrom(InParams sp, OrderType type)
        {
            return @" from ParkOrder o left join BaseParkinfo pk on pk.PKID=o.PKID left join EmployeePlate p on p.PlateNo=o.PlateNumber and p.DataStatus=0
left join BaseEmployee e on e.EmployeeID=p.EmployeeID" + OrdersWhere(sp, "o.OrderType=" + (int)type) + (sp.Owner.IsEmpty() ? "" : " and o.EmployeeName like @Owner")
                + (sp.AdminID.IsEmpty() ? "" : " and o.UserID=@AdminID");
        }

        /// <summary>The park's orders (not deleted) made in the period, with the plate (in part) and online/offline filters (online: the value that asks for online payments).</summary>
        private static string OrdersWhere(InParams sp, string where, int online = 1)
        {
            return " where o.PKID=@ParkingID and o.DataStatus=0 and o.Status<>-1 and o.OrderTime>=@StartTime and o.OrderTime<@EndTime and " + where
                + (sp.PlateNumber.IsEmpty() ? "" : " and o.PlateNumber like @PlateNumber")
                + (sp.OnLineOffLine < 0 ? "" : sp.OnLineOffLine == online ? " and " + OnlinePayWays : " and not " + OnlinePayWays);
        }

        private static AmoutModel Amounts(string from, InParams sp)
        {
            return EntitySql.Query<AmoutModel>("select ifnull(sum(o.Amount),0) as YS,ifnull(sum(o.PayAmount),0) as SS,ifnull(sum(o.UnPayAmount),0) as WS,"
                + "ifnull(sum(o.DiscountAmount),0) as ZK" + from, Parameters(sp, 0, 1)).First();
        }

        private static string SellerRechargeFrom(InParams sp)
        {
            return " from ParkOrder where OrderType=" + (int)OrderType.商家充值 + " and PKID=@ParkingID and DataStatus=0 and OrderTime>=@StartTime and OrderTime<@EndTime"
                + (sp.SellerID.IsEmpty() ? "" : " and TagID=@SellerID");
        }

        private static string CarDeratesFrom(InParams sp)
        {
            return @" from ParkCarDerate cd left join ParkDerate d on d.DerateID=cd.DerateID left join ParkSeller s on s.SellerID=d.SellerID
left join ParkIORecord r on r.RecordID=cd.IORecordID left join BaseParkinfo pk on pk.PKID=s.PKID left join BaseParkinfo cp on cp.PKID=cd.PKID
where cd.PKID=@ParkingID and cd.DataStatus=0 and cd.CreateTime>=@StartTime and cd.CreateTime<@EndTime"
                + (sp.Status < 0 ? "" : " and cd.Status=@Status")
                + (sp.PlateNumber.IsEmpty() ? "" : " and cd.PlateNumber like @PlateNumber")
                + (sp.SellerID.IsEmpty() ? "" : " and d.SellerID=@SellerID");
        }

        private static object[] Parameters(InParams sp, int pageSize, int currentPage)
        {
            return new object[] { "ParkingID", sp.ParkingID, "StartTime", sp.StartTime, "EndTime", sp.EndTime, "SellerID", sp.SellerID, "Status", sp.Status,
                "PlateNumber", "%" + sp.PlateNumber + "%", "Start", (currentPage - 1) * pageSize, "Size", pageSize, "BoxID", sp.BoxID, "OutOperator", sp.OutOperator,
                "AdminID", sp.AdminID, "Owner", "%" + sp.Owner + "%", "ReleaseType", sp.ReleaseType, "OrderAmount", sp.OrderAmount };
        }
    }
}
