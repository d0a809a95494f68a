/*
 * Wraps a browser factory, a kernel created by that factory and a dispatcher built on the same
 * factory, and exposes them through one object. The constructor builds the factory first, because
 * the kernel and the dispatcher both come from it. Callers then use the kernel methods
 * (KernelInit, KernelStart, SetCookie) and the dispatcher methods (BrowserInit, GetBrowser)
 * through this object. Each public method checks its field for null and does nothing, or returns
 * null or -1, instead of throwing. Disposing releases the kernel and then the dispatcher.
 */
using TeldaRia.Core.Interface;
using ICore = TeldaRia.Core.Interface.ICore;

namespace TeldaRia.Core.WebBrowser
{
    /// <summary>
    ///     Browser总管
    /// </summary>
    public class BrowserManager : IBrowserManager
    {
        /// <summary>
        /// Shared by the kernel and the dispatcher; SetBrowserType changes its BrowserType in
        /// place, so both keep the same factory instance.
        /// </summary>
        private ICore.IBrowserFactory _factory;

        /// <summary>
        ///     浏览器内核引擎
        /// </summary>
        private IBrowserKernel _browserKernel;

        /// <summary>
        ///     浏览器搬运工
        /// </summary>
        private BrowserDispatch _dispatch;

        /// <param name="type"></param>
        /// <remarks>
        /// 浏览器初始化顺序：
        /// 1.设置浏览工厂
        /// 2.设置浏览器引擎
        /// 3.设置浏览分发器
        /// </remarks>
        public BrowserManager(BrowserType type = BrowserType.webkit)
        {
            //1.设置浏览器工厂
            SetBrowserFactory(type);

            //2.设置浏览器Browser引擎
            SetBrowserKernel();

            //3.设置浏览器分发器
            SetBrowserDispatch();
        }

        /// <summary>
        ///     设置浏览器工厂
        /// </summary>
        /// <param name="type"></param>
        private void SetBrowserFactory(BrowserType type)
        {
            _factory = new BrowserFactory(type);
        }

        /// <summary>
        ///     设置浏览器Browser引擎
        /// </summary>
        private void SetBrowserKernel()
        {
            // Must run after SetBrowserFactory, otherwise _factory is null and this call throws.
            _browserKernel = _factory.CreateKernel();
        }

        /// <summary>
        ///     设置浏览器分发器
        /// </summary>
        private void SetBrowserDispatch()
        {
            // The dispatcher is given the same factory instance, so later changes to its
            // BrowserType reach it.
            _dispatch = new BrowserDispatch(_factory);
        }

        /// <summary>
        ///     获取浏览器
        /// </summary>
        /// <param name="mode">浏览器的模式，主要分为主浏览器与副浏览器。</param>
        /// <returns></returns>
        public IBrowser GetBrowser(BrowserMode mode)
        {
            // Returns null when there is no factory; otherwise the dispatcher chooses the browser
            // for the given mode.
            return _factory != null ? _dispatch.GetBrowser(mode) : null;
        }

        /// <summary>
        /// 设置浏览器
        /// </summary>
        /// <param name="type">浏览器显示类型</param>
        public void SetBrowserType(BrowserType type)
        {
            if (_factory != null) _factory.BrowserType = type;
            // Runs the dispatcher Init again so the new type is applied. The kernel is not
            // recreated.
            BrowserInit();
        }

        /// <summary>
        /// 浏览器内核环境初始化
        /// </summary>
        /// <param name="args"></param>
        /// <returns>内核未创建时返回 -1</returns>
        public int KernelInit(string[] args)
        {
            // Returns the kernel's own Init result; -1 only means the kernel is missing.
            return _browserKernel != null ? _browserKernel.Init(args) : -1;
        }

        /// <summary>
        /// 设置账号
        /// </summary>
        /// <param name="account"></param>
        public void KernelStart(string account)
        {
            if (_browserKernel != null) _browserKernel.Start(account);
        }

        /// <summary>
        /// 浏览器初始化
        /// </summary>
        public void BrowserInit()
        {
            if (_dispatch != null)
                _dispatch.Init();
        }

        /// <summary>
        ///     浏览器工厂
        /// </summary>
        public ICore.IBrowserFactory BrowserFactory => _factory;


        public void SetCookie() {
            if (_browserKernel != null)
                _browserKernel.SetCookie();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Marks the object disposed on both paths. Only the explicit Dispose path releases the
        /// kernel and the dispatcher and suppresses the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            IsDisposed = true;
            if (disposing) {
                if(_browserKernel != null)
                    _browserKernel.Dispose();
                if(_dispatch != null)
                    _dispatch.Dispose();
            }

            if(disposing) {
                System.GC.SuppressFinalize(this);
            }
        }

        ~BrowserManager()
        {
            // Runs from the finalizer, so it only sets IsDisposed and does not touch the other
            // objects.
            Dispose(false);
        }

        public bool IsDisposed { get; set; }
    }
}
