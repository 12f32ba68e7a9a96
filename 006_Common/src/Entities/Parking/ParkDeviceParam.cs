/*
 * Synced record keyed by RecordID, with DataStatus as its only other field.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 设备参数（同步键 RecordID）
    /// </summary>
    public class ParkDeviceParam : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
