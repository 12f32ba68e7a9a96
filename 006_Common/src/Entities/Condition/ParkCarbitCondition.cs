/*
 * Car space query filter; CarBitType and BitLocation are ints rather than enums, so they can hold
 * -1.
 */
namespace Common.Entities.Condition
{
    /// <summary>
    /// 车位查询条件；CarBitType/BitLocation 为 -1 时不限
    /// </summary>
    public class ParkCarbitCondition
    {
        public string CarBitNo { get; set; }
        public int CarBitType { get; set; }
        public int BitLocation { get; set; }
        public bool CanUserCarbit { get; set; }
    }
}
