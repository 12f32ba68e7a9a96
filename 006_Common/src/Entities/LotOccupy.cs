namespace Common.Entities
{
    /// <summary>
    /// 车位占满后的处理
    /// </summary>
    public enum LotOccupy
    {
        SwitchTemporary = 0, // 转临停进出
        NoEntryOrExit = 1 // 禁止进出
    }
}
