using System.Windows;
using System.Windows.Controls;

namespace Framework.Controls
{
    /// <summary>
    /// 加载中遮罩：半透明底上一个转动标志和提示文字，起初隐藏（默认样式），用 Visibility 显示/隐藏
    /// </summary>
    public class LoadingWait : Control
    {
        static LoadingWait()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LoadingWait), new FrameworkPropertyMetadata(typeof(LoadingWait)));
        }

        /// <summary>
        /// Defaults to 60 by 60. Size is a struct, so changing a field of the returned value does
        /// not affect the control; assign a whole new Size.
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(Size), typeof(LoadingWait), new PropertyMetadata(new Size(60, 60)));

        /// <summary>
        /// 转动标志的大小
        /// </summary>
        public Size Size
        {
            get { return (Size)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        /// <summary>
        /// Shown until LoadingText is set.
        /// </summary>
        public static readonly DependencyProperty LoadingTextProperty =
            DependencyProperty.Register("LoadingText", typeof(string), typeof(LoadingWait), new PropertyMetadata("正在加载，请稍候..."));

        public string LoadingText
        {
            get { return (string)GetValue(LoadingTextProperty); }
            set { SetValue(LoadingTextProperty, value); }
        }
    }
}
