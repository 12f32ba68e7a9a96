namespace Common.Entities.Validation
{
    /// <summary>
    /// 车位相机上报的车位信息
    /// </summary>
    public class CarbitInfo
    {
    }
}
