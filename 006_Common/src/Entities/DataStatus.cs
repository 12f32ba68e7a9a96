namespace Common.Entities
{
    /// <summary>
    /// 记录状态
    /// </summary>
    public enum DataStatus
    {
        正常 = 0
    }
}
