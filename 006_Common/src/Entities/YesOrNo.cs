namespace Common.Entities
{
    /// <summary>
    /// 是/否
    /// </summary>
    public enum YesOrNo
    {
        N = 0, // 否
        Y = 1 // 是
    }
}
