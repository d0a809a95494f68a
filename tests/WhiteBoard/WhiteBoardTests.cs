using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using TeldaRia.App.WhiteBoard;
using TeldaRia.Tests.RemoteCommands;
using Xunit;

namespace TeldaRia.Tests.WhiteBoard
{
    /// <summary>The board's presenter link (MainWindow.SSEListenStart/Listener_OnEventReceived/PostMsg) through its SSEHelper and the node stand-in; 127.0.0.1, as the fixture's own stream holds one of the two connections to localhost.</summary>
    [Collection("NodeService")]
    public class WhiteBoardTests
    {
        private readonly NodeServiceFixture _f;
        public WhiteBoardTests(NodeServiceFixture f) { _f = f; }

        [Fact]
        public void BoardHearsPhonesHelloAnnouncesItsPageAndFollowsNavigation()
        {
            var id = "device-presenter-" + Guid.NewGuid().ToString("N");
            var got = new BlockingCollection<string>();
            using (var listener = new SSEHelper("http://127.0.0.1:7017/messages/" + id))
            {
                listener.OnEventReceived += e => got.Add(e.Data);
                listener.Start();
                // The phone's hello carries no id; hearing it on its own stream turns the board's link on.
                string hello = null;
                for (int i = 0; i < 50 && hello == null; i++)
                {
                    NodeServiceFixture.Post("/presenter", "{\"type\":\"HelloPresenter\",\"uid\":\"device-remote-1\"}");
                    got.TryTake(out hello, 200);
                }
                Assert.Contains("HelloPresenter", hello);
                // Then it announces its page (OnPageChange), which the phone reads on the admin stream.
                var status = JsonConvert.SerializeObject(new Presenter { changed = "page", currentPage = 3, pageCount = 5, id = id });
                using (var response = SSEHelper.PostHttpResponse("http://127.0.0.1:7017/presenter", status, null, Encoding.Default))
                    Assert.NotNull(response);
                Assert.True(NodeServiceFixture.WaitFor(() => _f.Admin.Any(m => m.Contains(id) && m.Contains("\"currentPage\":3"))));
                NodeServiceFixture.Post("/presenter", "{\"type\":\"NavigatePresenter\",\"id\":\"" + id + "\",\"targetPage\":2}");
                Assert.True(NodeServiceFixture.WaitFor(() => got.Any(d => d.Contains("NavigatePresenter"))));
                var np = JsonConvert.DeserializeObject<NavigatePresenter>(got.First(d => d.Contains("NavigatePresenter")));
                Assert.Equal(id, np.id);
                Assert.Equal(2, np.targetPage);
            }
        }
    }
}
