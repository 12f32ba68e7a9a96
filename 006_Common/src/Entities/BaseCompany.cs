/*
 * Company record with its CPID key, display name CPName and an integer DataStatus.
 */
namespace Common.Entities
{
    /// <summary>
    /// 公司（同步键 CPID）
    /// </summary>
    public class BaseCompany : SyncEntity
    {
        public string CPID { get; set; }
        public string CPName { get; set; }
        public int DataStatus { get; set; }
    }
}
