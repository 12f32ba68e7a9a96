/*
 * Adds a record ID, lot ID and name, and GatherTime to the shared Statistics_Base counters.
 */
using System;

namespace Common.Entities.Statistics
{
    /// <summary>
    /// 日/月收费汇总
    /// </summary>
    public class Statistics_Gather : Statistics_Base
    {
        public string StatisticsGatherID { get; set; }
        public string ParkingID { get; set; }
        public string ParkingName { get; set; }
        public DateTime GatherTime { get; set; }
    }
}
