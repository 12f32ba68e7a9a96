/*
 * Extended vehicle details for one plate, keyed by RecordID and matched to a plate through
 * PlateID. Most details are free strings, and Deadweight and TrafficVolume are decimals. Six
 * properties ending in Path are plain strings with no checks.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 车辆扩展信息（同步键 RecordID，PlateID 为车牌）
    /// </summary>
    public class ParkPlateExpand : SyncEntity
    {
        public string RecordID { get; set; }
        public string PlateID { get; set; }
        public string PlateRemark { get; set; }
        /// <summary>
        /// Kept as a string, unlike RegTime, which is a DateTime, so the two need different
        /// handling in comparisons.
        /// </summary>
        public string ProduceDate { get; set; }
        public string VehicleiIDnumber { get; set; }
        public string Enginenumber { get; set; }
        public string DrivingPermit { get; set; }
        public string EmissionStage { get; set; }
        public string FuelType { get; set; }
        public string ECOCode { get; set; }
        public string GreenRegNo { get; set; }
        public string MechanicalType { get; set; }
        public string MechanicalprotectionCode { get; set; }
        public string AssignmentContent { get; set; }
        public string CarlineName { get; set; }
        public string GoodsName { get; set; }
        public string GoodsType { get; set; }
        public string SendUnit { get; set; }
        public string TakeUnit { get; set; }
        public string TransUnit { get; set; }
        public string ImagePath { get; set; }
        public string PlatePath { get; set; }
        public string EnginePath { get; set; }
        public string ECOCodePath { get; set; }
        public string DeviceImagePath { get; set; }
        public string GoodsImagePath { get; set; }
        public DateTime RegTime { get; set; }
        public decimal Deadweight { get; set; }
        public decimal TrafficVolume { get; set; }
        public bool IsHaveOBD { get; set; }
        public bool IsInside { get; set; }
        public int DataStatus { get; set; }
    }
}
