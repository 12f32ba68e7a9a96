namespace Framework.Common.Model
{
    /// <summary>
    /// 显示指定文本内容
    /// </summary>
    public class LedFixLineItem
    {
        /// <summary>
        /// 用于显示指定内存的字符
        /// </summary>
        public string DisPlayInfo { get; set; }

        /// <summary>
        /// 显示颜色 3红色
        /// </summary>
        public int Color { get; set; }

        /// <summary>
        /// 进入模式 0立即显示 1快速从右边移入 2左下角向上滚动 3快速从下往上移入 4快速闪烁移入  5渐显
        /// </summary>
        public int EnterMode { get; set; }

        /// <summary>
        /// 推出模式 0立即消失 1快速向右移出 2左上角向上滚动 3快速向上移出 4快速闪烁移出  5渐显
        /// </summary>
        public int ExitMode { get; set; }


        /// <summary>
        /// Defaults to size 3 when no size is set.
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
