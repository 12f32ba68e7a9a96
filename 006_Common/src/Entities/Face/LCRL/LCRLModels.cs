namespace Common.Entities.Face.LCRL
{
    /// <summary>
    /// LC 人脸终端应答：status -1 为失败
    /// </summary>
    public class LCRL_PostResult
    {
        public int status { get; set; }
        public string msg { get; set; }
    }

    /// <summary>
    /// 识别回调 / 心跳上报地址；period=0 关闭心跳
    /// </summary>
    public class LCRL_CallBackUrl
    {
        public string key { get; set; }
        public string url { get; set; }
        public uint period { get; set; }
    }

    // 以下只由 RLLCSDK 整体序列化为表单字段
    public class LCRL_SetTime { }
    public class LCRL_UserInfo { }
}
