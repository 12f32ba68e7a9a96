/*
 * Access time segment record; it declares only RecordID and an integer DataStatus.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁时间段（同步键 RecordID）
    /// </summary>
    public class DoorTimePeriod : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
