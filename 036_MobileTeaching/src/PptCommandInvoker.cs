/*
 * Links a running PowerPoint slide show to a remote controller that talks through a local HTTP
 * service. Start gets the active presentation object and subscribes to its page-change and
 * show-end events. It then listens on a server-sent-events stream on a background thread and posts
 * a ready message with the current page, page count and title. Incoming commands that carry this
 * presenter's id jump to a page or step forward or back, and each page change is posted back to
 * the controller. Ending the show, or failing to get the presentation, disposes the invoker and
 * raises Disposed once.
 */
using log4net;
using MobileTeaching.Model;
using Newtonsoft.Json;
using RemoteControl.CommandHandler;
using TeldaRia.Core.Common;
using System;
using System.Text;

namespace MobileTeaching
{
    internal class PptCommandInvoker : IDisposable
    {
        /// <summary>
        /// A fixed identifier that is sent in the ready message, forms part of the event stream
        /// address, and is compared with each incoming command's id.
        /// </summary>
        readonly string PresenterID = "device-presenter-0.42856887238604724";
        private string _title;

        /// <summary>
        /// 当前PPT的页面编号
        /// </summary>
        private int _pptCurrentPageNo = 1;

        private TeldaRia.Office.PowerPoint.IPowerPoint _pptComObj;
        private SseListener _sseListener;

        internal PptCommandInvoker(string title)
        {
            _title = title;
        }

        public void Start()
        {
            _pptComObj = new TeldaRia.Office.PowerPoint.PowerPointClass();
            RegisterEvents();
            Logger.Log?.Info("【准备获取PPT对象】");
            _pptComObj.InitActiveObject();
            // Listening and the ready message happen only when the presentation object was
            // obtained; otherwise Dispose runs and raises Disposed.
            if (_pptComObj.IsGetPptObjectCompleted)
            {
                Logger.Log?.Info("【已获取PPT对象】");
                ListenSse();
                SeizeControl();
            }
            else
            {
                Logger.Log?.Info("【获取PPT对象失败】");
                Dispose();
            }
        }

        /// <summary>
        /// 获取PPT对象成功时，要抢占对PPT的控制权
        /// </summary>
        public void SeizeControl()
        {
            // Sends the ready message only when the presentation object has been obtained.
            if (_pptComObj.IsGetPptObjectCompleted)
            {
                SetPptReadyToBeCtrl(_pptComObj.CurrentPage, _pptComObj.PageCount, _title);
            }
        }


        /// <summary>
        /// 注册PPT需要监听的事件
        /// </summary>
        private void RegisterEvents()
        {
            this._pptComObj.PageChanged += _pptComObj_PageChanged;
            this._pptComObj.SlideShowEnd += _pptComObj_SlideShowEnd;
        }
        /// <summary>
        /// 全屏播放状态后,接受到的最后一个通知
        /// </summary>
        private void _pptComObj_SlideShowEnd()
        {
            // Dispose runs before the exit notice, so Disposed handlers fire and the stream
            // listener is closed before the controller is told to leave its remote screen.
            this.Dispose();
            NotifyExitPlayModeToRemoteDevice();
        }


        /// <summary>
        /// PPT遥控中遥控器已释放
        /// </summary>
        public event Action Disposed;
        protected virtual void OnDisposed()
        {
            try
            {
                Disposed?.Invoke();
            }
            catch (Exception)
            {


            }

        }


        /// <summary>
        /// Set by the first Dispose call; every later call returns at once.
        /// </summary>
        public bool IsDisposed;


