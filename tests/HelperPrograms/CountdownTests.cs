/*
 * Tests the countdown helper program. Each body runs through Beside.InInstallFolder in the
 * program's own application domain, where it loads its configuration and parts from its install
 * folder. The bodies are static methods that capture nothing and return null. The first test runs
 * the timer directly and then checks that node received a message for each state. The second sends
 * commands to node that reach the view model over IPC.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Communication.Impl;
using Countdown_V2;
using Countdown_V2.ViewModel;
using TeldaRia.Tests.RemoteCommands;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.HelperPrograms
{
    [Collection("NodeService")]
    public class CountdownTests
    {
        private readonly NodeServiceFixture _f;

        public CountdownTests(NodeServiceFixture f)
        {
            _f = f;
        }

        [Fact]
        public void SpanCountsDownPausesResumesFinishesAndEachStateReachesNode()
        {
            _f.WaitListening();
            // Assertions inside CountDown fail in the other domain and come back as an exception
            // carrying their text.
            Beside.InInstallFolder("Countdown", CountDown);
            // One message per state must reach node from the Pc client: running, paused, finished
            // and default window shown.
            foreach (var state in new[] { "运行", "暂停", "结束", "显示默认窗口" })
                Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains("\"CountDown\"") && m.Contains(state) && m.Contains("\"client\":\"Pc\""))), state);
        }

        private static string CountDown()
        {
            var countdown = CountdownViewModel.Instance;
            // App without an argument: the span of Data\Countdown.xml.
            var span = CountdownConfig.GetDefaultLifeSpan();
            // With no argument the span comes from the default configuration, which the assertion
            // expects to be five minutes.
            countdown.SetLifeSpan(span.Minutes.ToString(), span.Seconds.ToString());
            Assert.Equal("05:00", countdown.TimeText);
            // A 2 s span: paused after 400 ms, ElapsedTime must not change during the 300 ms wait,
            // and after resuming it must finish within 5 s.
            countdown.SetLifeSpan("0", "2");
            countdown.Start();
            Thread.Sleep(400);
            countdown.Pause();
            var paused = countdown.ElapsedTime;
            Thread.Sleep(300);
            Assert.True(countdown.IsPaused);
            Assert.Equal(paused, countdown.ElapsedTime);
            countdown.Start();
            Assert.True(WaitFor(() => countdown.IsFinished, 5000));
            Assert.Equal("00:00", countdown.TimeText);
            countdown.SetVisible("Visible", false);
            return null;
        }

        [Fact]
        public void RemoteCommandsOverIpcDriveIt()
        {
            _f.WaitListening();
            Beside.InInstallFolder("Countdown", DriveOverIpc);
        }

        private static string DriveOverIpc()
        {
            var countdown = CountdownViewModel.Instance;
            // Starts at one minute. The commands below carry their own lifeSpan, which replaces
            // this.
            countdown.SetLifeSpan("1", "0");
            // As MainWindow joins them: the Countdown channel 038 sends to, the command queue, the view model.
            var server = new IpcServer();
            // Joined as the program joins them: text from the server goes to the command queue,
            // and the queue raises CommandReceived for the view model.
            server.DataReceived += IpcCommandInvoker.Instance.AddCommand;
            IpcCommandInvoker.Instance.CommandReceived += countdown.OnIpcCommand;
            server.Listen("Countdown", "RemoteControl", "CountdownPort");
            try
            {
                // Every command carries lifeSpan 90000 ms, which is 1:30. That is why Minutes
                // reads "1" and Seconds reads "30".
                string M(string rest) => "{\"type\":\"CountDown\",\"client\":\"Mobile\",\"on\":true,\"lifeSpan\":90000," + rest + "}";
                // Not paused with 10000 ms elapsed, so the timer runs on from there. Hidden gives
                // the Mini view, and mute is set.
                Post("/classroomControl", M("\"paused\":false,\"elapsedTime\":10000,\"hidden\":true,\"mute\":true"));
                Assert.True(WaitFor(() => countdown.IsRunning && countdown.Mute && countdown.Visibility == "Mini"));
                Assert.InRange(countdown.ElapsedTime, 10000, 20000);
                Assert.Equal("1", countdown.Minutes);
                Assert.Equal("30", countdown.Seconds);
                // Paused at 20000 ms, so ElapsedTime stays exactly there. Shown and unmuted gives
                // the Visible view.
                Post("/classroomControl", M("\"paused\":true,\"elapsedTime\":20000,\"hidden\":false,\"mute\":false"));
                Assert.True(WaitFor(() => countdown.IsPaused && !countdown.Mute && countdown.Visibility == "Visible"));
                Assert.Equal(20000, countdown.ElapsedTime);
                // Elapsed equal to lifeSpan makes the timer finish.
                Post("/classroomControl", M("\"paused\":false,\"elapsedTime\":90000"));
                Assert.True(WaitFor(() => countdown.IsFinished));
            }
            finally
            {
                server.Close();
                // The command queue is a shared instance, so it is disposed once the server is
                // closed.
                IpcCommandInvoker.Instance.Dispose();
            }
            return null;
        }
    }
}
