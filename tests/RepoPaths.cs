using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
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

        /// <summary>
        /// Runs a WinForms test body on a thread of its own: a quit that an Application.Exit left
        /// pending on a shared test thread would end its dialogs at once.
        /// </summary>
        public static void OnOwnThread(Action body)
        {
            Exception error = null;
            var thread = new Thread(() => { try { body(); } catch (Exception ex) { error = ex; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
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
