/*
 * Holds one vehicle pass ledger row, joined to an entry/exit record by IORecordID, with goods, the
 * sending, receiving and transport units, fleet, emission stage, vehicle licence fields and image
 * paths. Unlike ParkIORecord, PlateColor and both times are plain strings here, so no enum mapping
 * or date formatting happens in this class.
 */
namespace Common.Entities.Parking
{
    /// <summary>
    /// 车辆通行台账；时间为显示文字
    /// </summary>
    public class ParkIORecordManagebook : SyncEntity
    {
        public string IORecordID { get; set; }
        public string PlateNumber { get; set; }
        public string PlateColor { get; set; }
        public string CartypeName { get; set; }
        public string InGateName { get; set; }
        /// <summary>
        /// These times are stored as text, so they must be parsed before any date arithmetic or
        /// range comparison.
        /// </summary>
        public string EntranceTime { get; set; }
        public string ExitTime { get; set; }
        public string EntranceImage { get; set; }
        public string ExitImage { get; set; }
        public string GoodsType { get; set; }
        public string GoodsName { get; set; }
        public string SendUnit { get; set; }
        public string TakeUnit { get; set; }
        public string TransUnit { get; set; }
        public string FleetName { get; set; }
        public string EmissionStage { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Netweight and TrafficVolume are the only numeric measures in this row, and both are
        /// decimal.
        /// </summary>
        public decimal Netweight { get; set; }
        public decimal TrafficVolume { get; set; }
        public string GoodsImagePath { get; set; }
        public string DrivingPermitImagePath { get; set; }
        public string SceneImagePath { get; set; }
        public string ThirdECOListImagePath { get; set; }
        public string ECOCode { get; set; }
        public string RegTime { get; set; }
        public string VehicleiIDnumber { get; set; }
        public string Enginenumber { get; set; }
        public string DrivingPermit { get; set; }
        public string FuelTypeStr { get; set; }
        public int DataStatus { get; set; }
    }
}
