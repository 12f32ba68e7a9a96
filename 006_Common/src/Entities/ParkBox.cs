/*
 * Booth entity keyed by BoxID, which ParkGate rows name in their own BoxID. IsTalkback,
 * SameInOutRev and Disablehardwareacceleration are bool, while IsCenterPayment and IsProxyClient
 * use YesOrNo, so they are tested differently.
 */
namespace Common.Entities
{
    /// <summary>
    /// 岗亭（同步键 BoxID）
    /// </summary>
    public class ParkBox : SyncEntity
    {
        public string BoxID { get; set; }
        public string BoxName { get; set; }
        public string BoxNo { get; set; }
        public string AreaID { get; set; }
        public string ComputerIP { get; set; }
        public string Remark { get; set; }
        public string TalkbackIP { get; set; }
        public string TalkbackUser { get; set; }
        public string Talkbackpwd { get; set; }
        /// <summary>
        /// An int, so an unset port reads as 0.
        /// </summary>
        public int TalkbackPort { get; set; }
        public int DataStatus { get; set; }
        public bool IsTalkback { get; set; }
        public bool SameInOutRev { get; set; }
        public bool Disablehardwareacceleration { get; set; }
        public YesOrNo IsCenterPayment { get; set; }
        public YesOrNo IsProxyClient { get; set; }
    }
}
