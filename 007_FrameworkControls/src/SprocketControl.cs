using System.Windows;
using System.Windows.Controls;

namespace Framework.Controls
{
    /// <summary>
    /// 转动的齿轮形等待标志，大小随 Width/Height，颜色取 Foreground（模板见 Themes/Generic.xaml）
    /// </summary>
    public class SprocketControl : Control
    {
        static SprocketControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SprocketControl), new FrameworkPropertyMetadata(typeof(SprocketControl)));
        }
    }
}
