/*
 * Parking-space record that, unlike most neighbouring entities, doesn't derive from SyncEntity and
 * has no DataStatus; CarbitGroupName is a separate string beside GroupID.
 */
namespace Common.Entities
{
    /// <summary>
    /// 车位
    /// </summary>
    public class ParkCarBit
    {
        public string RecordID { get; set; }
        public string PKID { get; set; }
        public string CarBitNo { get; set; }
        public string GroupID { get; set; }
        public string CarbitGroupName { get; set; }
        public string Address { get; set; }
        public string Remark { get; set; }
        public CarBitType CarBitType { get; set; }
        public CarBitLocation CarBitLocation { get; set; }
    }
}
