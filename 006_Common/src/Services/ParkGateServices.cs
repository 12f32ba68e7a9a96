using System.Collections.Generic;
using System.Linq;
using Common.Entities;
using Common.Entities.Parking;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 通道（删除为标记删除 DataStatus=1，待上传），通道扩展参数，通道按车类的出入时间规则
    /// （RuleType 0 每周规则，WeekIndex 0 为星期日；1 按日期 RuleDate 的自定义规则；InOutState 0 允许，1 禁止）
    /// </summary>
    public static class ParkGateServices
    {
        private const string Columns = "BoxID,GateName,GateNo,GuideDeviceNo,Remark,TalkbackName,IoState,IsTempInOut,IsEnterConfirm,OpenPlateBlurryMatch,"
            + "LastExitSpanAutoOut,TurnBackCarAutoCloseGate,AutoConfirmrelease,BlueIsInOut,YelowIsInOut,IsNeedCapturePaper";

        /// <summary>Inserts the gate; a new GateID is given when it has none.</summary>
        public static bool Add(ParkGate model)
        {
            if (model.GateID.IsEmpty()) model.GateID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "GateID," + Columns);
        }

        public static bool Update(ParkGate model)
        {
            return EntitySql.Update(model, "GateID", Columns);
        }

        public static bool Delete(string gateId)
        {
            return EntitySql.Execute("update ParkGate set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where GateID=@GateID", "GateID", gateId) > 0;
        }

        /// <summary>The largest row id (0 when there is none), the base of a new gate number.</summary>
        public static int GetGateMaxId()
        {
            return EntitySql.Count("select IFNULL(MAX(ID),0) from ParkGate");
        }

        public static List<ParkGate> QueryByParkBoxRecordId(string boxId)
        {
            return EntitySql.Query<ParkGate>("select * from ParkGate where BoxID=@BoxID and DataStatus=0 order by ID", "BoxID", boxId);
        }

        /// <summary>The gates of every booth in the car park's areas.</summary>
        public static List<ParkGate> QueryByParkingId(string parkingId)
        {
            return EntitySql.Query<ParkGate>(@"select g.* from ParkGate g inner join ParkBox b on b.BoxID=g.BoxID inner join ParkArea a on a.AreaID=b.AreaID
where a.PKID=@PKID and g.DataStatus=0 and b.DataStatus=0 and a.DataStatus=0 order by g.ID", "PKID", parkingId);
        }

        public static ParkGate QueryByRecordId(string gateId)
        {
            return EntitySql.QueryFirst<ParkGate>("select * from ParkGate where GateID=@GateID and DataStatus=0", "GateID", gateId);
        }

        /// <summary>Saves the gate's expand parameters: one record per gate, replaced on each save.</summary>
        public static void AddGateExpand(ParkGateExpand model)
        {
            EntitySql.Upsert(model, "GateID", "AreaCode,Longitude,Latitude,Contact,Mobile,AdminCompany,AdminContact,AdminMobile");
        }

        public static List<ParkGateExpand> QueryGateExpandsByGateID(string gateId)
        {
            return EntitySql.Query<ParkGateExpand>("select * from ParkGateExpand where GateID=@GateID order by ID", "GateID", gateId);
        }

        /// <summary>Inserts the rules; false when one of them fails.</summary>
        public static bool AddIOTime(List<ParkGateIOTime> list)
        {
            return list.Select(item => EntitySql.Insert(item, "GateID,CarTypeID,StartTime,EndTime,RuleDate,RuleType,WeekIndex,InOutState")).ToList().All(ok => ok);
        }

        /// <summary>Deletes the gate's rules of one type for one car type.</summary>
        public static void DelIOTimeByRuleType(string gateId, int ruleType, string carTypeId)
        {
            EntitySql.Execute("delete from ParkGateIOTime where GateID=@GateID and RuleType=@RuleType and CarTypeID=@CarTypeID",
                "GateID", gateId, "RuleType", ruleType, "CarTypeID", carTypeId);
        }

        /// <summary>The gate's rules of one type, for every car type.</summary>
        public static List<ParkGateIOTime> QueryGateIOTimeByRuleType(string gateId, int ruleType)
        {
            return EntitySql.Query<ParkGateIOTime>("select * from ParkGateIOTime where GateID=@GateID and RuleType=@RuleType order by RuleDate,ID",
                "GateID", gateId, "RuleType", ruleType);
        }
    }
}
