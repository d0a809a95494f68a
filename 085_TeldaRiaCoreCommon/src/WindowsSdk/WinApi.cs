using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TeldaRia.Core.Common.WindowsSdk
{
    public static partial class WinApi
    {
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool NativeSetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Brings the window to the front. Where user32 is missing (Mono on Linux) the form that
        /// owns the handle is activated instead.
        /// </summary>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            try
            {
                return NativeSetForegroundWindow(hWnd);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                var form = Control.FromHandle(hWnd) as Form;
                form?.Activate();
                return form != null;
            }
        }
    }
}
