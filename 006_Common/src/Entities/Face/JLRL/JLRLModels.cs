/*
 * Request and reply shapes for the JL face terminal: JLRequestModel wraps a single payload in
 * Data, and JLRequestData nests JLPersonInfo, which in turn holds a JLPersonExtension.
 */
namespace Common.Entities.Face.JLRL
{
    /// <summary>
    /// JL 人脸终端请求外层，Data 为 JLSyncTime / JLRequestData / JLDeletePerson
    /// </summary>
    public class JLRequestModel
    {
        public string Name { get; set; }
        public int ChannelNo { get; set; }
        public string Session { get; set; }
        /// <summary>
        /// TimeStamp is an int, so it holds at most 2,147,483,647.
        /// </summary>
        public int TimeStamp { get; set; }
        /// <summary>
        /// Data is typed as object, so a serializer writes whichever payload instance is assigned
        /// to it.
        /// </summary>
        public object Data { get; set; }
    }

    /// <summary>
    /// 校时
    /// </summary>
    public class JLSyncTime
    {
        public int TimeMode { get; set; }
        public string LocalTime { get; set; }
    }

    /// <summary>
    /// 新增人员
    /// </summary>
    public class JLRequestData
    {
        public string Action { get; set; }
        public int PersonType { get; set; }
        public JLPersonInfo PersonInfo { get; set; }
    }

    /// <summary>
    /// 删除人员
    /// </summary>
    public class JLDeletePerson
    {
        public string Action { get; set; }
        public int PersonType { get; set; }
        public string Personid { get; set; }
    }

    public class JLPersonInfo
    {
        /// <summary>
        /// PersonExtension is the only member, so a JLPersonInfo serializes as just its
        /// PersonExtension.
        /// </summary>
        public JLPersonExtension PersonExtension { get; set; }
    }

    /// <summary>
    /// 人员扩展信息，JLSDK 新增人员时发送空对象
    /// </summary>
    public class JLPersonExtension { }

    /// <summary>
    /// 应答 / 本地失败应答（Code 0）
    /// </summary>
    public class JLRequestResult
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }
}
