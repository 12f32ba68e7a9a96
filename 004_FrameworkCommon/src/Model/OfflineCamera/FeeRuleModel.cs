/*
 * Holds plain setting objects for an offline camera: fee rule integers, four fixed display lines
 * and a voice volume, with no logic or validation.
 */
namespace Framework.Common.Model.OfflineCamera
{
    /// <summary>
    /// Integer fields are stored as given; no ranges or units are enforced here.
    /// </summary>
    public class FeeRuleModel
    {
        public string RuleName { get; set; }
        public int FeeType { get; set; }
        public int LoopType { get; set; }
        public int Limit { get; set; }
        public int FreeTime { get; set; }
        public int FirstTime { get; set; }
        public int FirstFee { get; set; }
        /// <summary>
        /// Loop1 and Loop2 fields come in time and fee pairs, and each pair is set independently.
        /// </summary>
        public int Loop1PerTime { get; set; }
        public int Loop1PerFee { get; set; }
        public int Loop2Start { get; set; }
        public int Loop2PerTime { get; set; }
        public int Loop2PerFee { get; set; }
    }
    /// <summary>
    /// 固定显示文本
    /// </summary>
    public class FixedDisplayModel
    {
        /// <summary>
        /// 第一行
        /// </summary>
        public string text1 { get; set; }
        /// <summary>
        /// 第二行
        /// </summary>
        public string text2 { get; set; }
        /// <summary>
        /// 第三行
        /// </summary>
        public string text3 { get; set; }
        /// <summary>
        /// 第四行
        /// </summary>
        public string text4 { get; set; }
    }
    /// <summary>
    /// 相机设置音量大小
    /// </summary>
    public class VolModel
    {
        /// <summary>
        /// 设置app声音大小 语音播报的大小，并非相机声音大小
        /// </summary>
        public int Volume { get; set; }
    }
}
