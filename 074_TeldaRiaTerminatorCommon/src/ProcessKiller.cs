/*
 * Ends local processes, either those named by pro elements in KillProcess.xml under configDir or
 * those given as ID strings. Both paths gather Process objects and pass them to the private array
 * overload. That overload works in parallel: it asks each process to close its main window, waits
 * up to three seconds, then forcibly kills any process still running. It logs failures instead of
 * rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TeldaRia.Terminator.Common;

namespace TeldaRia.Terminator.Common {
    public class ProcessKiller {
        public static void Kill() {
            string configXmlfile = Path.Combine(ConfigurationManager.AppSettings["configDir"], "KillProcess.xml");
            if (!File.Exists(configXmlfile)) {
                Log.Logger.Debug(string.Format("配置文件{0}不存在.", configXmlfile));
                return;
            }
            // Malformed XML makes Load throw, and nothing here catches it.
            var configXml = XElement.Load(configXmlfile);
            // A pro element without a name attribute is skipped.
            var nameAndType = configXml.Descendants("pro").Where(c => c.Attribute("name") != null).Select(c => new { name = c.Attribute("name").Value, type = (string)c.Attribute("type") });

            // Each configured name is handled on a PLINQ worker, so kills for different names may
            // overlap.
            nameAndType.AsParallel().ForAll(a => {
                // GetProcessesByName expects names without the extension, so "notepad.exe" becomes
                // "notepad". Every ".exe" occurrence is removed, not only a trailing one.
                string proceName = a.name.Replace(".exe", string.Empty);
                // If no process has that name, the array is empty and the overload returns at
                // once.
                Process[] processes = Process.GetProcessesByName(proceName);
                Kill(processes);
            });
        }

        /// <summary>
        /// IDs that cannot be resolved are logged and skipped, and the remaining ones are still
        /// killed. A non-numeric ID makes Convert.ToInt32 throw FormatException, which the general
        /// catch logs.
        /// </summary>
        public static void Kill(string[] processIds) {
            var processlist = new List<Process>();
            foreach (string id in processIds) {
                try {
                    // GetProcessById throws ArgumentException when no running process has that ID.
                    Process process = Process.GetProcessById(Convert.ToInt32(id));
                    processlist.Add(process);
                } catch (ArgumentException ae) {
                    Log.Logger.Warn(string.Format("ID为{0}的进程未启动或已关闭.", id), ae);
                } catch (InvalidOperationException oe) {
                    Log.Logger.Warn(string.Format("ID为{0}的进程;过程没有由该对象启动.", id), oe);
                } catch (Exception e) {
                    Log.Logger.Warn(string.Format("获取ID为{0}的进程时异常;", id), e);
                }
            }
            Kill(processlist.ToArray());
        }

        private static void Kill(Process[] processes) {
            if (processes.Length < 1) {
                return;
            }
            try {
                processes.AsParallel().ForAll(p => {
                    // Exceptions are caught per process so that one failure does not abort the
                    // others.
                    try {
                        bool isClosed = false;
                        try {
                            // Errors from the graceful close are swallowed, so isClosed stays
                            // false and the code falls back to Kill.
                            p.CloseMainWindow();
                            // This waits up to 3000 ms and returns false if the process is still
                            // running, for example one with no main window that ignored the close
                            // request.
                            isClosed = p.WaitForExit(3000);
                        } catch (Exception) { }
                        if (!isClosed) {
                            Log.Logger.Debug(string.Format("正在Kill进程{0}", p.ProcessName));
                            p.Kill();
                            Log.Logger.Debug(string.Format("进程{0}已经结束.", p.ProcessName));
                        }
                    } catch (InvalidOperationException e) {
                        Log.Logger.Error(string.Format("在Kill进程:{0}  时发生异常.该进程已经退出。- 或 -没有与此 Process 对象关联的进程。", p.ProcessName), e);
                    } catch (Win32Exception e) {
                        Log.Logger.Error(string.Format("在Kill进程:{0}  时发生异常.未能终止关联的进程。- 或 -正在终止该进程。-或 -关联的进程是一个 Win16 可执行文件。", p.ProcessName), e);
                    } catch (NotSupportedException e) {
                        Log.Logger.Error(string.Format("在Kill进程:{0}  时发生异常.您正尝试为远程计算机上运行的进程调用 Kill。 该方法仅对在本地计算机上运行的进程可用。", p.ProcessName), e);
                    }
                });
            } catch (Exception e) {
                // Exceptions not caught inside the lambda reach here from ForAll wrapped in an
                // AggregateException.
                Log.Logger.Error("ProcessKiller.Kill方法异常.", e);
            }
        }
    }
}
