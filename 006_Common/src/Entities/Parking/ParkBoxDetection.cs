/*
 * Synced record that adds only DataStatus to SyncEntity.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 岗亭检测记录
    /// </summary>
    public class ParkBoxDetection : SyncEntity
    {
        public int DataStatus { get; set; }
    }
}
