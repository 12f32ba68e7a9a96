/*
 * Extra car park details, one row per PKID; unlike the other base records, it does not derive from
 * SyncEntity.
 */
namespace Common.Entities
{
    /// <summary>
    /// 车场扩展信息（按 PKID 一条）
    /// </summary>
    public class BaseParkinfoExpand
    {
        public string PKID { get; set; }
        public string AreaCode { get; set; }
        public string RegionCode { get; set; }
        public string OpenTime { get; set; }
        public string FeeScale { get; set; }
        /// <summary>
        /// Map coordinates are strings; DataReaderToModel turns a numeric column into text with
        /// Convert.ToString.
        /// </summary>
        public string BmapX { get; set; }
        public string BmapY { get; set; }
        public string GmapX { get; set; }
        public string GmapY { get; set; }
        public int ParkingType { get; set; }
        public int ParkingPattern { get; set; }
        public int ParkingLocate { get; set; }
        public int PriceType { get; set; }
        /// <summary>
        /// The berth counts are ints, so a NULL column leaves 0 rather than an empty value.
        /// </summary>
        public int TotalBerthNum { get; set; }
        public int OpenBerthNum { get; set; }
        public int TempTotalNum { get; set; }
        public int IntrinsicTotalNum { get; set; }
        public int ChargeTotalNum { get; set; }
        public int VisitorTotalNum { get; set; }
    }
}
