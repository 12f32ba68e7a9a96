/*
 * Groups a lane's ID, client IP and ParkGate with its cameras keyed by string; CameraList stays
 * null until assigned.
 */
using System.Collections.Generic;
using Common.Entities;

namespace Framework.Common.Model
{
    /// <summary>
    /// 车道 闸机实例对象 专属于该站点模型
    /// </summary>
    public class GateInfo
    {
        public int GateID { get; set; }
        public string ClientIP { get; set; }
        public ParkGate PKgate { get; set; }
        public Dictionary<string, CameraBase> CameraList { get; set; }
    }
}
