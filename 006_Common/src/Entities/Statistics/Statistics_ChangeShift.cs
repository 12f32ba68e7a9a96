/*
 * Adds a record ID, lot, box and admin IDs with names, and the work start and end times to the
 * shared Statistics_Base counters.
 */
using System;

namespace Common.Entities.Statistics
{
    /// <summary>
    /// 交接班统计
    /// </summary>
    public class Statistics_ChangeShift : Statistics_Base
    {
        public string ChangeShiftID { get; set; }
        public string ParkingID { get; set; }
        public string ParkingName { get; set; }
        public string BoxID { get; set; }
        public string BoxName { get; set; }
        public string AdminID { get; set; }
        public string AdminName { get; set; }
        public DateTime StartWorkTime { get; set; }
        public DateTime EndWorkTime { get; set; }
    }
}
