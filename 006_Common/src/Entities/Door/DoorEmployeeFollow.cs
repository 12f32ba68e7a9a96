/*
 * Access companion record keyed by RecordId, with an integer DataStatus.
 */
namespace Common.Entities.Door
{
    /// <summary>
    /// 门禁随行人员（同步键 RecordId）
    /// </summary>
    public class DoorEmployeeFollow : SyncEntity
    {
        public string RecordId { get; set; }
        public int DataStatus { get; set; }
    }
}
