/*
 * Gate entity tied to its booth by BoxID, with IoState marking entry (1) or exit (2). Because
 * IoState has no member for 0, a new instance holds the undefined value 0 until it is set.
 */
namespace Common.Entities
{
    /// <summary>
    /// 通道（同步键 GateID）
    /// </summary>
    public class ParkGate : SyncEntity
    {
        public string GateID { get; set; }
        public string GateName { get; set; }
        public string GateNo { get; set; }
        public string BoxID { get; set; }
        public string GuideDeviceNo { get; set; }
        public string TalkbackName { get; set; }
        public string Remark { get; set; }
        public IoState IoState { get; set; }
        /// <summary>
        /// IsTempInOut, IsEnterConfirm and OpenPlateBlurryMatch use YesOrNo, while the later flags
        /// are plain bool.
        /// </summary>
        public YesOrNo IsTempInOut { get; set; }
        public YesOrNo IsEnterConfirm { get; set; }
        public YesOrNo OpenPlateBlurryMatch { get; set; }
        public int LastExitSpanAutoOut { get; set; }
        public int TurnBackCarAutoCloseGate { get; set; }
        public int DataStatus { get; set; }
        public bool AutoConfirmrelease { get; set; }
        public bool BlueIsInOut { get; set; }
        public bool YelowIsInOut { get; set; }
        public bool IsNeedCapturePaper { get; set; }

        // 界面勾选状态
        public bool IsChecked { get; set; }
    }
}
