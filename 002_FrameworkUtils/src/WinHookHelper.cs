/*
 * Declares three stdcall imports from a native library under the SDK folder, each taking a bool
 * flag (one also takes a window handle), plus a wrapper that calls the first import and discards
 * its int result.
 */
using System;
using System.Runtime.InteropServices;

namespace Framework.Utils
{
    public class WinHookHelper
    {
        /// <summary>
        /// The library loads on the first call to any import; if the file cannot be found, that
        /// call throws DllNotFoundException.
        /// </summary>
        public const string Dirpath = @"SDK\\WinLockDll.dll";

        [DllImport(Dirpath, EntryPoint = "CtrlAltDel_Enable_Disable", CallingConvention = CallingConvention.StdCall)]
        public static extern int CtrlAltDel_Enable_Disable(bool bEnableDisable);

        [DllImport(Dirpath, EntryPoint = "AltTab1_Enable_Disable", CallingConvention = CallingConvention.StdCall)]
        public static extern int AltTab1_Enable_Disable(bool bEnableDisable);

        [DllImport(Dirpath, EntryPoint = "AltTab2_Enable_Disable", CallingConvention = CallingConvention.StdCall)]
        public static extern int AltTab2_Enable_Disable(IntPtr handle, bool bEnableDisable);

        public static void SetCtrlAltDel_Enable(bool enable)
        {
            CtrlAltDel_Enable_Disable(enable);
        }
    }
}
