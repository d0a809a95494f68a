/*
 * Force-ends each running process whose name is listed in an XML file in the config folder, which
 * sits one level above the assembly's folder, and logs each attempt. Listed names are handled in
 * parallel, and so are the processes found for each name. A failed kill is caught and logged, so
 * it does not stop the other kills.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Xml.Linq;
using System.Diagnostics;


namespace TeldaRia.Tool.Terminator
{
    class ProcessKiller
    {
        internal static void Kill()
        {
            var teldariaDir = Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)).FullName;
            var killProcessesXmlPath = Path.Combine(teldariaDir, "config\\KillProcess.xml");
            // A missing file is not an error: the method returns after a debug message and kills
            // nothing.
            if (!File.Exists(killProcessesXmlPath))
            {
                Log.Logger.Debug(string.Format("配置文件{0}不存在.", killProcessesXmlPath));
                return;
            }

            // "pro" elements without a "name" attribute are skipped;
            // "type" is read but never used. Entries run in parallel, so log order is not fixed.
            XElement.Load(killProcessesXmlPath).Descendants("pro").Where(c => c.Attribute("name") != null).Select(c => new { proceName = c.Attribute("name").Value, killMethod = (string)c.Attribute("type") }).AsParallel().ForAll(a=> {
                // Process names carry no extension, so "app.exe" becomes "app". Replace is
                // case-sensitive and removes every ".exe" in the name, and one name can match
                // several running processes.
                var processes = Process.GetProcessesByName(a.proceName.Replace(".exe", string.Empty));
                if (processes.Length < 1)
                    return;
                processes.AsParallel().ForAll(p => {
                    try
                    {
                        Log.Logger.Debug(string.Format("正在Kill进程{0}", p.ProcessName)); 
                        // Kill ends the process at once without letting it close. A process that
                        // exits between the lookup and this call raises InvalidOperationException,
                        // which is handled below.
                        p.Kill();
                        Log.Logger.Debug(string.Format("进程{0}已经结束.", p.ProcessName)); 
                    }
                    catch (System.InvalidOperationException ioev) { 
                        /* 
                         *该进程已经退出。 - 或 - 没有与此 Process 对象关联的进程。 
                         *由于在 Windows 下存在一种特定的情形，其中父进程在子项退出之前结束，因此 
                         *WaitForExit 可能返回 True，但 HasExited 仍然返回 False。 
                         *尝试结束空进程句柄时，也会出现此异常。 
                         */
                        Log.Logger.Error(string.Format("在Kill进程:{0}  时发生异常.该进程已经退出。- 或 -没有与此 Process 对象关联的进程。", p.ProcessName), ioev); 
                    }  
                    catch (System.ComponentModel.Win32Exception wex) {
                        Log.Logger.Error(string.Format("在Kill进程:{0}  时发生异常.未能终止关联的进程。- 或 -正在终止该进程。-或 -关联的进程是一个 Win16 可执行文件。", p.ProcessName),wex);  
                    }  
                    catch (System.NotSupportedException nsex) { 
                        Log.Logger.Error(string.Format("在Kill进程:{0}  时发生异常.您正尝试为远程计算机上运行的进程调用 Kill。 该方法仅对在本地计算机上运行的进程可用。",p.ProcessName) , nsex); 
                    } 
                });
                });
        }
    }
}
