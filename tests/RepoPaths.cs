using System;
using System.IO;
using Xunit;

// WinForms under Mono (libgdiplus, fontconfig) and the shared node port 7017 are not safe to use
// from several test collections at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TeldaRia.Tests
{
    /// <summary>The checkout the tests run in, and its install tree.</summary>
    public static class RepoPaths
    {
        public static readonly string Root = Find();

        public static string Dist
        {
            get { return Path.Combine(Root, "dist"); }
        }

        private static string Find()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "TeldaRia.slnx")))
                    return d.FullName;
            throw new DirectoryNotFoundException("TeldaRia.slnx");
        }
    }
}
