namespace Common.Entities.Face.HXRL
{
    /// <summary>
    /// HX 人脸面板应答 / 本地失败应答
    /// </summary>
    public class HXRL_Result
    {
        public bool success { get; set; }
        public string msg { get; set; }
    }

    /// <summary>
    /// 增加/修改用户：person、facepos 以 JSON 文本发送，image 为图片文件内容
    /// </summary>
    public class HXRL_UserInfo
    {
        public object person { get; set; }
        public byte[] image { get; set; }
        public object facepos { get; set; }
    }
}
