/*
 * A sync entity for a WeChat car-lock record that adds only a DataStatus field.
 */
namespace Common.Entities.WX
{
    /// <summary>
    /// 微信锁车记录
    /// </summary>
    public class WX_LockCar : SyncEntity
    {
        public int DataStatus { get; set; }
    }
}
