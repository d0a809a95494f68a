using System;
using System.IO;

namespace TeldaRia.Tests.HelperPrograms
{
    /// <summary>
    /// The helper programs load Plugins\RemoteControl.dll and Plugins\Communication.Impl.dll beside
    /// themselves (the build lays them out so); here beside the tests' copies of the programs.
    /// </summary>
    public static class Beside
    {
        public static void LayOut(string programDir = null, params string[] files)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory, plugins = Path.Combine(programDir ?? bin, "Plugins");
            Directory.CreateDirectory(plugins);
            foreach (var file in files.Length > 0 ? files : new[] { "RemoteControl.dll", "Communication.Impl.dll" })
            {
                string from = Path.Combine(bin, file), to = Path.Combine(plugins, file);
                if (!File.Exists(to) || File.GetLastWriteTimeUtc(from) > File.GetLastWriteTimeUtc(to)) File.Copy(from, to, true);
            }
        }
    }
}
