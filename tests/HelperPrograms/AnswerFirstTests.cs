/*
 * Tests the answer-first helper program against the node service shared through
 * NodeServiceFixture. The constructor lays the plugin DLLs beside the test binaries, where the
 * program loads them. The test starts a round and checks the start message node relayed. It then
 * posts a winner and evaluates twice, expecting one praise and one score message.
 */
using System;
using System.Linq;
using AnswerFirst.Application.ViewModel;
using Newtonsoft.Json.Linq;
using TeldaRia.Tests.RemoteCommands;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.HelperPrograms
{
    [Collection("NodeService")]
    public class AnswerFirstTests
    {
        private readonly NodeServiceFixture _f;

        public AnswerFirstTests(NodeServiceFixture f)
        {
            _f = f;
            Beside.LayOut();
        }

        [Fact]
        public void RoundStartsOnNodeAndItsWinnerIsPraisedOnce()
        {
            _f.WaitListening();
            var round = new AnswerFirstViewModel();
            var praised = 0;
            MainWindowViewModel.Instance.GreatViewEvent += () => praised++;
            // SecondPage's start; repeated until the view model's own stream carries it back.
            for (int i = 0; i < 50 && round.Id == null; i++)
            {
                new AnswerFirstStartViewModel().StartCommand.Execute(null);
                WaitFor(() => round.Id != null, 300);
            }
            Assert.True(WaitFor(() => MainWindowViewModel.IsAnswerFirstStarting));
            string relayed = null;
            Assert.True(WaitFor(() => (relayed = _f.Admin.LastOrDefault(m => m.Contains("\"Race\"") && m.Contains(round.Id))) != null));
            var start = JObject.Parse(relayed);
            // The current time in Unix milliseconds. The relayed startTime must lie between 1 s
            // before and 3 s after it.
            var now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            Assert.InRange((long)start["startTime"] - now, -1000, 3000);
            Assert.True((bool)start["on"]);

            // The first answer of the round, as node relays it, names the winner.
            Post("/classroomControl", $"{{\"type\":\"Race\",\"client\":\"Mobile\",\"on\":true,\"id\":\"{round.Id}\",\"startTime\":{round.StartTime},\"winner\":{{\"uid\":\"7\",\"uname\":\"A\"}}}}");
            Assert.True(WaitFor(() => round.Winner != null));
            round.EvaluateCommand.Execute(null);
            round.EvaluateCommand.Execute(null);
            // The second evaluation does not praise again, so the counter stays at 1.
            Assert.Equal(1, praised);
            // The evaluation goes out to node as a score of 1 for the winner, from the Pc client.
            Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains(round.Id) && m.Contains("\"score\":1") && m.Contains("\"uname\":\"A\"") && m.Contains("\"client\":\"Pc\""))));
        }
    }
}
