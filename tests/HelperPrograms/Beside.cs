using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;

namespace TeldaRia.Tests.HelperPrograms
{
    /// <summary>
    /// The helper programs load Plugins\RemoteControl.dll and Plugins\Communication.Impl.dll beside
    /// themselves (the build lays them out so); here beside the tests' copies of the programs.
    /// </summary>
    public static class Beside
    {
        private static readonly ConcurrentDictionary<string, Runner> Programs = new ConcurrentDictionary<string, Runner>();

        public static void LayOut()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory, plugins = Path.Combine(bin, "Plugins");
            Directory.CreateDirectory(plugins);
            foreach (var file in new[] { "RemoteControl.dll", "Communication.Impl.dll" })
            {
                string from = Path.Combine(bin, file), to = Path.Combine(plugins, file);
                if (!File.Exists(to) || File.GetLastWriteTimeUtc(from) > File.GetLastWriteTimeUtc(to)) File.Copy(from, to, true);
            }
        }

        /// <summary>
        /// Runs body as the program runs: in an application domain (one per program, kept) based at
        /// its install folder, dist\Plugins\Menus\&lt;tool&gt;, where it loads and composes its parts.
        /// The body captures nothing; what it returns comes back.
        /// </summary>
        public static string InInstallFolder(string tool, Func<string> body)
        {
            return Programs.GetOrAdd(tool, t =>
            {
                string dir = Path.Combine(RepoPaths.Dist, "Plugins", "Menus", t);
                return (Runner)AppDomain.CreateDomain(t, null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = Directory.GetFiles(dir, "*.exe.config").Single() })
                    .CreateInstanceFromAndUnwrap(new Uri(typeof(Runner).Assembly.CodeBase).LocalPath, typeof(Runner).FullName);
            }).Run(body);
        }

        public class Runner : MarshalByRefObject
        {
            public override object InitializeLifetimeService() => null;

            // A failure comes back as its text: xunit's exceptions do not cross domains.
            public string Run(Func<string> body)
            {
                try { return body(); }
                catch (Exception ex) { throw new Exception(ex.ToString()); }
            }
        }
    }
}
