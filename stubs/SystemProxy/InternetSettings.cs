// Stand-in for Windows' system proxy (WinINet's InternetSetOption with the per-connection proxy
// options): it writes the per-user values that setting keeps, ProxyEnable and ProxyServer under
// HKCU\...\Internet Settings (Mono keeps the registry in files), without notifying running programs.
using Microsoft.Win32;

namespace SystemProxy
{
    public static class InternetSettings
    {
        public const string Key = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";

        public static void SetProxy(string server)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(Key))
            {
                key.SetValue("ProxyServer", server);
                key.SetValue("ProxyEnable", 1);
            }
        }

        public static void ClearProxy()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(Key))
                key.SetValue("ProxyEnable", 0);
        }
    }
}
