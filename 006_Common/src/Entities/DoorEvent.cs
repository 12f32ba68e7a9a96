/*
 * Door event row that adds RecordID and DataStatus to SyncEntity's ID and sync-state columns.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁事件（同步键 RecordID）
    /// </summary>
    public class DoorEvent : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
