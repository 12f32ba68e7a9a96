namespace Framework.Common.Model
{
    /// <summary>
    /// 下行数据
    /// </summary>
    public class PlatformResultModel
    {
        /// <summary>
        /// 业务码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 提示消息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 警告码
        /// </summary>
        public string subCode { get; set; }
        
        /// <summary>
        /// 警告信息
        /// </summary>
        public string subMsg { get; set; }

        /// <summary>
        /// 数据对象
        /// </summary>
        public object datas { get; set; }

    }

    /// <summary>
    /// 图片上传返回值
    /// </summary>
    public class ImageUploadResultModel
    {
        /// <summary>
        /// 1：存在 0：不存在
        /// </summary>
        public string UploadImageFlag{get;set;}
    }
}
