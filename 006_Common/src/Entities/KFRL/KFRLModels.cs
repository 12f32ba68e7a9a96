namespace Common.Entities.KFRL
{
    /// <summary>
    /// KF 人脸终端应答 / 本地失败应答
    /// </summary>
    public class ResData
    {
        public bool success { get; set; }
        public string msg { get; set; }
    }

    // 人员注册与人脸注册请求：只由 KFSDK 整体序列化转发
    public class UserInfo { }
    public class UserImg { }
}
