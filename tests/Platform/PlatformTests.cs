/*
 * Covers the platform's start, exit and crash paths against a private root folder that the
 * constructor installs and Dispose removes. The constructor also inserts a teaching record whose
 * EndTime the exit and crash tests check. The start test launches the built platform under mono
 * and reads new log lines until the start marker appears. The exit test fakes the terminator tool
 * as a shell script that saves its argument, so the JSON handed to the tool can be inspected.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;
using Xunit;

namespace TeldaRia.Tests.Platform
{
    /// <summary>The platform's start, exit and crash paths (001).</summary>
    [Collection("Data")]
    public class PlatformTests : IDisposable
    {
        /// <summary>
        /// Holds the root in use before the test so Dispose can put it back.
        /// </summary>
        private readonly string _oldRoot;
        private readonly string _root = Path.Combine(Path.GetTempPath(), "teldaria-platform-" + Guid.NewGuid().ToString("N"));

        public PlatformTests()
        {
            // Forces the App singleton to be built before Root is redirected.
            Core.Platform.App.Instance.ToString();
            _oldRoot = GlobalVariant.Root;
            GlobalVariant.Root = _root;
            // A record with StartTime 1 and no end; the exit and crash paths must set its EndTime.
            GlobalVariant.TeachRecordID = TeachRecordService.Instance.Insert(new TeachRecord { StartTime = 1, ClassID = "c1" });
        }

        public void Dispose()
        {
            GlobalVariant.Root = _oldRoot;
            Directory.Delete(_root, true);
        }

        [Fact]
        public void StartShowsClassListAfterComposingPluginsAndPermissions()
        {
            // The platform writes its log to this path under the local application data folder.
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "beikedashi_xulrunner", "mobileteaching", "log", "log.txt");
            // Only text written after this offset belongs to this run.
            long seen = File.Exists(log) ? new FileInfo(log).Length : 0;
            var info = new ProcessStartInfo("mono", "TeldaRia.Core.Platform.exe") { WorkingDirectory = RepoPaths.Dist, UseShellExecute = false };
            using (var platform = Process.Start(info))
            {
                try
                {
                    string text = "";
                    // Polls every 100 ms, up to 300 times or about 30 seconds, until the start
                    // marker is read.
                    for (int i = 0; i < 300 && !text.Contains("启动框架"); i++)
                    {
                        Thread.Sleep(100);
                        // ReadWrite sharing allows reading while the platform still has the log
                        // open for writing.
                        using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            stream.Seek(seen, SeekOrigin.Begin);
                            text = new StreamReader(stream).ReadToEnd();
                        }
                    }
                    Assert.Contains("框架初始化完成", text);
                    Assert.Contains("权限模块已加载", text);
                    Assert.Contains("启动框架", text);
                    // A platform still running after 3 seconds has stayed on its view instead of
                    // exiting.
                    Assert.False(platform.WaitForExit(3000), "the platform ended instead of showing the ClassList view");
                }
                finally
                {
                    if (!platform.HasExited)
                        platform.Kill();
                }
            }
        }

        [Fact]
        public void ExitEndsTeachingRecordAndStartsCleanupToolWithRunningProcesses()
        {
            // The terminator is looked up under the redirected root; this script writes its first
            // argument to args.txt beside itself.
            string tool = Path.Combine(_root, "Tools", "Terminator", "TeldaRia.Tool.Terminator.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(tool));
            File.WriteAllText(tool, "#!/bin/sh\nprintf '%s' \"$1\" > \"$(dirname \"$0\")/args.txt\"\n");
            Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();
            // A registered running process whose id must appear in the tool's ProcessIds.
            GlobalVariant.SetRunningProcess("RandomCall", 4242);
            try
            {
                // Application.Exit ends the message loops of the thread it runs on: not the tests' own.
                var exit = new Thread(() => Core.Platform.App.Instance.Exit());
                exit.Start();
                exit.Join();
            }
            finally
            {
                GlobalVariant.RemoveRunningProcess("RandomCall");
            }
            // The tool is started asynchronously, so the file is polled for up to about 5 seconds.
            string args = Path.Combine(_root, "Tools", "Terminator", "args.txt");
            for (int i = 0; i < 50 && !File.Exists(args); i++)
                Thread.Sleep(100);
            // The argument uses single quotes, so they are turned into double quotes before
            // parsing it as JSON.
            var parameter = JObject.Parse(File.ReadAllText(args).Replace('\'', '"'));
            Assert.Equal("http://127.0.0.1:7118/", (string)parameter["Host"]);
            Assert.Equal("0", (string)parameter["Uid"]);
            Assert.Contains("4242", parameter["ProcessIds"].Select(p => (string)p));
            Assert.NotEqual(0, TeachRecordService.Instance.GetLastClass().EndTime);
            bool deviceOpen;
            // The device state is read before OpenDevice runs, and it must report the device as
            // closed after exit.
            AppService.Instance.AnswerDevice.CheckDevice(out deviceOpen);
            AppService.Instance.AnswerDevice.OpenDevice();
            Assert.False(deviceOpen);
        }

        [Fact]
        public void UnhandledExceptionEndsTeachingRecord()
        {
            // Calls the private unhandled-exception handler directly with a terminating exception,
            // as the runtime would.
            typeof(Core.Platform.Program).GetMethod("NewDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { this, new UnhandledExceptionEventArgs(new InvalidOperationException("crash"), true) });
            Assert.NotEqual(0, TeachRecordService.Instance.GetLastClass().EndTime);
        }
    }
}
