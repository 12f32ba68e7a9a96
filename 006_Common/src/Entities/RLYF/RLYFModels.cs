namespace Common.Entities.RLYF
{
    // 人脸终端（RLDXSDK / RLYFSDK，KFSDK 的 permissionsCreate）请求与应答。属性名即设备字段名。

    /// <summary>
    /// 设备应答：result 1 成功，-1 失败（msg 为错误信息）
    /// </summary>
    public class PostResult
    {
        public int result { get; set; }
        public string msg { get; set; }
    }

    /// <summary>
    /// 人员登记/修改，person 以 JSON 文本发送
    /// </summary>
    public class Create
    {
        public string pass { get; set; }
        public object person { get; set; }
    }

    /// <summary>
    /// 人员删除
    /// </summary>
    public class Delete
    {
        public string pass { get; set; }
        public string id { get; set; }
    }

    /// <summary>
    /// 设置设备参数，data 以 JSON 文本放入 config
    /// </summary>
    public class SetConfig
    {
        public string pass { get; set; }
        public object data { get; set; }
    }

    /// <summary>
    /// 考勤常规权限赋予，time 按文本发送（{"day":[0,1],"time":[..]}）
    /// </summary>
    public class PermissionsCreate
    {
        public string pass { get; set; }
        public string personId { get; set; }
        public string time { get; set; }
    }

    /// <summary>
    /// 考勤常规权限删除
    /// </summary>
    public class PermissionsDelete
    {
        public string pass { get; set; }
        public string personId { get; set; }
    }

    /// <summary>
    /// 人脸登记
    /// </summary>
    public class Face_create
    {
        public string pass { get; set; }
        public string personId { get; set; }
        public string faceId { get; set; }
        public string imgBase64 { get; set; }
        /// <summary>
        /// 是否采用简易扫脸方式 0/1
        /// </summary>
        public int isEasyWay { get; set; }
    }

    /// <summary>
    /// 人脸更新
    /// </summary>
    public class Face_update
    {
        public string pass { get; set; }
        public string personId { get; set; }
        public string faceId { get; set; }
        public string imgBase64 { get; set; }
    }

    /// <summary>
    /// 人脸删除（按 faceId）
    /// </summary>
    public class Face_delete
    {
        public string pass { get; set; }
        public string faceId { get; set; }
    }

    /// <summary>
    /// 查询人脸信息
    /// </summary>
    public class Face_find
    {
        public string pass { get; set; }
        public string personId { get; set; }
    }

    /// <summary>
    /// 现场拍照登记
    /// </summary>
    public class Face_takeImg
    {
        public string pass { get; set; }
        public string personId { get; set; }
    }

    // 以下请求只由 SDK 整体序列化转发，代码未读写其字段
    public class ChangeLogo { }
    public class SetScreenOrt { }
    public class SetTime { }
    public class RestartDevice { }
    public class Reset { }
    public class OpenDoorControl { }
    public class SetScreenMode { }
    public class SetActScreenImg { }
    public class SetIdentifyCallBack { }
    public class SetImgRegCallBack { }
    public class SetDeviceHeartBeat { }
    public class IcCardRegist { }
    public class FindByPage { }
    public class CreatePasstime { }
    public class DeletePasstime { }
    public class Face_featureReg { }
    public class Face_deletePerson { }
    public class PhotoComparison { }
    public class FindRecords { }
    public class FindICRecords { }
    public class DeleteRecords { }
    public class DeleteICRecords { }
}
