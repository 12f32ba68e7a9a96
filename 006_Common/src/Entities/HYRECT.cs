namespace Common.Entities
{
    /// <summary>
    /// 识别结果中的矩形区域
    /// </summary>
    public class HYRECT
    {
    }
}
