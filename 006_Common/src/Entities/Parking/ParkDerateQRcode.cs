/*
 * Synced record keyed by RecordID, with DataStatus as its only other field.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 优免二维码（同步键 RecordID）
    /// </summary>
    public class ParkDerateQRcode : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