        /// <summary>
        /// 侦听接收遥控命令
        /// </summary>
        private void ListenSse()
        {
            void action()
            {
                {

                    this._sseListener = new SseListener("http://localhost:7017/messages/" + PresenterID, 1, "Ppt");
                    // The filter is a raw text check: a message passes only if it contains "type"
                    // and "NavigatePresenter" plus either "targetPage" or "direction". Matching
                    // messages go to PptCmdRecCallback.
                    this._sseListener.Register(s => s.Contains("type") &&
                                                    s.Contains("NavigatePresenter") &&
                                                    (s.Contains("targetPage") || s.Contains("direction")),
                        PptCmdRecCallback);
                    this._sseListener.Start();
                }
            }

            // Delegate BeginInvoke runs the listener setup on a thread-pool thread, so Start
            // returns without waiting on the stream.
            new Action(action).BeginInvoke(null, null);
        }
        private void _pptComObj_PageChanged(int obj)
        {
            Logger.Log?.Info($"收到PPT翻页事件,当前页码:{obj}");

            // Stores the page number reported by the event, then posts it with the page change
            // kind.
            this._pptCurrentPageNo = obj;
            NotifyCurrentPageNoToRemoteDevice(this._pptCurrentPageNo, Model.ChangedEnum.page);
        }

        private void PptCmdRecCallback(string obj)
        {
            var cmd = JsonConvert.DeserializeObject<NavigatePresenter>(obj);
            // Commands whose id differs from this presenter's id are dropped.
            if (cmd.id != this.PresenterID)
            {
                return;
            }

            // targetPage wins over direction. For example, targetPage "3" with direction "forward"
            // goes to page 3. Direction values other than "forward" or "backward" do nothing.
            if (!string.IsNullOrEmpty(cmd.targetPage))
            {
                this._pptComObj.GotoPage(Convert.ToInt32(cmd.targetPage));
            }
            else if (cmd.direction == "forward")
            {
                this._pptComObj.Next();
            }
            else if (cmd.direction == "backward")
            {
                this._pptComObj.Previous();
            }
        }
        private static ILog Log = LogManager.GetLogger(typeof(PptCommandInvoker));

        #region sub classes
        public class NavigatePresenter
        {
            public string type { get; set; }
            public string targetPage { get; set; }
            public string direction { get; set; }
            public string id { get; set; }
        }

        /// <summary>
        /// Numbers are sent as strings together with the id and title. An empty response is logged
        /// as success and any other response as failure.
        /// </summary>
        private void SetPptReadyToBeCtrl(int currentPage, int pageCount, string title)
        {
            string result = HttpClient.Post("/presenter", new Presenter()
            {
                Type = "Presenter",
                CurrentPage = currentPage.ToString(),
                PageCount = pageCount.ToString(),
                ID = PresenterID,
                Title = title
            }, Encoding.UTF8);
            Log.Info("发送PPT遥控就绪状态:" + (string.IsNullOrEmpty(result) ? "成功" : "失败"));
        }
        private void NotifyCurrentPageNoToRemoteDevice(int currentPage, ChangedEnum changed)
        {
            // The page notice carries only the type, the change kind and the page, with no id.
            var result = HttpClient.Post("/presenter", new Presenter()
            {
                Type = "Presenter",
                Changed = changed.ToString(),
                CurrentPage = currentPage.ToString(),
            }, Encoding.UTF8);
            Log.Info("通知遥控器当前PPT页码:" + (string.IsNullOrEmpty(result) ? "成功" : "失败"));
        }
        private void NotifyExitPlayModeToRemoteDevice()
        {
            // The exit notice sends the type with an empty id and nothing else.
            var result = HttpClient.Post("/presenter", new Presenter()
            {
                Type = "Presenter",
                ID = ""
            }, Encoding.UTF8);
            Log.Info("通知遥控器退出遥控界面:" + (string.IsNullOrEmpty(result) ? "成功" : "失败"));
        }
        #endregion


        public void Dispose()
        {
            if (this.IsDisposed) return;
            this.IsDisposed = true;
            // Disposed handlers run before resources are released, while the listener and
            // presentation object still exist. Exceptions from handlers and from releasing are
            // swallowed.
            this.OnDisposed();
            try
            {
                this._sseListener?.Dispose();
                this._pptComObj.Dispose();
                this._pptComObj = null;
            }
            catch (Exception)
            {


            }

        }
    }
}
