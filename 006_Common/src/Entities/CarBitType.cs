namespace Common.Entities
{
    /// <summary>
    /// 车位类型
    /// </summary>
    public enum CarBitType
    {
        FixedCarbit = 0 // 固定车位
    }
}
