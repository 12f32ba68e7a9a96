namespace Common.Entities
{
    /// <summary>
    /// ETC 出场信息
    /// </summary>
    public class ParkOutetcInfo : SyncEntity
    {
        public int DataStatus { get; set; }
    }
}
