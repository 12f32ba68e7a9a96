/*
 * Role record with name and CPID. Its IsChecked, unlike SysRoleAuthorize's, raises no change
 * notification.
 */
namespace Common.Entities
{
    /// <summary>
    /// 角色（同步键 RecordID）
    /// </summary>
    public class SysRoles : SyncEntity
    {
        public string RecordID { get; set; }
        public string RoleName { get; set; }
        public string CPID { get; set; }
        public int DataStatus { get; set; }

        // 界面勾选状态
        public bool IsChecked { get; set; }
    }
}
