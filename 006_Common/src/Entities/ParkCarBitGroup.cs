/*
 * Space group whose spaces are held as one string, StrCarbitList, with a count in CarBitNum that
 * this class does not derive from the list.
 */
namespace Common.Entities
{
    /// <summary>
    /// 车位组；StrCarbitList 为组内车位
    /// </summary>
    public class ParkCarBitGroup : SyncEntity
    {
        public string RecordID { get; set; }
        public string PKID { get; set; }
        public string CarBitName { get; set; }
        public string StrCarbitList { get; set; }
        public int CarBitNum { get; set; }
        public int DataStatus { get; set; }
    }
}
