/*
 * Tests the grouping helper program against the node service and a platform server on port 7118.
 * The server is started with each test instance and disposed in Dispose, which also restores the
 * root and the user. The test sends node a class of three students and saves the teacher's class
 * file. It then builds the program's arguments from the menu and loads the students. Finally it
 * splits them, uploads a grouping and checks that the server stored it, that it is read back as
 * the local group, and that an unreachable host reports failure.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Grouping.Application.ViewModel;
using Grouping.Interface.Model;
using Newtonsoft.Json;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Interface.Model.User;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.View.ClassList.Model;
using TeldaRia.Tests.RemoteCommands;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.HelperPrograms
{
    [Collection("NodeService")]
    public class GroupingTests : IDisposable
    {
        private readonly NodeServiceFixture _f;
        /// <summary>
        /// A field initializer, so the server is listening before the test body runs.
        /// </summary>
        private readonly PlatformServer _server = new PlatformServer(7118, PlatformServer.ShippedData);
        private readonly string _root = Path.Combine(Path.GetTempPath(), "grouping-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldRoot = GlobalVariant.Root;
        private readonly app_user _oldUser = GlobalVariant.GetUser();

        public GroupingTests(NodeServiceFixture f)
        {
            _f = f;
        }

        public void Dispose()
        {
            _server.Dispose();
            GlobalVariant.Root = _oldRoot;
            GlobalVariant.SetValue(GlobalObjDefine.UserInfo, _oldUser);
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        /// <summary>
        /// Exposes the protected GetParameter so the test can read the command line the menu would
        /// pass to the program.
        /// </summary>
        private class Menu : TeldaRia.App.Grouping.MenuViewModel
        {
            public string Argument() => GetParameter();
        }

        [Fact]
        public void StudentsAreSplitAndTheGroupingIsUploadedAndKeptOrTheFailureTold()
        {
            _f.WaitListening();
            // Three students, two of them connected, which gives the counts of 3 students and 2
            // online asserted after LoadStudents.
            Post("/classroomControl", "{\"type\":\"Reset\",\"classInfo\":{\"className\":\"三年级一班\",\"students\":[{\"connected\":true,\"uid\":\"5001\",\"uname\":\"张三\"},{\"connected\":false,\"uid\":\"5002\",\"uname\":\"李四\"},{\"connected\":true,\"uid\":\"5003\",\"uname\":\"王五\"}]}}");
            // A signed-in teacher whose class list opened 三年级一班, and 055's click as 082 makes it.
            GlobalVariant.Root = _root;
            GlobalVariant.SetValue(GlobalObjDefine.UserInfo, new app_user { id = "1001" });
            new ClassEntity().Save(new ClassEntityModel { teacherId = "1001", classId = "3001", className = "三年级一班" }, Path.Combine(GlobalVariant.UserDir, "classes", "3001", "class.json"));
            var menu = new Menu();
            // The last argument, "4242", comes back as MainProcessId.
            menu.MenuClick(MenuState.Off, GlobalVariant.Root, GlobalVariant.MenusDir, JsonConvert.SerializeObject(GlobalVariant.GetUser()), "4242");
            // The program's arguments: that command line as the runtime splits it; the group service of the platform stand-in.
            var args = Process.Start(new ProcessStartInfo("printf", "'%s\\n' " + menu.Argument()) { UseShellExecute = false, RedirectStandardOutput = true }).StandardOutput.ReadToEnd();
            var grouping = new GroupingViewModel(args.TrimEnd('\n').Split('\n')) { GroupHost = "http://127.0.0.1:7118/" };
            Assert.Equal(4242, grouping.MainProcessId);
            grouping.LoadStudents();
            Assert.Equal(3, grouping.NumberOfStudents);
            Assert.Equal(2, grouping.NumberOfOnline);
            Assert.False(grouping.ExistsLocalGroup);

            grouping.GroupCount = 2;
            grouping.Start();
            // Three students in two groups split as 2 and 1, and the distinct count of 3 shows
            // each student is in exactly one group.
            Assert.Equal(new[] { 2, 1 }, grouping.Groups.Values.Select(g => g.Count).OrderByDescending(n => n));
            Assert.Equal(3, grouping.Groups.Values.SelectMany(g => g).Select(s => s.uid).Distinct().Count());

            // What the page saves after a drag and a rename: 李四 alone in 红队 A+B&C.
            var saved = grouping.Groups.Keys.ToDictionary(g => new Group { Id = g.Id, Name = g.Id == 1 ? "红队 A+B&C" : g.Name },
                g => grouping.AllStudents.Where(s => (s.uid == "5002") == (g.Id == 1)).ToList());
            Assert.Equal(Tuple.Create(200, ""), Save(grouping, saved));
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
                Assert.Contains("\"groupName\":\"红队 A+B&C\",\"memberList\":[{\"userId\":\"5002\"}]", web.DownloadString("http://127.0.0.1:7118/appclassgroup/getGroupInfoByTeaClaId.anys?teacherId=1001&classId=3001"));
            grouping.LoadStudents();
            Assert.True(grouping.ExistsLocalGroup);
            Assert.Equal("李四", grouping.Groups.Single(g => g.Key.Name == "红队 A+B&C").Value.Single().uname);

            // Nothing listens on port 1, so the upload fails and completes with code 0 and the
            // failure text.
            grouping.GroupHost = "http://127.0.0.1:1/";
            Assert.Equal(Tuple.Create(0, "上传失败"), Save(grouping, saved));
        }

        /// <summary>
        /// Subscribes for one completion, saves, and waits up to 15 s. It then unsubscribes so that
        /// handlers from earlier saves do not pile up. TrySetResult keeps a repeated callback from
        /// throwing.
        /// </summary>
        private static Tuple<int, string> Save(GroupingViewModel grouping, System.Collections.Generic.Dictionary<Group, System.Collections.Generic.List<Student>> groups)
        {
            var done = new TaskCompletionSource<Tuple<int, string>>();
            Action<int, string> completed = (code, msg) => done.TrySetResult(Tuple.Create(code, msg));
            grouping.UploadGroupCompleted += completed;
            grouping.Save(groups);
            Assert.True(done.Task.Wait(15000));
            grouping.UploadGroupCompleted -= completed;
            return done.Task.Result;
        }
    }
}
