/*
 * Sync entity keyed by ASDID rather than RecordID, with only an int DataStatus.
 */
namespace Common.Entities
{
    /// <summary>
    /// 数据范围授权（同步键 ASDID）
    /// </summary>
    public class SysScopeAuthorize : SyncEntity
    {
        public string ASDID { get; set; }
        public int DataStatus { get; set; }
    }
}
