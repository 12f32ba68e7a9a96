/*
 * Synced record keyed by RecordId, spelled with a lowercase d unlike RecordID elsewhere.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 卡片停用计划（同步键 RecordId）
    /// </summary>
    public class ParkCardSuspendPlan : SyncEntity
    {
        public string RecordId { get; set; }
        public int DataStatus { get; set; }
    }
}
