/*
 * Beyond the inherited sync columns, it keeps just a RecordID key and an int DataStatus.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 车位共享（同步键 RecordID）
    /// </summary>
    public class ParkShare : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
