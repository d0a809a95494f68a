/*
 * Starts the CEF kernel through BrowserManager and checks that the embedded browser is webkit. It
 * then hosts a browser in a form, navigates it to EchoPage, and calls the page's echo method
 * through the console channel a page uses to call C#. The reply is read as the last script the
 * frame ran, so the answer must arrive before InvokeScript returns. The runtime is shut down at
 * the end.
 */
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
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

            /// <summary>
            /// The call carries arguments ["hi"] and id "7", and the reply holds "hi#7", so the
            /// call id is passed as the last parameter after the page's arguments.
            /// </summary>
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

                // The reply is expected as callee.invoke with the same id, the callback name as
                // its action, and echo's return value as its arguments.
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
    }
}
