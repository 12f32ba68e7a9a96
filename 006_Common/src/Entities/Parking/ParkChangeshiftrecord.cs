/*
 * Shift handover record for one booth and user; StartWorkTime and EndWorkTime are non-nullable, so
 * an unset time reads as DateTime.MinValue.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 交接班记录
    /// </summary>
    public class ParkChangeshiftrecord : SyncEntity
    {
        public string RecordID { get; set; }
        public string BoxID { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        public DateTime StartWorkTime { get; set; }
        public DateTime EndWorkTime { get; set; }
        public int DataStatus { get; set; }
    }
}
