/*
 * Reads the desktop's DPI through a GDI+ Graphics for the screen and returns it as a factor of 96,
 * so 144 dpi gives 1.5.
 */
using System;
using System.Drawing;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// The screen's DPI scale (1 at 96 dpi).
    /// </summary>
    public static class DpiGeter
    {
        public static void GetDPIScale(ref float scaleX, ref float scaleY)
        {
            using (var g = Graphics.FromHwnd(IntPtr.Zero))
            {
                scaleX = g.DpiX / 96f;
                scaleY = g.DpiY / 96f;
            }
        }
    }
}
