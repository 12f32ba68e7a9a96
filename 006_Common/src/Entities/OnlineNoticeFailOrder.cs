/*
 * Synced record that adds only an integer DataStatus to what SyncEntity carries.
 */
namespace Common.Entities
{
    /// <summary>
    /// 线上通知失败的订单
    /// </summary>
    public class OnlineNoticeFailOrder : SyncEntity
    {
        public int DataStatus { get; set; }
    }
}
