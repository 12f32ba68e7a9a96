/*
 * Request bodies for the YHT face terminal. Each request class wraps its payload in an info
 * property, so the payload serializes nested under info. Of the payloads, only the delete-all one
 * has a field of its own.
 */
namespace Common.Entities.YHTRL
{
    // YHT 人脸终端请求：SetTime / Subscribe / DeletePerson / DeleteAllPerson 把数据包在 info 里

    public class YHTFace_Settime
    {
        public YHTFace_SettimeData info { get; set; }
    }

    public class YHTFace_Subscribe
    {
        public YHTFace_SubscribeData info { get; set; }
    }

    public class YHTFace_RemoveUser
    {
        public YHTFace_RemoveUserData info { get; set; }
    }

    public class YHTFace_RemoveAllUser
    {
        public YHTFace_RemoveAllUserData info { get; set; }
    }

    /// <summary>
    /// This is sent as the info of YHTFace_RemoveAllUser; any value other than 1 does not confirm
    /// the deletion.
    /// </summary>
    public class YHTFace_RemoveAllUserData
    {
        /// <summary>
        /// 1 = 确认删除全部人员
        /// </summary>
        public int DeleteAllPersonCheck { get; set; }
    }

    // 以下只由 YHT_FaceSDK 整体序列化转发
    public class YHTFace_SettimeData { }
    public class YHTFace_SubscribeData { }
    public class YHTFace_RemoveUserData { }
    public class YHTFace_AddUser { }
}
