/*
 * Access time period record with a RecordID key and an integer DataStatus.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁时段（同步键 RecordID）
    /// </summary>
    public class DmPeriod : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
