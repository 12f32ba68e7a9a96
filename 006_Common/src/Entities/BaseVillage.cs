/*
 * Village record keyed by VID, with its company given by CPID.
 */
namespace Common.Entities
{
    /// <summary>
    /// 小区（同步键 VID）；ProxyNo 为平台代理编号
    /// </summary>
    public class BaseVillage : SyncEntity
    {
        public string VID { get; set; }
        public string VName { get; set; }
        public string CPID { get; set; }
        public string ProxyNo { get; set; }
        /// <summary>
        /// Coordinate is a single string, unlike the separate X and Y fields in BaseParkinfoExpand.
        /// </summary>
        public string Coordinate { get; set; }
        public int DataStatus { get; set; }
    }
}
