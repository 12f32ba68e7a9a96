namespace Common.Entities
{
    /// <summary>
    /// 通道方向（GateEditWin：1 入口，2 出口）
    /// </summary>
    public enum IoState
    {
        In = 1, // 入口
        Out = 2 // 出口
    }
}
