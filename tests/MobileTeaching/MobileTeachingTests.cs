/*
 * Drives the mobile teaching business classes end to end through the node service on port 7017
 * that the shared fixture starts. Each test subscribes to events or to the fixture's Admin queue,
 * posts JSON commands over HTTP, and polls until the expected event or outgoing message appears.
 * The first test runs a full remote session: Start publishes the remote key, a device says hello,
 * then casts an image and leaves, and Stop clears the key. The second test creates the slideshow
 * invoker by reflection and steers it page by page until it passes the last slide and disposes
 * itself.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using MobileTeaching.Interfaces.Business;
using Newtonsoft.Json;
using TeldaRia.Tests.RemoteCommands;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.MobileTeaching
{
    /// <summary>036's business classes (plain classes of the WPF program) against the node stand-in.</summary>
    [Collection("NodeService")]
    public class MobileTeachingTests
    {
        private readonly NodeServiceFixture _f;
        public MobileTeachingTests(NodeServiceFixture f) { _f = f; }

        /// <summary>
        /// Finds the type by full name in the assembly that defines IMobileTeaching and builds it
        /// with a constructor matching args, including a non-public one.
        /// </summary>
        static object Create(string type, params object[] args) =>
            Activator.CreateInstance(typeof(IMobileTeaching).Assembly.GetType(type), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args, null);

        /// <summary>
        /// Reposts the same command until done holds, up to 50 times, waiting up to 300 ms after
        /// each post. If done turns true after the third post, only three posts are sent. The final
        /// call to done gives the result even when all attempts run out.
        /// </summary>
        static bool PostUntil(string path, string json, Func<bool> done)
        {
            for (int i = 0; i < 50 && !done(); i++) { Post(path, json); WaitFor(done, 300); }
            return done();
        }

        [Fact]
        public void RemoteKeyPairingImageCastAndLeave()
        {
            // Start reads this static start parameter, so it must be set before Start runs; the
            // userid t42 is the value the SetRemoteKey check below looks for.
            global::MobileTeaching.GlobalVariant.StartParameter = JsonConvert.DeserializeObject<global::MobileTeaching.Model.StartParameter>("{'parent':1,'userid':'t42','classid':'C1','skin':'Default'}");
            var mt = (IMobileTeaching)Create("MobileTeaching.Implements.Business.MobileTeaching");
            int connected = 0, left = 0;
            IList<Uri> pictures = null;
            mt.RemoteConnected += () => connected++;
            mt.RemoteDisConnected += () => left++;
            mt.CameraActivated += l => pictures = l;
            // Start runs nginx (an outside program) beside the program through NginxService: a no-op here.
            var nginx = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(typeof(IMobileTeaching).Assembly.Location), "nginx-rtmp-win32")).FullName;
            File.Copy("/bin/true", Path.Combine(nginx, "nginx.exe"), true);
            try
            {
                mt.Start();
                // Start announces the remote key to the node, and the key carries the user id from
                // the start parameter.
                Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains("\"type\":\"SetRemoteKey\"") && m.Contains("\"value\":\"t42\""))));
                // The hello is retried because the listener may not yet be subscribed when the
                // first post arrives.
                Assert.True(PostUntil("/presenter", "{\"type\":\"HelloPresenter\",\"uid\":\"device-remote-1\"}", () => connected > 0));
                // A picture path without its leading slash fails alone; the listener goes on with the next cast.
                Post("/presenter", "{\"type\":\"ImageCast\",\"images\":[\"img/b.jpg\"]}");
                Post("/presenter", "{\"type\":\"ImageCast\",\"images\":[\"/img/a.jpg\"]}");
                // Only the well-formed second cast sets pictures, so the list holds that cast's
                // single entry.
                Assert.True(WaitFor(() => pictures != null));
                // The picture path is resolved against the node's base address on port 7017.
                Assert.Equal(new Uri("http://localhost:7017/img/a.jpg"), pictures.Single());
                Post("/presenter", "{\"type\":\"Leave\",\"uid\":\"device-remote-1\"}");
                Assert.True(WaitFor(() => left > 0));
            }
            finally { mt.Stop(); Directory.Delete(nginx, true); }
            // Stop clears the remote key, which shows on the admin stream as a SetRemoteKey
            // message with an empty value.
            Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains("\"type\":\"SetRemoteKey\"") && m.Contains("\"value\":\"\""))));
        }

        [Fact]
        public void SlideshowFollowsNavigateCommandsAndReportsPages()
        {
            // The presenter id the invoker reports to the node; each navigate command must carry
            // it to be acted on.
            const string id = "device-presenter-0.42856887238604724";
            // The pageCount of 3 asserted below matches this variable.
            Environment.SetEnvironmentVariable("POWERPOINT_SLIDES", "3");
            var ppt = (IDisposable)Create("MobileTeaching.PptCommandInvoker", "lesson.pptx");
            var disposed = new ManualResetEventSlim();
            // Disposed is reached by reflection because the invoker is only typed as IDisposable
            // here.
            ppt.GetType().GetEvent("Disposed").AddEventHandler(ppt, new Action(disposed.Set));
            // Reports whether any Presenter message on the admin stream contains the given
            // fragment.
            Func<string, bool> sent = s => _f.Admin.Any(m => m.Contains("\"type\":\"Presenter\"") && m.Contains(s));
            try
            {
                ppt.GetType().GetMethod("Start").Invoke(ppt, null);
                Assert.True(WaitFor(() => sent("\"pageCount\":\"3\"") && sent("\"title\":\"lesson.pptx\"") && sent(id)));
                string Nav(string rest) => "{\"type\":\"NavigatePresenter\",\"id\":\"" + id + "\"," + rest + "}";
                // Jumping to page 2 reports both the new current page and a changed marker of
                // page.
                Assert.True(PostUntil("/presenter", Nav("\"targetPage\":\"2\""), () => sent("\"currentPage\":\"2\"")));
                Assert.True(sent("\"changed\":\"page\""));
                // A forward step from page 2 reports page 3, the last of the three.
                Post("/presenter", Nav("\"direction\":\"forward\""));
                Assert.True(WaitFor(() => sent("\"currentPage\":\"3\"")));
                // A further forward step goes past the last page, and the invoker disposes itself
                // within 15 seconds.
                Post("/presenter", Nav("\"direction\":\"forward\""));
                Assert.True(disposed.Wait(15000));
                // After disposal the presenter is reported again with an empty id.
                Assert.True(WaitFor(() => sent("\"id\":\"\"")));
            }
            finally { ppt.Dispose(); }
        }
    }
}
