/*
 * Runs the platform's exit path in a separate AppDomain and checks its cleanup. The test copies
 * the built Terminator tool into a temp root, starts the platform server on 17181, a node service
 * on 7017 and a sleep process, and opens class 3001 so a second open is refused. ExitPlatform, run
 * in the new domain, points the platform at that server, signs in teacher 1001, registers the
 * sleep process and calls Exit. Afterwards the sleep process and node must end and the class must
 * open again from another address.
 */
using System;
using System.Diagnostics;
using System.IO;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Interface.Model.User;
using PlatformApp = TeldaRia.Core.Platform.App;
using TeldaRia.Terminator.Zalbenix.Model;
using Valtetro.RestLib;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.Terminator
{
    /// <summary>Alone: the terminator stops whatever listens on 7017 (026 hard-wires it) and kills by name.</summary>
    [CollectionDefinition("Terminator", DisableParallelization = true)]
    public class TerminatorCollection { }

    [Collection("Terminator")]
    public class ExitCleanupTests
    {
        /// <summary>
        /// Given to the test's WebClient here and written into the platform's config inside the new
        /// domain.
        /// </summary>
        private const string Host = "http://127.0.0.1:17181/";

        /// <summary>
        /// Asks the server to open class 3001 for user 1001 from the given address; it returns the
        /// server's result flag.
        /// </summary>
        private static bool Open(string ip)
        {
            var request = WebRequest.Create("zalbenix_open", "appRequest");
            request.AddWebParam("classId", "3001");
            request.AddWebParam("userId", "1001");
            request.AddWebParam("ipAddr", ip);
            return new WebClient(Host).Execute<ServerResult>(request).Entity.result;
        }

        /// <summary>Runs in the platform's own domain: the teacher 1001 signed in, one helper program started.</summary>
        private static void ExitPlatform()
        {
            var domain = AppDomain.CurrentDomain;
            ConfigAppSettingsHelper.GetInstance().SetStringValue("host", Host);
            var app = PlatformApp.Instance;
            // The new domain has its own statics, so root and pid come through the domain's data
            // slots.
            GlobalVariant.Root = (string)domain.GetData("root");
            GlobalVariant.SetValue(GlobalObjDefine.UserInfo, new app_user { id = "1001" });
            // Registers the sleep process under the name sleep as a program the platform started.
            GlobalVariant.SetRunningProcess("sleep", (int)domain.GetData("pid"));
            app.Exit();
        }

        [Fact]
        public void ExitClosesClassroomEndsStartedProcessesAndStopsNode()
        {
            var repo = RepoPaths.Root;
            var root = Path.Combine(Path.GetTempPath(), "teldaria-exit-" + Guid.NewGuid().ToString("N"));
            var tool = Path.Combine(root, "Tools", "Terminator");
            foreach (var f in Directory.GetFiles(Path.Combine(repo, "dist", "Tools", "Terminator"), "*", SearchOption.AllDirectories))
            {
                // Keeps the sub-folder layout: the source prefix plus its separator is cut from
                // each path.
                var to = Path.Combine(tool, f.Substring(Path.Combine(repo, "dist", "Tools", "Terminator").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            Assert.False(PortOpen(7017), "7017 is taken: the terminator would stop someone else's node service");
            Process node = null, sleeper = null;
            // The using covers the try statement, so the server is stopped after the finally
            // block.
            using (new PlatformServer(17181, PlatformServer.ShippedData))
            try
            {
                node = Process.Start(new ProcessStartInfo("node", Script()) { UseShellExecute = false });
                sleeper = Process.Start(new ProcessStartInfo("sleep", "300") { UseShellExecute = false });
                // Node must be listening and still running before the classroom is opened.
                Assert.True(WaitFor(() => PortOpen()) && !node.HasExited);
                Assert.True(Open("10.0.0.1"));
                // A second address is refused while the class is open, which the last check relies
                // on.
                Assert.False(Open("10.0.0.2"));

                // A domain of its own with the platform's config file gives the platform separate
                // statics and settings.
                var domain = AppDomain.CreateDomain("platform", null, new AppDomainSetup {
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                    ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeldaRia.Core.Platform.exe.config") });
                domain.SetData("root", root);
                domain.SetData("pid", sleeper.Id);
                // Application.Exit ends the message loops of the thread it runs on: not the tests' own.
                var exit = new System.Threading.Thread(() => domain.DoCallBack(ExitPlatform));
                exit.Start();
                // Join returns once Exit has finished in the other domain.
                exit.Join();
                Assert.True(sleeper.WaitForExit(15000), "the started program ends");
                Assert.True(node.WaitForExit(15000), "node is stopped");
                // The second address is accepted once the exit has closed the class.
                Assert.True(WaitFor(() => Open("10.0.0.2")), "the classroom was closed");
            }
            finally
            {
                // Ends whatever is still running if an assertion failed.
                foreach (var p in new[] { node, sleeper })
                    if (p != null && !p.HasExited) p.Kill();
                Directory.Delete(root, true);
            }
        }
    }
}
