/*
 * Input of the fee engine: a record names the car type and lists the area segments of one stay,
 * each with its own area and time range; ParkingDuringInfos groups segments under an enclosing
 * range.
 */
using System;
using System.Collections.Generic;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 一次停车的记录:车类及各区域的停车时段
    /// </summary>
    public class ParkingRecord
    {
        public string CarTypeName { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add segments straight away, as FeeRulePlugin
        /// does.
        /// </summary>
        public List<ParkingDuringInfo> SubInfos { get; set; } = new List<ParkingDuringInfo>();
    }

    /// <summary>
    /// 在某区域的一段停车
    /// </summary>
    public class ParkingDuringInfo
    {
        /// <summary>
        /// Duration of the built range is negative if endTime is earlier than beginTime.
        /// </summary>
        public ParkingDuringInfo(string areaName, string areaType, DateTime beginTime, DateTime endTime)
        {
            this.AreaName = areaName;
            this.AreaType = areaType;
            this.Range = new DateTimeRange(beginTime, endTime);
        }
        public string AreaName { get; set; }
        public string AreaType { get; set; }
        public DateTimeRange Range { get; set; }
    }

    /// <summary>
    /// 指定时间范围内的停车时段
    /// </summary>
    public class ParkingDuringInfos
    {
        public ParkingDuringInfos(DateTime beginTime, DateTime endTime)
        {
            this.Range = new DateTimeRange(beginTime, endTime);
            this.SubInfos = new List<ParkingDuringInfo>();
        }
        public DateTimeRange Range { get; set; }
        public List<ParkingDuringInfo> SubInfos { get; set; }
    }
}
