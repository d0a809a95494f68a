/*
 * Checks how commands posted to the node reach the RemoteControl invokers and how invoker calls go
 * back to the node. Each test first runs WaitListening to confirm the relay works. Remote commands
 * must raise the matching invoker's StateChanged, and ScoreBoard must also pass on team data.
 * Commands meant for helper programs must go out over IPC to a server listening under the helper's
 * channel, and client calls must show up on the Admin stream marked as from Pc. The last test
 * stops and restarts the node through the shared fixture, leaving it listening again.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Communication.Impl;
using IRemoteControl;
using Newtonsoft.Json.Linq;
using Xunit;
using static IRemoteControl.BaseCommandInvoker;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.RemoteCommands
{
    [Collection("NodeService")]
    public class RemoteControlTests
    {
        private readonly NodeServiceFixture _f;
        public RemoteControlTests(NodeServiceFixture f) { _f = f; }

        [Fact]
        public void RemoteCommandsRaiseTheStatesTheirHostsRead()
        {
            _f.WaitListening();
            var seen = new ConcurrentQueue<string>();
            // Records each state change as name, on when Executed and off otherwise, and the
            // parameter.
            foreach (var name in new[] { "LockScreen", "AnswerFirst", "RandomCall", "ScoreBoard", "Countdown", "RecordScreen", "ScreenRecovder" })
                _f.Invoker(name).StateChanged += (s, p) => seen.Enqueue($"{name}:{(s == InvokeState.Executed ? "on" : "off")}:{p}");
            var teams = new ConcurrentQueue<string>();
            ((IScoreBoardClient)(object)_f.Invoker("ScoreBoard")).DataReceived += teams.Enqueue;
            // Wraps a command type and its fields in JSON marked as sent by the Mobile client.
            string M(string type, string rest) => $"{{\"type\":\"{type}\",\"client\":\"Mobile\",{rest}}}";

            Post("/classroomControl", M("LockScreen", "\"on\":true"));
            Post("/classroomControl", M("Race", "\"on\":false,\"id\":\"r1\""));
            Post("/classroomControl", M("SelectStudent", "\"on\":true,\"randomSelect\":false"));
            Post("/classroomControl", M("CountDown", "\"on\":false,\"lifeSpan\":60"));
            Post("/classroomControl", M("RecordScreen", "\"pause\":false,\"stop\":false"));
            Post("/classroomControl", M("ScreenRecovder", "\"on\":true"));
            Post("/classroomControl", M("Teams", "\"showScoreBoad\":false"));
            Post("/classroomControl", M("Teams", "\"showScoreBoad\":true,\"teams\":[]"));
            Post("/classroomControl", M("Teams", "\"showScoreBoad\":true,\"teams\":[{\"tid\":9,\"name\":\"Z\",\"score\":7}]"));
            Post("/classroomControl", M("Teams", "\"showScoreBoad\":false"));
            Post("/classroomControl", M("Teams", "\"showScoreBoad\":true"));

            // Each command type reaches its own invoker: Race raises AnswerFirst with the race id
            // r1, SelectStudent raises RandomCall, and CountDown raises Countdown with lifeSpan
            // 60.
            foreach (var e in new[] { "LockScreen:on:", "AnswerFirst:on:r1", "RandomCall:on:", "Countdown:on:60", "RecordScreen:on:FromRemoteControl", "ScreenRecovder:on:" })
                Assert.True(WaitFor(() => seen.Contains(e)), e);
            Assert.True(WaitFor(() => seen.Count(s => s.StartsWith("ScoreBoard:")) >= 3), string.Join(" ", seen));
            // The last three Teams posts carry showScoreBoad true, false and true, so the last
            // three ScoreBoard changes must be on, off and on in that order.
            Assert.Equal(new[] { "ScoreBoard:on:", "ScoreBoard:off:", "ScoreBoard:on:" }, seen.Where(s => s.StartsWith("ScoreBoard:")).Reverse().Take(3).Reverse());
            // The team posted with tid 9 and score 7 is handed on through DataReceived.
            Assert.True(WaitFor(() => teams.Any(t => t.Contains("\"tid\":9") && t.Contains("\"score\":7"))));
        }

        [Fact]
        public void HelperProgramCommandsGoOverIpc()
        {
            _f.WaitListening();
            string M(string type, string rest) => $"{{\"type\":\"{type}\",\"client\":\"Mobile\",{rest}}}";
            var race = M("Race", "\"on\":true,\"id\":\"r2\",\"startTime\":1000");
            // Each case gives a helper channel, the commands to post and the fragments its IPC
            // server must receive.
            var cases = new[]
            {
                ("AnswerFirst", new[] { race, race.Replace("}", ",\"winner\":{\"uid\":\"1\",\"uname\":\"A\"},\"score\":1}") }, new[] { "Start", "Evaluation" }),
                ("RandomCall", new[] { M("SelectStudent", "\"on\":true,\"randomSelect\":true") }, new[] { "Start" }),
                ("Countdown", new[] { M("CountDown", "\"on\":true,\"paused\":true,\"lifeSpan\":60,\"elapsedTime\":5") }, new[] { "\"paused\":true" }),
                ("RecordScreen", new[] { M("RecordScreen", "\"pause\":true,\"stop\":false") }, new[] { "\"pause\":true" }),
                ("MobileTeaching_ProductionDisplay", new[] { M("ProductionDisplay", "\"on\":false") }, new[] { "\"ProductionDisplay\"" }),
            };
            // Mono hosts one IPC server channel per process: the helper programs' servers take turns.
            foreach (var (channel, commands, expected) in cases)
            {
                var got = new ConcurrentQueue<string>();
                var server = new IpcServer();
                server.DataReceived += got.Enqueue;
                // The server listens under the channel name with Host and Port added, which is
                // where the invoker for that helper sends.
                server.Listen(channel + "Host", "RemoteControl", channel + "Port");
                try
                {
                    // ProductionDisplay goes to the presenter path; the other commands go to
                    // classroom control.
                    foreach (var c in commands) Post(c.Contains("ProductionDisplay") ? "/presenter" : "/classroomControl", c);
                    // A fragment matches an exact message such as Start, or a JSON object
                    // containing it.
                    foreach (var e in expected) Assert.True(WaitFor(() => got.Any(m => m == e || m.Contains(e) && m.StartsWith("{"))), channel + " " + e);
                }
                finally { server.Close(); }
            }
        }

        [Fact]
        public void ClientCallsArriveOnAdminStream()
        {
            _f.WaitListening();
            // Each entry pairs an invoker call with the command type and a field it must produce
            // on the admin stream.
            var calls = new (Func<bool> call, string type, string field)[]
            {
                (() => ((IAnswerFirstClient)(object)_f.Invoker("AnswerFirst")).ReadyToNode("r3"), "Race", "\"id\":\"r3\""),
                (() => ((IAnswerFirstClient)(object)_f.Invoker("AnswerFirst")).EvaluateToNode("r3", 5, "u1", "B", 1), "Race", "\"uname\":\"B\""),
                (() => ((IAnswerFirstClient)(object)_f.Invoker("AnswerFirst")).CloseToNode(), "Race", "\"on\":false"),
                (() => ((IRandomCallClient)(object)_f.Invoker("RandomCall")).RandomSelectCompletedToNode("C", "u2"), "SelectStudent", "\"uname\":\"C\""),
                (() => ((ICountdownClient)(object)_f.Invoker("Countdown")).SetVisibilityToNode(Visibility.MiniView, 1, 60, false, 1, true, false), "CountDown", "\"hidden\":true"),
                (() => ((IRecordScreenClient)(object)_f.Invoker("RecordScreen")).SetSaveState2Node("rec1"), "RecordScreen", "\"targetName\":\"rec1\""),
                (() => ((IScoreBoardClient)(object)_f.Invoker("ScoreBoard")).ShowToNode(), "Teams", "\"showScoreBoad\":true"),
                (() => ((IScoreBoardClient)(object)_f.Invoker("ScoreBoard")).SyncTeamsToNode(new[] { new TeamInfo { tid = 9, name = "Z", score = 1 } }), "Teams", "\"tid\":9"),
                (() => ((IProductionDisplayClient)(object)_f.Invoker("ProductionDisplay")).SetStartState2Node("p1"), "ProductionDisplay", "\"pk\":\"p1\""),
                (() => ((IStrokeControlClient)(object)_f.Invoker("StrokeControl")).SetStrokeActionState2Node(StrokeActionEnum.backward), "StrokeControl", "\"backward\""),
            };
            foreach (var c in calls)
            {
                // Each call must report success before its message is looked for.
                Assert.True(c.call(), c.field);
                // Messages from these calls carry client Pc, which sets them apart from the Mobile
                // commands posted by tests.
                Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains($"\"type\":\"{c.type}\"") && m.Contains(c.field) && m.Contains("\"client\":\"Pc\""))), c.field);
            }
        }

        [Fact]
        public void StrokeControlCommandRaisesStrokeEvents()
        {
            _f.WaitListening();
            var stroke = (IStrokeControlClient)(object)_f.Invoker("StrokeControl");
            StrokeActionEnum? action = null; string color = null; string size = null;
            stroke.StrokeActionChanged += a => action = a;
            stroke.StrokeColorChanged += c => color = c;
            stroke.StrokeSizeChanged += (w, h) => size = $"{w}x{h}";
            // A command with an action this version does not know fails alone; the invoker goes on with the next one.
            Post("/presenter", "{\"type\":\"StrokeControl\",\"client\":\"Mobile\",\"strokeAction\":\"redo\",\"color\":\"#00FF00\"}");
            Post("/presenter", "{\"type\":\"StrokeControl\",\"client\":\"Mobile\",\"strokeAction\":\"clear\",\"color\":\"#FF0000\",\"width\":2,\"height\":3}");
            // Only the second command sets a size, so its arrival means both commands have been
            // handled.
            Assert.True(WaitFor(() => size != null));
            Assert.Equal(StrokeActionEnum.clear, action);
            // The color comes from the second command, the one that was handled.
            Assert.Equal("#FF0000", color);
            Assert.Equal("2x3", size);
        }

        [Fact]
        public void NodeServiceStartsScriptAndStopsIt()
        {
            Assert.True(PortOpen());
            // Stops the shared node directly; the port must close within 5 seconds.
            _f.Node.StopNodeService();
            Assert.True(WaitFor(() => !PortOpen(), 5000));
            _f.StartNode();
            Assert.True(PortOpen());
            // Waiting for the relay again leaves the shared fixture working for the tests that
            // follow.
            _f.WaitListening();
        }
    }
}
