/*
 * Tests the screen-recording pieces against the collection's node service fixture. The first test
 * stands up an IpcServer under the recorder's names, posts a classroom-control message to the node
 * service, and checks that the forwarded text is classified as a save-and-share command only; it
 * then sends the share state back and looks for it in the fixture's admin log. The second test
 * builds the non-public recording processor by reflection, hands it a finished temp recording and
 * waits for its AppExited event before reading the save-as copy.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Communication.Impl;
using IRemoteControl;
using TeldaRia.App.ScreenRecord.Model;
using TeldaRia.App.ScreenRecord.ViewModel;
using TeldaRia.Tests.RemoteCommands;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.ScreenRecord
{
    [Collection("NodeService")]
    public class ScreenRecordTests
    {
        private readonly NodeServiceFixture _f;
        public ScreenRecordTests(NodeServiceFixture f) { _f = f; }

        [Fact]
        public void SaveShareCommandReachesRecorderAndShareStateReachesNode()
        {
            _f.WaitListening();
            // Casting through object lets the compiler accept a cast between static types it would
            // otherwise reject; it still fails at run time if the invoker does not implement the
            // interface.
            var client = (IRecordScreenClient)(object)_f.Invoker("RecordScreen");
            var got = new ConcurrentQueue<string>();
            var server = new IpcServer();
            server.DataReceived += got.Enqueue;
            // Closed in the finally block so the listener never outlives the test, even when an
            // assertion fails.
            server.Listen("RecordScreen", "RemoteControl", "RecordScreenPort");
            try
            {
                Post("/classroomControl", "{\"type\":\"RecordScreen\",\"client\":\"Mobile\",\"stop\":true,\"cmd\":\"autoSaveShare\",\"targetName\":\"lesson\"}");
                Assert.True(WaitFor(() => got.Any(m => m.Contains("autoSaveShare"))));
                var cmd = got.First(m => m.Contains("autoSaveShare"));
                Assert.True(client.IsSaveShareCommand(cmd));
                // The same text must count only as save-and-share, not also as a plain save or a
                // stop.
                Assert.False(client.IsSaveCommand(cmd) || client.IsStopCommand(cmd));
            }
            finally { server.Close(); }
            // Runs after the IPC server is closed; the state goes to node, which records it in the
            // admin log as a share command with on set to false.
            Assert.True(client.SetShareState2Node(false));
            Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains("\"cmd\":\"share\"") && m.Contains("\"on\":false"))));
        }

        [Fact]
        public void FinishedRecordingIsCopiedToSaveAsFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "screenrecord-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var temp = Path.Combine(dir, "temp.mp4");
                File.WriteAllText(temp, "video");
                // The processor type is looked up by name in the view model's assembly, and the
                // true flag lets Activator use a non-public constructor.
                var type = typeof(RecordingViewModel).Assembly.GetType("TeldaRia.App.ScreenRecord.ScreenRecordProcessor");
                var processor = Activator.CreateInstance(type, true);
                var exited = new ManualResetEventSlim();
                // The handler is attached before Add, so a quickly finishing copy cannot raise
                // AppExited unseen.
                type.GetEvent("AppExited").AddEventHandler(processor, new Action(exited.Set));
                // The out folder is not created here, so the asserted read shows the copy produced
                // it.
                RecordingViewModel.SaveAsFileFullName = Path.Combine(dir, "out", "lesson.mp4");
                type.GetMethod("Add").Invoke(processor, new object[] { new RecordScreenResult { path = temp } });
                Assert.True(exited.Wait(10000));
                Assert.Equal("video", File.ReadAllText(RecordingViewModel.SaveAsFileFullName));
            }
            finally { RecordingViewModel.SaveAsFileFullName = null; Directory.Delete(dir, true); }
        }
    }
}
