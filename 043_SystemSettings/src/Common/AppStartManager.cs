/*
 * Turns starting a program at user sign-in on or off by adding or removing one value in the
 * current user's Run key in the Windows registry. Any exception is swallowed, so callers get no
 * sign of failure.
 */
using Microsoft.Win32;
using System;

namespace SystemSettings.Common
{
    /// <summary>
    /// 按指定参数启动应用程序
    /// </summary>
    public sealed class AppStartManager
    {
        /// <summary>
        /// 设置程序开机启动
        /// </summary>
        /// <param name="isAuto">是否</param>
        ///  <param name="appPath">应用程序路径</param>
        public static void AutoStart(bool isAuto, string appPath)
        {
            try
            {
                // Both branches open the Run key with CreateSubKey, which creates the key if it is
                // absent and opens it writable. The same call therefore serves both adding and
                // removing.
                if (isAuto)
                {
                    RegistryKey currentUser = Registry.CurrentUser;
                    RegistryKey run = currentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                    // The value name is fixed, so repeated calls overwrite one entry rather than
                    // adding another.
                    run.SetValue(@"valtetro", appPath);
                    run.Close();
                    currentUser.Close();
                }
                else
                {
                    RegistryKey currentUser = Registry.CurrentUser;
                    RegistryKey run = currentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                    // Passing false means a value that is already missing is not treated as an
                    // error.
                    run.DeleteValue("valtetro", false);
                    run.Close();
                    currentUser.Close();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
