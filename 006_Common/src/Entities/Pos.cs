namespace Common.Entities
{
    /// <summary>
    /// 识别结果中的车牌位置
    /// </summary>
    public class Pos
    {
    }
}
