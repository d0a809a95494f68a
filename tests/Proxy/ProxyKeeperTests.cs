/*
 * Runs the proxy keeper under mono against a sleep process standing as the platform and a
 * temporary proxy.json listing two proxies. Only the second proxy accepts connections, and the
 * keeper must write it to the user's Internet settings, keep reconnecting to it on a timer, and
 * turn the proxy off and exit once the platform process ends. The user's earlier proxy values are
 * read first and restored at the end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using SystemProxy;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;
using Xunit;

namespace TeldaRia.Tests.Proxy
{
    /// <summary>In the Terminator collection (alone): the system proxy is the user's one.</summary>
    [Collection("Terminator")]
    public class ProxyKeeperTests
    {
        /// <summary>
        /// Gives null when the settings key or the value is missing.
        /// </summary>
        private static object Setting(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(InternetSettings.Key))
                return key?.GetValue(name);
        }

        [Fact]
        public void KeeperAppliesUsableProxyRechecksItAndEndsWithThePlatform()
        {
            // Saved so the finally block can restore or remove the user's values.
            object oldServer = Setting("ProxyServer"), oldEnable = Setting("ProxyEnable");
            var dir = Path.Combine(Path.GetTempPath(), "teldaria-proxy-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The keeper runs from this folder, so its files and the proxy.json written beside
            // them are used together.
            foreach (var f in Directory.GetFiles(Path.Combine(RepoPaths.Dist, "Tools", "WinProxy")))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            // Nothing listens on port 1, so only the second entry can be chosen.
            File.WriteAllText(Path.Combine(dir, "proxy.json"), "{\"proxies\":[{\"url\":\"127.0.0.1:1\"},{\"url\":\"127.0.0.1:17183\"}]}");
            var proxy = new TcpListener(IPAddress.Loopback, 17183);
            proxy.Start();
            int checks = 0;
            // Counts every connection to the proxy; Stop makes AcceptTcpClient throw a
            // SocketException, which ends the loop.
            new Thread(() => { try { while (true) { proxy.AcceptTcpClient().Close(); Interlocked.Increment(ref checks); } } catch (SocketException) { } }) { IsBackground = true }.Start();
            var platform = Process.Start(new ProcessStartInfo("sleep", "120") { UseShellExecute = false });
            // The keeper receives the platform's process id and ends when that process ends.
            var keeper = Process.Start(new ProcessStartInfo("mono", $"Teldaria.WinProxy.exe {platform.Id}") { WorkingDirectory = dir, UseShellExecute = false });
            try
            {
                Assert.True(WaitFor(() => "127.0.0.1:17183".Equals(Setting("ProxyServer")) && 1.Equals(Setting("ProxyEnable"))), "proxy applied");
                // A second connection shows the proxy was checked again after it was applied.
                Assert.True(WaitFor(() => checks >= 2, 25000), "re-checked on the timer");
                platform.Kill();
                Assert.True(keeper.WaitForExit(10000), "ends with the platform");
                // Once the keeper has ended, the proxy is turned off.
                Assert.Equal(0, Setting("ProxyEnable"));
            }
            finally
            {
                foreach (var p in new[] { platform, keeper })
                    if (!p.HasExited) p.Kill();
                proxy.Stop();
                Directory.Delete(dir, true);
                // Restores the earlier values, deleting any that did not exist before.
                using (var key = Registry.CurrentUser.CreateSubKey(InternetSettings.Key))
                {
                    if (oldServer == null) key.DeleteValue("ProxyServer", false); else key.SetValue("ProxyServer", oldServer);
                    if (oldEnable == null) key.DeleteValue("ProxyEnable", false); else key.SetValue("ProxyEnable", oldEnable);
                }
            }
        }
    }
}
