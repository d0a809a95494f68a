/*
 * Provides a base browser whose navigation and script methods do nothing until a derived class
 * overrides them. The script-sending helpers wrap their text through JsHelper and pass it to
 * InvokeJsFunction. CSharpCallback runs the other way: it reads a JSON message from page script,
 * calls the public method on CurrentPage named by its action, and sends any result back through
 * InvokeScript. Loading, loaded and message events reach CurrentPage only while a page is set, and
 * loading and loaded events also need their URL to match the page's URL.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Common.FastReflectionLib;

namespace TeldaRia.Core.WebBrowser
{
    public class BrowserBase : IBrowser
    {
        public BrowserBase(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void Dispose() {
            Dispose(true);
        }

        /// <summary>
        /// Clears references only when called from Dispose(); the finalizer passes false, so that
        /// path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                CurrentPage = null;
                View = null;
                Name = null;
            }

            // The finalizer is suppressed only after an explicit Dispose, because the references
            // are already cleared by then.
            if (disposing) {
                GC.SuppressFinalize(this);
            }
        }

        ~BrowserBase() {
            Dispose(false);
        }

        public IWebPage CurrentPage { get; protected set; }

        public System.Windows.Forms.Control View { get; protected set; }

        public virtual void Init() { }
        public virtual void Navigate(IWebPage page) {}

        public virtual void End(IWebPage page){ }
        public virtual void InvokeScript(string script)
        {
            InvokeJsFunction(script);
        }

        public virtual void InvokeResultScript(string script)
        {
            InvokeJsFunction(JsHelper.JsInvokeString(script));
        }

        public virtual void PostWebPageMessage(string messagebody)
        {
            InvokeJsFunction(JsHelper.OnWebPageMessageString(messagebody));
        }

        public virtual void PostErrorMessage(string messageError, string tag, string msgId)
        {
            InvokeJsFunction(JsHelper.OnErrorMessageString(messageError, tag, msgId));
        }

        public virtual void Navigate(BrowserUri url){}

        public virtual void Reload()
        {
            // Re-navigates to the stored page, so it does nothing in the base class unless
            // Navigate(IWebPage) is overridden.
            Navigate(CurrentPage);
        }

        public virtual void EnableDefaultFullscreen()
        {

        }

        /// <summary>
        /// All script-sending methods funnel into this hook; the base version discards the script.
        /// </summary>
        protected virtual void InvokeJsFunction(string script){}

        protected virtual void CSharpCallback(string csharp)
        {
            if(string.IsNullOrEmpty(csharp))
                return;
            if(CurrentPage == null)
                return;
            var am = JsonHelper.DeserializeMsg(csharp);
            if(string.IsNullOrEmpty(am.action))
                return;
            // Matched by exact name among the page type's public methods; a missing name is
            // ignored silently.
            var mi = CurrentPage.GetType().GetMethod(am.action);
            if(mi == null)
                return;

            // The message id is appended after the script's arguments, so target methods must take
            // it as their last parameter: action "Save" with arguments ["a",1] and id "7" calls
            // Save("a",1,"7").
            var argsArray = new System.Collections.ArrayList(am.arguments);

            argsArray.Add(am.id);
            
            var res = FastReflectionCaches.MethodInvokerCache.Get(mi).Invoke(CurrentPage, argsArray.ToArray());

            // A reply is sent only when the script named a callback and the method returned a
            // non-null value, so void methods never reply.
            if (!string.IsNullOrEmpty(am.callback) && res != null){
                InvokeScript(JsonHelper.SerializeMsg(am.id, null, am.callback, new []{res}));
            }
        }


        protected virtual void OnWebPageMessageReceived(string messagebody) {
            // External listeners get the current URL and message before the page itself is
            // notified.
            if(MessageReceivedEvent!= null)
            {
                MessageReceivedEvent(GetCurrentUrl(), messagebody);
            }
            if(CurrentPage != null)
            {
                CurrentPage.CalleeMessageReceived(messagebody);
            }
        }

        public event Action<string, string> MessageReceivedEvent;

        protected virtual void OnPageLoading(string url)
        {
            // Loading events for any URL other than the current page's URL are ignored.
            if(CurrentPage != null && GetCurrentUrl() == url)
            {
                CurrentPage.CalleePageLoading();
            }
        }

        protected virtual void OnPageCompleted(string url)
        {
            if(CurrentPage != null && GetCurrentUrl() == url)
            {
                CurrentPage.CalleePageLoaded();
            }
        }

        /// <summary>
        /// 获取当前地址
        /// </summary>
        /// <returns></returns>
        protected virtual string GetCurrentUrl()
        {
            // Falls back to about:blank when no page is set, so the URL comparisons never see a
            // null from here.
            var url = "about:blank";
            if(CurrentPage != null)
            {
                url = CurrentPage.Url;
            }
            return url;
        }

        /// <summary>
        /// 获取框架注入JS
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        protected virtual string GetFrameInjectString(Uri uri)
        {
            // Returns an empty string rather than null when no page is set.
            var frameInject = "";
            if(CurrentPage != null)
            {
                frameInject = CurrentPage.GetInjectFrameJs(uri);
            }
            return frameInject;
        }
    }
}
