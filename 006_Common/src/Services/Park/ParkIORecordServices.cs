using System;
using System.Collections.Generic;
using Common.Entities;
using Common.Entities.Parking;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services.Park
{
    /// <summary>
    /// 出入场记录。删除为标记删除（DataStatus=1，待上传）；除 GetIORecordContainsDelete、GetRecordCount、
    /// GetEarliestRecord 外只查未删除的记录。时间段均为 [开始, 结束)。
    /// </summary>
    public static class ParkIORecordServices
    {
        private const string Columns = "ParkingID,AreaID,PlateNumber,CarTypeID,CarTypeName,CarModelID,CarModelName,EmployeeName,MobilePhone,DeptName,OrderNo,Remark,"
            + "PlateColor,EntranceGateID,EntranceImage,EntranceCertificateImage,EntranceOperatorID,EntranceTime,IsExit,ExitGateID,ExitImage,ExitcertificateImage,"
            + "ExitOperatorID,ExitTime,IDCardName,IDCardNo,IDCardAddress,Money,PayAmount,DiscountAmount,IsUploadIn,IsUploadOut";

        /// <summary>Inserts the record (to be uploaded); a new RecordID is given when it has none. The record, or null with the reason.</summary>
        public static ParkIORecord AddIORecord(ParkIORecord record, ref string errorMsg)
        {
            if (record.RecordID.IsEmpty()) record.RecordID = GuidGenerator.GetGuidString();
            if (EntitySql.Insert(record, "RecordID," + Columns)) return record;
            errorMsg = "保存进出记录失败";
            return null;
        }

        /// <summary>Writes every field of the record (by RecordID) and makes it current again (DataStatus=0).</summary>
        public static bool ModifyIORecord(ParkIORecord record, ref string errorMsg)
        {
            if (EntitySql.Update(record, "RecordID", Columns)) return true;
            errorMsg = "修改进出记录失败";
            return false;
        }

        public static bool DelParkIORecord(string recordId)
        {
            return EntitySql.Execute("update ParkIORecord set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where RecordID=@RecordID", "RecordID", recordId) > 0;
        }

        public static ParkIORecord GetIORecord(string recordId, out string msg)
        {
            msg = "";
            return EntitySql.Try(() => EntitySql.QueryFirst<ParkIORecord>("select * from ParkIORecord where RecordID=@RecordID and DataStatus=0", "RecordID", recordId), null, ref msg);
        }

        /// <summary>The record with this id, deleted or not.</summary>
        public static ParkIORecord GetIORecordContainsDelete(string recordId, ref string err)
        {
            return EntitySql.Try(() => EntitySql.QueryFirst<ParkIORecord>("select * from ParkIORecord where RecordID=@RecordID", "RecordID", recordId), null, ref err);
        }

        /// <summary>The latest record of the plate in the park that has not exited, or null.</summary>
        public static ParkIORecord GetNoExitIORecordByPlateNumber(string pkid, string plateNumber, out string errorMsg)
        {
            errorMsg = "";
            return EntitySql.Try(() => QueryCarLastNotExitIORecord(pkid, plateNumber), null, ref errorMsg);
        }

        public static ParkIORecord QueryCarLastNotExitIORecord(string pkid, string plateNumber)
        {
            return EntitySql.QueryFirst<ParkIORecord>("select * from ParkIORecord where ParkingID=@PKID and PlateNumber=@PlateNumber and IsExit=0 and DataStatus=0 order by EntranceTime desc",
                "PKID", pkid, "PlateNumber", plateNumber);
        }

        /// <summary>The latest temporary car in the park whose plate contains the text, or null.</summary>
        public static ParkIORecord QueryInCarTempIORecordByLikePlateNumber(string pkid, string plateNumber)
        {
            return EntitySql.QueryFirst<ParkIORecord>(@"select r.* from ParkIORecord r inner join ParkCarType ct on ct.CarTypeID=r.CarTypeID
where r.ParkingID=@PKID and r.PlateNumber like @PlateNumber and r.IsExit=0 and r.DataStatus=0 and ct.BaseTypeID=" + (int)BaseCarType.Temporary + " order by r.EntranceTime desc",
                "PKID", pkid, "PlateNumber", "%" + plateNumber + "%");
        }

        /// <summary>
        /// One page of records, newest first. recordType 0: cars still in the park that entered in
        /// the period; otherwise cars that left in it. Empty ids and texts, -1 numbers and empty
        /// lists filter nothing; stayDays is the least stay (up to now for cars still in).
        /// </summary>
        public static List<ParkIORecord> GetIORecordBySelectTypeWhitPageTab(string pkid, int pageSize, int currentPage, List<string> carTypeIds, string carModelId,
            string plateNumber, List<string> plateNumbers, string inGateId, string outGateId, DateTime start, DateTime end, ref int total, ref string errormsg,
            int recordType, int stayDays, int releaseType, bool includeDeleted, int plateColor, string operatorId)
        {
            string time = recordType == 0 ? "EntranceTime" : "ExitTime";
            List<object> ps = new List<object> { "PKID", pkid, "Start", start, "End", end, "CarModelID", carModelId, "PlateNumber", "%" + plateNumber + "%",
                "InGateID", inGateId, "OutGateID", outGateId, "StaySeconds", stayDays * 86400L, "ReleaseType", releaseType, "PlateColor", plateColor, "OperatorID", operatorId };
            string from = "from ParkIORecord where ParkingID=@PKID and IsExit=" + (recordType == 0 ? 0 : 1) + " and " + time + ">=@Start and " + time + "<@End"
                + (includeDeleted ? "" : " and DataStatus=0") + EntitySql.In("CarTypeID", "CarTypeID", carTypeIds, ps) + EntitySql.In("PlateNumber", "Plate", plateNumbers, ps)
                + (carModelId.IsEmpty() ? "" : " and CarModelID=@CarModelID") + (plateNumber.IsEmpty() ? "" : " and PlateNumber like @PlateNumber")
                + (inGateId.IsEmpty() ? "" : " and EntranceGateID=@InGateID") + (outGateId.IsEmpty() ? "" : " and ExitGateID=@OutGateID")
                + (stayDays < 0 ? "" : " and timestampdiff(SECOND,EntranceTime,if(IsExit,ExitTime,now()))>=@StaySeconds")
                + (releaseType < 0 ? "" : " and ReleaseType=@ReleaseType") + (plateColor < 0 ? "" : " and PlateColor=@PlateColor")
                + (operatorId.IsEmpty() ? "" : " and " + (recordType == 0 ? "EntranceOperatorID" : "ExitOperatorID") + "=@OperatorID");
            int count = 0;
            List<ParkIORecord> list = EntitySql.Try(() => EntitySql.Page<ParkIORecord>("*", from, time + " desc,ID desc", pageSize, currentPage, out count, ps), new List<ParkIORecord>(), ref errormsg);
            total = count;
            return list;
        }

        /// <summary>
        /// One page of the cars in the park, entered from the first day to the end of the last
        /// one, that have no pass in a nested area yet; fsql is the query's from-clause.
        /// </summary>
        public static List<ParkIORecord> GetNoInNestareaIORecordBySelectTypeWhitPageTab(string pkid, int pageSize, int currentPage, List<string> carTypeIds, string carModelId,
            string plateNumber, string inGateId, string outGateId, DateTime minDate, DateTime maxDate, out int pagecount, out string fsql)
        {
            List<object> ps = new List<object> { "PKID", pkid, "Start", minDate.Date, "End", maxDate.Date.AddDays(1), "CarModelID", carModelId,
                "PlateNumber", "%" + plateNumber + "%", "InGateID", inGateId, "OutGateID", outGateId };
            fsql = "from ParkIORecord r where r.ParkingID=@PKID and r.IsExit=0 and r.DataStatus=0 and r.EntranceTime>=@Start and r.EntranceTime<@End"
                + " and not exists(select 1 from ParkTimeseries t where t.IORecordID=r.RecordID and t.DataStatus=0)" + EntitySql.In("r.CarTypeID", "CarTypeID", carTypeIds, ps)
                + (carModelId.IsEmpty() ? "" : " and r.CarModelID=@CarModelID") + (plateNumber.IsEmpty() ? "" : " and r.PlateNumber like @PlateNumber")
                + (inGateId.IsEmpty() ? "" : " and r.EntranceGateID=@InGateID") + (outGateId.IsEmpty() ? "" : " and r.ExitGateID=@OutGateID");
            return EntitySql.Page<ParkIORecord>("r.*", fsql, "r.EntranceTime desc,r.ID desc", pageSize, currentPage, out pagecount, ps);
        }

        /// <summary>One page of the records whose plate was corrected (OldPlateNumber differs), entered in the period, newest first.</summary>
        public static List<ParkIORecord> GetModifyIORecordWhitPageTab(string pkid, DateTime start, DateTime end, string plateNumber, int pageSize, int currentPage,
            ref int pageCount, ref string strMsg)
        {
            List<object> ps = new List<object> { "PKID", pkid, "Start", start, "End", end, "PlateNumber", "%" + plateNumber + "%" };
            string from = "from ParkIORecord where ParkingID=@PKID and DataStatus=0 and EntranceTime>=@Start and EntranceTime<@End and OldPlateNumber<>'' and OldPlateNumber<>PlateNumber"
                + (plateNumber.IsEmpty() ? "" : " and PlateNumber like @PlateNumber");
            int count = 0;
            List<ParkIORecord> list = EntitySql.Try(() => EntitySql.Page<ParkIORecord>("*", from, "EntranceTime desc,ID desc", pageSize, currentPage, out count, ps), new List<ParkIORecord>(), ref strMsg);
            pageCount = count;
            return list;
        }

        /// <summary>The records of the plate that entered in the period; fsql is the query.</summary>
        public static List<ParkIORecord> GetIORecordByPlatenumberAndTime(string plateNumber, DateTime start, DateTime end, out string fsql)
        {
            fsql = "select * from ParkIORecord where PlateNumber=@PlateNumber and DataStatus=0 and EntranceTime>=@Start and EntranceTime<@End order by EntranceTime";
            return EntitySql.Query<ParkIORecord>(fsql, "PlateNumber", plateNumber, "Start", start, "End", end);
        }

        /// <summary>The records of the plate in the park during the period (entered before its end, not left before its start), oldest first.</summary>
        public static List<ParkIORecord> QueryIORecordsByPlateNumberAndDateTime(string pkid, string plateNumber, DateTime start, DateTime end)
        {
            return EntitySql.Query<ParkIORecord>(@"select * from ParkIORecord where ParkingID=@PKID and PlateNumber=@PlateNumber and DataStatus=0
and EntranceTime<@End and (IsExit=0 or ExitTime>=@Start) order by EntranceTime", "PKID", pkid, "PlateNumber", plateNumber, "Start", start, "End", end);
        }

        /// <summary>The plate's records that overlap [enter, exit]: those still in (isExit false) or those that have left (true).</summary>
        public static List<ParkIORecord> QueryPlatenumberIORecordByTime(DateTime enter, DateTime exit, string plateNumber, string pkid, bool isExit)
        {
            return EntitySql.Query<ParkIORecord>("select * from ParkIORecord where ParkingID=@PKID and PlateNumber=@PlateNumber and DataStatus=0 and EntranceTime<=@Exit and "
                + (isExit ? "IsExit=1 and ExitTime>=@Enter" : "IsExit=0") + " order by EntranceTime", "PKID", pkid, "PlateNumber", plateNumber, "Enter", enter, "Exit", exit);
        }

        /// <summary>Per plate, how many times it left the area in the period (most first).</summary>
        public static List<KeyValue> GeTransportRecordTimes(DateTime start, DateTime end, string areaId)
        {
            return TransportTimes("AreaID=@AreaID", start, end, areaId);
        }

        /// <summary>Per plate, how many times it left any area but this one in the period.</summary>
        public static List<KeyValue> GeTransportRecordTimesExceptionArea(DateTime start, DateTime end, string areaId)
        {
            return TransportTimes("AreaID<>@AreaID", start, end, areaId);
        }

        public static int EntranceCountByParkingID(string pkid, DateTime start, DateTime end)
        {
            return EntitySql.Count("select count(1) from ParkIORecord where ParkingID=@PKID and DataStatus=0 and EntranceTime>=@Start and EntranceTime<@End",
                "PKID", pkid, "Start", start, "End", end);
        }

        public static int ExitCountByParkingID(string pkid, DateTime start, DateTime end)
        {
            return EntitySql.Count("select count(1) from ParkIORecord where ParkingID=@PKID and DataStatus=0 and IsExit=1 and ExitTime>=@Start and ExitTime<@End",
                "PKID", pkid, "Start", start, "End", end);
        }

        /// <summary>Entries through the gates of the booth in the period.</summary>
        public static int EntranceCountByBox(string boxId, DateTime start, DateTime end)
        {
            return EntitySql.Count(@"select count(1) from ParkIORecord r inner join ParkGate g on g.GateID=r.EntranceGateID
where g.BoxID=@BoxID and r.DataStatus=0 and r.EntranceTime>=@Start and r.EntranceTime<@End", "BoxID", boxId, "Start", start, "End", end);
        }

        /// <summary>Exits through the gates of the booth in the period.</summary>
        public static int ExitCountByBox(string boxId, DateTime start, DateTime end)
        {
            return EntitySql.Count(@"select count(1) from ParkIORecord r inner join ParkGate g on g.GateID=r.ExitGateID
where g.BoxID=@BoxID and r.DataStatus=0 and r.IsExit=1 and r.ExitTime>=@Start and r.ExitTime<@End", "BoxID", boxId, "Start", start, "End", end);
        }

        /// <summary>Entries in the period per base car type (KeyName is the BaseCarType number).</summary>
        public static List<KeyValue> GetInCardTypeByParkingID(string pkid, DateTime start, DateTime end)
        {
            return EntitySql.Query<KeyValue>(@"select ct.BaseTypeID as KeyName,count(1) as Key_Value from ParkIORecord r inner join ParkCarType ct on ct.CarTypeID=r.CarTypeID
where r.ParkingID=@PKID and r.DataStatus=0 and r.EntranceTime>=@Start and r.EntranceTime<@End group by ct.BaseTypeID", "PKID", pkid, "Start", start, "End", end);
        }

        /// <summary>Entries through the booth in the period per base car type.</summary>
        public static List<KeyValue> GetInCardTypeByBoxID(string boxId, DateTime start, DateTime end)
        {
            return EntitySql.Query<KeyValue>(@"select ct.BaseTypeID as KeyName,count(1) as Key_Value from ParkIORecord r inner join ParkCarType ct on ct.CarTypeID=r.CarTypeID
inner join ParkGate g on g.GateID=r.EntranceGateID where g.BoxID=@BoxID and r.DataStatus=0 and r.EntranceTime>=@Start and r.EntranceTime<@End group by ct.BaseTypeID",
                "BoxID", boxId, "Start", start, "End", end);
        }

        /// <summary>Exits in the period per release type (0 normal, 1 charged, 2 free, 3 abnormal).</summary>
        public static List<KeyValue> GetReleaseTypeByParkingID(string pkid, DateTime start, DateTime end)
        {
            return EntitySql.Query<KeyValue>(@"select ReleaseType as KeyName,count(1) as Key_Value from ParkIORecord
where ParkingID=@PKID and DataStatus=0 and IsExit=1 and ExitTime>=@Start and ExitTime<@End group by ReleaseType", "PKID", pkid, "Start", start, "End", end);
        }

        /// <summary>Exits through the booth in the period per release type.</summary>
        public static List<KeyValue> GetReleaseTypeByBox(string boxId, DateTime start, DateTime end)
        {
            return EntitySql.Query<KeyValue>(@"select r.ReleaseType as KeyName,count(1) as Key_Value from ParkIORecord r inner join ParkGate g on g.GateID=r.ExitGateID
where g.BoxID=@BoxID and r.DataStatus=0 and r.IsExit=1 and r.ExitTime>=@Start and r.ExitTime<@End group by r.ReleaseType", "BoxID", boxId, "Start", start, "End", end);
        }

        /// <summary>How many records the table holds (deleted ones too).</summary>
        public static int GetRecordCount(ref string error)
        {
            return EntitySql.Try(() => EntitySql.Count("select count(1) from ParkIORecord"), 0, ref error);
        }

        /// <summary>The record written longest ago, or null.</summary>
        public static ParkIORecord GetEarliestRecord(ref string error)
        {
            return EntitySql.Try(() => EntitySql.QueryFirst<ParkIORecord>("select * from ParkIORecord order by LastUpdateTime,ID"), null, ref error);
        }

        private static List<KeyValue> TransportTimes(string area, DateTime start, DateTime end, string areaId)
        {
            return EntitySql.Query<KeyValue>("select PlateNumber as KeyName,count(1) as Key_Value from ParkIORecord where " + area
                + " and DataStatus=0 and IsExit=1 and ExitTime>=@Start and ExitTime<@End group by PlateNumber order by Key_Value desc,PlateNumber",
                "AreaID", areaId, "Start", start, "End", end);
        }
    }
}
