/*
 * Plate record bound to an owner through EmployeeID.
 */
namespace Common.Entities
{
    /// <summary>
    /// 车主车牌（同步键 PlateID）
    /// </summary>
    public class EmployeePlate : SyncEntity
    {
        public string PlateID { get; set; }
        public string PlateNo { get; set; }
        public string EmployeeID { get; set; }
        public string EmployeeName { get; set; }
        public string GID { get; set; }
        /// <summary>
        /// CarColor is free text and Color is a PlateColor value; the two are separate properties,
        /// and nothing here keeps them in step.
        /// </summary>
        public string CarColor { get; set; }
        public PlateColor Color { get; set; }
        public decimal Balance { get; set; }
        public int DataStatus { get; set; }
    }
}
