/*
 * Family car entry and exit count setting for a car park (PKID).
 */
using System;

namespace Common.Entities
{
    /// <summary>
    /// 亲情车进出次数设置
    /// </summary>
    public class FamilyCarInOutNum
    {
        public string RecordID { get; set; }
        public string PKID { get; set; }
        public string GID { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// StartDate and EndDate are not nullable, so a NULL or zero date read through
        /// ConnectionManager arrives as DateTime.MinValue.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int InOutNum { get; set; }
    }
}
