namespace Framework.Common.Model
{
    /// <summary>
    /// 查询包含版本操作
    /// </summary>
    public class PlatformGetData
    {
        /// <summary>
        /// 停车场编码
        /// </summary>
        public string proxyNo { get; set; }

        /// <summary>
        /// 数据版本 默认0-代表全量数据 对于分帧数据，版本ID为最靠前的版本ID
        /// </summary>
        public string version { get; set; }
    }

    /// <summary>
    /// 分页查询操作
    /// </summary>
    public class PlatformGetPageData
    {
        /// <summary>
        /// 停车场编码
        /// </summary>
        public string proxyNo { get; set; }

        /// <summary>
        /// 数据版本 默认0-代表全量数据 对于分帧数据，版本ID为最靠前的版本ID
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// 第几页
        /// </summary>
        public int page { get; set; }
        /// <summary>
        /// 每页总条数
        /// </summary>
        public int limit { get; set; }
    }
}
