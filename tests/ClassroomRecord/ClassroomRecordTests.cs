/*
 * Each test points GlobalVariant.Root at a fresh temp folder, writes classes, teaching records,
 * content records or question records through the services and DAO, and then reads them back
 * through ClassRecordViewModel. The Data collection runs these tests one at a time, since they
 * change GlobalVariant's shared static state. Dispose puts the old root back and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeldaRia.App.ClassroomRecord;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Extension;
using TeldaRia.Core.DataAccess;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Enums;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;
using Xunit;

namespace TeldaRia.Tests.ClassroomRecord
{
    /// <summary>Browsing a lesson's records through the window's view model over a temp database.</summary>
    [Collection("Data")]
    public class ClassroomRecordTests : IDisposable
    {
        private readonly string _oldRoot = GlobalVariant.Root;
        /// <summary>
        /// A new GUID per test instance, so each test starts from its own empty folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "teldaria-record-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// CurrentClass is cleared here, so only a test that sets it, as the first one does, has a
        /// current class.
        /// </summary>
        public ClassroomRecordTests() { GlobalVariant.Root = _root; GlobalVariant.CurrentClass = null; }

        public void Dispose()
        {
            GlobalVariant.Root = _oldRoot;
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Fact]
        public void LessonsOfTheClassOnTheChosenDay()
        {
            ClassManageService.Instance.InsertClass(new ClassModel { class_id = "c1", class_name = "一班" });
            // Three records go in: c1 today at 9:00, c1 yesterday at 9:00, and c2 today. Only the
            // first matches both class c1 and the chosen date, so Lessons holds exactly one entry,
            // named by its start time, "09:00".
            var today = DateTime.Today.AddHours(9);
            foreach (var t in new[] { today, today.AddDays(-1) })
                TeachRecordService.Instance.Insert(new TeachRecord { ClassID = "c1", StartTime = t.ToUnixStamp(), EndTime = t.AddMinutes(45).ToUnixStamp() });
            TeachRecordService.Instance.Insert(new TeachRecord { ClassID = "c2", StartTime = today.ToUnixStamp() });
            GlobalVariant.CurrentClass = new ClassModel { class_id = "c1" };
            var vm = new ClassRecordViewModel { Date = DateTime.Today.ToString("yyyy-MM-dd") };
            // SelectedClass follows CurrentClass c1, and its name comes from the inserted class
            // row, not from the bare model set above.
            Assert.Equal("一班", vm.SelectedClass.class_name);
            Assert.Equal("09:00", vm.Lessons.Single().Name);
        }

        [Fact]
        public void ScreenshotsAndVideosOfTheLesson()
        {
            var dir = Path.Combine(_root, "UserData", "u1");
            var dao = new ContentRecordDao();
            // Lesson 3 has one picture and one video, and lesson 4 has a picture. The lesson id
            // leaves out c.png, and the record type, not the file extension, decides the list, so
            // b.jpg comes back as a video.
            dao.Insert(new ContentRecord { TeachID = 3, RecordType = (int)RecordTypes.Picture, Content = Path.Combine(dir, "a.png") });
            dao.Insert(new ContentRecord { TeachID = 3, RecordType = (int)RecordTypes.Video, Content = Path.Combine(dir, "b.jpg") });
            dao.Insert(new ContentRecord { TeachID = 4, RecordType = (int)RecordTypes.Picture, Content = Path.Combine(dir, "c.png") });
            var vm = new ClassRecordViewModel();
            Assert.Equal(new[] { Path.Combine(dir, "a.png") }, vm.GetRecordList(RecordTypes.截图, 3));
            Assert.Equal(new[] { Path.Combine(dir, "b.jpg") }, vm.GetRecordList(RecordTypes.录像, 3));
        }

        [Fact]
        public void QuestionsOfTheLessonWithTheirAnswers()
        {
            var question = new QuestionRecord { QuestionID = 11, QuestionType = WorkMode.判断题.ToString(), Answers = "1", TeachID = 3 };
            QARecordService.Instance.InsertQuestionRecord(question);
            QARecordService.Instance.InsertAnswerRecordList(new List<AnswerRecord> {
                new AnswerRecord { student = new Student { student_name = "张三" }, Answers = "1", IsTrue = true, QuestionRecord = question },
                new AnswerRecord { student = new Student { student_name = "李四" }, Answers = "未提交", QuestionRecord = question } });
            var vm = new ClassRecordViewModel();
            vm.GetQuestionRecords(3);
            var item = vm.Questions.Single();
            // Questions are numbered from 1. The answers come back in the order they were
            // inserted, and an unsubmitted answer keeps its "未提交" text.
            Assert.Equal(1, item.No);
            Assert.Equal("判断题", item.Record.QuestionType);
            Assert.Equal(new[] { "张三:1", "李四:未提交" }, vm.GetAnswerRecords(item.Record).Select(a => a.student.student_name + ":" + a.Answers));

            // A batch with a row that can't be written stores none of it, and says so.
            Assert.ThrowsAny<Exception>(() => QARecordService.Instance.InsertAnswerRecordList(new List<AnswerRecord> {
                new AnswerRecord { student = new Student { student_name = "王五" }, Answers = "0", QuestionRecord = question },
                new AnswerRecord { Answers = "1", QuestionRecord = question } }));
            // The failed batch added nothing, not even its valid first row, so the count is still
            // 2.
            Assert.Equal(2, vm.GetAnswerRecords(item.Record).Count);
        }
    }
}
