/*
 * Carries only the RecordID key and an int DataStatus on top of the SyncEntity columns.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 预约车位（同步键 RecordID）
    /// </summary>
    public class ParkReserveBit : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
