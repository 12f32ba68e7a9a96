/*
 * Holds one visitor photo as a sync entity keyed by RecordID and linked to its visitor by
 * VisitorID, with the picture data and its path on the platform.
 */
namespace Common.Entities.WX
{
    /// <summary>
    /// 访客照片（同步键 RecordID）；PhotoFilePath 为平台上的照片地址
    /// </summary>
    public class VisitorInfoPhoto : SyncEntity
    {
        public string RecordID { get; set; }
        public string VisitorID { get; set; }
        public string PhotoData { get; set; }
        public string PhotoFilePath { get; set; }
        public int DataStatus { get; set; }
    }
}
