/*
 * Temporary access limit record; it declares only RecordID and an integer DataStatus.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁临时限制（同步键 RecordID）
    /// </summary>
    public class DmTempLmt3 : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
