/*
 * Runs a helper process that is launched with one encoded start argument. It decodes that argument
 * as Base64 UTF-8 JSON and checks the parent process id and port. It then starts the touch-table
 * listener on that port and blocks the main thread. The thread is released only when the
 * parent-exit event fires.
 */
using System;
using System.Text;
using System.Threading;
using IAnalogMouseEvent;
using IAnalogMouseEvent.Model;
using log4net;
using Newtonsoft.Json;
using ProcessBind;
using ProcessBind.Model;
using AnalogMouseEvent;

namespace AnalogMouseEventService
{
    internal class Program
    {
        /// <summary>
        /// Starts unsignaled. Main waits on it and only the parent-exit handler sets it, which lets
        /// Main return.
        /// </summary>
        private static ManualResetEvent Mre = new ManualResetEvent(false);

        private static void Main(string[] args)
        {
            try
            {
                // Only args[0] is read, and any further arguments are ignored.
                if (args.Length == 0)
                {
                    Log.Logger.Error("传入参数不正确");
                    return;
                }

                ITouchTableServer tts = new AnalogMouseEvent.TouchTableServer();
                tts.TouchtabletCmdReceived += Tts_TouchtabletCmdReceived;

                // Invalid Base64 or JSON throws here, and a null result fails on the next line.
                // Both cases are caught below.
                var paraModel = JsonConvert.DeserializeObject<StartParaModel>(Encoding.UTF8.GetString(Convert.FromBase64String(args[0])));
                if (paraModel.MainProcessId <= 0)
                {
                    Log.Logger.Error($"传入的父进程ID:{paraModel.MainProcessId}不正确");
                    return;
                }

                if (paraModel.Port <= 0)
                {
                    Log.Logger.Error($"传入的端口号:{paraModel.Port}不正确");
                    return;
                }

                MainProcessBinder.MainProcessExited += MainProcessBinder_MainProcessExited;
                MainProcessBinder.RegisterMainProcessExitEvent(paraModel.MainProcessId);
                // The call's result is not awaited, so Main goes straight on to block on Mre.
                tts.ListenAsync(paraModel.Port);
                Log.Logger.Info($"模拟鼠标服务已启动...端口:{paraModel.Port}     父进程ID:{paraModel.MainProcessId}");

                Mre.WaitOne();
            }
            catch (Exception ex)
            {
                // Any startup failure is logged here, and Main returns without waiting.
                Log.Logger.Error(ex);
            }
        }

        private static void MainProcessBinder_MainProcessExited(int obj)
        {
            Mre.Set();
        }

        private static void Tts_TouchtabletCmdReceived(Pos obj)
        {
        }
    }
}
