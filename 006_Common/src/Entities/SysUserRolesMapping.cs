/*
 * Each row joins one UserRecordID to one RoleID, beside DataStatus and the SyncEntity columns.
 */
namespace Common.Entities
{
    /// <summary>
    /// 用户与角色对应（同步键 RecordID）
    /// </summary>
    public class SysUserRolesMapping : SyncEntity
    {
        public string RecordID { get; set; }
        public string UserRecordID { get; set; }
        public string RoleID { get; set; }
        public int DataStatus { get; set; }
    }
}
