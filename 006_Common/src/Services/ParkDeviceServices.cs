/*
 * Stores the devices on a gate, keyed by a GUID DeviceID. Deletes only mark rows (DataStatus=1,
 * HaveUpdate=1). The list queries skip marked rows and return them in ID order. GetDeviceMaxId
 * gives the base for a new device number.
 */
using System.Collections.Generic;
using Common.Entities.Parking;
using Common.Utilities;
using Framework.Utils.Helpers;

namespace Common.Services
{
    /// <summary>
    /// 通道上的设备：相机、485 板卡、显示屏（删除为标记删除 DataStatus=1，待上传）
    /// </summary>
    public static class ParkDeviceServices
    {
        private const string Columns = "DeviceNo,DeviceType,DeviceTypeName,ControllerType,PortType,GateID,GateName,IpAddr,IpPort,UserName,UserPwd,DisplayMode,"
            + "NoeffectOpenGate,IsCapture,IsCarBit,IsMonitor,IsSVoice,Iscollaborate,IsContestDev,IsAutotriggetNoPlate";

        /// <summary>Inserts the device; a new DeviceID is given when it has none.</summary>
        public static bool Add(ParkDevice model)
        {
            if (model.DeviceID.IsEmpty()) model.DeviceID = GuidGenerator.GetGuidString();
            return EntitySql.Insert(model, "DeviceID," + Columns);
        }

        public static bool Update(ParkDevice model)
        {
            return EntitySql.Update(model, "DeviceID", Columns);
        }

        public static bool Delete(string deviceId)
        {
            // True when a row with that DeviceID exists. There is no DataStatus filter, so
            // deleting an already deleted device also returns true.
            return EntitySql.Execute("update ParkDevice set DataStatus=1,HaveUpdate=1,LastUpdateTime=now() where DeviceID=@DeviceID", "DeviceID", deviceId) > 0;
        }

        /// <summary>The largest row id (0 when there is none), the base of a new device number.</summary>
        public static int GetDeviceMaxId()
        {
            // MAX(ID) counts deleted rows as well. For example, with rows 1 to 5 and row 5
            // deleted, the result is still 5.
            return EntitySql.Count("select IFNULL(MAX(ID),0) from ParkDevice");
        }

        public static List<ParkDevice> QueryParkDeviceAll()
        {
            // This returns the live devices of every gate.
            return EntitySql.Query<ParkDevice>("select * from ParkDevice where DataStatus=0 order by ID");
        }

        public static List<ParkDevice> QueryParkDeviceByGateRecordId(string gateId)
        {
            return EntitySql.Query<ParkDevice>("select * from ParkDevice where GateID=@GateID and DataStatus=0 order by ID", "GateID", gateId);
        }
    }
}
