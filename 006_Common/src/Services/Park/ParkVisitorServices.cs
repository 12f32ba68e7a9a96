using System.Collections.Generic;
using Common.Entities.Condition;
using Common.Entities.Parking;
using Common.Entities.WX;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 访客登记：VisitorState 1 正常，2 已删除（界面的删除只改状态）；进出记录按车牌与访问时段对上出入场记录，费用取其订单
    /// </summary>
    public static class ParkVisitorServices
    {
        private const string Columns = "VisitorNo,VisitorName,VisitorMobilePhone,CertifNo,Email,PlateNumber,CarModelID,VID,FromDeptName,ToDeptName,ToEmpName,Remark,VisitorCount,VisitorState,BeginDate,EndDate";

        /// <summary>Inserts the visitor and its park links (ParkVisitors).</summary>
        public static bool Add(VisitorInfo visitor)
        {
            bool ok = EntitySql.Insert(visitor, "RecordID," + Columns);
            foreach (ParkVisitor item in visitor.ParkVisitors ?? new List<ParkVisitor>())
            {
                ok &= EntitySql.Insert(item, "RecordID,VisitorID,PKID,VID,AlreadyVisitorCount");
            }
            return ok;
        }

        public static bool Edit(VisitorInfo visitor)
        {
            return EntitySql.Update(visitor, "RecordID", Columns);
        }

        /// <summary>
        /// One page of the visitors whose visit overlaps [StartTime, EndTime), newest first;
        /// VisitorState 0 means every state. pagecount is the number of matching visitors.
        /// </summary>
        public static List<VisitorInfo> QueryPage(VisitorInfoCondition condition, int pageSize, int currentPage, out int pagecount)
        {
            string from = " from VisitorInfo v" + Where(condition) + " and v.EndDate>=@StartTime and v.BeginDate<@EndTime"
                + (condition.VisitorState > 0 ? " and v.VisitorState=@VisitorState" : "");
            return EntitySql.Page<VisitorInfo>("v.*", from, "v.BeginDate desc,v.ID desc", pageSize, currentPage, out pagecount, Parameters(condition));
        }

        /// <summary>
        /// One page of the visitors' entries in [StartTime, EndTime) that fall in their visit,
        /// newest first: one row per entry with the due, paid and unpaid sums of its orders
        /// (deleted orders, Status -1, left out). pagecount is the number of entries.
        /// </summary>
        public static List<VisitorInfo> QueryPageInOut(VisitorInfoCondition condition, int pageSize, int currentPage, out int pagecount)
        {
            string from = " from VisitorInfo v inner join ParkIORecord r on r.PlateNumber=v.PlateNumber and r.EntranceTime>=v.BeginDate and r.EntranceTime<=v.EndDate"
                + Where(condition) + " and r.DataStatus=0 and r.EntranceTime>=@StartTime and r.EntranceTime<@EndTime";
            const string orders = " from ParkOrder o where o.TagID=r.RecordID and o.Status<>-1)";
            return EntitySql.Page<VisitorInfo>(@"v.RecordID,v.VisitorNo,v.VisitorName,v.VisitorMobilePhone,v.CertifNo,v.PlateNumber,v.CarModelID,
v.FromDeptName,v.ToDeptName,v.ToEmpName,v.Remark,v.VisitorCount,v.VisitorState,v.BeginDate,v.EndDate,
(select ifnull(sum(o.Amount),0)" + orders + " as Amount,(select ifnull(sum(o.PayAmount),0)" + orders + " as PayAmount,(select ifnull(sum(o.UnPayAmount),0)" + orders
                + " as UnPayAmount", from, "r.EntranceTime desc,r.ID desc", pageSize, currentPage, out pagecount, Parameters(condition));
        }

        private static string Where(VisitorInfoCondition condition)
        {
            return " where v.DataStatus=0"
                + (condition.VisitorMobilePhone.IsEmpty() ? "" : " and v.VisitorMobilePhone like @VisitorMobilePhone")
                + (condition.PlateNumber.IsEmpty() ? "" : " and v.PlateNumber like @PlateNumber")
                + (condition.VisitorName.IsEmpty() ? "" : " and v.VisitorName like @VisitorName");
        }

        private static List<object> Parameters(VisitorInfoCondition condition)
        {
            return new List<object> { "VisitorMobilePhone", "%" + condition.VisitorMobilePhone + "%", "PlateNumber", "%" + condition.PlateNumber + "%",
                "VisitorName", "%" + condition.VisitorName + "%", "VisitorState", condition.VisitorState, "StartTime", condition.StartTime,
                "EndTime", condition.EndTime };
        }
    }
}
