/*
 * Device entity attached to a gate by GateID, with GateName held alongside. It carries connection
 * settings (IpAddr, IpPort, UserName, UserPwd, PortType), two type fields, DeviceType and the
 * board type ControllerType, and role flags such as IsCapture and IsMonitor.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 设备（同步键 DeviceID）
    /// </summary>
    public class ParkDevice : SyncEntity
    {
        public string DeviceID { get; set; }
        public string DeviceNo { get; set; }
        public string GateID { get; set; }
        public string GateName { get; set; }
        public string IpAddr { get; set; }
        public string UserName { get; set; }
        public string UserPwd { get; set; }
        public int IpPort { get; set; }
        public int DisplayMode { get; set; }
        public int NoeffectOpenGate { get; set; }
        public int DataStatus { get; set; }
        public DeviceType DeviceType { get; set; }
        /// <summary>
        /// DeviceTypeBK defines only 12, 1 and 2, so the default value 0 matches no named member.
        /// </summary>
        public DeviceTypeBK ControllerType { get; set; }
        public PortType PortType { get; set; }
        public bool IsCapture { get; set; }
        public bool IsMonitor { get; set; }
        public bool IsCarBit { get; set; }
        public bool IsSVoice { get; set; }
        public bool Iscollaborate { get; set; }
        public bool IsContestDev { get; set; }
        public bool IsAutotriggetNoPlate { get; set; }

        // 列表显示文字
        public string DeviceTypeName { get; set; }
    }
}
