/*
 * Tests that the answering windows work end to end, checked through the scripts each embedded CEF
 * page runs. The constructor points GlobalVariant.Root at a fresh temp folder, sets a signed-in
 * user and a webkit browser manager, and sets a current class of two students with cards C1 and
 * C2. It then opens the answer device. Dispose restores the root and the user and deletes the
 * folder. Frame finds a window's page, WaitForScript polls that page's executed scripts for a call
 * prefix, and Pushed unwraps the JSON the call carried. One test covers the internet monitor and
 * the other covers the vote detail, result and save flow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AnswerDeviceStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TeldaRia.App.AnswerDevice.Models;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.App.AnswerInternetMonitor;
using TeldaRia.App.BaseAnswer;
using TeldaRia.App.ClassManage.ViewModel;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.Core.Platform;
using TeldaRia.Core.Services;
using TeldaRia.Core.WebBrowser;
using TeldaRia.View.ClassList.Model;
using TeldaRia.View.ClassList.ViewModel;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;

namespace TeldaRia.Tests.AnswerForms
{
    /// <summary>The answering windows (044, 046, 049) over the device stand-in, in the Data collection (saving).</summary>
    [Collection("Data")]
    public class AnswerFormsTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the root as it was
        /// before the test changed it, and Dispose can restore it.
        /// </summary>
        private readonly string _oldRoot = GlobalVariant.Root;
        private readonly Core.Interface.Model.User.app_user _oldUser = GlobalVariant.GetUser();
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so each test instance gets its own
        /// folder name.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "teldaria-answerforms-" + Guid.NewGuid().ToString("N"));

        public AnswerFormsTests()
        {
            GlobalVariant.Root = _root;
            GlobalVariant.ImagePath = Path.Combine(_root, "Image");
            GlobalVariant.SetValue(Core.Common.Constant.GlobalObjDefine.UserInfo, new Core.Interface.Model.User.app_user { id = "t1" });
            // Forms that open pages look up the browser manager registered under this key, so it
            // must be set before any window is opened.
            GlobalVariant.SetValue(Core.Common.Constant.GlobalObjDefine.Browser, new AppBrowseManager { BrowserManager = new BrowserManager(BrowserType.webkit) });
            GlobalVariant.SetValue("isWorking", false);
            // Card ids C1 and C2 are the ones the tests press and look up as control names in the
            // detail window.
            GlobalVariant.CurrentClass = new ClassModel { class_id = "1", class_name = "一班", studentList = new List<Student> {
                new Student { student_id = 7, student_num = "01", student_name = "张三", card_id = "C1" },
                new Student { student_id = 8, student_num = "02", student_name = "李四", card_id = "C2" } } };
            // The device is opened here so that later AnswerReceiver.Current.Press calls have an
            // open device behind them.
            AppService.Instance.AnswerDevice.OpenDevice();
        }

        public void Dispose()
        {
            GlobalVariant.Root = _oldRoot;
            GlobalVariant.SetValue(Core.Common.Constant.GlobalObjDefine.UserInfo, _oldUser);
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        /// <summary>
        /// Searches depth first. A CefWebBrowser gives its main frame, which is null while its
        /// browser is not yet created, and any other control returns the first non-null frame among
        /// its children. The result is null when none is found.
        /// </summary>
        private static CefFrame Frame(Control c)
        {
            return c is CefWebBrowser b ? b.Browser?.GetMainFrame() : c.Controls.Cast<Control>().Select(Frame).FirstOrDefault(f => f != null);
        }

        /// <summary>
        /// Each poll copies ExecutedScripts into a list and skips the first skip entries, then
        /// takes the first script that starts with start. With skip set to the count taken before
        /// an action, only scripts run after that action can match. The wait lasts 5000 ms while
        /// pumping messages, then throws with the prefix as the message.
        /// </summary>
        private static string WaitForScript(CefFrame frame, string start, int skip = 0)
        {
            string script = null;
            if (WaitFor(() => (script = frame.ExecutedScripts.ToList().Skip(skip).FirstOrDefault(s => s.StartsWith(start))) != null, 5000, pump: true))
                return script;
            throw new TimeoutException(start);
        }

        /// <summary>
        /// Takes the text after the first '(' and trims trailing ')' characters. What remains is a
        /// JSON string literal; it is deserialized to a string and then parsed. For example,
        /// f("{\"a\":1}") becomes "{\"a\":1}", then {"a":1}.
        /// </summary>
        private static JObject Pushed(string script)
        {
            return JObject.Parse(JsonConvert.DeserializeObject<string>(script.Substring(script.IndexOf('(') + 1).TrimEnd(')')));
        }

        [Fact]
        public void MonitorOpensOverTheClassInSessionAndPushesTheAnswerOfACardBoundIn050()
        {
            // The class attended in 080, its roster from the platform server stand-in.
            PartLoader.AddDirectoryCatalog(Path.Combine(RepoPaths.Dist, "Plugins", "Platform"));
            // The roster is fetched for class 3001. The later roster assertion expects four
            // students, so the monitor shows this fetched list and not the two-student
            // CurrentClass set in the constructor.
            var attend = new ClassListViewModel("1001") { CurrentClassInfo = new ClassInfo { class_id = "3001", class_name = "三年级一班" } };
            var listed = new System.Threading.ManualResetEventSlim();
            attend.GetStudentListCompleted += (ok, error) => listed.Set();
            // The platform server listens on port 7118 only while the roster is fetched. The
            // completion event releases the wait, bounded at 20 s.
            using (new PlatformServer(7118, PlatformServer.ShippedData))
            {
                attend.GetStudentListAsync();
                Assert.True(listed.Wait(20000));
            }

            var vm = new InternetMonitorVM();
            vm.MenuClick(MenuState.On);
            var form = Application.OpenForms.OfType<FrmInternetMonitor>().Single();
            var frame = Frame(form);
            Assert.EndsWith("html/AnswerDevice/checkStudentsLink.html", frame.Url);
            var roster = Pushed(WaitForScript(frame, "internetMonitoring("));
            // Every student in the first push has AnswerStatus 0, meaning no answer yet.
            Assert.Equal(new[] { "张三:0", "李四:0", "王五:0", "赵六:0" }, roster["StudentsList"].Select(s => s["StudentName"] + ":" + s["AnswerStatus"]));

            // 李四's card, bound in class management.
            var manage = new ClassManageViewModel();
            // SaveSelectStudent returns null on success and an error text otherwise, so
            // Assert.Null checks that the card binding was stored.
            manage.SelectedStudent = manage.StudentList.Single(s => s.student_name == "李四");
            manage.SelectedStudent.card_id = "C2";
            Assert.Null(manage.SaveSelectStudent());
            // The script count is recorded before the press, so the wait below skips the roster
            // push that already matched the same prefix.
            int seen = frame.ExecutedScripts.Count;
            Assert.True(AnswerReceiver.Current.Press("C2", "A"));
            var answer = Pushed(WaitForScript(frame, "internetMonitoring(", seen));
            // The press with card C2 comes back as a push for the student bound to it, with status
            // 1 and answer A.
            Assert.Equal("李四:1:A", answer["StudentName"] + ":" + answer["AnswerStatus"] + ":" + answer["Answer"]);

            vm.MenuClick(MenuState.Off);
            Assert.Empty(Application.OpenForms.OfType<FrmInternetMonitor>());
            // Once the monitor is closed, a press is refused until PostQuestion starts a vote
            // session. StopAnswer then ends that session so it does not carry into other tests.
            Assert.False(AnswerReceiver.Current.Press("C1", "B"));
            var ok = false;
            AppService.Instance.PostQuestion(WorkMode.AVote, "", "AnswerVote", ref ok);
            Assert.True(AnswerReceiver.Current.Press("C1", "B"));
            AppService.Instance.AnswerDevice.StopAnswer();
        }

        private class VoteResult : FrmAnswerResult
        {
            public VoteResult(List<AnswerModel> answers, string submitted, string unsubmitted) : base(answers, submitted, unsubmitted) { }
            public override string AnswerKey => "AnswerVote";
        }

        /// <summary>
        /// Returning VoteResult here lets the test find the result window by its own type among the
        /// open forms.
        /// </summary>
        private class VoteDetail : FrmAnswerDetail
        {
            protected override string AnswerKey => "AnswerVote";
            protected override string AWorkMode => "AVote";
            protected override FrmAnswerResult ShowAnswerResultWin(List<AnswerModel> answers, string submitted, string unsubmitted)
            {
                return new VoteResult(answers, submitted, unsubmitted);
            }
        }

        /// <summary>A subject's controller, as the product's answering plug-ins subclass it.</summary>
        private class Vote : AnswerController
        {
            protected override string WorkModel => "AVote";
            protected override WorkMode AWorkModel => WorkMode.AVote;
            protected override FrmAnswerDetail InitAnswerForm() => new VoteDetail();
        }

        [Fact]
        public void DetailCountsAnswersAndResultShowsAndSavesTheQuestion()
        {
            // The saved question is filed under this teach record, and the test reads it back by
            // id 5.
            GlobalVariant.TeachRecordID = 5;
            var vote = new Vote();
            vote.MenuClick(MenuState.On);
            var detail = Application.OpenForms.OfType<VoteDetail>().Single();
            // Each card's control is named by its card id. Both start grey (#acacac), and the
            // answered card turns green (#73bc56) while the submit label reads "1/".
            Assert.Equal(new[] { "#acacac", "#acacac" }, new[] { "C1", "C2" }.Select(c => ColorTranslator(detail, c)));
            Assert.True(AnswerReceiver.Current.Press("C1", "A"));
            Assert.Equal("#73bc56", ColorTranslator(detail, "C1"));
            Assert.Equal("1/", detail.Controls.Find("lbSubmitNumber", true)[0].Text);

            detail.TriggerStopAnswerClick();
            Assert.False(detail.Visible);
            var result = Application.OpenForms.OfType<VoteResult>().Single();
            var frame = Frame(result);
            Assert.EndsWith("html/AnswerDevice/answerResult.html", frame.Url);
            // Logs the webReady message the page sends on load; the result window answers it by
            // running answerResult.
            frame.ExecuteJavaScript("console.log(\"callee.message:webReady\")", frame.Url, 0);
            var shown = WaitForScript(frame, "answerResult(");
            Assert.EndsWith(",1,1)", shown);
            // The prefix "answerResult(" has 13 characters and the tail ",1,1)" has 5, so cutting
            // 13 from the front and 18 in total leaves the JSON string literal between them.
            var question = JObject.Parse(JsonConvert.DeserializeObject<string>(shown.Substring(13, shown.Length - 18)));
            Assert.Equal(new[] { "张三:A", "李四:未提交" }, question["AnswersList"].Select(a => a["StudentName"] + ":" + a["Answer"]));

            ((IButtonControl)result.Controls.Find("rebtnClose", true)[0]).PerformClick();
            WaitForScript(frame, "uploadData(1,'')");
            question["AnswerResult"] = "A";
            var upload = JsonConvert.SerializeObject(new { action = "SaveAnswerData", arguments = new[] { question.ToString() }, id = "1" });
            // The call goes through console.log with the callee.csharp: prefix, the channel the
            // page uses to call C#. Serializing the whole text once more turns it into a valid
            // JavaScript string literal.
            frame.ExecuteJavaScript("console.log(" + JsonConvert.SerializeObject("callee.csharp:" + upload) + ")", frame.Url, 0);
            Assert.True(WaitFor(() => result.IsDisposed, 2000, pump: true));
            var saved = Assert.Single(QARecordService.Instance.GetQuestionRecordsByTeachID(5));
            Assert.Equal("AVote", saved.QuestionType);
            // With A set as the correct answer, the student who answered A is stored as correct
            // and the student who did not submit is stored as wrong.
            Assert.Equal(new[] { "张三:True", "李四:False" }, QARecordService.Instance.GetAnswerReceordsByQuestions(new List<QuestionRecord> { saved })
                .Select(r => r.student.student_name + ":" + r.IsTrue));

            vote.MenuClick(MenuState.Off);
            // Closing the controller's menu disposes the detail window it had hidden.
            Assert.True(detail.IsDisposed);
        }

        /// <summary>
        /// Looks the control up by card id anywhere in the form, and lowercases the HTML color so
        /// it compares with the hex literals above.
        /// </summary>
        private static string ColorTranslator(Form form, string cardId)
        {
            return System.Drawing.ColorTranslator.ToHtml(form.Controls.Find(cardId, true)[0].BackColor).ToLower();
        }
    }
}
