/*
 * Merchant entity keyed by SellerID, the same name ParkDerate, ParkCarType and ParkGrant use for
 * their seller field; Balance is decimal while Creditline is an int.
 */
namespace Common.Entities
{
    /// <summary>
    /// 商家（同步键 SellerID）
    /// </summary>
    public class ParkSeller : SyncEntity
    {
        public string SellerID { get; set; }
        public string SellerNo { get; set; }
        public string SellerName { get; set; }
        public string PKID { get; set; }
        public string VID { get; set; }
        public string PWD { get; set; }
        public string Addr { get; set; }
        public decimal Balance { get; set; }
        public int Creditline { get; set; }
        public int DataStatus { get; set; }
        public bool IsSystemSeller { get; set; }
    }
}
