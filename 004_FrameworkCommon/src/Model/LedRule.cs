using System.Collections.Generic;
using Common.Core;
using Framework.Common.Enums;

namespace Framework.Common.Model
{
    /// <summary>
    /// LED规则 来自配置文件中
    /// </summary>
    public class LedRule
    {

        /// <summary>
        /// 触发方式
        /// </summary>
        public LedRuleType RuleType { get; set; }

        /// <summary>
        /// 规则名称
        /// </summary>
        public string Name { get; set; }

        

        /// <summary>
        /// Defaults to an empty string so that formatting never sees null when no voice is
        /// configured.
        /// </summary>
        private string _voiceContent = "";
        /// <summary>
        /// 自定义语音内容 格式：TC+{0}+KSZF 取自common.config，Name为TC时的值，根据bitVoice的值格式化内容
        /// </summary>
        public string VoiceContent
        {
            get { return _voiceContent; }
            set { _voiceContent = value; }
        }

        /// <summary>
        /// 播报次数
        /// </summary>
        public int Times { get; set; }

        /// <summary>
        /// Led规则细则 来自配置文件中
        /// </summary>
        public Dictionary<int, LedRuleItem> Items = new Dictionary<int, LedRuleItem>();


    }

    /// <summary>
    /// LED细则 该信息来自配置文件
    /// </summary>
    public class LedRuleItem
    {

        public int ViewPlace { get; set; }

        /// <summary>
        /// eg:1 显示文字 固定语句
        ///    2 车牌
        ///    3 固定信息 需要从配置文件读取
        ///    4 动态替换文本内容2 
        /// </summary>
        public string Display { get; set; }

        /// <summary>
        /// 显示颜色 3红色
        /// </summary>
        public int DisplayColor { get; set; }

        /// <summary>
        /// 进入模式 0立即显示 1快速从右边移入 2左下角向上滚动 3快速从下往上移入 4快速闪烁移入  5渐显
        /// </summary>
        public int EnterMode { get; set; }

        /// <summary>
        /// 推出模式 0立即消失 1快速向右移出 2左上角向上滚动 3快速向上移出 4快速闪烁移出  5渐显
        /// </summary>
        public int ExitMode { get; set; }


        /// <summary>
        /// Defaults to size 3 when the configuration gives none.
        /// </summary>
        private int _fontSize = 3;
        /// <summary>
        /// 字体大小 0立即退出 1  2  3  4P16 5P24 6P32 
        /// </summary>
        public int FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
    }

}
