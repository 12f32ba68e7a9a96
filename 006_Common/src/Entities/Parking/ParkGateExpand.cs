/*
 * Extra contact and location details for one gate, not a SyncEntity; Longitude and Latitude are
 * strings, so callers parse them before any numeric use.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 通道扩展信息（按 GateID 一条）
    /// </summary>
    public class ParkGateExpand
    {
        public string GateID { get; set; }
        public string AreaCode { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }
        public string Contact { get; set; }
        public string Mobile { get; set; }
        public string AdminCompany { get; set; }
        public string AdminContact { get; set; }
        public string AdminMobile { get; set; }
    }
}
