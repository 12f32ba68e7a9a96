/*
 * Records one pass through a nested area: the gates and their names, images, enter and exit times,
 * and the IsExit flag. It links to the owning entry/exit record both by IORecordID and through an
 * object reference.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 场中场（嵌套区域）进出记录，IORecordID 为所属出入场记录
    /// </summary>
    public class ParkTimeseries : SyncEntity
    {
        public string TimeseriesID { get; set; }
        public string IORecordID { get; set; }
        public string CarTypeID { get; set; }
        public string EnterGateID { get; set; }
        public string ExitGateID { get; set; }
        public string InGateName { get; set; }
        public string OutGateName { get; set; }
        public string EnterImage { get; set; }
        public string ExitImage { get; set; }
        public DateTime EnterTime { get; set; }
        public DateTime ExitTime { get; set; }
        public bool IsExit { get; set; }
        public int DataStatus { get; set; }
        /// <summary>
        /// IORecord is a separate reference, and nothing here keeps it in step with IORecordID.
        /// </summary>
        public ParkIORecord IORecord { get; set; }
    }
}
