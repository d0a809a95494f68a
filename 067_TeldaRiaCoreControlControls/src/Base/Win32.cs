/*
 * Imports for rounding a window's corners: create a rounded-rectangle region, assign it to a
 * window handle, and delete GDI objects.
 */
using System;
using System.Runtime.InteropServices;

namespace TeldaRia.Core.Control
{
    /// <summary>
    /// Windows API used by the forms (window regions).
    /// </summary>
    public static class Win32
    {
        [DllImport("gdi32.dll")]
        public static extern int CreateRoundRectRgn(int x1, int y1, int x2, int y2, int x3, int y3);

        [DllImport("user32.dll")]
        public static extern int SetWindowRgn(IntPtr hwnd, int hRgn, bool bRedraw);

        [DllImport("gdi32.dll")]
        public static extern int DeleteObject(int hObject);
    }
}
