namespace Common.Entities.Enum
{
    /// <summary>
    /// 每日限额方式（与 CarModelEditWin 的下拉顺序一致）
    /// </summary>
    public enum DayLimitType
    {
        最大计费 = 0,
        昼夜最大值 = 1,
        跨天加收 = 2,
        包公包私 = 3
    }
}
