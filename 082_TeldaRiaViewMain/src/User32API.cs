/*
 * Declares three user32 functions and two show commands for finding a top-level window by its
 * exact title, showing or hiding it, and changing its z-order or position.
 */
using System;
using System.Runtime.InteropServices;

namespace TeldaRia.View.Main
{
    public static class User32API
    {
        public const int SW_HIDE = 0;
        public const int SW_SHOW = 5;

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
    }
}
