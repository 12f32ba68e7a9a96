namespace Common.Entities
{
    /// <summary>
    /// 无通道权限时的处理
    /// </summary>
    public enum NoGatePurview
    {
        SwitchTemporary = 0, // 转临停进出
        NoEntryOrExit = 1 // 禁止进出
    }
}
