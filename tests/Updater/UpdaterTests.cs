using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.Updater
{
    /// <summary>Runs inside the updater's domain: reads every update dialog shown and presses the left of its button panel (OK).</summary>
    public class Clicker : MarshalByRefObject
    {
        /// <summary>
        /// Collected dialog texts, one line per dialog. Because Clicker derives from
        /// MarshalByRefObject, Run reads this field through the proxy, so it sees the copy in the
        /// updater's domain.
        /// </summary>
        public string Seen = "";

        /// <summary>
        /// Returns at once; the polling thread is a background thread, so it never keeps the
        /// process alive.
        /// </summary>
        public void Start()
        {
            new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        // ToList takes a snapshot, because closing a form changes
                        // Application.OpenForms while it is being walked. Invoke runs the read and
                        // Close on the form's own UI thread.
                        foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                            f.Invoke((Action)(() =>
                            {
                                // MessageBox.Show under Mono: its text, then closed.
                                Seen += f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f) + "\n";
                                f.Close();
                            }));
                        // For this dialog, every Label text is joined with "|". The private
                        // mouse-down handler of the button panel is then called with a left click
                        // at (5,5), which the summary says is the OK button.
                        foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxDlg" && f.Visible).ToList())
                            f.Invoke((Action)(() =>
                            {
                                Seen += string.Join("|", f.Controls.OfType<Label>().Select(l => l.Text)) + "\n";
                                // Reflection on a private member name: if the member is absent,
                                // GetMethod returns null and Invoke throws a
                                // NullReferenceException, which the catch below does not handle.
                                f.GetType().GetMethod("btnPan_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                                    .Invoke(f, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                            }));
                    }
                    catch (InvalidOperationException) { }
                    // InvalidOperationException is swallowed, including ObjectDisposedException,
                    // which derives from it, so a form closing mid-pass is simply retried on the
                    // next pass 100 ms later.
                    Thread.Sleep(100);
                }
            }) { IsBackground = true }.Start();
        }
    }

    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with this one.
    /// </summary>
    [Collection("Terminator")]
    public class UpdaterTests
    {
        /// <summary>
        /// ApplicationBase and ConfigurationFile make the updater load its assemblies and its
        /// exe.config from dir. The working directory is process-wide, so it is switched to dir
        /// only while the updater runs and is restored in finally, even if the wait times out. The
        /// result is the Clicker's text, which is empty when no dialog appeared.
        /// </summary>
        private static string Run(string dir, string arg)
        {
            var domain = AppDomain.CreateDomain("updater", null, new AppDomainSetup {
                ApplicationBase = dir, ConfigurationFile = Path.Combine(dir, "Teacher.DorlaTo.Updater.exe.config") });
            var clicker = (Clicker)domain.CreateInstanceFromAndUnwrap(typeof(Clicker).Assembly.Location, typeof(Clicker).FullName);
            clicker.Start();
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            // The whole argument is passed as one string. In the test it is mode, app folder and
            // exe name joined with "$".
            var main = new Thread(() => domain.ExecuteAssembly(Path.Combine(dir, "Teacher.DorlaTo.Updater.exe"), new[] { arg }));
            // WinForms dialogs need a single-threaded apartment.
            main.SetApartmentState(ApartmentState.STA);
            main.Start();
            // Join returns false after 60 s, which fails the assert.
            try { Assert.True(main.Join(60000), "the updater ends"); }
            finally { Environment.CurrentDirectory = cwd; }
            return clicker.Seen;
        }

        [Fact]
        public void NewerVersionIsOfferedDownloadedUnpackedAndStartedElseUpToDateOrSilent()
        {
            // A fresh folder per run, laid out as in the shipped dist tree: Tools/Update, Config
            // and bin/updateconfig under one root.
            var root = Path.Combine(Path.GetTempPath(), "teldaria-update-" + Guid.NewGuid().ToString("N"));
            var tool = Path.Combine(root, "Tools", "Update");
            var app = Path.Combine(root, "app");
            Directory.CreateDirectory(tool);
            Directory.CreateDirectory(app);
            foreach (var f in Directory.GetFiles(Path.Combine(RepoPaths.Dist, "Tools", "Update")))
                File.Copy(f, Path.Combine(tool, Path.GetFileName(f)));
            Directory.CreateDirectory(Path.Combine(root, "Config"));
            File.WriteAllText(Path.Combine(root, "Config", "dorlato.app.config"),
                File.ReadAllText(Path.Combine(RepoPaths.Dist, "Config", "dorlato.app.config")).Replace("127.0.0.1:7018", "127.0.0.1:17182"));
            var version = Path.Combine(root, "bin", "updateconfig", "update.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(version));
            File.Copy(Path.Combine(RepoPaths.Dist, "bin", "updateconfig", "update.xml"), version);
            // The server's update entry offers version 9.1 and points its package at the stub
            // update.zip.
            File.WriteAllText(Path.Combine(root, "data.json"), "{\"teachers\":[],\"update\":{\"packageVersion\":\"9.1\",\"description\":\"1、修复2、新增\",\"file\":\""
                + Path.Combine(RepoPaths.Root, "stubs", "update", "bin", "update.zip") + "\"}}");
            // Snapshot of /MBupdate taken before the run. If it is null, the folder did not exist
            // and is removed whole in finally; otherwise only subfolders added by the test are
            // removed.
            var mb = Directory.Exists("/MBupdate") ? Directory.GetDirectories("/MBupdate") : null;
            var server = new PlatformServer(17182, Path.Combine(root, "data.json"));
            try
            {
                // Mode 0 with the shipped update.xml: the dialog shows the new version number 9.1.
                Assert.Contains("新版本号：9.1", Run(tool, "0$" + app + "$NoSuch.exe"));
                Assert.True(WaitFor(() => File.Exists(Path.Combine(app, "update.log")) && File.ReadAllLines(Path.Combine(app, "update.log")).Length == 4), "update.exe ran");
                var log = File.ReadAllLines(Path.Combine(app, "update.log"));
                Assert.Equal(new[] { app, Path.Combine(app, "NoSuch.exe") }, log.Skip(1).Take(2));
                Assert.True(File.Exists(Path.Combine(log[0], "update.zip")) && File.Exists(Path.Combine(log[0], "update.exe")));

                // A package that is no zip: the error is shown, the updater ends and starts nothing.
                server.Dispose();
                var bad = Path.Combine(root, "bad.zip");
                File.WriteAllText(bad, "no zip");
                File.WriteAllText(Path.Combine(root, "data.json"), File.ReadAllText(Path.Combine(root, "data.json")).Replace(Path.Combine(RepoPaths.Root, "stubs", "update", "bin", "update.zip"), bad));
                server = new PlatformServer(17182, Path.Combine(root, "data.json"));
                // Same mode 0 run, but the server now hands out the non-zip file.
                var seen = Run(tool, "0$" + app + "$NoSuch.exe");
                Assert.Contains("更新包解压出错", seen);
                // The download itself succeeds, so only the unpack error may appear.
                Assert.DoesNotContain("更新程序下载出错", seen);

                // The local version now equals the server's 9.1. Mode 0 then reports that the
                // system is up to date, and mode 1 shows nothing.
                File.WriteAllText(version, "<update><version>9.1</version></update>");
                Assert.Contains("您的系统已是最新版本", Run(tool, "0$" + app + "$NoSuch.exe"));
                Assert.Equal("", Run(tool, "1$" + app + "$NoSuch.exe"));
                server.Dispose();
                // With the server disposed, mode 1 still shows the connection failure.
                Assert.Contains("无法连接到服务器！", Run(tool, "1$" + app + "$NoSuch.exe"));
            }
            finally
            {
                server.Dispose();
                Directory.Delete(root, true);
                if (mb == null) { if (Directory.Exists("/MBupdate")) Directory.Delete("/MBupdate", true); }
                else foreach (var d in Directory.GetDirectories("/MBupdate").Except(mb)) Directory.Delete(d, true);
            }
        }
    }
}
