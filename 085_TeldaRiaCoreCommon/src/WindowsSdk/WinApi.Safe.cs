/*
 * Wraps user32 calls so that a system without user32 gets a fallback value instead of an
 * exception. SendMessageSafe gives 0 there, and SetForegroundWindowSafe defers to
 * SetForegroundWindow in the other part of this class.
 */
using System;
using System.Runtime.InteropServices;

namespace TeldaRia.Core.Common.WindowsSdk
{
    public static partial class WinApi
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr NativeSendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// SendMessage that gives 0 instead of throwing where user32 is missing.
        /// </summary>
        public static int SendMessageSafe(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            // Only missing-library and missing-entry-point errors are caught; any other exception
            // propagates to the caller.
            try
            {
                return NativeSendMessage(hWnd, msg, wParam, lParam).ToInt32();
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return 0;
            }
        }

        public static bool SetForegroundWindowSafe(IntPtr hWnd)
        {
            return SetForegroundWindow(hWnd);
        }
    }
}
