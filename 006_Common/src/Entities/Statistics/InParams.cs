/*
 * Bundles the filters of one statistics query: lot, plate and several operator and owner ID
 * strings, a StartTime–EndTime range, int selectors, three bool switches and a ReportType.
 */
using System;
using Common.Entities.Enum;

namespace Common.Entities.Statistics
{
    /// <summary>
    /// 统计查询条件
    /// </summary>
    public class InParams
    {
        public string ParkingID { get; set; }
        public string PlateNumber { get; set; }
        public string BoxID { get; set; }
        public string AdminID { get; set; }
        public string OutOperator { get; set; }
        public string SellerID { get; set; }
        public string Owner { get; set; }
        /// <summary>
        /// StartTime and EndTime default to DateTime.MinValue when not set.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public int Status { get; set; }
        public int ReleaseType { get; set; }
        public int OnLineOffLine { get; set; }
        public int OrderAmount { get; set; }
        /// <summary>
        /// Zero, IsNoConfirm and DiffAmount all default to false.
        /// </summary>
        public bool Zero { get; set; }
        public bool IsNoConfirm { get; set; }
        public bool DiffAmount { get; set; }
        public ReportType ReportType { get; set; }
    }
}
