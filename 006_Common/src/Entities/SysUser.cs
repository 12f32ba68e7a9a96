/*
 * System user account with login name, display name, password, CPID and a YesOrNo default-user
 * flag. RoleNames is a display string that nothing here fills.
 */
namespace Common.Entities
{
    /// <summary>
    /// 系统用户（同步键 RecordID）；DisPlayFeeScale 为金额显示倍率
    /// </summary>
    public class SysUser : SyncEntity
    {
        public string RecordID { get; set; }
        public string UserAccount { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string CPID { get; set; }
        public string AddUserRecordId { get; set; }
        public string EditVisitorCarModelID { get; set; }
        public YesOrNo IsDefaultUser { get; set; }
        /// <summary>
        /// DisPlayFeeScale is a decimal, so a scale such as 0.01 is held exactly.
        /// </summary>
        public decimal DisPlayFeeScale { get; set; }
        public int DataStatus { get; set; }

        // 列表显示的角色名
        public string RoleNames { get; set; }
    }
}
