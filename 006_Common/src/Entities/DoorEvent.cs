namespace Common.Entities
{
    /// <summary>
    /// 门禁事件
    /// </summary>
    public class DoorEvent : SyncEntity
    {
        /// <summary>
        /// This door entity has no key property of its own; the other door entities do.
        /// </summary>
        public int DataStatus { get; set; }
    }
}
