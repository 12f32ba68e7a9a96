namespace Common.Entities
{
    /// <summary>
    /// 日志来源
    /// </summary>
    public enum LogFrom
    {
        ClientSide = 0 // 客户端
    }
}
