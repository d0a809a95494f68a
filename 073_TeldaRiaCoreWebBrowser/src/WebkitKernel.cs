using System;
using System.IO;
using TeldaRia.Core.Interface;
using Xilium.CefGlue;

namespace TeldaRia.Core.WebBrowser
{
    /// <summary>
    /// Chromium (CefGlue) kernel: Init loads the runtime and lets a CEF sub-process run (its exit
    /// code is returned; the browser process gets -1), Start initialises it with a cache per account.
    /// </summary>
    public class WebkitKernel : IBrowserKernel
    {
        private CefMainArgs _mainArgs;

        public string WorksetDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public int Init(string[] args)
        {
            CefRuntime.Load();
            _mainArgs = new CefMainArgs(args);
            return CefRuntime.ExecuteProcess(_mainArgs, null, IntPtr.Zero);
        }

        public void Start(string account)
        {
            var settings = new CefSettings { MultiThreadedMessageLoop = true, CachePath = Path.Combine(WorksetDir, "cache", account) };
            CefRuntime.Initialize(_mainArgs, settings, null, IntPtr.Zero);
        }

        public void SetCookie()
        {
        }

        public void Dispose()
        {
            CefRuntime.Shutdown();
        }
    }
}
