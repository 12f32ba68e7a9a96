/*
 * Visitor device grant row that adds GrantID and DataStatus to SyncEntity's sync columns.
 */
namespace Common.Entities
{
    /// <summary>
    /// 访客设备授权（同步键 GrantID）
    /// </summary>
    public class VisitorDevGrant : SyncEntity
    {
        public string GrantID { get; set; }
        public int DataStatus { get; set; }
    }
}
