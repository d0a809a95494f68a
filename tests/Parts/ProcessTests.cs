/*
 * Checks the process helpers: MainProcessBinder raises its static exit event with the pid of a
 * watched process, and HoldProcessService starts a script again after it exits. TempDir and Run
 * are shared with the other test classes in this namespace.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using IProcessHold.Model;
using ProcessBind;
using ProcessHold;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.Parts
{
    public class ProcessTests
    {
        /// <summary>
        /// A random name under the temp path gives each caller its own folder.
        /// </summary>
        internal static string TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wt2parts-" + Path.GetRandomFileName())).FullName;

        /// <summary>
        /// Starts the program directly without a shell so the returned Process is the program
        /// itself.
        /// </summary>
        internal static Process Run(string file, string args) =>
            Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false });

        [Fact]
        public void MainProcessExitedFiresWithPidOfWatchedProcess()
        {
            // sleep 1 exits on its own after about a second, which gives the exit event something
            // to report.
            var p = Run("sleep", "1");
            int got = 0;
            var exited = new ManualResetEventSlim();
            Action<int> h = pid => { got = pid; exited.Set(); };
            // The handler is attached before registration so an exit reported during registration
            // is not missed.
            MainProcessBinder.MainProcessExited += h;
            try
            {
                MainProcessBinder.RegisterMainProcessExitEvent(p.Id);
                Assert.True(exited.Wait(10000));
                Assert.Equal(p.Id, got);
            }
            finally { MainProcessBinder.MainProcessExited -= h; }
        }

        [Fact]
        public void HeldProgramIsStartedAgainAfterItExits()
        {
            var dir = TempDir();
            string script = Path.Combine(dir, "held.sh"), log = Path.Combine(dir, "log");
            // Each run appends one line to the file named by its first argument, so the line count
            // is the number of starts.
            File.WriteAllText(script, "#!/bin/sh\necho run >> \"$1\"\n");
            Run("chmod", "+x " + script).WaitForExit();
            // The log path is passed as the script's argument.
            new HoldProcessService().HoldProcess(new ProcessRestartEventArgs(script, log));
            try
            {
                // Two or more lines mean the script ran again after its first run ended.
                Assert.True(WaitFor(() => File.Exists(log) && File.ReadAllLines(log).Length >= 2, 25000));
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
