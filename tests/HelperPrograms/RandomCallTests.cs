using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RandomCall.Application.Model;
using RandomCall.Application.ViewModel;
using Newtonsoft.Json;
using TeldaRia.Core.Interface.Model.UserBehavior;
using TeldaRia.Tests.RemoteCommands;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.HelperPrograms
{
    [Collection("NodeService")]
    public class RandomCallTests : IDisposable
    {
        private readonly NodeServiceFixture _f;
        private readonly string _userDir = Path.Combine(Path.GetTempPath(), "randomcall-" + Guid.NewGuid().ToString("N"));

        public RandomCallTests(NodeServiceFixture f)
        {
            _f = f;
            Beside.LayOut();
            // The view model composes the in-class record service (072) from the Plugins folder
            // beside its assembly.
            Beside.LayOut(Path.GetDirectoryName(typeof(RandomCallViewModel).Assembly.Location), "TeldaRia.Core.UserBehavior.dll");
        }

        public void Dispose()
        {
            // The record service may still be writing its last file there.
            try { Directory.Delete(_userDir, true); } catch (IOException) { }
        }

        [Fact]
        public void PickSpinsThenIsReportedRecordedPraisedOnceAndNotPickedAgain()
        {
            _f.WaitListening();
            // 029's argument: its StartParameter as JSON with the double quotes turned into single ones.
            RandomCallViewModel.Start("{'MainProcessId':0,'teacherId':'1001','userDir':'" + _userDir + "','teacherName':'王老师','subject_id':'2','subject':'语文','grade_level_id':'3','grade_level':'三年级','classId':'c1','className':'一班','students':[{'StudentId':7,'StudentName':'张三'},{'StudentId':8,'StudentName':'李四'}],'RemoteParameter':null,'skin':'default'}");
            var first = Pick();
            var records = Path.Combine(_userDir, "RecordInClass");
            Assert.True(WaitFor(() => Directory.Exists(records) && Directory.GetFiles(records, "*.ric").Length == 1));
            var record = JsonConvert.DeserializeObject<RecordInClassModel[]>(File.ReadAllText(Directory.GetFiles(records).Single())).Single();
            Assert.Equal(ActionType.RandomName, record.actionType);
            Assert.Equal("c1", record.classId);
            Assert.Equal(first.StudentId, record.interactionRecords.Single().userId);
            Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains("\"SelectStudent\"") && m.Contains("\"randomSelect\":true"))));
            Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains("\"SelectStudent\"") && m.Contains("\"uname\":\"" + first.StudentName + "\""))));

            var praised = 0;
            MainWindowViewModel.Instance.GreatViewEvent += () => praised++;
            RandomCallViewModel.Instance.EvaluateCommand.Execute(null);
            RandomCallViewModel.Instance.EvaluateCommand.Execute(null);
            Assert.Equal(1, praised);
            Assert.True(WaitFor(() => _f.Admin.Count(m => m.Contains("\"score\":100") && m.Contains(first.StudentName)) == 1));

            // The history the program keeps on exit; the next start picks the other student.
            RandomCallViewModel.Instance.SaveRandomRecord();
            RandomCallViewModel.Instance.Dispose();
            Assert.NotEqual(first.StudentId, Pick().StudentId);
            RandomCallViewModel.Instance.Dispose();
        }

        private static Student Pick()
        {
            var picked = new TaskCompletionSource<Student>();
            Action<Student> onPicked = s => picked.TrySetResult(s);
            RandomCallViewModel.Instance.CurrentStudentChanged += onPicked;
            RandomCallViewModel.Instance.RandomStartCommand.Execute(null);
            Assert.True(picked.Task.Wait(10000));
            RandomCallViewModel.Instance.CurrentStudentChanged -= onPicked;
            return picked.Task.Result;
        }
    }
}
