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

    /// <summary>
    /// 设置设备时间，curTime 为 yyyy-MM-dd HH:mm:ss
    /// </summary>
    public class SetTime
    {
        public string curTime { get; set; }
        public string pass { get; set; }
    }

    /// <summary>
    /// 重启设备
    /// </summary>
    public class RestartDevice
    {
        public string pass { get; set; }
    }

    /// <summary>
    /// 设备重置（device/reset）
    /// </summary>
    public class Reset
    {
        public string pass { get; set; }
    }

    /// <summary>
    /// 屏幕模式：scrMode 0 部分区域显示，1 全屏显示
    /// </summary>
    public class SetScreenMode
    {
        public string pass { get; set; }
        public int scrMode { get; set; }
        public int dormancy { get; set; }
    }

    /// <summary>
    /// 活动屏图片：mode -1 随机广告，-2 部分全屏广告，>=0 指定广告
    /// </summary>
    public class SetActScreenImg
    {
        public int mode { get; set; }
    }

    /// <summary>
    /// 心跳上报，period=0 关闭
    /// </summary>
    public class SetDeviceHeartBeat
    {
        public uint period { get; set; }
    }

    /// <summary>
    /// IC 卡登记，personIds 为卡号，delayTime 为通行延时（秒）
    /// </summary>
    public class IcCardRegist
    {
        public string pass { get; set; }
        public string[] personIds { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
        public int delayTime { get; set; }
        public int direction { get; set; }
    }

    /// <summary>
    /// 新增通行时间段，short_time 单位分钟，weekday 如 [{"key":1,"value":[1]}]
    /// </summary>
    public class CreatePasstime
    {
        public string pass { get; set; }
        public string short_time { get; set; }
        public object weekday { get; set; }
    }

    /// <summary>
    /// 特征码注册，featureCode 为 base64
    /// </summary>
    public class Face_featureReg
    {
        public string pass { get; set; }
        public string personId { get; set; }
        public string featureCode { get; set; }
    }

    /// <summary>
    /// 删除人员的全部人脸：RLDXSDK 按 personId，RLYFSDK 按 personIds 与 primary
    /// </summary>
    public class Face_deletePerson
    {
        public string pass { get; set; }
        public string personId { get; set; }
        public string[] personIds { get; set; }
        public string primary { get; set; }
    }

    /// <summary>
    /// 比对：photo 与 facePage（如 "0,1"、"0-5"），或人脸库 faceIndex（全部为 "-1"）
    /// </summary>
    public class PhotoComparison
    {
        public string pass { get; set; }
        public string photo { get; set; }
        public string facePage { get; set; }
        public string faceIndex { get; set; }
    }

    // 以下请求 SDK 只写明了设备密码（RLYFSDK：每个请求的密码取自模型的 pass 字段）
    public class ChangeLogo { public string pass { get; set; } }
    public class SetScreenOrt { public string pass { get; set; } }
    public class OpenDoorControl { public string pass { get; set; } }
    public class SetIdentifyCallBack { public string pass { get; set; } }
    public class SetImgRegCallBack { public string pass { get; set; } }
    public class FindByPage { public string pass { get; set; } }
    public class DeletePasstime { public string pass { get; set; } }
    public class FindRecords { public string pass { get; set; } }
    public class FindICRecords { public string pass { get; set; } }
    public class DeleteRecords { public string pass { get; set; } }
    public class DeleteICRecords { public string pass { get; set; } }
}
