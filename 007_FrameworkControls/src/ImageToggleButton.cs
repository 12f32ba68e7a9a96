using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Framework.Controls
{
    /// <summary>
    /// 图片+文字的菜单按钮：同一容器中只有一个选中（选中即切换页面）
    /// </summary>
    public class ImageToggleButton : RadioButton
    {
        /// <summary>
        /// Single selection comes from RadioButton grouping, and this key gives it its own default
        /// style.
        /// </summary>
        static ImageToggleButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageToggleButton), new FrameworkPropertyMetadata(typeof(ImageToggleButton)));
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ImageToggleButton), new PropertyMetadata(""));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata(null));

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// The image is 24 by 24 device-independent units unless set.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageToggleButton), new PropertyMetadata(24d));

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageToggleButton), new PropertyMetadata(24d));

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// Thickness is a value type, so every button gets its own copy of this default.
        /// </summary>
        public static readonly DependencyProperty ContentPaddingProperty =
            DependencyProperty.Register("ContentPadding", typeof(Thickness), typeof(ImageToggleButton), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// 图片和文字之外的留白
        /// </summary>
        public Thickness ContentPadding
        {
            get { return (Thickness)GetValue(ContentPaddingProperty); }
            set { SetValue(ContentPaddingProperty, value); }
        }

        public static readonly DependencyProperty ContentHorizontalAlignmentProperty =
            DependencyProperty.Register("ContentHorizontalAlignment", typeof(HorizontalAlignment), typeof(ImageToggleButton), new PropertyMetadata(HorizontalAlignment.Center));

        public HorizontalAlignment ContentHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(ContentHorizontalAlignmentProperty); }
            set { SetValue(ContentHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// Despite the name, this is a Visibility. Use Collapsed or Hidden, not false, to hide the
        /// text.
        /// </summary>
        public static readonly DependencyProperty IsContentVisibilityProperty =
            DependencyProperty.Register("IsContentVisibility", typeof(Visibility), typeof(ImageToggleButton), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 文字是否显示
        /// </summary>
        public Visibility IsContentVisibility
        {
            get { return (Visibility)GetValue(IsContentVisibilityProperty); }
            set { SetValue(IsContentVisibilityProperty, value); }
        }

        /// <summary>
        /// Image and text are stacked vertically by default.
        /// </summary>
        public static readonly DependencyProperty ContentOrientationProperty =
            DependencyProperty.Register("ContentOrientation", typeof(Orientation), typeof(ImageToggleButton), new PropertyMetadata(Orientation.Vertical));

        /// <summary>
        /// 图片与文字的排列方向
        /// </summary>
        public Orientation ContentOrientation
        {
            get { return (Orientation)GetValue(ContentOrientationProperty); }
            set { SetValue(ContentOrientationProperty, value); }
        }
    }
}
