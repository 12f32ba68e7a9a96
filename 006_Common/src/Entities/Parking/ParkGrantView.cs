/*
 * Flat list row combining a grant with plate, owner, department, space and plate-extension data,
 * so a grid can bind one object per grant. The last group of strings repeats dates and enum values
 * as display text; nothing here formats them, so they must be filled alongside their typed
 * counterparts.
 */
using System;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 车辆授权列表行（授权、车牌、车主与扩展信息）
    /// </summary>
    public class ParkGrantView
    {
        public string GID { get; set; }
        public string PlateID { get; set; }
        public string PlateNo { get; set; }
        public string EmployeeName { get; set; }
        public string MobilePhone { get; set; }
        public string CertifNo { get; set; }
        public string DeptName { get; set; }
        public string FamilyAddr { get; set; }
        public string Remark { get; set; }
        public string CarTypeID { get; set; }
        public string CarTypeName { get; set; }
        public string CarModelID { get; set; }
        public string CarModelName { get; set; }
        public string GateID { get; set; }
        public string PKLot { get; set; }
        public string CarbitID { get; set; }
        public string CarBitNo { get; set; }
        public int PKLotNum { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime GrantTime { get; set; }
        /// <summary>
        /// Property named after its own type BaseCarType, unlike ParkCarType, which stores the same
        /// type as BaseTypeID.
        /// </summary>
        public BaseCarType BaseCarType { get; set; }
        public ParkGrantState State { get; set; }
        public PlateColor Color { get; set; }
        public decimal Balance { get; set; }
        /// <summary>
        /// These nine strings and the four path fields after them share names with ParkPlateExpand
        /// properties.
        /// </summary>
        public string VehicleiIDnumber { get; set; }
        public string Enginenumber { get; set; }
        public string EmissionStage { get; set; }
        public string ECOCode { get; set; }
        public string GreenRegNo { get; set; }
        public string MechanicalType { get; set; }
        public string MechanicalprotectionCode { get; set; }
        public string AssignmentContent { get; set; }
        public string CarlineName { get; set; }
        public string PlatePath { get; set; }
        public string EnginePath { get; set; }
        public string ECOCodePath { get; set; }
        public string DeviceImagePath { get; set; }

        // 列表显示文字
        public string StrBeginDate { get; set; }
        public string StrEndDate { get; set; }
        public string StrGrantTime { get; set; }
        /// <summary>
        /// StrRegTime, StrFuelType and StrProduceDate have no typed counterpart in this class,
        /// while ParkPlateExpand holds RegTime, FuelType and ProduceDate.
        /// </summary>
        public string StrRegTime { get; set; }
        public string StrState { get; set; }
        public string StrColor { get; set; }
        public string StrFuelType { get; set; }
        public string StrProduceDate { get; set; }
    }
}
