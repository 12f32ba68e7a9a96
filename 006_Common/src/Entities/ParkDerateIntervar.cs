/*
 * Discount period tied to its ParkDerate by DerateID, pairing an int FreeTime with a decimal
 * Monetry amount.
 */
namespace Common.Entities
{
    /// <summary>
    /// 优免时段（同步键 DerateIntervarID）
    /// </summary>
    public class ParkDerateIntervar : SyncEntity
    {
        public string DerateIntervarID { get; set; }
        public string DerateID { get; set; }
        public int FreeTime { get; set; }
        public int DataStatus { get; set; }
        public decimal Monetry { get; set; }
    }
}
