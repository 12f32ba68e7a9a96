/*
 * Door device parameter record; it declares only RecordID and an integer DataStatus.
 */
namespace Common.Entities.Door
{
    /// <summary>
    /// 门禁设备参数
    /// </summary>
    public class DoorDeviceParam : SyncEntity
    {
        public string RecordID { get; set; }
        public int DataStatus { get; set; }
    }
}
