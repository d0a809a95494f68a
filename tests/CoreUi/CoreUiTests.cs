using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using TeldaRia.Core.Control.Controls;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Interface;
using TeldaRia.Core.WebBrowser;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using Xunit;

namespace TeldaRia.Tests.CoreUi
{
    public class CoreUiTests
    {
        public class EchoPage : WebPage
        {
            public EchoPage() : base("echo", "assets://echo.html") { }

            public string echo(string text, string id) { return text + "#" + id; }
        }

        [Fact]
        public void KernelStartsAndPageCallIsAnsweredThroughScript()
        {
            var manager = new BrowserManager(BrowserType.webkit);
            Assert.Equal(-1, manager.KernelInit(new string[0]));
            manager.KernelStart("16");
            manager.BrowserInit();
            Assert.IsType<WebkitBrowser>(manager.GetBrowser(BrowserMode.embed));

            var browser = manager.BrowserFactory.CreateBrowser("test");
            using (var form = new Form())
            {
                form.Controls.Add(browser.View);
                form.Show();
                var page = new EchoPage();
                browser.Navigate(page);
                var frame = ((CefWebBrowser)browser.View).Browser.GetMainFrame();
                Assert.EndsWith("/html/echo.html", frame.Url);

                var call = JsonConvert.SerializeObject(new { action = "echo", arguments = new[] { "hi" }, id = "7", callback = "onEcho" });
                browser.InvokeScript("console.log(" + JsonConvert.SerializeObject("callee.csharp:" + call) + ")");
                var reply = frame.ExecutedScripts.Last();
                Assert.StartsWith("callee.invoke(", reply);
                Assert.Contains("\"id\":\"7\"", reply);
                Assert.Contains("\"action\":\"onEcho\"", reply);
                Assert.Contains("\"arguments\":[\"hi#7\"]", reply);
                browser.Dispose();
            }
            CefRuntime.Shutdown();
        }

        [Fact]
        public void ShowOpensOkDialogThatClosesWithOk()
        {
            RepoPaths.OnOwnThread(() =>
            {
                string clicked = null;
                int ticks = 0;
                // Dialogs other tests left open are not this one.
                var earlier = Application.OpenForms.OfType<MessageBoxDlg>().ToList();
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    var dlg = Application.OpenForms.OfType<MessageBoxDlg>().FirstOrDefault(d => !earlier.Contains(d));
                    var ok = dlg?.Controls.OfType<PictureButton>().FirstOrDefault(b => b.Visible);
                    if (ok != null && clicked == null)
                    {
                        clicked = ok.Text;
                        ((IButtonControl)ok).PerformClick();
                    }
                    else if (++ticks > 50)
                    {
                        timer.Stop();
                        dlg?.Close();
                    }
                };
                timer.Start();
                var result = MessageBoxDlg.Show("当前程序已运行!");
                timer.Dispose();
                Assert.Equal("确定", clicked);
                Assert.Equal(DialogResult.OK, result);
            });
        }
    }
}
