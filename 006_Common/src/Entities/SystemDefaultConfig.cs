namespace Common.Entities
{
    /// <summary>
    /// 系统默认配置
    /// </summary>
    public static class SystemDefaultConfig
    {
        /// <summary>
        /// 写库连接字符串（MySQL）
        /// </summary>
        public static string WriteConnectionString { get; set; }
    }
}
