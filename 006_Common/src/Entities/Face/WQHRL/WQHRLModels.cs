namespace Common.Entities.Face.WQHRL
{
    // WQH 人脸终端请求：只由 RLWQHSDK 整体序列化转发
    public class WQHSendjuris { }
    public class WQHFaceRemove { }
    public class WQHFaceipAdd { }
}
