namespace Common.Entities
{
    /// <summary>
    /// 访客设备授权
    /// </summary>
    public class VisitorDevGrant : SyncEntity
    {
        /// <summary>
        /// 0 marks a live row. EntitySql writes 0 on insert and update.
        /// </summary>
        public int DataStatus { get; set; }
    }
}
