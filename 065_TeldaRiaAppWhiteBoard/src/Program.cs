/*
 * Starts the whiteboard as a single-instance program. The arguments are the import path, the user
 * directory, an optional owning process id and an optional skin. The first launch runs the hidden
 * StartForm that the tracker builds, and that form owns the board window. Any later launch
 * forwards its import path to the running instance and ends. When a process id is given, the board
 * exits together with that process. Logging is set up from an embedded resource before anything
 * else.
 */
using log4net;
using log4net.Config;
using SingleInstancing;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TeldaRia.App.WhiteBoard.ViewModel;

namespace TeldaRia.App.WhiteBoard
{
    static class Program
    {
        private static ILog _logger;

        /// <summary>
        /// The main entry point for the application.
        /// </summary> 
        [STAThread]
        static void Main(string[] args)
        {
            // Both the import path (args[0]) and the user directory (args[1]) are required, so
            // fewer than two arguments ends the program before any window is created.
            if (args?.Length < 2)
                return;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // It is declared outside the try so that finally can dispose whatever tracker was
            // created, even when a later step throws.
            SingleInstanceTracker tracker = null;
            try
            {
                // This must run first: until it does, _logger is null and every `?.` logging call
                // below is skipped.
                LoggerConfigure();
                string importPath = args[0];
                // 057 and 058 pass the skin as a fourth argument; the board's styles need it.
                if (args.Length > 3 && args[3] != "")
                    ImgPagerViewModel.skin = args[3];
                // The factory builds the StartForm only when it is needed, passing args[1] as the
                // user directory. Every launch uses the same tracker name, which is how a second
                // launch finds the first.
                tracker = new SingleInstanceTracker("BrareRix", () => new StartForm(importPath, args[1]));
                if (tracker.IsFirstInstance)
                {
                    // The third argument is an owning process id. A non-numeric value is ignored,
                    // and the board then runs without being tied to any process.
                    if (args.Length >= 3)
                    {
                        int id = 0;
                        if (int.TryParse(args[2], out id))
                        {
                            // GetProcessById throws when no process has that id, so execution
                            // jumps to the catch below and the board is never shown.
                            var pro = Process.GetProcessById(id);
                            // Exited is raised only when EnableRaisingEvents is true, so this must
                            // be set before the handler can fire.
                            pro.EnableRaisingEvents = true;
                            if (pro != null)
                                pro.Exited += (s, e) =>
                                {
                                    Application.Exit();
                                };
                            else
                                Application.Exit();
                        }
                    }
                    _logger?.Debug("程序启动");
                    // Run blocks until the form closes or Application.Exit is called.
                    Application.Run((Form)tracker.Enforcer);
                }
                else
                {
                    _logger?.DebugFormat("向已运行程序发送消息:{0}", importPath);
                    // The running instance receives this path as a message, and
                    // StartForm.OnMessageReceived inserts it as a page.
                    tracker.SendMessageToFirstInstance(importPath);
                }
            }
            catch (Exception ex)
            {
                _logger?.ErrorFormat("Main方法执行出错:{0}", ex);
            }
            finally
            {
                tracker?.Dispose();
            }

        }

        /// <summary>
        /// The log4net XML is stored as a resource string, so it is encoded to UTF-8 and handed to
        /// XmlConfigurator as a stream.
        /// </summary>
        private static void LoggerConfigure()
        {
            byte[] buffer = Encoding.UTF8.GetBytes(Properties.Resources.log4net);
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                XmlConfigurator.Configure(ms);
            }

            _logger = LogManager.GetLogger("WhiteBoard.Start");
        }
    }
}
