using System;

namespace TeldaRia.View.Main
{
    public static class TopMostTool
    {
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private const uint SWP_NOSIZE = 0x1, SWP_NOMOVE = 0x2, SWP_NOACTIVATE = 0x10;

        /// <summary>
        /// Puts the window with this title on top of the other top-most windows.
        /// </summary>
        public static void setTopCustomBar(string windowName)
        {
            IntPtr handle = User32API.FindWindow(null, windowName);
            if (handle != IntPtr.Zero)
            {
                User32API.SetWindowPos(handle, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE);
            }
        }
    }
}
