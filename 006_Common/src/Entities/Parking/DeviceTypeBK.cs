/*
 * Explicit values don't follow declaration order: the first member is 12, then 1 and 2.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 控制板卡类型
    /// </summary>
    public enum DeviceTypeBK
    {
        AKCOLOLED = 12,
        JH2 = 1,
        东方德安 = 2
    }
}
