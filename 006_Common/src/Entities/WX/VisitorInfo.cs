/*
 * Carries one visitor registration as a sync entity keyed by RecordID. It records who is visiting,
 * which department and employee they are visiting, the vehicle and car model, the visit window,
 * the party size, and the amount charged, paid and unpaid, with the related park visitor rows
 * attached as a list.
 */
using System;
using System.Collections.Generic;
using Common.Entities.Parking;

namespace Common.Entities.WX
{
    /// <summary>
    /// 访客登记（同步键 RecordID）
    /// </summary>
    public class VisitorInfo : SyncEntity
    {
        public string RecordID { get; set; }
        public string VisitorNo { get; set; }
        public string VisitorName { get; set; }
        public string VisitorMobilePhone { get; set; }
        public string CertifNo { get; set; }
        public string Email { get; set; }
        public string PlateNumber { get; set; }
        public string CarModelID { get; set; }
        public string VID { get; set; }
        public string FromDeptName { get; set; }
        public string ToDeptName { get; set; }
        public string ToEmpName { get; set; }
        public string Remark { get; set; }
        public int VisitorCount { get; set; }
        public int VisitorState { get; set; }
        public int DataStatus { get; set; }
        /// <summary>
        /// When this is written through EntitySql, a BeginDate or EndDate left at DateTime.MinValue
        /// is stored as NULL, not as that date.
        /// </summary>
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal Amount { get; set; }
        public decimal PayAmount { get; set; }
        public decimal UnPayAmount { get; set; }
        public List<ParkVisitor> ParkVisitors { get; set; }
    }
}
