/*
 * Person (vehicle owner) record tied to a department by DeptID and to a village by VID.
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 人员（车主）（同步键 EmployeeID）
    /// </summary>
    public class BaseEmployee : SyncEntity
    {
        public string EmployeeID { get; set; }
        public string EmployeeName { get; set; }
        public string DeptID { get; set; }
        public string VID { get; set; }
        public string CertifNo { get; set; }
        public string MobilePhone { get; set; }
        public string FamilyAddr { get; set; }
        public string FaceImagePath { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Not nullable: a NULL or zero date read through ConnectionManager and DataReaderToModel
        /// comes back as DateTime.MinValue.
        /// </summary>
        public DateTime RegTime { get; set; }
        /// <summary>
        /// DataReaderToModel fills this from either a number or a name, parsing names without
        /// regard to case.
        /// </summary>
        public EmployeeType EmployeeType { get; set; }
        public int DataStatus { get; set; }
    }
}
