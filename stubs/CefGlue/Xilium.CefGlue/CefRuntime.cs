// Stand-in for Xilium.CefGlue's CefRuntime, CefMainArgs, CefSettings and CefApp (the CEF runtime
// that Chromium needs): it keeps the runtime's state and starts no browser process.
using System;

namespace Xilium.CefGlue
{
    public static class CefRuntime
    {
        private static bool _loaded;

        public static void Load()
        {
            _loaded = true;
        }

        /// <summary>
        /// -1 in the browser process; a CEF sub-process (started with --type=...) would run here
        /// and give its exit code.
        /// </summary>
        public static int ExecuteProcess(CefMainArgs args, CefApp application, IntPtr windowsSandboxInfo)
        {
            return Array.Exists(args.Args, a => a.StartsWith("--type=")) ? 0 : -1;
        }

        public static void Initialize(CefMainArgs args, CefSettings settings, CefApp application, IntPtr windowsSandboxInfo)
        {
            if (!_loaded)
                throw new InvalidOperationException("CefRuntime.Load must be called before Initialize.");
        }

        public static void Shutdown()
        {
        }
    }

    public sealed class CefMainArgs
    {
        public CefMainArgs(string[] args)
        {
            Args = args;
        }

        public string[] Args { get; private set; }
    }

    public sealed class CefSettings
    {
        public bool MultiThreadedMessageLoop { get; set; }

        public string CachePath { get; set; }
    }

    public abstract class CefApp
    {
    }
}
