/*
 * Checks the student-update calls against the node service: a joining student must appear in
 * /updateInfo, and a StartUpdate post must be relayed to the admin stream. The student joins first
 * so there is an entry to read, and leaves in the finally block whatever the assertions do.
 */
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using TeldaRia.App.StudentUpdate.Model;
using TeldaRia.Core.Common;
using TeldaRia.Tests.RemoteCommands;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.StudentUpdate
{
    /// <summary>
    /// The student-update reads and posts as its menu and UpdateViewModel make them (the view model
    /// itself holds WPF colours, so it is not loaded here), against the node stand-in.
    /// </summary>
    [Collection("NodeService")]
    public class StudentUpdateTests
    {
        private readonly NodeServiceFixture _f;
        public StudentUpdateTests(NodeServiceFixture f) { _f = f; }

        [Fact]
        public void UpdateInfoListsTheJoinedStudentsAndStartUpdateIsRelayed()
        {
            Post("/classroomControl", "{\"type\":\"Join\",\"uid\":\"s1\",\"uname\":\"张三\",\"version\":1,\"updateUrl\":\"http://127.0.0.1:1/u/\"}");
            try
            {
                // Picks the entry by uid, because other tests may have joined students of their
                // own.
                var s1 = JsonConvert.DeserializeObject<StudentUpdateInfo[]>(HttpClient.Get("/updateInfo", null)).Single(i => i.uid == "s1");
                Assert.Equal("张三", s1.uname);
                Assert.Equal(1, s1.version);
                Assert.Equal("http://127.0.0.1:1/u/", s1.updateUrl);
                // The StartUpdate post must come back with an empty body.
                Assert.Equal("", HttpClient.Post("/classroomControl", new StartUpdate { on = true, urls = new[] { "app.apk", "android_update.xml" } }, Encoding.UTF8));
                // The relay is asynchronous, so this polls until an admin message has type
                // StartUpdate, on set to true, and app.apk among its URLs.
                Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains("\"type\":\"StartUpdate\"") && m.Contains("\"on\":true") && m.Contains("app.apk"))));
            }
            finally { Post("/classroomControl", "{\"type\":\"Leave\",\"uid\":\"s1\"}"); }
        }
    }
}
