/*
 * Holds only a RecordID key and an int DataStatus besides the SyncEntity columns.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 订单扩展（同步键 RecordID）
    /// </summary>
    public class ParkorderExpand : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
