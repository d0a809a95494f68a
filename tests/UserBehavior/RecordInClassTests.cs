using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Interface.Model.User;
using TeldaRia.Core.Interface.Model.UserBehavior;
using TeldaRia.Core.UserBehavior;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.UserBehavior
{
    /// <summary>In-class records of a signed-in teacher (under a temp GlobalVariant.Root) sent to the platform server stand-in.</summary>
    [Collection("Data")]
    public class RecordInClassTests : IDisposable
    {
        private readonly PlatformServer _server = new PlatformServer(7118, PlatformServer.ShippedData);
        /// <summary>
        /// Kept so that Dispose can put the shared global back for other tests.
        /// </summary>
        private readonly string _oldRoot = GlobalVariant.Root;
        private readonly string _root = Path.Combine(Path.GetTempPath(), "teldaria-ric-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The service is built through MEF from a catalog holding only its own type, then cast to
        /// the concrete class.
        /// </summary>
        private readonly RecordInClassService _service = (RecordInClassService)new CompositionContainer(new TypeCatalog(typeof(RecordInClassService))).GetExportedValue<IRecordInClass>();

        /// <summary>
        /// xUnit builds a new instance per test, so every test starts with its own root, user 1001
        /// and class 3001.
        /// </summary>
        public RecordInClassTests()
        {
            GlobalVariant.Root = Directory.CreateDirectory(_root).FullName;
            GlobalVariant.SetValue(GlobalObjDefine.UserInfo, new app_user { id = "1001", name = "王老师" });
            GlobalVariant.CurrentClass = new ClassModel { class_id = "3001", class_name = "三年级一班" };
        }

        public void Dispose()
        {
            _server.Dispose();
            GlobalVariant.SetValue<app_user>(GlobalObjDefine.UserInfo, null);
            GlobalVariant.CurrentClass = null;
            // Cleared because the image test sets it.
            GlobalVariant.NetDevice = null;
            GlobalVariant.Root = _oldRoot;
            Directory.Delete(_root, true);
        }

        private static JObject Received()
        {
            using (var web = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 })
                return JObject.Parse(web.DownloadString("http://127.0.0.1:7118/received"));
        }

        /// <summary>
        /// Evaluated on each access, so it follows the Root set for the current test.
        /// </summary>
        private static string Dir => Path.Combine(GlobalVariant.UserDir, "RecordInClass");

        [Fact]
        public void SavedRecordsAreUploadedAndRemoved()
        {
            var id = Guid.NewGuid().ToString("N");
            // as the random call saves its pick, and as a failed report is kept
            _service.Save2File(new RecordInClassModel { interactId = id, actionType = ActionType.RandomName, interactionRecords = new[] { new Interactionrecord { userId = 5001, userName = "张三", interactId = id } } }, Dir);
            // Without a folder argument this overload still writes into Dir, which the count of 2
            // confirms.
            _service.Save2File(new InteractionModel { interaction = new[] { new Interaction { actionId = id, batch = GlobalVariant.InteractionID } } });
            Assert.Equal(2, Directory.GetFiles(Dir).Length);

            _service.UploadRecordFile();

            // Both files are deleted after a successful upload.
            Assert.Empty(Directory.GetFiles(Dir));
            var received = Received();
            Assert.Contains(received["interactions"], i => ((string)i).Contains(id));
            Assert.Contains(received["behaviors"], b => (string)b["actionId"] == id);
        }

        [Fact]
        public void UploadActionReportsOneInteraction()
        {
            var id = Guid.NewGuid().ToString("N");
            // Sent without going through a file. The wait allows up to 10 s for the record to
            // arrive.
            _service.UploadAction(id, "点名");
            JToken sent = null;
            WaitFor(() => (sent = Received()["behaviors"].FirstOrDefault(b => (string)b["actionId"] == id)) != null, 10000);
            // Class, user and batch come from the globals; clientType is "sk".
            Assert.Equal("3001|三年级一班|1001|sk|" + GlobalVariant.InteractionID, string.Join("|", new[] { "classId", "className", "userId", "clientType", "batch" }.Select(k => (string)sent[k])));
            Assert.False(Directory.Exists(Dir));
        }

        [Fact]
        public void ImagesOfAnImageTestGoToStorageBeforeTheRecord()
        {
            var oss = Path.Combine(_root, "oss");
            // Storage uploads go to this local folder. NetDevice.httpURL is the base of the
            // address written into the record.
            Environment.SetEnvironmentVariable("ALIYUN_OSS_DIR", oss);
            GlobalVariant.NetDevice = new NetDevice { httpURL = "http://127.0.0.1:2121/" };
            var id = Guid.NewGuid().ToString("N");
            var image = Path.Combine(_root, "face.png");
            File.WriteAllText(image, "png");
            _service.Save2File(new RecordInClassModel { interactId = id, actionType = ActionType.FaceIdentifyTest, topicContent = image, topicType = TopicType.Single });

            _service.UploadRecordFile();

            // Stored under interact/{userId}/{interactId}/{file name}, and the local image is
            // removed.
            Assert.True(File.Exists(Path.Combine(oss, "interact", "1001", id, "face.png")));
            Assert.False(File.Exists(image));
            Assert.Empty(Directory.GetFiles(Dir));
            Assert.Contains(Received()["interactions"], i => ((string)i).Contains($"http://127.0.0.1:2121/interact/1001/{id}/face.png"));

            // An answer picture that cannot be sent: the record is kept with the one sent before it as its address.
            var answer = Path.Combine(_root, "a.png");
            File.WriteAllText(answer, "png");
            // The answer holds two comma-separated paths; the second does not exist.
            _service.Save2File(new RecordInClassModel { interactId = id, actionType = ActionType.FaceIdentifyTest, topicContent = "http://x", topicType = TopicType.ImageLink,
                interactionRecords = new[] { new Interactionrecord { answer = answer + "," + Path.Combine(_root, "missing.png") } } });

            _service.UploadRecordFile();

            Assert.False(File.Exists(answer));
            // A single record file remains, now carrying the first picture's storage address.
            Assert.Contains($"http://127.0.0.1:2121/interact/1001/{id}/a.png", File.ReadAllText(Directory.GetFiles(Dir).Single()));
        }
    }
}
