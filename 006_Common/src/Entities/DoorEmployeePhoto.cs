/*
 * Photo of an access person, linked by EmpID.
 */
namespace Common.Entities
{
    /// <summary>
    /// 门禁人员照片（同步键 RecordID）；PhotoFilePath 为平台上的照片地址
    /// </summary>
    public class DoorEmployeePhoto : SyncEntity
    {
        public string RecordID { get; set; }
        public string EmpID { get; set; }
        /// <summary>
        /// PhotoData is text, not bytes; DataReaderToModel decodes a byte[] column into it as
        /// UTF-8.
        /// </summary>
        public string PhotoData { get; set; }
        public string PhotoFilePath { get; set; }
        public int DataStatus { get; set; }
    }
}
