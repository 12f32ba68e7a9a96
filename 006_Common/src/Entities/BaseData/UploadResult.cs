namespace Common.Entities.BaseData
{
    /// <summary>
    /// 下载入库结果：RecordID 为同步键，ID 为记录 ID
    /// </summary>
    public class UploadResult
    {
        public string RecordID { get; set; }
        public long ID { get; set; }
    }
}
