using System;
using System.Collections.Concurrent;
using System.Text;
using Newtonsoft.Json;
using TeldaRia.App.WhiteBoard;
using TeldaRia.Tests.RemoteCommands;
using Xunit;

namespace TeldaRia.Tests.WhiteBoard
{
    /// <summary>The board's presenter link (MainWindow.SSEListenStart/PostMsg) through its SSEHelper and the node stand-in; 127.0.0.1, as the fixture's own stream holds one of the two connections to localhost.</summary>
    [Collection("NodeService")]
    public class WhiteBoardTests
    {
        public WhiteBoardTests(NodeServiceFixture f) { }

        [Fact]
        public void PresenterNavigationReachesTheBoardsStreamAndItsPageStatusIsAccepted()
        {
            var id = "device-presenter-" + Guid.NewGuid().ToString("N");
            var got = new BlockingCollection<NavigatePresenter>();
            using (var listener = new SSEHelper("http://127.0.0.1:7017/messages/" + id))
            {
                listener.OnEventReceived += e => got.Add(JsonConvert.DeserializeObject<NavigatePresenter>(e.Data));
                listener.Start();
                NavigatePresenter np = null;
                for (int i = 0; i < 50 && np == null; i++)
                {
                    NodeServiceFixture.Post("/presenter", "{\"type\":\"NavigatePresenter\",\"id\":\"" + id + "\",\"targetPage\":3}");
                    got.TryTake(out np, 200);
                }
                Assert.Equal(id, np.id);
                Assert.Equal(3, np.targetPage);
                var status = JsonConvert.SerializeObject(new Presenter { changed = "page", currentPage = 3, pageCount = 5, id = id });
                using (var response = SSEHelper.PostHttpResponse("http://127.0.0.1:7017/presenter", status, null, Encoding.Default))
                    Assert.NotNull(response);
            }
        }
    }
}
