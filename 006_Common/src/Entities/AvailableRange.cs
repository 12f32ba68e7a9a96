namespace Common.Entities
{
    /// <summary>
    /// 时段适用的日期
    /// </summary>
    public enum AvailableRange
    {
        None = 0, // 不限
        NotWorkday = 1, // 非工作日
        Workday = 2 // 工作日
    }
}
