namespace Common.Entities
{
    /// <summary>
    /// 循环计费包含的时段（存 1 起的值）
    /// </summary>
    public enum LoopType
    {
        ExcludeFreeAndFirst = 1, // 不含免费段与首段
        IncludeFirstExcludeFree = 2, // 含首段不含免费段
        IncludeFreeAndFirst = 3 // 含免费时段与首时段
    }
}
