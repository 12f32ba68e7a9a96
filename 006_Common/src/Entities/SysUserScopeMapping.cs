/*
 * Holds just RecordID and DataStatus beyond the SyncEntity columns.
 */
namespace Common.Entities
{
    /// <summary>
    /// 用户与数据范围对应（同步键 RecordID）
    /// </summary>
    public class SysUserScopeMapping : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
