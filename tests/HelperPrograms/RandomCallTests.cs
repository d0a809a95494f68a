/*
 * The RandomCall program's view model runs inside its own install-folder domain while
 * NodeServiceFixture collects what the program sends to the admin side. Inside that domain the
 * test picks a student, checks the classroom record file, praises twice, saves the pick history
 * and picks again. Back in the test's domain it waits for the admin messages: a random
 * SelectStudent, one naming the picked student, and exactly one 100-point score.
 */
using System;
using System.Diagnostics;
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
    /// <summary>
    /// Shares the one NodeServiceFixture with the other tests of this collection and runs one at a
    /// time with them.
    /// </summary>
    [Collection("NodeService")]
    public class RandomCallTests : IDisposable
    {
        private readonly NodeServiceFixture _f;
        // The same in the program's domain, where the test runs the program.
        private static readonly string UserDir = Path.Combine(Path.GetTempPath(), "randomcall-" + Process.GetCurrentProcess().Id);

        public RandomCallTests(NodeServiceFixture f)
        {
            _f = f;
        }

        public void Dispose()
        {
            // The record service may still be writing its last file there.
            try { Directory.Delete(UserDir, true); } catch (IOException) { }
        }

        [Fact]
        public void PickSpinsThenIsReportedRecordedPraisedOnceAndNotPickedAgain()
        {
            // The program's messages go to the fixture's service, so the test waits for it to
            // listen before the program starts.
            _f.WaitListening();
            // The body is a static method that captures nothing. Only the picked name, a string,
            // crosses back between the domains.
            var first = Beside.InInstallFolder("RandomCall", PickPraiseAndPickAgain);
            Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains("\"SelectStudent\"") && m.Contains("\"randomSelect\":true"))));
            Assert.True(WaitFor(() => _f.Admin.Any(m => m.Contains("\"SelectStudent\"") && m.Contains("\"uname\":\"" + first + "\""))));
            // EvaluateCommand runs twice in the body, yet only one score message may name the
            // student.
            Assert.True(WaitFor(() => _f.Admin.Count(m => m.Contains("\"score\":100") && m.Contains(first)) == 1));
        }

        private static string PickPraiseAndPickAgain()
        {
            // 029's argument: its StartParameter as JSON with the double quotes turned into single ones.
            RandomCallViewModel.Start("{'MainProcessId':0,'teacherId':'1001','userDir':'" + UserDir + "','teacherName':'王老师','subject_id':'2','subject':'语文','grade_level_id':'3','grade_level':'三年级','classId':'c1','className':'一班','students':[{'StudentId':7,'StudentName':'张三'},{'StudentId':8,'StudentName':'李四'}],'RemoteParameter':null,'skin':'default'}");
            // Started twice in one round: one spin, one student picked.
            var first = Pick(2);
            var records = Path.Combine(UserDir, "RecordInClass");
            // Read once the service has written it (the file is there, empty, before).
            RecordInClassModel[] written = null;
            // Json.NET turns the empty file into null, so the wait goes on until the service has
            // written the record.
            Assert.True(WaitFor(() => Directory.Exists(records) && Directory.GetFiles(records, "*.ric").Length == 1
                && (written = JsonConvert.DeserializeObject<RecordInClassModel[]>(File.ReadAllText(Directory.GetFiles(records).Single()))) != null));
            var record = written.Single();
            Assert.Equal(ActionType.RandomName, record.actionType);
            Assert.Equal("c1", record.classId);
            // The record is a RandomName action for class c1, with one interaction, made by the
            // student first picked.
            Assert.Equal(first.StudentId, record.interactionRecords.Single().userId);

            var praised = 0;
            MainWindowViewModel.Instance.GreatViewEvent += () => praised++;
            // The second Execute must not praise again: the counter has to stay at 1.
            RandomCallViewModel.Instance.EvaluateCommand.Execute(null);
            RandomCallViewModel.Instance.EvaluateCommand.Execute(null);
            Assert.Equal(1, praised);

            // The history the program keeps on exit; the next start picks the other student.
            RandomCallViewModel.Instance.SaveRandomRecord();
            // The saved history holds just the first picked student.
            Assert.Equal(first.StudentId, JsonConvert.DeserializeObject<Student[]>(File.ReadAllText(Path.Combine(UserDir, "classes", "c1", "randomcallrecord.json"))).Single().StudentId);
            RandomCallViewModel.Instance.Dispose();
            // There are only two students, 7 and 8, so a different id means the round left out the
            // one already picked.
            Assert.NotEqual(first.StudentId, Pick().StudentId);
            RandomCallViewModel.Instance.Dispose();
            return first.StudentName;
        }

        private static Student Pick(int starts = 1)
        {
            // TrySetResult keeps only the first student reported, even if the event fires again
            // while the spin runs.
            var picked = new TaskCompletionSource<Student>();
            Action<Student> onPicked = s => picked.TrySetResult(s);
            RandomCallViewModel.Instance.CurrentStudentChanged += onPicked;
            for (var i = 0; i < starts; i++)
                RandomCallViewModel.Instance.RandomStartCommand.Execute(null);
            // The pick has 10 seconds to come in before the test fails.
            Assert.True(picked.Task.Wait(10000));
            RandomCallViewModel.Instance.CurrentStudentChanged -= onPicked;
            return picked.Task.Result;
        }
    }
}
