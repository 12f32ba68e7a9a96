using System.Windows;
using System.Windows.Controls.Primitives;

namespace Framework.Controls
{
    /// <summary>
    /// 开关按钮：滑块随 IsChecked 左右切换，Content 为旁边的文字
    /// </summary>
    public class ToggleSwitch : ToggleButton
    {
        static ToggleSwitch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleSwitch), new FrameworkPropertyMetadata(typeof(ToggleSwitch)));
        }
    }
}
