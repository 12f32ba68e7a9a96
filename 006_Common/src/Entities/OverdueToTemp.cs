namespace Common.Entities
{
    /// <summary>
    /// 过期后的处理
    /// </summary>
    public enum OverdueToTemp
    {
        ConvertTemporary = 0, // 转临停进出
        NoEntryOrExit = 1 // 禁止进出
    }
}
