/*
 * Drives the toolbar's menu buttons end to end and checks what each click starts, posts or
 * changes. A run-wide menu list pairs composed plug-ins with their permission entries and
 * registers each one with the button state manager; every test instance wraps that list in its own
 * ButtonViewModelInvoker. Each instance swaps the global root, user, class and app for its own
 * values, logs state changes as "Key:Selected" strings, and restores the old values on Dispose.
 * Clicks start shell scripts that write their arguments, working folder and pid to files and then
 * wait for a stop file. Clicks that raise a message box run on their own STA thread, where a timer
 * answers the box.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IProcessHold;
using IProcessHold.Model;
using Microsoft.Win32;
using StateManager.Interface.Model;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Common.UAC;
using TeldaRia.Core.Control.Controls;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Interface.Model.Permission;
using TeldaRia.Core.Interface.Model.User;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.Tests.RemoteCommands;
using TeldaRia.View.Main;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.Menus
{
    /// <summary>
    /// The toolbar's menus as the program builds them: 016 composes Plugins\Platform and pairs its
    /// Permission.json with the plug-ins, the buttons are registered with 041, and each click goes
    /// through 082's ButtonViewModelInvoker. Programs the menus start are recording stand-ins under
    /// a temporary GlobalVariant.Root.
    /// </summary>
    [Collection("NodeService")]
    public class MenuTests : IDisposable, IApp
    {
        /// <summary>
        /// Built once for the whole run and shared by every instance: the directory catalog is
        /// added first so the permission module and menus can be composed from it, and the list is
        /// read with an empty argument, unlike the JSON given in
        /// PermissionJsonFromTheServerGivesItsEntries.
        /// </summary>
        private static readonly Lazy<List<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>>> Permitted =
            new Lazy<List<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>>>(() =>
            {
                // This has to come before LoadPermissionModuleAsync, because the permission module
                // and the menu view models are taken from this catalog.
                PartLoader.AddDirectoryCatalog(Path.Combine(RepoPaths.Dist, "Plugins", "Platform"));
                PermissionLoadHelper.Instance.LoadPermissionModuleAsync().Wait();
                // The app centre the RenJiao entry is checked with (tests/Config: services on 7118).
                using (new PlatformServer(7118, PlatformServer.ShippedData))
                {
                    var menus = PermissionLoadHelper.Instance.PermissionCom.GetMenus(string.Empty).ToList();
                    // Each menu is registered under its permission name with that entry's Enable
                    // flag, so later StateChanged events carry keys such as "Exit" or
                    // "LockScreen".
                    ButtonStateManager.Instance.StateManager.Value.Register(menus.Select(m => new MenuInfo { Key = m.Item2.Name, SyncInfo = new SyncInfo { Enabled = m.Item2.Enable } }).ToArray());
                    // The server on 7118 is disposed as soon as the list is returned, so it is up
                    // only while GetMenus runs.
                    return menus;
                }
            });

        // The platform's own start values (Root, App, MainProcessId) before each test replaces some.
        static MenuTests() => Core.Platform.App.Instance.ToString();

        /// <summary>
        /// The field initializers below run before the constructor body, so they capture the global
        /// values that the constructor then overwrites and Dispose restores.
        /// </summary>
        private readonly NodeServiceFixture _f;
        private readonly string _root = Path.Combine(Path.GetTempPath(), "teldaria-menus-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldRoot = GlobalVariant.Root;
        private readonly IApp _oldApp = GlobalVariant.GetValue<IApp>(GlobalObjDefine.App);
        private readonly app_user _oldUser = GlobalVariant.GetUser();
        private readonly ClassModel _oldClass = GlobalVariant.CurrentClass;
        /// <summary>
        /// StateChanged handlers write to this queue while WaitFor polls it, so a concurrent queue
        /// is used.
        /// </summary>
        private readonly ConcurrentQueue<string> _states = new ConcurrentQueue<string>();
        private readonly ButtonViewModelInvoker _invoker;
        /// <summary>
        /// Incremented by Exit, which the platform reaches through GlobalObjDefine.App once this
        /// instance is registered there.
        /// </summary>
        private int _exits;

        public MenuTests(NodeServiceFixture f)
        {
            _f = f;
            // CreateDirectory returns the DirectoryInfo, so the root is set to the folder's full
            // path. Scripts and user data written later land under it.
            GlobalVariant.Root = Directory.CreateDirectory(_root).FullName;
            GlobalVariant.SetValue(GlobalObjDefine.UserInfo, new app_user { id = "1001", name = "张老师", org_account = "org1" });
            GlobalVariant.CurrentClass = new ClassModel { class_id = "3001", class_name = "三年级一班" };
            // Registering the test itself as the app lets ExitAsksAndEndsTheAppOnOk count Exit
            // calls in _exits.
            GlobalVariant.SetValue<IApp>(GlobalObjDefine.App, this);
            _invoker = new ButtonViewModelInvoker(Permitted.Value);
            // The state manager is a singleton that outlives the test, so Dispose must remove this
            // handler. Otherwise finished instances would keep adding to their queues.
            ButtonStateManager.Instance.StateManager.Value.StateChanged += OnStateChanged;
        }

        public void Dispose()
        {
            ButtonStateManager.Instance.StateManager.Value.StateChanged -= OnStateChanged;
            GlobalVariant.SetValue(GlobalObjDefine.App, _oldApp);
            GlobalVariant.SetValue(GlobalObjDefine.UserInfo, _oldUser);
            GlobalVariant.CurrentClass = _oldClass;
            GlobalVariant.Root = _oldRoot;
            // The delete is recursive, so it also removes the scripts that StandIn wrote under the
            // temporary root.
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// For example, a LockScreen button turned off is logged as "LockScreen:False", because
        /// bool.ToString gives "True" or "False".
        /// </summary>
        private void OnStateChanged(MenuInfo m) => _states.Enqueue(m.Key + ":" + m.SyncInfo.Selected);

        public event Action BeforeExit;
        public event Action BeforeInit;
        public void Init() { }
        public void Start() { }
        public void LoginOut() { }
        /// <summary>
        /// Of the IApp members, only Exit records anything; the others do nothing.
        /// </summary>
        public void Exit() => _exits++;

        /// <summary>A program stand-in that records its arguments, folder and pid, then runs until told to stop.</summary>
        private static string StandIn(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The script writes one argument per line to args, then its working folder to pwd, and
            // its pid to pid last. It then checks for a stop file every 0.05 s for up to 300
            // rounds, about 15 s.
            File.WriteAllText(file, "#!/bin/sh\nd=$(dirname \"$0\")\nfor a in \"$@\"; do printf '%s\\n' \"$a\"; done > \"$d/args\"\npwd > \"$d/pwd\"\necho $$ > \"$d/pid\"\n" +
                "i=0; while [ ! -f \"$d/stop\" ] && [ $i -lt 300 ]; do sleep 0.05; i=$((i+1)); done\n");
            // Makes the script executable so the menu can start it as a program.
            Process.Start("chmod", "+x \"" + file + "\"").WaitForExit();
            return Path.GetDirectoryName(file);
        }

        /// <summary>
        /// Clicks, on a thread of its own (another test's Application.Exit leaves a quit pending on
        /// its thread), and answers the message box that shows with the button of this text.
        /// </summary>
        private static List<string> ClickAnswering(string button, Func<bool> click)
        {
            // The timer's Tick runs on this thread's message loop, so it fires only while click()
            // is pumping messages, for example inside a modal message box. That is why click runs
            // on the same thread as the timer.
            var shown = new List<string>();
            bool clicked = false;
            var thread = new Thread(() =>
            {
                int ticks = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    var dlg = Application.OpenForms.OfType<MessageBoxDlg>().FirstOrDefault();
                    // Only a visible PictureButton whose Text equals the requested answer is
                    // clicked.
                    var btn = dlg?.Controls.OfType<PictureButton>().FirstOrDefault(b => b.Visible && b.Text == button);
                    if (btn != null)
                    {
                        // The box's message text is saved before the click so the caller can
                        // assert which question was asked.
                        shown.Add(dlg.Controls.Find("lblMsg", true)[0].Text);
                        ((IButtonControl)btn).PerformClick();
                    }
                    // The timer gives up after 100 ticks of 100 ms, about 10 s, and closes any
                    // dialog left open. This stays well inside the 30 s Join below.
                    if (btn != null || ++ticks > 100)
                    {
                        timer.Dispose();
                        dlg?.Close();
                    }
                };
                timer.Start();
                clicked = click();
                timer.Dispose();
            });
            // STA is needed on this thread to show WinForms dialogs.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(30000));
            Assert.True(clicked);
            return shown;
        }

        [Fact]
        public void PermissionListPairsEntriesWithPluginsOfTheirNames()
        {
            var menus = Permitted.Value;
            // Every permission entry must be paired with the plug-in whose export name equals its
            // own.
            Assert.All(menus, m => Assert.Equal(m.Item2.Name, m.Item1.Metadata.Name));
            var mine = new[] { "MobileTeaching", "LockScreen", "ScreenBroadcast", "AnswerFirst", "RandomCall", "Grouping", "Tablet", "Tools",
                "Countdown", "SearchlightTool", "CurtainTool", "ScreenRecord", "ScreenRecovder", "More", "MyCourseware", "Interaction", "ClassroomFile", "Exit" };
            // Where keeps the list's order, so this checks both that all these names are present
            // and that they appear in exactly this order.
            Assert.Equal(mine, menus.Select(m => m.Item2.Name).Where(mine.Contains));
            var more = menus.Single(m => m.Item2.Name == "More").Item2;
            Assert.True(more.IsRootMenu);
            Assert.False(menus.Single(m => m.Item2.Name == "MyCourseware").Item2.IsRootMenu);
            Assert.Contains(more.SubMenus, s => s.Name == "ClassroomRecord");
            // The app centre has nothing bought: the RenJiao entry is taken out of More.
            Assert.DoesNotContain(more.SubMenus, s => s.Name == "RenJiao");
            // RenJiao must be missing both from More's sub-menus and from the flat list.
            Assert.DoesNotContain(menus, m => m.Item2.Name == "RenJiao");
        }

        [Fact]
        public void PermissionJsonFromTheServerGivesItsEntries()
        {
            // Permitted adds Plugins\Platform to the part catalogs, as the program's start does.
            Assert.NotEmpty(Permitted.Value);
            // A fresh loader is used instead of PermissionLoadHelper.Instance, so parsing this
            // JSON leaves the shared Permitted list unchanged.
            var loader = new PermissionLoadHelper();
            loader.LoadPermissionModuleAsync().Wait();
            var menus = loader.PermissionCom.GetMenus("[{'Name':'Countdown','Enable':true},{'Name':'More','SubMenus':[{'Name':'MyCourseware'}]}]").ToList();
            // The nested SubMenus entry is flattened in after its parent: Countdown, More,
            // MyCourseware.
            Assert.Equal(new[] { "Countdown", "More", "MyCourseware" }, menus.Select(m => m.Item2.Name));
            Assert.True(menus[1].Item2.IsRootMenu);
            Assert.False(menus[2].Item2.IsRootMenu);
        }

        [Theory]
        [InlineData("RandomCall", "Plugins/Menus/RandomCall/RandomCall.Application.exe", "'students':[{'StudentId':7,'StudentName':'李\\u0027四'}]", "reset")]
        [InlineData("AnswerFirst", "Plugins/Menus/AnswerFirst/AnswerFirst.Application.exe", "'classId':'3001','className':'三年级一班','students':[{'StudentId':7", "reset")]
        [InlineData("ImportCourseware", "Plugins/Menus/ImportCourseware/TeldaRia.App.ImportCourseware.exe", "/Plugins/Menus/WhiteBoard/TeldaRia.App.WhiteBoard.exe','ImageSaveToDir':'", "reset")]
        [InlineData("MyCourseware", "Plugins/Menus/MyCourseware/beikedashi_xulrunner.exe", "classroom:{\"user_id\":\"1001\",\"org_account\":\"org1\"}", "reset")]
        [InlineData("Grouping", "Plugins/Menus/Grouping/Grouping.Application.exe", "\"user_id\":\"1001\"", "reset")]
        [InlineData("ClassroomFile", "./explorer.exe", "/UserData/1001/ClassroomFile", "reset")]
        [InlineData("CurtainTool", "Plugins/Menus/CurtainTool/CurtainTool.exe", "", "reset")]
        [InlineData("SearchlightTool", "Plugins/Menus/SearchlightTool/SearchlightTool.exe", "", "reset")]
        [InlineData("Countdown", "~/Plugins/Menus/Countdown/Countdown.exe", "60000", "reset")]
        [InlineData("ScreenRecord", "Plugins/Menus/ScreenRecord/ScreenRecord.exe", "{'UserDir':'", "reset")]
        [InlineData("MobileTeaching", "Plugins/Menus/MobileTeaching/MobileTeaching.exe", ",'userid':'1001','classid':'三年级一班','skin':'", "")]
        [InlineData("Tablet", "Plugins/Menus/WhiteBoard/TeldaRia.App.WhiteBoard.exe", "/UserData/1001", "registered")]
        public void MenuStartsItsProgramWhichResetsTheButtonWhenItEnds(string menu, string exe, string arg, string tracks)
        {
            // Resets the node's class to a single connected student (uid 7). This student is what
            // the RandomCall and AnswerFirst arguments expect to see.
            Post("/classroomControl", "{\"type\":\"Reset\",\"classInfo\":{\"className\":\"三年级一班\",\"students\":[{\"connected\":true,\"uid\":\"7\",\"uname\":\"李'四\"}]}}");
            // Sets the lifespan that the Countdown row expects to find, as "60000", in its
            // arguments.
            GlobalVariant.SetValue("CountdownLifeSpan", "60000");
            string cwd = Environment.CurrentDirectory;
            // "./explorer.exe" maps to _root/explorer.exe,
            // "~/Plugins/Menus/Countdown/Countdown.exe" maps to the test's base directory, and
            // every other path maps under _root.
            string dir = StandIn(exe.StartsWith("./") ? Path.Combine(_root, exe.Substring(2))
                : exe.StartsWith("~/") ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe.Substring(2)) : Path.Combine(_root, exe));
            try
            {
                // The working folder is set to _root so that relative paths resolve there.
                // Tablet's program is expected to run in it.
                Environment.CurrentDirectory = _root;
                Assert.True(_invoker.OnMenuClick(menu));
                // pid is written after args and pwd, so once pid exists both other files can be
                // read.
                Assert.True(WaitFor(() => File.Exists(Path.Combine(dir, "pid"))), menu + " started");
                Assert.Contains(arg, File.ReadAllText(Path.Combine(dir, "args")));
                // Only Tablet runs with _root as its working folder; every other program runs in
                // its own folder.
                Assert.Equal(menu == "Tablet" ? _root : dir, File.ReadAllText(Path.Combine(dir, "pwd")).Trim());
                string pid = File.ReadAllText(Path.Combine(dir, "pid")).Trim();
                // An empty tracks value (MobileTeaching) means the pid must not appear among the
                // running process ids; any other value means it must.
                Assert.Equal(tracks != "", GlobalVariant.GetRunningProcessIds().Contains(pid));
                File.WriteAllText(Path.Combine(dir, "stop"), "");
                // For "reset" rows, ending the program must both unselect the button and drop its
                // pid. The "registered" row checks only the registration.
                if (tracks == "reset")
                    Assert.True(WaitFor(() => _states.Contains(menu + ":False") && !GlobalVariant.GetRunningProcessIds().Contains(pid)), menu + " reset");
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                // Writing stop again ensures the script ends even when an assertion above failed.
                File.WriteAllText(Path.Combine(dir, "stop"), "");
                // The "~/" folder lies outside _root, so Dispose would not delete it.
                if (exe.StartsWith("~/"))
                    Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LockBroadcastAndMonitorPostToNodeAndLockAndBroadcastChangeTheirButtons()
        {
            // Clears the admin messages from earlier tests so they cannot satisfy the waits below.
            while (_f.Admin.TryDequeue(out _)) { }
            GlobalVariant.SetValue<bool?>("ScreenBroadcast", null);
            var exports = new Exports();
            // Fills Exports with the composed plug-ins; this test needs only Monitor.
            PartLoader.ComposeParts(exports);
            // The first round switches everything on and the second switches it off again. For
            // example, on = true expects "\"on\":true" messages and "LockScreen:True" in the state
            // log.
            foreach (var on in new[] { true, false })
            {
                Assert.True(_invoker.OnMenuClick("LockScreen"));
                Assert.True(_invoker.OnMenuClick("ScreenBroadcast"));
                Assert.True(exports.Monitor.Operator(on));
                foreach (var type in new[] { "LockScreen", "ScreenBroadcast", "ScreenCapture" })
                    Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains("\"type\":\"" + type + "\"") && m.Contains("\"on\":" + (on ? "true" : "false")))), type + " " + on);
                Assert.Contains("LockScreen:" + on, _states);
                Assert.Contains("ScreenBroadcast:" + on, _states);
            }
        }

        [Fact]
        public void ExitAsksAndEndsTheAppOnOk()
        {
            // Answering cancel must leave the app running and unselect the Exit button.
            Assert.Contains("确定要下课么?", ClickAnswering("取消", () => _invoker.OnMenuClick("Exit")));
            Assert.Equal(0, _exits);
            Assert.Contains("Exit:False", _states);
            Assert.True(_invoker.OnMenuClick("Exit"));
            // Answering OK must call Exit exactly once.
            Assert.Contains("确定要下课么?", ClickAnswering("确定", () => _invoker.OnMenuClick("Exit")));
            Assert.Equal(1, _exits);
        }

        private class Exports
        {
            /// <summary>
            /// Filled by PartLoader.ComposeParts. Menus holds every exported menu view model,
            /// including ones without a permission entry.
            /// </summary>
            [ImportMany] public List<Lazy<IMenuViewModel, INameMetadata>> Menus { get; set; }
            [Import] public IMonitorScreen Monitor { get; set; }
            [Import] public IHoldProcessService Hold { get; set; }
        }

        /// <summary>
        /// The elevation broker as 082 starts it: held through 009, by its path under the install
        /// root, with the platform's pid (this process, while which it stays up); up once a request
        /// goes through.
        /// </summary>
        private static readonly Lazy<bool> Broker = new Lazy<bool>(() =>
        {
            var exports = new Exports();
            PartLoader.ComposeParts(exports);
            // The broker is started with this process's id as MainProcessId in its JSON argument.
            exports.Hold.HoldProcess(new ProcessRestartEventArgs(Path.Combine(RepoPaths.Dist, @"Tools\Service\AsAdministratorRoutingService\AsAdministratorRoutingService.exe"),
                "{'MainProcessId':" + Process.GetCurrentProcess().Id + "}"));
            // Lazy, so the broker is started at most once per run. It counts as up once a request
            // with FileFullName "true" returns "true".
            return WaitFor(() => AdministratorRoutingService.Instance.RunAsAdministrator(new RoutingServiceParameter { FileFullName = "true" }) == "true");
        });

        [Fact]
        public void SettingsStartsTheSettingsProgramThroughTheElevationBroker()
        {
            string dir = StandIn(Path.Combine(_root, "Plugins", "Menus", "Settings", "SystemSettings.Application.exe"));
            try
            {
                // The click below needs the broker to be running, so this waits for it first.
                Assert.True(Broker.Value);
                Assert.True(_invoker.OnMenuClick("Settings"));
                Assert.True(WaitFor(() => File.Exists(Path.Combine(dir, "pid"))));
                // version$"the platform's path"$its process id$skin, as 043's App reads it (the quotes
                // keep the path one argument).
                Assert.Matches("^[^$]*\\$[^$]+\\$\\d+\\$", File.ReadAllText(Path.Combine(dir, "args")));
            }
            finally
            {
                File.WriteAllText(Path.Combine(dir, "stop"), "");
            }
        }

        [Fact]
        public void RenJiaoStartsTheRegisteredReaderElseOffersTheDownload()
        {
            // Reached as it would be where the app centre granted it (here it has nothing bought).
            var exports = new Exports();
            PartLoader.ComposeParts(exports);
            // A dedicated invoker is built because the shared list has no RenJiao entry. The
            // plug-in is paired here with a bare permission of that name.
            var renJiao = new ButtonViewModelInvoker(new List<Tuple<Lazy<IMenuViewModel, INameMetadata>, MenuPermission>> {
                Tuple.Create(exports.Menus.Single(m => m.Metadata.Name == "RenJiao"), new MenuPermission { Name = "RenJiao" }) });
            // Registered enabled so the button can be clicked and its state changes are logged.
            ButtonStateManager.Instance.StateManager.Value.Register(new MenuInfo { Key = "RenJiao", SyncInfo = new SyncInfo { Enabled = true } });
            // Removes any registered reader; passing false means no exception is thrown if the key
            // is missing.
            Registry.ClassesRoot.DeleteSubKeyTree("pep.URL", false);
            Assert.Contains("请安装【人教数字教材】后再试,确定下载么?", ClickAnswering("取消", () => renJiao.OnMenuClick("RenJiao")));
            Assert.Contains("RenJiao:False", _states);
            // After the cancelled download, the next click still returns true.
            Assert.True(renJiao.OnMenuClick("RenJiao"));

            string dir = StandIn(Path.Combine(_root, "pep", "PepReader"));
            try
            {
                using (var key = Registry.ClassesRoot.CreateSubKey(@"pep.URL\shell\open\command"))
                    key.SetValue("", "\"" + Path.Combine(dir, "PepReader") + "\" \"%1\"");
                Assert.True(Broker.Value);
                Assert.True(renJiao.OnMenuClick("RenJiao"));
                Assert.True(WaitFor(() => File.Exists(Path.Combine(dir, "pid"))));
                // The orgaccount value comes from the user set in the constructor.
                Assert.Equal("microclass://classroom.example?uid=&id=&account=&orgid=&orgaccount=org1", File.ReadAllText(Path.Combine(dir, "args")).Trim());
            }
            finally
            {
                File.WriteAllText(Path.Combine(dir, "stop"), "");
                // Removes the command key so later runs start again with no registered reader.
                Registry.ClassesRoot.DeleteSubKeyTree("pep.URL", false);
            }
        }
    }
}
