/*
 * Ties a visitor authorization to a lot through VisitorID, PKID and VID, and keeps an int
 * AlreadyVisitorCount.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 访客车场授权（同步键 RecordID）
    /// </summary>
    public class ParkVisitor : SyncEntity
    {
        public string RecordID { get; set; }
        public string VisitorID { get; set; }
        public string PKID { get; set; }
        public string VID { get; set; }
        public int AlreadyVisitorCount { get; set; }
        public int DataStatus { get; set; }
    }
}
