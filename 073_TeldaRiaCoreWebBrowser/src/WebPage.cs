/*
 * Represents one page shown in an embedded browser. It holds a name and a resolved URL, reaches
 * the browser only through the owner form given to SetOwnerForm, and forwards navigation, script
 * calls and messages to that browser. Until an owner with a browser is set, Load, Reload, the
 * script invokers and the message posters do nothing, and the invokers return an empty string. The
 * browser drives the page through the Callee methods, which route into virtual hooks for
 * subclasses. A finished load calls Activate, and UnLoad deactivates the page and then disposes
 * it, which drops the owner and so stops every later browser call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using TeldaRia.Core.Interface;

namespace TeldaRia.Core.WebBrowser
{
    public class WebPage : IWebPage, IDisposable
    {
        /// <summary>
        /// Holds the application base directory combined with html/; ResolveUrl builds the same
        /// path on its own and does not read this field.
        /// </summary>
        protected readonly string RootPath;
        public WebPage(string name = "", string url = "")
        {
            RootPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "html/");
            Name = name;
            Url = ResolveUrl(url).Replace('\\', '/');
        }

        /// <summary>
        /// The browser argument is not used; only Name and Url are reset, resolved the same way as
        /// in the constructor.
        /// </summary>
        public virtual void Init(IBrowser browser, string name, string url)
        {
            Name = name;
            Url = ResolveUrl(url).Replace('\\', '/');
        }

        protected IWebForm Owner { get; private set; }

        /// <summary>
        /// Null while no owner form is set and again after disposal, which is why every method that
        /// talks to the browser checks it first.
        /// </summary>
        private IBrowser BrowserCore
        {
            get
            {
                if (Owner != null)
                {
                    return Owner.Browser;
                }
                return null;
            }
        }
        protected virtual void OnPageLoading()
        {
        }
        /// <summary>
        /// 页面数据加载完成后
        /// </summary>
        protected virtual void OnPageLoaded()
        {
            // Overrides that do not call the base skip activation after load.
            Activate();
        }

        protected virtual void OnWebPageMessageReceived(string messageBody)
        {
        }
        protected virtual bool OnActivate()
        {
            return false;
        }
        protected virtual bool OnDeactivate()
        {
            return false;
        }

        /// <summary>
        /// The page_activate script is sent only when the hook returns true, and the default hook
        /// returns false.
        /// </summary>
        protected virtual void Activate()
        {
            if (OnActivate())
            {
                InvokeJsFunction("page_activate");
            }
        }

        protected virtual void Deactivate()
        {
            if (OnDeactivate())
            {
                InvokeJsFunction("page_deactivate");
            }
        }

        /// <summary>
        /// 同步Post C#代码到页面线程
        /// </summary>
        /// <param name="mainForm"></param>
        /// <param name="action"></param>
        /// <param name="state"></param>
        /// <typeparam name="T"></typeparam>
        protected void SyncCsPost<T>(Form mainForm, Action<T> action, T state)
        {
            if (mainForm != null)
            {
                // BeginInvoke queues the action on the form's UI thread and returns without
                // waiting for it to run.
                mainForm.BeginInvoke(action, state);
            }
        }
        /// <summary>
        /// 同步调用js
        /// </summary>
        /// <param name="action"></param>
        /// <param name="state"></param>
        /// <typeparam name="T"></typeparam>
        protected void SyncJsPost<T>(Action<T> action, T state)
        {
            if (BrowserCore == null)
            {
                return;
            }
            var control = BrowserCore.View;
            if (control == null)
            {
                return;
            }
            // Marshals only when a handle exists and the caller is on another thread; otherwise,
            // including before the handle is created, the action runs at once on the calling
            // thread.
            if (control.IsHandleCreated && !control.IsDisposed && control.InvokeRequired)
            {
                control.BeginInvoke(action, state);
                return;
            }
            action(state);
        }

        /// <summary>
        /// 样式
        /// </summary>
        protected virtual void SetControlStyle(IWebForm owner)
        {
        }
        /// <summary>
        /// 判断是否当前的页面
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private bool IsCurrentPage(string url)
        {
            return Url == url;
        }

        private string ResolveUrl(string url)
        {
            string assets = "assets://";
            // Only a leading prefix triggers the rewrite, but Replace substitutes every occurrence
            // in the string; an empty url passes through unchanged.
            if (url.StartsWith(assets))
            {
                return url.Replace(assets, "file://" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "html/"));
            }
            return url;
        }

        /// <summary>
        /// 注入页面到iframe
        /// 由browser调用
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public virtual string GetInjectFrameJs(Uri uri)
        {
            return "";
        }

        public void SetOwnerForm(IWebForm form)
        {
            Owner = form;
            // The style hook runs each time an owner is set and receives the new owner.
            SetControlStyle(Owner);
        }

        public bool IsVisible { get; set; }

        public string Name { get; protected set; }

        public string Url { get; protected set; }

        /// <summary>
        /// 打开页面
        /// </summary>
        public virtual void Load()
        {
            if (BrowserCore == null)
            {
                return;
            }
            // Marked visible before navigation is requested, even though navigation may complete
            // later.
            IsVisible = true;
            BrowserCore.Navigate(this);
        }

        /// <summary>
        /// 卸载
        /// </summary>
        public virtual void UnLoad()
        {
            IsVisible = false;
            // Must precede Dispose, because Dispose clears Owner and InvokeJsFunction would then
            // return without sending page_deactivate.
            Deactivate();
            Dispose();
        }

        /// <summary>
        /// 调用js方法，无返回值
        /// </summary>
        /// <param name="action"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public string InvokeJsFunction(string action, params object[] param)
        {
            if (BrowserCore == null)
            {
                return "";
            }
            // The returned id lets callers match later replies or errors, and the null tag marks a
            // call that expects no result.
            var msgId = JsonHelper.GenerateMessageId();
            BrowserCore.InvokeScript(JsonHelper.SerializeMsg(msgId, null, action, param));
            return msgId;
        }

        /// <summary>
        /// 调用js方法，有返回值
        /// 若方法名未指定调用的事件方法即在页面回调的方法，
        /// 那么c#只能在此方法调用的方法执行
        /// </summary>
        /// <param name="action"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public string InvokeJsResultFunction(string action, params object[] param)
        {
            if (BrowserCore == null)
            {
                return "";
            }
            var msgId = JsonHelper.GenerateMessageId();
            string tag = "";
            // For example, "getUser:onUser" sends action getUser with tag onUser; without a colon,
            // a call from LoadData gets the tag LoadData_result.
            int index = action.IndexOf(':');
            if (index > -1)
            {
                tag = action.Substring(index + 1);
                action = action.Substring(0, index);
            }
            else
            {
                tag = new StackFrame(1).GetMethod().Name + "_result";
            }
            BrowserCore.InvokeScript(JsonHelper.SerializeMsg(msgId, tag, action, param));
            return msgId;
        }

        public void PostWebPageMessage(string messageBody)
        {
            if (BrowserCore == null)
            {
                return;
            }
            BrowserCore.PostWebPageMessage(messageBody);
        }

        public void PostErrorMessage(string messageError, string tag, string msgId)
        {
            if (BrowserCore == null)
            {
                return;
            }
            BrowserCore.PostErrorMessage(messageError, tag, msgId);
        }
        
        public void CalleeMessageReceived(string message)
        {
            // The Callee methods are entry points for the browser and only forward to the
            // overridable hooks.
            OnWebPageMessageReceived(message);
        }

        public void CalleePageLoading()
        {
            OnPageLoading();
        }
        public void CalleePageLoaded()
        {
            OnPageLoaded();
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed is set on both the explicit and the finalizer path, but Owner is cleared
            // only on the explicit one.
            IsDisposed = true;
            if (disposing)
            {
                Owner = null;
            }

            // After an explicit dispose the finalizer is suppressed, so Dispose(false) does not
            // run later.
            if (disposing)
                GC.SuppressFinalize(this);
        }

        ~WebPage()
        {
            Dispose(false);
        }

        public bool IsDisposed { get; private set; }
        #endregion

        /// <summary>
        /// Reloads whatever the browser currently shows, and does nothing while no owner is set.
        /// </summary>
        public void Reload()
        {
            if (BrowserCore != null)
            {
                BrowserCore.Reload();
            }
        }



    }
}
