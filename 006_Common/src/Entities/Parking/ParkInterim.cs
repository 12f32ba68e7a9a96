/*
 * Records one interim leave linked by IORecordID; with no SyncEntity base it has no sync state.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 临时出场（中途离场）记录
    /// </summary>
    public class ParkInterim
    {
        public string RecordID { get; set; }
        public string IORecordID { get; set; }
        public DateTime StartInterimTime { get; set; }
        public DateTime EndInterimTime { get; set; }
    }
}
