/*
 * Wraps a CefGlue browser control as a BrowserBase. Page loads are relayed to OnPageLoading and
 * OnPageCompleted with the frame's URL. Console output is scanned for two prefixes, which route
 * page calls to CSharpCallback or OnWebPageMessageReceived. Scripts go out through the main frame.
 * A navigation made before the underlying browser exists sets StartUrl instead, so that page loads
 * once the control is created.
 */
using TeldaRia.Core.Interface;
using Xilium.CefGlue.WindowsForms;

namespace TeldaRia.Core.WebBrowser
{
    /// <summary>
    /// Browser over Chromium: its View is a CefWebBrowser. A page reaches C# by console messages:
    /// "callee.csharp:" + a call {action, arguments, id, callback} for CSharpCallback, or
    /// "callee.message:" + a message body.
    /// </summary>
    public class WebkitBrowser : BrowserBase
    {
        private const string CSharpPrefix = "callee.csharp:";
        private const string MessagePrefix = "callee.message:";
        private CefWebBrowser _view;

        public WebkitBrowser(string name) : base(name)
        {
            _view = new CefWebBrowser();
            _view.LoadStarted += (s, e) => OnPageLoading(e.Frame.Url);
            _view.LoadEnd += (s, e) => OnPageCompleted(e.Frame.Url);
            _view.ConsoleMessage += View_ConsoleMessage;
            View = _view;
        }

        public override void Navigate(IWebPage page)
        {
            CurrentPage = page;
            LoadUrl(page.Url);
        }

        public override void Navigate(BrowserUri url)
        {
            LoadUrl(url.AbsolutePath + url.RelativePath + (string.IsNullOrEmpty(url.Query) ? "" : url.Symbol + url.Query));
        }

        public override void End(IWebPage page)
        {
            // The page is cleared only if it is still current, so ending an older page after a
            // newer Navigate leaves the newer one in place.
            if (CurrentPage == page)
                CurrentPage = null;
        }

        /// <summary>
        /// A script sent before the browser exists (the view's handle is made) is lost.
        /// </summary>
        protected override void InvokeJsFunction(string script)
        {
            var frame = _view?.Browser?.GetMainFrame();
            if (frame != null)
                frame.ExecuteJavaScript(script, frame.Url, 0);
        }

        private void LoadUrl(string url)
        {
            if (_view.Browser != null)
                _view.Browser.GetMainFrame().LoadUrl(url);
            else
                _view.StartUrl = url;
        }

        private void View_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            // Messages with neither prefix are ignored; the prefix is cut off so the handlers get
            // only the call JSON or the message body.
            if (e.Message.StartsWith(CSharpPrefix))
                CSharpCallback(e.Message.Substring(CSharpPrefix.Length));
            else if (e.Message.StartsWith(MessagePrefix))
                OnWebPageMessageReceived(e.Message.Substring(MessagePrefix.Length));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _view != null)
            {
                _view.Dispose();
                // After this, InvokeJsFunction does nothing, because its null-conditional chain
                // stops at the null view.
                _view = null;
            }
            base.Dispose(disposing);
        }
    }
}
