/*
 * Lets the window be dragged by a left-button press anywhere a child control has not already
 * handled it, as a borderless window needs.
 */
using System.Windows;
using System.Windows.Input;

namespace Framework.Controls
{
    /// <summary>
    /// 窗体基类：无标题栏的窗体按住窗体空白处即可拖动
    /// </summary>
    public class BaseWindow : Window
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // 按钮、文本框等控件自己处理了按下事件时不拖动
            if (!e.Handled && e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
