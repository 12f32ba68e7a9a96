/*
 * RecordId, spelled with a lower-case d, still maps a RecordID column, because DataReaderToModel
 * ignores case.
 */
namespace Common.Entities.Door
{
    /// <summary>
    /// 门禁门（同步键 RecordId）
    /// </summary>
    public class DoorGate : SyncEntity
    {
        public string RecordId { get; set; }
        public int DataStatus { get; set; }
    }
}
