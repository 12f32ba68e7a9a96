/*
 * Device grant record; it declares only GrantID and an integer DataStatus.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁设备授权（同步键 GrantID）
    /// </summary>
    public class DoorDevGrant : SyncEntity
    {
        public string GrantID { get; set; }
        public int DataStatus { get; set; }
    }
}
