/*
 * Access area record holding its AreaID key and an integer DataStatus.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁区域（同步键 AreaID）
    /// </summary>
    public class DoorArea : SyncEntity
    {
        public string AreaID { get; set; }
        public int DataStatus { get; set; }
    }
}
