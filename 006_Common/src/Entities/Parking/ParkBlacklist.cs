/*
 * Blacklist entry for one plate with a non-nullable EndTime and a Status from
 * Common.Entities.Enum; StrStatus is separate list text, not derived from Status.
 */
using System;
using Common.Entities.Enum;

namespace Common.Entities.Parking
{
    /// <summary>
    /// 黑名单（同步键 RecordID）
    /// </summary>
    public class ParkBlacklist : SyncEntity
    {
        public string RecordID { get; set; }
        public string PKID { get; set; }
        public string PlateNumber { get; set; }
        public string Remark { get; set; }
        public string ImagePath { get; set; }
        public BlackListStatus Status { get; set; }
        public DateTime EndTime { get; set; }
        public int DataStatus { get; set; }

        // 列表显示文字
        public string StrStatus { get; set; }
    }
}
