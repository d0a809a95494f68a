/*
 * Watches another process by id and re-raises its exit as a static event carrying that id.
 * Registering stores the id, enables exit notification and hooks the handler, silently ignoring
 * lookup failures.
 */
using System;
using System.Diagnostics;

namespace ProcessBind
{
    public class MainProcessBinder
    {
        public static event Action<int> MainProcessExited;

        private static int Pid;
        /// <summary>
        /// 注册主程序关闭事件
        /// </summary>
        public static void RegisterMainProcessExitEvent(int pid)
        {
            if (pid < 1)
            {
                return;
            }

            Pid = pid;

            try
            {
                var mainProcess = Process.GetProcessById(pid);
                // Without this the Process object never raises Exited.
                mainProcess.EnableRaisingEvents = true;
                mainProcess.Exited += Main_Exited;
                Console.WriteLine(string.Format("已绑定进程:{0}的退出事件.", pid));
            }
            catch (Exception)
            {
            }
        }

        private static void Main_Exited(object sender, EventArgs e)
        {
            try
            {
                // Pid is shared static state, so every registered process reports the most
                // recently registered id.
                MainProcessExited?.Invoke(Pid);
            }
            catch (Exception)
            {
            }
        }
    }
}
