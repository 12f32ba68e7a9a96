/*
 * Access device parameter record declaring just RecordID and DataStatus beyond SyncEntity.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁设备参数（同步键 RecordID）
    /// </summary>
    public class DmDevParam : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
