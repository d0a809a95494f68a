/*
 * Turns a GDI+ bitmap into a WPF BitmapSource by passing it through a GDI bitmap handle.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;
using System.Runtime.InteropServices;

namespace MobileTeaching
{
    /// <summary>
    /// 图像转换
    /// </summary>
    class ImageConvert
    {
        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="hObject">对象句柄</param>
        /// <returns></returns>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// 将Bitmap转换成BitmapSource
        /// </summary>
        /// <param name="bitmap">位图对象</param>
        /// <returns></returns>
        internal static BitmapSource BitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            IntPtr ip = bitmap.GetHbitmap();
            BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            // GetHbitmap creates a separate GDI object that the garbage collector does not
            // release. Deleting it after CreateBitmapSourceFromHBitmap has copied the pixels stops
            // each call from leaking one GDI handle.
            DeleteObject(ip);//清除该对象的句柄  
            return bitmapSource;
        }

    }
}
