/*
 * Runs the built AnalogMouseEventService.exe under Mono from the dist folder, passing a
 * Base64-encoded JSON argument that names a parent process id and a port. While the parent lives,
 * the service must open the port. Once the parent is killed, it must exit within 15 seconds. A
 * port of 0 must make it exit and write a rejection to its log. WaitFor and PortOpen come from
 * NodeServiceFixture through the static using.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.AnalogMouseEvent
{
    public class AnalogMouseEventServiceTests
    {
        static readonly string Dir = Path.Combine(RepoPaths.Dist, "Service", "AnalogMouseEventService");

        static Process Run(string arg) => Process.Start(new ProcessStartInfo("mono", "AnalogMouseEventService.exe " + arg) { WorkingDirectory = Dir, UseShellExecute = false });

        [Fact]
        public void ListensUntilParentEndsAndRejectsBadArgument()
        {
            const int port = 47231;
            // A sleep process stands in as the main process, and killing it is the event the
            // service must notice.
            using (var parent = Process.Start("sleep", "60"))
            using (var service = Run(Convert.ToBase64String(Encoding.UTF8.GetBytes("{'MainProcessId':" + parent.Id + ",'Port':" + port + "}"))))
            {
                try
                {
                    Assert.True(WaitFor(() => PortOpen(port)));
                    Assert.False(service.HasExited);
                    parent.Kill();
                    Assert.True(service.WaitForExit(15000));
                }
                finally { if (!service.HasExited) service.Kill(); }
            }
            // The log is read only after the bad run has exited, so its rejection line has already
            // been written.
            var log = Path.Combine(Dir, "log", "log.txt");
            using (var bad = Run(Convert.ToBase64String(Encoding.UTF8.GetBytes("{'MainProcessId':1,'Port':0}"))))
                Assert.True(bad.WaitForExit(15000));
            Assert.Contains("传入的端口号:0不正确", File.ReadAllText(log));
        }
    }
}
