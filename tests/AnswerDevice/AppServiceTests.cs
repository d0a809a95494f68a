/*
 * Tests AppService of the answer device. The first test checks that card presses made while a
 * question is open are matched to students of the current class, and that presses after StopAnswer
 * are refused. The second test checks that saving the same answer JSON twice leaves one question
 * record with its two answer rows. Each test instance points the static GlobalVariant.Root at a
 * fresh temp folder and restores it in Dispose. Sharing the xUnit collection keeps these tests
 * from running in parallel with others that touch the same static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using AnswerDeviceStandIn;
using TeldaRia.App.AnswerDevice.Models;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;
using Xunit;

namespace TeldaRia.Tests.AnswerDevice
{
    /// <summary>In the Data collection: saving goes to the program's database under a temp GlobalVariant.Root.</summary>
    [Collection("Data")]
    public class AppServiceTests : IDisposable
    {
        /// <summary>
        /// Captured before the constructor overwrites it, so Dispose can put the shared static
        /// back.
        /// </summary>
        private readonly string _oldRoot = GlobalVariant.Root;
        /// <summary>
        /// xUnit builds a new instance for each test, so the Guid gives every test its own root
        /// folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "teldaria-answer-" + Guid.NewGuid().ToString("N"));

        public AppServiceTests() { GlobalVariant.Root = _root; }

        public void Dispose()
        {
            GlobalVariant.Root = _oldRoot;
            // Checked first because a test may finish without anything creating the folder.
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Fact]
        public void CardAnswersAreMatchedToStudentsOfTheCurrentClass()
        {
            // CurrentClass is static and Dispose does not restore it.
            GlobalVariant.CurrentClass = new ClassModel { class_id = "1", class_name = "一班", studentList = new List<Student> {
                new Student { student_id = 7, student_num = "01", student_name = "张三", card_id = "C1" } } };
            var service = AppService.Instance;
            var ok = false;
            // Opens a single-choice question; ok comes back through the ref argument and must be
            // true before any card press counts.
            service.PostQuestion(WorkMode.ASingle, "", "AnswerVote", ref ok);
            Assert.True(ok);
            List<AnswerModel> answered = null;
            var submitted = new List<string>();
            // Handlers are kept in variables so the same delegate instances can be removed in
            // finally; the events are static and would otherwise outlive the test.
            System.Action<List<AnswerModel>> onList = l => answered = l;
            System.Action<OriginalAnswerModel> onSubmit = a => submitted.Add(a.CardID);
            AppService.GetAnsweredList += onList;
            AppService.submitAnswer += onSubmit;
            try
            {
                // C1 presses A then B, and the expected result holds B, so a later press replaces
                // an earlier one for the same card.
                Assert.True(AnswerReceiver.Current.Press("C1", "A"));
                Assert.True(AnswerReceiver.Current.Press("C1", "B"));
                // X9 is not in the class, so it appears in the submitted list but not in the
                // answered list.
                Assert.True(AnswerReceiver.Current.Press("X9", "C"));
                service.AnswerDevice.StopAnswer();
                // After StopAnswer, Press returns false and neither event records this press.
                Assert.False(AnswerReceiver.Current.Press("C1", "D"));
            }
            finally
            {
                AppService.GetAnsweredList -= onList;
                AppService.submitAnswer -= onSubmit;
            }
            var one = Assert.Single(answered);
            Assert.Equal(new[] { "B", "1", "张三", "01" }, new[] { one.Answer, one.AnswerStatus, one.StudentName, one.StudentNumber });
            Assert.Equal(7, one.StudentID);
            // Every press made while the question is open is submitted, matched or not, in the
            // order it was made.
            Assert.Equal(new[] { "C1", "C1", "X9" }, submitted);
        }
    
        [Fact]
        public void SavedQuestionKeepsOneSetOfAnswersWhenSavedAgain()
        {
            // The same id is used below to look the question up again.
            GlobalVariant.TeachRecordID = 3;
            // Begin and end times go into the JSON as current-culture date strings.
            var begin = DateTime.Now.AddMinutes(-1).ToString();
            var answers = new List<AnswerModel> {
                new AnswerModel { Answer = "A", AnswerStatus = "1", CardID = "C1", CostTime = "4", StudentName = "张三", StudentNumber = "01", StudentID = 7 },
                new AnswerModel { Answer = "未提交", AnswerStatus = "0", CardID = "C2", CostTime = "0", StudentName = "李四", StudentNumber = "02", StudentID = 8 } };
            var json = JsonConvert.SerializeObject(new AnswersCollection { QuestionType = "ASingle", SumStudents = "2", BeginTime = begin, EndTime = DateTime.Now.ToString(), AnswerResult = "A", AnswersList = answers });
            AppService.Instance.SaveAnswerData(json);
            // Saved a second time on purpose; Assert.Single below and the two expected rows show
            // that the second save replaced the first rather than adding to it.
            AppService.Instance.SaveAnswerData(json);
            var question = Assert.Single(QARecordService.Instance.GetQuestionRecordsByTeachID(3));
            Assert.Equal("ASingle", question.QuestionType);
            var rows = QARecordService.Instance.GetAnswerReceordsByQuestions(new List<QuestionRecord> { question });
            // Each row reads name:answer:IsTrue:cost. A matches AnswerResult "A" and gives True;
            // 未提交 gives False.
            Assert.Equal(new[] { "张三:A:True:4", "李四:未提交:False:0" }, rows.Select(r => $"{r.student.student_name}:{r.Answers}:{r.IsTrue}:{r.CostTime}"));
        }
    }
}
