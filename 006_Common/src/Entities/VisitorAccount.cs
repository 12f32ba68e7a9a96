/*
 * Holds one visitor account as plain string properties: the login id, name and password, the
 * department it belongs to, and a remark.
 */
namespace Common.Entities
{
    /// <summary>
    /// 访客账号
    /// </summary>
    public class VisitorAccount
    {
        public string RecordID { get; set; }
        public string AccountID { get; set; }
        public string AccountName { get; set; }
        public string AccountPwd { get; set; }
        public string DeptID { get; set; }
        public string Remark { get; set; }
    }
}
