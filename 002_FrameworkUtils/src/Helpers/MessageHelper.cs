/*
 * Shows messages in a small, self-built, topmost window, and asks yes/no or OK/cancel questions
 * through the standard MessageBox. Show moves the work to the UI thread when it is called from
 * another thread. ShowWindow builds the window and picks its owner: the active window, otherwise
 * the visible main window, otherwise none and centred on screen. It then sets the optional
 * auto-close timer and shows the window modally. The caption and text colour come from GetCaption
 * and GetBrush for the given MessageType.
 */
using Framework.Utils.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Framework.Utils.Helpers
{
    /// <summary>
    /// 消息提示框
    /// </summary>
    public static class MessageHelper
    {
        /// <summary>
        /// 弹出提示窗口，归属当前活动窗口；seconds 大于 0 时到时自动关闭，否则等用户点“确定”。
        /// 可在任意线程调用：非界面线程时转到界面线程显示。
        /// </summary>
        public static void Show(string text, MessageType type = MessageType.Info, int seconds = 0)
        {
            var app = Application.Current;
            if (app == null)
            {
                // With no WPF Application object, the message is silently dropped.
                return;
            }
            if (!app.Dispatcher.CheckAccess())
            {
                // BeginInvoke returns at once, so a worker-thread caller does not wait for the
                // user. On the UI thread, Show blocks until the window closes, because ShowWindow
                // uses ShowDialog.
                app.Dispatcher.BeginInvoke((Action)(() => ShowWindow(text, type, seconds)));
                return;
            }
            ShowWindow(text, type, seconds);
        }

        /// <summary>
        /// 以对话框方式提示：不自动关闭，须用户确认
        /// </summary>
        public static void Show(string text, MessageType type, WarningDialog dialog)
        {
            // Behaves like Show with seconds set to 0: the window stays open until the user closes
            // it.
            Show(text, type, 0);
        }

        /// <summary>
        /// 是/否 询问，owner 为窗口或窗口中的控件
        /// </summary>
        public static MessageBoxResult MessageYesNo(DependencyObject owner, string text, string caption = "提示")
        {
            return Ask(owner, text, caption, MessageBoxButton.YesNo);
        }

        /// <summary>
        /// 确定/取消 询问，owner 为窗口或窗口中的控件
        /// </summary>
        public static MessageBoxResult MessageOKCancel(DependencyObject owner, string text, string caption = "提示")
        {
            return Ask(owner, text, caption, MessageBoxButton.OKCancel);
        }

        private static MessageBoxResult Ask(DependencyObject owner, string text, string caption, MessageBoxButton button)
        {
            // Window.GetWindow finds the window that hosts a control. Without one, the question
            // box is shown with no owner.
            Window window = owner == null ? null : Window.GetWindow(owner);
            if (window == null)
            {
                return MessageBox.Show(text, caption, button, MessageBoxImage.Question);
            }
            return MessageBox.Show(window, text, caption, button, MessageBoxImage.Question);
        }

        private static void ShowWindow(string text, MessageType type, int seconds)
        {
            var message = new TextBlock
            {
                Text = text,
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 420,
                FontSize = 14,
                Margin = new Thickness(20, 20, 20, 10),
                Foreground = GetBrush(type)
            };
            // The one button is both default and cancel, so Enter and Esc both close the window.
            var ok = new Button { Content = "确定", Width = 80, Height = 28, Margin = new Thickness(10), IsDefault = true, IsCancel = true };
            var panel = new StackPanel();
            panel.Children.Add(message);
            panel.Children.Add(ok);
            var win = new Window
            {
                Title = GetCaption(type),
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                MinWidth = 260,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.ToolWindow,
                ShowInTaskbar = false,
                Topmost = true
            };
            ok.Click += (s, e) => win.Close();
            Window owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            // The main window is used only when it is visible, because WPF refuses an owner window
            // that has not been shown.
            if (owner == null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
            {
                owner = Application.Current.MainWindow;
            }
            if (owner != null)
            {
                win.Owner = owner;
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            if (seconds > 0)
            {
                // With seconds 5, the window closes itself after five seconds. Closed stops the
                // timer, so closing earlier with the button leaves no pending Tick.
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(seconds) };
                timer.Tick += (s, e) => win.Close();
                win.Closed += (s, e) => timer.Stop();
                timer.Start();
            }
            // Modal: on the UI thread this call returns only when the button, Enter, Esc or the
            // timer closes the window.
            win.ShowDialog();
        }

        /// <summary>
        /// Success and Correct share one caption. Info, Tip, Hint, BuleTipMessage and Custom1 fall
        /// through to 提示.
        /// </summary>
        private static string GetCaption(MessageType type)
        {
            switch (type)
            {
                case MessageType.Warning:
                    return "警告";
                case MessageType.Error:
                    return "错误";
                case MessageType.Success:
                case MessageType.Correct:
                    return "成功";
                case MessageType.Question:
                    return "询问";
                case MessageType.Attention:
                    return "注意";
                default:
                    return "提示";
            }
        }

        /// <summary>
        /// Warning and Attention are orange, Error is red, Success and Correct are green, and
        /// BuleTipMessage is blue. Every other type, Question and Hint included, is black.
        /// </summary>
        private static Brush GetBrush(MessageType type)
        {
            switch (type)
            {
                case MessageType.Warning:
                case MessageType.Attention:
                    return Brushes.DarkOrange;
                case MessageType.Error:
                    return Brushes.Red;
                case MessageType.Success:
                case MessageType.Correct:
                    return Brushes.Green;
                case MessageType.BuleTipMessage:
                    return Brushes.RoyalBlue;
                default:
                    return Brushes.Black;
            }
        }
    }
}
