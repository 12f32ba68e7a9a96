/*
 * Vehicle authorization that ties a plate (PlateID, PlateNo) to a car type, a car model and a
 * BeginDate to EndDate range; AreaIDS and GateID hold its coverage as strings.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 车辆授权（同步键 GID）
    /// </summary>
    public class ParkGrant : SyncEntity
    {
        public string GID { get; set; }
        public string PKID { get; set; }
        public string PlateID { get; set; }
        public string PlateNo { get; set; }
        public string CarTypeID { get; set; }
        public string CarModelID { get; set; }
        public string DeptID { get; set; }
        public string AreaIDS { get; set; }
        public string GateID { get; set; }
        public string PKLot { get; set; }
        public string CarbitID { get; set; }
        public string SellerID { get; set; }
        public string DerateID { get; set; }
        public string UserDisplay { get; set; }
        public int PKLotNum { get; set; }
        public int DataStatus { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool UseSameSellerCharge { get; set; }
        /// <summary>
        /// Defaults to Normal (0) on a new instance, so an unset grant reads as Normal rather than
        /// Stop.
        /// </summary>
        public ParkGrantState State { get; set; }
        /// <summary>
        /// Nested EmployeePlate object, null until assigned.
        /// </summary>
        public EmployeePlate OwnerPlateNumber { get; set; }
    }
}
