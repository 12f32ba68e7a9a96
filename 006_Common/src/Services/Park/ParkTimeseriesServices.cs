using System;
using System.Collections.Generic;
using Common.Entities.Parking;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 场中场（嵌套区域）进出记录，挂在所属出入场记录下；删除为标记删除（DataStatus=1，待上传）
    /// </summary>
    public static class ParkTimeseriesServices
    {
        /// <summary>Every nested-area pass of the in/out record in the park, earliest first.</summary>
        public static List<ParkTimeseries> GetAllTimeseriesesByIORecordID(string pkid, string ioRecordId, ref string errmsg)
        {
            return EntitySql.Try(() => EntitySql.Query<ParkTimeseries>(@"select t.* from ParkTimeseries t inner join ParkIORecord r on r.RecordID=t.IORecordID
where r.ParkingID=@PKID and t.IORecordID=@IORecordID and t.DataStatus=0 order by t.EnterTime", "PKID", pkid, "IORecordID", ioRecordId), null, ref errmsg);
        }

        /// <summary>The passes of the stay, ended or not (an open pass has ExitTime MinValue).</summary>
        public static List<ParkTimeseries> GetAllExitsTimeseriesesByIORecordID(string pkid, string ioRecordId, out string resStr)
        {
            resStr = "";
            return GetAllTimeseriesesByIORecordID(pkid, ioRecordId, ref resStr);
        }

        /// <summary>
        /// One page of nested-area passes of the park, newest first. state 0: cars still in the
        /// area that entered in the period; otherwise passes that ended in it. timeOut is the least
        /// stay in days (-1 none); empty ids and texts filter nothing.
        /// </summary>
        public static List<ParkTimeseries> GetTimeseriesIORecordWhitPageTab(string pkid, int pageSize, int currentPage, List<string> carTypeIds, string carModelId,
            string plateNumber, string inGateId, string outGateId, DateTime start, DateTime end, ref int totalCount, ref string outMsg, int state, int timeOut)
        {
            string time = state == 0 ? "t.EnterTime" : "t.ExitTime";
            List<object> ps = new List<object> { "PKID", pkid, "Start", start, "End", end, "CarModelID", carModelId, "PlateNumber", "%" + plateNumber + "%",
                "InGateID", inGateId, "OutGateID", outGateId, "StaySeconds", timeOut * 86400L };
            string from = "from ParkTimeseries t inner join ParkIORecord r on r.RecordID=t.IORecordID where r.ParkingID=@PKID and t.DataStatus=0 and t.IsExit="
                + (state == 0 ? 0 : 1) + " and " + time + ">=@Start and " + time + "<@End" + EntitySql.In("ifnull(t.CarTypeID,r.CarTypeID)", "CarTypeID", carTypeIds, ps)
                + (carModelId.IsEmpty() ? "" : " and r.CarModelID=@CarModelID") + (plateNumber.IsEmpty() ? "" : " and r.PlateNumber like @PlateNumber")
                + (inGateId.IsEmpty() ? "" : " and t.EnterGateID=@InGateID") + (outGateId.IsEmpty() ? "" : " and t.ExitGateID=@OutGateID")
                + (timeOut < 0 ? "" : " and timestampdiff(SECOND,t.EnterTime,if(t.IsExit,t.ExitTime,now()))>=@StaySeconds");
            int count = 0;
            List<ParkTimeseries> list = EntitySql.Try(() => EntitySql.Page<ParkTimeseries>("t.*", from, time + " desc,t.ID desc", pageSize, currentPage, out count, ps),
                new List<ParkTimeseries>(), ref outMsg);
            totalCount = count;
            return list;
        }

        public static void RemoveTimeseries(string timeseriesId)
        {
            EntitySql.Execute("update ParkTimeseries set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where TimeseriesID=@TimeseriesID", "TimeseriesID", timeseriesId);
        }
    }
}
