using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using TeldaRia.App.ClassroomRecord;
using TeldaRia.Core.Authenticate;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Interface.Model.User;
using TeldaRia.Core.Interface.View;
using TeldaRia.Core.Rest;
using TeldaRia.View.ClassList;
using TeldaRia.View.ClassList.Model;
using TeldaRia.View.Login;
using TeldaRia.View.Login.ViewModels;
using Xunit;
using static TeldaRia.Tests.RemoteCommands.NodeServiceFixture;
using WebClient = TeldaRia.Core.Rest.WebClient;
using WebRequest = TeldaRia.Core.Rest.WebRequest;

namespace TeldaRia.Tests.SignIn
{
    /// <summary>
    /// The login and class-list views composed as the platform composes them, against the platform
    /// server stand-in (teacher / 123456 in its data.json) and the node service of the collection.
    /// </summary>
    [Collection("NodeService")]
    public class SignInTests : IDisposable
    {
        /// <summary>
        /// Set by the static initializers, so AddParts adds the directory catalog once per process.
        /// </summary>
        private static readonly bool _parts = AddParts();

        // The shipped accounts, valid from yesterday to tomorrow: the shipped data holds no validity window.
        private static readonly Lazy<string> ValidAccounts = new Lazy<string>(() =>
        {
            var data = JObject.Parse(File.ReadAllText(PlatformServer.ShippedData));
            foreach (var teacher in data["teachers"])
            {
                // The "s" format gives midnight as yyyy-MM-ddTHH:mm:ss; ending two days ahead at
                // midnight covers all of tomorrow.
                teacher["deadline_start_date"] = DateTime.Today.AddDays(-1).ToString("s");
                teacher["deadline_end_date"] = DateTime.Today.AddDays(2).ToString("s");
            }
            // Built once by the Lazy and shared by every test that uses it.
            var file = Path.Combine(Path.GetTempPath(), "platform-valid-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, data.ToString());
            return file;
        });
        private readonly string _oldRoot = GlobalVariant.Root;
        private readonly string _root = Path.Combine(Path.GetTempPath(), "teldaria-signin-" + Guid.NewGuid().ToString("N"));

        public SignInTests()
        {
            GlobalVariant.Root = _root;
            // Clears any user a previous test signed in.
            GlobalVariant.SetValue<app_user>(GlobalObjDefine.UserInfo, null);
        }

        public void Dispose()
        {
            // ToList takes a copy, since disposing forms changes OpenForms while it is enumerated.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            // Removes the remembered account, so a later test's check for its absence holds.
            new LoginModelVM().DeleteAccountFile();
            GlobalVariant.Root = _oldRoot;
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        // The imports the class-list view model composes through PartLoader (Plugins\Platform in the program).
        private static bool AddParts()
        {
            PartLoader.AddDirectoryCatalog(Path.Combine(RepoPaths.Dist, "Plugins", "Platform"));
            return true;
        }

        private static CompositionContainer Views()
        {
            // A new container per call gives each test new view instances, composed from just
            // these three types.
            return new CompositionContainer(new TypeCatalog(typeof(FrmClassList), typeof(FrmLogin), typeof(SysAuthenticate)));
        }

        private static string Texts(Control control)
        {
            // Joins the control's text with that of all its descendants, depth first, separated by
            // '|'.
            return control.Text + "|" + string.Join("|", control.Controls.Cast<Control>().Select(Texts));
        }

        private static string[] Shown()
        {
            // The error checks look for a message among these form titles.
            return Application.OpenForms.Cast<Form>().Select(f => f.Text).ToArray();
        }

        [Fact]
        public void RightPasswordSignsInAndRemembersTheAccount()
        {
            using (new PlatformServer(7118, ValidAccounts.Value))
            {
                var view = Views().GetExportedValue<ILoginView>();
                view.Login("teacher", "123456");
                // The name comes from the data file the server answers from.
                Assert.Equal("王老师", GlobalVariant.GetUser().name);
                Assert.Equal(DialogResult.OK, ((Form)view).DialogResult);
                // A successful sign-in writes the account to the remembered-account file.
                Assert.Equal("teacher", new LoginModelVM().GetAccountFromFile().Account);
            }
        }

        [Fact]
        public void ShippedAccountIsRefusedAsExpired()
        {
            using (new PlatformServer(7118, PlatformServer.ShippedData))
            {
                var view = Views().GetExportedValue<ILoginView>();
                view.Login("teacher", "123456");
                Assert.Null(GlobalVariant.GetUser());
                Assert.Contains("账号已过期", Shown());
                Assert.NotEqual(DialogResult.OK, ((Form)view).DialogResult);
            }
        }

        [Fact]
        public void AnAnswerThatIsNoJsonGivesItsStatusAsTheError()
        {
            // A completed 200 answer whose content is HTML rather than JSON.
            var answer = new RestSharp.RestResponse { ResponseStatus = RestSharp.ResponseStatus.Completed, StatusCode = System.Net.HttpStatusCode.OK, Content = "<html>busy</html>" };
            // Both response wrappers report status and code when the content cannot be parsed.
            Assert.StartsWith("ResponseStatus:Completed-StatusCode:OK", new WebResponse<JObject>(answer).PlatformError);
            Assert.StartsWith("ResponseStatus:Completed-StatusCode:OK", new DorlaTo.Platform.Core.App.WebResponse<JObject>(answer).PlatformError);
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndAnEmptyFieldThePrompt()
        {
            using (new PlatformServer(7118, PlatformServer.ShippedData))
            {
                var view = Views().GetExportedValue<ILoginView>();
                view.Login("teacher", "654321");
                Assert.Null(GlobalVariant.GetUser());
                Assert.Contains("密码错误，请重新输入", Shown());
                // An empty user name gives the field's prompt instead of a server call.
                view.Login("", "123456");
                Assert.Contains("用户名/手机/账号/邮箱", Shown());
                // Neither failed attempt wrote the remembered-account file.
                Assert.False(new LoginModelVM().IsFileExists(new LoginModelVM().FilePath));
            }
        }

        [Fact]
        public void ChosenClassIsSavedAndOpenedAfterTheOpenElsewhereQuestion()
        {
            // The server stays up around the whole thread run.
            using (new PlatformServer(7118, ValidAccounts.Value))
            RepoPaths.OnOwnThread(() =>
            {
                new SysAuthenticate().Authenticate("teacher", "123456");
                var elsewhere = WebRequest.Create("zalbenix_open");
                elsewhere.AddWebParam("userId", "1001");
                elsewhere.AddWebParam("classId", "3001");
                elsewhere.AddWebParam("ipAddr", "127.0.0.2:7017");
                Assert.True(new WebClient().Execute<ServerResult>(elsewhere).Entity.result);

                var view = (FrmClassList)Views().GetExportedValue<IMainView>("ClassList");
                string question = null;
                // Dialogs other tests left open are not this one.
                var earlier = Application.OpenForms.OfType<MessageBoxDlg>().ToList();
                // A WinForms timer ticks on this thread's message loop, which WaitFor's pumping
                // keeps running while the view works.
                var answer = new System.Windows.Forms.Timer { Interval = 50 };
                answer.Tick += (s, e) =>
                {
                    var dlg = Application.OpenForms.OfType<MessageBoxDlg>().FirstOrDefault(f => f.Visible && !earlier.Contains(f));
                    // Keeps ticking until the dialog appears, then records its texts and answers
                    // Yes.
                    if (dlg == null) return;
                    question = Texts(dlg);
                    dlg.DialogResult = DialogResult.Yes;
                };
                answer.Start();
                view.ShowView();
                var classes = view.Controls.OfType<ListBox>().Single();
                // Pumping lets the timer tick and the class list fill while waiting up to 20 s for
                // both classes.
                Assert.True(WaitFor(() => classes.Items.Count == 2, 20000, pump: true));
                Assert.Equal("三年级一班", classes.GetItemText(classes.Items[0]));
                classes.SelectedIndex = 0;
                // The view's only button opens the selected class.
                view.Controls.OfType<Button>().Single().PerformClick();
                // The view hides once the class has been opened.
                Assert.True(WaitFor(() => !view.Visible, 20000, pump: true));
                answer.Dispose();

                // The question names the address the class is open at.
                Assert.Contains("127.0.0.2:7017", question);
                var dir = Path.Combine(_root, "UserData", "1001", "classes", "3001");
                Assert.Contains("李四", File.ReadAllText(Path.Combine(dir, "class.json")));
                Assert.Contains("\"groupName\":\"第二组\",\"memberList\":[{\"userId\":\"5003\",\"userName\":\"王五\"}", File.ReadAllText(Path.Combine(dir, "group.json")));
                // The node service now serves the chosen class's members.
                Assert.Contains("赵六", new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString("http://127.0.0.1:7017/classInfo"));
                // The record view model finds the chosen class and one lesson for today.
                var records = new ClassRecordViewModel { Date = DateTime.Today.ToString("yyyy-MM-dd") };
                Assert.Equal("三年级一班", records.SelectedClass.class_name);
                Assert.Single(records.Lessons);

            });
        }
    }
}
