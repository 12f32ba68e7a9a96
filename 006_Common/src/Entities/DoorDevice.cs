/*
 * Access device record; it declares only DeviceID and an integer DataStatus.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁设备（同步键 DeviceID）
    /// </summary>
    public class DoorDevice : SyncEntity
    {
        public string DeviceID { get; set; }
        public int DataStatus { get; set; }
    }
}
