/*
 * Synced record that adds only DataStatus to SyncEntity.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 设备检测记录
    /// </summary>
    public class ParkDeviceDetection : SyncEntity
    {
        public int DataStatus { get; set; }
    }
}
