/*
 * Holiday settings for one parking lot, with dates as strings in HolidayDate and ExcludeDate plus
 * two flags that add Saturdays and Sundays.
 */
namespace Common.Entities
{
    /// <summary>
    /// 节假日设置（同步键 RecordID）
    /// </summary>
    public class ParkHolidayDate : SyncEntity
    {
        public string RecordID { get; set; }
        public string ParkingID { get; set; }
        public string HolidayDate { get; set; }
        public string ExcludeDate { get; set; }
        public bool ContainSaturday { get; set; }
        public bool ContainSunday { get; set; }
        public int DataStatus { get; set; }
    }
}
