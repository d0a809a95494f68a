/*
 * Starts two copies of sleep under different names, lists only one of them in KillProcess.xml, and
 * runs ProcessKiller.Kill in a separate AppDomain whose configuration points configDir at that
 * folder. The listed process must exit and the unlisted one must keep running.
 */
using System;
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
            // A unique folder per run keeps the XML, the config and the copied programs apart from
            // other runs.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "teldaria-kill-" + Guid.NewGuid().ToString("N"))).FullName;
            // An entry without its type is still killed, and one without a name is passed over.
            File.WriteAllText(Path.Combine(dir, "KillProcess.xml"), "<pros><pro name=\"trkillme.exe\"/><pro type=\"1\"/></pros>");
            // The terminator's own settings: configDir names the folder of KillProcess.xml.
            string config = Path.Combine(dir, "terminator.config");
            File.WriteAllText(config, "<configuration><appSettings><add key=\"configDir\" value=\"" + dir + "\" /></appSettings></configuration>");
            // Two copies of the same program differ only in name, so the name alone decides which
            // is killed; the listed name ends in .exe while the running copy does not.
            File.Copy("/bin/sleep", Path.Combine(dir, "trkillme"));
            File.Copy("/bin/sleep", Path.Combine(dir, "trkeepme"));
            var kill = ProcessTests.Run(Path.Combine(dir, "trkillme"), "60");
            var keep = ProcessTests.Run(Path.Combine(dir, "trkeepme"), "60");
            // A new domain is needed because the configuration file is fixed when a domain is
            // created, and Kill reads configDir from it.
            var domain = AppDomain.CreateDomain("terminator", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                // Kill runs inside that domain, so it reads the domain's configuration instead of
                // the test runner's.
                domain.DoCallBack(ProcessKiller.Kill);
                Assert.True(kill.WaitForExit(10000));
                // The copy missing from the list is still alive after the listed one has exited.
                Assert.False(keep.HasExited);
            }
            finally
            {
                // Cleanup unloads the domain and stops any copy still running before deleting the
                // folder that holds their executables.
                AppDomain.Unload(domain);
                if (!kill.HasExited) kill.Kill();
                keep.Kill();
                Directory.Delete(dir, true);
            }
        }
    }
}
