using System.Configuration;
using System.IO;
using TeldaRia.Terminator.Common;
using Xunit;

namespace TeldaRia.Tests.Parts
{
    public class ProcessKillerTests
    {
        [Fact]
        public void KillEndsProcessesNamedInKillProcessXml()
        {
            var dir = Directory.CreateDirectory(ConfigurationManager.AppSettings["configDir"]).FullName;
            File.WriteAllText(Path.Combine(dir, "KillProcess.xml"), "<pros><pro name=\"trkillme.exe\" type=\"1\"/></pros>");
            File.Copy("/bin/sleep", Path.Combine(dir, "trkillme"));
            File.Copy("/bin/sleep", Path.Combine(dir, "trkeepme"));
            var kill = ProcessTests.Run(Path.Combine(dir, "trkillme"), "60");
            var keep = ProcessTests.Run(Path.Combine(dir, "trkeepme"), "60");
            try
            {
                ProcessKiller.Kill();
                Assert.True(kill.WaitForExit(10000));
                Assert.False(keep.HasExited);
            }
            finally
            {
                if (!kill.HasExited) kill.Kill();
                keep.Kill();
                Directory.Delete(dir, true);
            }
        }
    }
}
