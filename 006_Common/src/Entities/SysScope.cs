/*
 * Data scope row that adds ASID and DataStatus to SyncEntity's sync columns.
 */
namespace Common.Entities
{
    /// <summary>
    /// 数据范围（同步键 ASID）
    /// </summary>
    public class SysScope : SyncEntity
    {
        public string ASID { get; set; }
        public int DataStatus { get; set; }
    }
}
