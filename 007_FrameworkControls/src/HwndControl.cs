using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace Framework.Controls
{
    /// <summary>
    /// 承载一个 Win32 子窗口，Handle 即该窗口句柄，供视频 SDK 直接在其上绘制画面
    /// </summary>
    public class HwndControl : HwndHost
    {
        /// <summary>
        /// WS_CHILD is needed because the window is parented to hwndParent. WS_CLIPCHILDREN keeps
        /// its painting off its child windows.
        /// </summary>
        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;
        private const int WS_CLIPCHILDREN = 0x02000000;

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(IntPtr hwnd);

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // The built-in "static" class needs no class registration. HwndHost repositions the
            // window on later layout passes.
            IntPtr hwnd = CreateWindowEx(0, "static", "", WS_CHILD | WS_VISIBLE | WS_CLIPCHILDREN,
                0, 0, (int)ActualWidth, (int)ActualHeight, hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (hwnd == IntPtr.Zero)
            {
                // SetLastError=true keeps the error code, so a failure becomes a Win32Exception
                // carrying it.
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }
            return new HandleRef(this, hwnd);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            DestroyWindow(hwnd.Handle);
        }
    }
}
