/*
 * Exposes the user32 SetForegroundWindow call as a static method; the private constructor keeps
 * the class from being instantiated.
 */
using System;
using System.Runtime.InteropServices;

namespace MobileTeaching
{
    /// <summary>
    /// windows32Api调用辅助类
    /// </summary>
    public class Win32Api
    {
        // 导入Windows API的SetForegroundWindow函数
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        private Win32Api()
        {
        }
    }
}
