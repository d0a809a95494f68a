/*
 * Starts a target program with the runas verb and keeps restarting it. On a successful start, a
 * background ProcessRestart thread waits for the program to exit, pauses 10 seconds and calls
 * HoldProcess again, and a ProcessExit handler kills the program when this host exits. If Start
 * throws, _isExceptionExit is set and a SimulationTimer calls HoldProcess every 5 seconds. Each
 * tick returns early once a later start has cleared the flag. _argument and _isExceptionExit are
 * shared by the caller, the watch threads and the timer thread.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using IProcessHold;
using System.Threading;
using IProcessHold.Model;

/*********************************************************/
/*       
 * 功能说明: 监控进程，自动重新启动
 */

namespace ProcessHold
{
    [Export(typeof(IHoldProcessService))]
    public class HoldProcessService:IHoldProcessService
    {
        /// <summary>
        /// Set true when Start throws and false after a successful start; StartTimer and
        /// TimerCallBack both test it to decide whether to retry.
        /// </summary>
        private bool _isExceptionExit;
        /// <summary>
        /// Created on the first failure only; later failures reuse the same running timer instead
        /// of starting another.
        /// </summary>
        private SimulationTimer _timer;
        private ProcessRestartEventArgs _argument;

        /// <summary>
        /// 保护进程
        /// </summary>
        public void HoldProcess(ProcessRestartEventArgs argument)
        {
            _argument = argument;
            var process = new Process();
            
            process.StartInfo.FileName = _argument.Address;
            // Quotes the argument so it arrives as a single argument even with spaces, e.g. C:\My
            // Data becomes "C:\My Data".
            process.StartInfo.Arguments = "\"" + _argument.Argument + "\"";
            process.StartInfo.Verb = "runas";
            process.EnableRaisingEvents = true;
            try
            {
                process.Start();
                // Clearing the flag makes every later timer tick return without relaunching.
                _isExceptionExit = false;
               
                WatchProcess(process);

                // A handler is added for each successful start, so on host exit every launched
                // process gets a Kill attempt.
                RegisterMainProcessExited(process);
            }
            catch (Exception)
            {
                _isExceptionExit = true;
                StartTimer(_argument);
            }
        }
        /// <summary>
        /// 主程在退出时结束监控中程序
        /// </summary>
        /// <param name="p"></param>
        private void RegisterMainProcessExited(Process p)
        {
            // Any exception from Kill, such as the process having already exited, is ignored so
            // host shutdown goes on.
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                try
                {
                    p.Kill();
                }
                catch (Exception)
                {
                }
            };
        }

        /// <summary>
        /// 在进程启动失败的情况下，启动定时器
        /// </summary>
        /// <param name="argument"></param>
        private void StartTimer(ProcessRestartEventArgs argument)
        {
            if (!_isExceptionExit)
            {
                return;
            }
            if (_timer == null)
            {
                // The first tick comes after 5000 ms and then every 5000 ms, with the argument
                // passed back as the callback state.
                _timer = new SimulationTimer(new TimerCallback(TimerCallBack), argument, 5000, 5000);
                _timer.Start();
            }
        }

        /// <summary>
        /// 定时执行回调，完成启动保护进程
        /// </summary>
        /// <param name="obj"></param>
        private void TimerCallBack(Object obj)
        {
            if (!_isExceptionExit)
            {
                return;
            }
            HoldProcess(obj as ProcessRestartEventArgs);
        }

        /// <summary>
        /// 监控进程，当进程退出时，重新启动进程
        /// </summary>
        /// <param name="process"></param>
        private void WatchProcess(Process process)
        {
            // The restart action is HoldProcess itself, so each relaunch goes through the same
            // start, watch and failure path.
            var thread = new Thread(new ProcessRestart(process, _argument, HoldProcess).RestartProcess)
            {
                IsBackground = true
            };

            thread.Start();
        }
    }

    /// <summary>
    /// 进程重启
    /// </summary>
    internal class ProcessRestart
    {
        private Process _process;

        private ProcessRestartEventArgs _argument;

        private Action<ProcessRestartEventArgs> _restartAction;
        public ProcessRestart()
        {
        }

        public ProcessRestart(Process process, ProcessRestartEventArgs argument, Action<ProcessRestartEventArgs> restartAction)
        {
            _process = process;

            _argument = argument;

            _restartAction = restartAction;
        }

        /// <summary>
        /// 重新启动进程
        /// </summary>
        public void RestartProcess()
        {
            // Blocks this background thread until the program ends; Close releases it before the
            // 10 second pause and restart.
            _process.WaitForExit();
            _process.Close();
            Thread.Sleep(10000);
            _restartAction?.Invoke(_argument);
        }

    }

    /// <summary>
    /// A periodic timer on its own background thread: it sleeps dueTime, then calls the callback
    /// and sleeps period until disposed.
    /// </summary>
    internal class SimulationTimer: IDisposable
    {
        private TimerCallback _timerCallback;
        private bool _isDisposed;
        private object _state;
        private int _dueTime;
        private int _period;
        private Thread _loopThread;

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }
            // Only sets the flag, so Loop ends after finishing its current sleep.
            _isDisposed = true;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="state"></param>
        /// <param name="dueTime"></param>
        /// <param name="period"></param>
        public SimulationTimer(TimerCallback callback, object state, int dueTime, int period)
        {
            _timerCallback = callback;
            _state = state;
            _dueTime = dueTime;
            _period = period;
            _loopThread = new Thread(new ThreadStart(this.Loop));
            _loopThread.IsBackground = true;
        }
        /// <summary>
        /// 启动当前定时器
        /// </summary>
        public void Start()
        {
            // While the loop thread is alive, a second call does nothing.
            if (!_loopThread.IsAlive && _loopThread.ThreadState != System.Threading.ThreadState.Running)
            {
                _loopThread.Start();
            }
        }
        /// <summary>
        /// 执行循环
        /// </summary>
        private void Loop()
        {
            System.Threading.Thread.Sleep(_dueTime);

            while (!_isDisposed)
            {
                try
                {
                    // Exceptions from the callback are discarded so that one failing tick does not
                    // end the loop.
                    _timerCallback?.Invoke(_state);
                }
                catch (Exception)
                {
                }
                System.Threading.Thread.Sleep(_period);
            }
        }

    }
}
