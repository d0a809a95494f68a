// Stand-in for Xilium.CefGlue.WindowsForms.CefWebBrowser, the Chromium browser control, and for
// the CefBrowser and CefFrame it hands out (which live in Xilium.CefGlue in the real library). It
// shows nothing: the browser appears when the control's handle is made; a frame keeps the address
// it was asked to load and raises the load events, and keeps the scripts it was asked to run. Of
// script it runs only console.log("...") with a string literal, raising ConsoleMessage as Chromium
// does.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Xilium.CefGlue.WindowsForms
{
    public class CefWebBrowser : Control
    {
        public string StartUrl { get; set; }

        public CefBrowser Browser { get; private set; }

        public event EventHandler<LoadStartedEventArgs> LoadStarted;

        public event EventHandler<LoadEndEventArgs> LoadEnd;

        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Browser = new CefBrowser(this);
            if (!string.IsNullOrEmpty(StartUrl))
                Browser.GetMainFrame().LoadUrl(StartUrl);
        }

        internal void OnLoad(CefFrame frame)
        {
            LoadStarted?.Invoke(this, new LoadStartedEventArgs(frame));
            LoadEnd?.Invoke(this, new LoadEndEventArgs(frame, 200));
        }

        internal void OnConsoleMessage(string message, string source, int line)
        {
            ConsoleMessage?.Invoke(this, new ConsoleMessageEventArgs(message, source, line));
        }
    }

    public sealed class LoadStartedEventArgs : EventArgs
    {
        public LoadStartedEventArgs(CefFrame frame) { Frame = frame; }

        public CefFrame Frame { get; private set; }
    }

    public sealed class LoadEndEventArgs : EventArgs
    {
        public LoadEndEventArgs(CefFrame frame, int httpStatusCode) { Frame = frame; HttpStatusCode = httpStatusCode; }

        public CefFrame Frame { get; private set; }

        public int HttpStatusCode { get; private set; }
    }

    public sealed class ConsoleMessageEventArgs : EventArgs
    {
        public ConsoleMessageEventArgs(string message, string source, int line) { Message = message; Source = source; Line = line; }

        public string Message { get; private set; }

        public string Source { get; private set; }

        public int Line { get; private set; }
    }
}

namespace Xilium.CefGlue
{
    public sealed class CefBrowser
    {
        private readonly CefFrame _mainFrame;

        internal CefBrowser(WindowsForms.CefWebBrowser owner)
        {
            _mainFrame = new CefFrame(owner);
        }

        public CefFrame GetMainFrame()
        {
            return _mainFrame;
        }
    }

    public sealed class CefFrame
    {
        private static readonly Regex ConsoleLog = new Regex("^console\\.log\\(\"(.*)\"\\);?$", RegexOptions.Singleline);
        private readonly WindowsForms.CefWebBrowser _owner;

        internal CefFrame(WindowsForms.CefWebBrowser owner)
        {
            _owner = owner;
        }

        public string Url { get; private set; }

        /// <summary>
        /// The scripts this frame was asked to run, in order.
        /// </summary>
        public List<string> ExecutedScripts { get; } = new List<string>();

        public void LoadUrl(string url)
        {
            Url = url;
            _owner.OnLoad(this);
        }

        public void ExecuteJavaScript(string code, string url, int line)
        {
            ExecutedScripts.Add(code);
            var log = ConsoleLog.Match(code);
            if (log.Success)
                _owner.OnConsoleMessage(Regex.Unescape(log.Groups[1].Value), url, line);
        }
    }
}
