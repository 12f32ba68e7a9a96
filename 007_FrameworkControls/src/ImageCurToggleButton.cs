using System.Windows;
using System.Windows.Controls;

namespace Framework.Controls
{
    /// <summary>
    /// 页签按钮：同一容器（或同一 GroupName）中只有一个选中。
    /// Content 为图标字符，Text 为文字，IconTag 为图标名
    /// </summary>
    public class ImageCurToggleButton : RadioButton
    {
        static ImageCurToggleButton()
        {
            // Without this key the plain RadioButton style would apply instead of the theme's
            // style for this class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageCurToggleButton), new FrameworkPropertyMetadata(typeof(ImageCurToggleButton)));
        }

        /// <summary>
        /// The default is "" rather than null, so templates bound to Text get an empty string.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ImageCurToggleButton), new PropertyMetadata(""));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Only stored. Nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty IconTagProperty =
            DependencyProperty.Register("IconTag", typeof(string), typeof(ImageCurToggleButton), new PropertyMetadata(null));

        /// <summary>
        /// 图标名；本库不带图标图片，故只作记录，不绘制
        /// </summary>
        public string IconTag
        {
            get { return (string)GetValue(IconTagProperty); }
            set { SetValue(IconTagProperty, value); }
        }
    }
}
