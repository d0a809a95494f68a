/*
 * Polls the foreground window every two seconds and raises Focused with the program type and title
 * of any full-screen window that belongs to another process. Start creates the timer once and arms
 * it, Stop sets a flag that keeps the timer from being rearmed, and Exit detaches and disposes the
 * timer. Each tick stops the timer while it works and rearms it afterwards, so ticks do not
 * overlap and the shared title buffer serves one tick at a time. The program type comes from the
 * name of the owning process.
 */
using MobileTeaching.Interfaces;
using System;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;

namespace MobileTeaching
{
    /// <summary>
    /// ppt焦点扫描器
    /// </summary>
    class PptFocusScanner : IFocusScanner
    {
        public delegate bool CALLBACK(IntPtr hwnd, int lparm);

        [StructLayout(LayoutKind.Sequential)]
        public struct Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        private System.Timers.Timer _timer;

        /// <summary>
        /// This process's main window handle, captured once when the type is first used.
        /// SameProcess compares the foreground window's owner against it.
        /// </summary>
        static IntPtr _currentPtr;
        /// <summary>
        /// 标题字符最大长度
        /// </summary>
        static readonly int _titleLength;

        /// <summary>
        /// Sized from _titleLength, which the static constructor sets to 200 before any instance is
        /// created.
        /// </summary>
        private readonly StringBuilder _titleBuffer = new StringBuilder(_titleLength);

        private bool _isStoped;

        static PptFocusScanner()
        {
            _titleLength = 200;
            _currentPtr = Process.GetCurrentProcess().MainWindowHandle;
        }

        /// <summary>
        /// 获得的焦点
        /// </summary>
        public event Action<ProgramType, string> Focused;

        /// <summary>
        /// 开始扫描
        /// </summary>
        public void Start()
        {
            if (_timer == null)
            {
                // The interval is 2000 ms. Elapsed fires on a thread-pool thread, so Focused
                // handlers run off the UI thread.
                _timer = new System.Timers.Timer(2000);
                _timer.Elapsed += Timer_Tick;
                _timer.Enabled = true;
            }
            _isStoped = false;
            _timer.Start();
        }
        /// <summary>
        /// 得到程序类型
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        public ProgramType GetProgramType(IntPtr hwnd)
        {
            int processId = 0;
            GetWindowThreadProcessId(hwnd, out processId);
            Process process = null;
            try
            {
                // GetProcessById throws ArgumentException when the process has already exited.
                // Both caught failures leave process null, and the result is then None.
                process = Process.GetProcessById(processId);
            }
            catch (ArgumentException)
            {
            }
            catch (InvalidOperationException)
            {
            }


            string processName = process?.ProcessName;

            // The type stays None unless the owning process is named exactly POWERPNT or wpp. A
            // failed lookup gives a null name and therefore also None.
            var type = ProgramType.None;

            Logger.Log?.Debug("当前窗口进程名:" + processName);

            //wpp对应wps演示，属于ppt系列。
            if (processName != null && (processName == "POWERPNT" || processName == "wpp"))
            {
                type = ProgramType.Ppt;
            }
            return type;
        }
        /// <summary>
        /// 窗口是否全屏
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        private bool IsWindowFullScreen(IntPtr hwnd)
        {
            // Example: on a 1920x1080 primary screen only the rectangle (0, 0, 1920, 1080) counts,
            // while a window at (0, 0, 1920, 1040) above the taskbar does not.
            var rect = GetWindowRange(hwnd);
            // A full-screen match needs exact equality with the primary screen size in pixels,
            // so a secondary monitor never matches.
            return rect.Left == 0 && rect.Top == 0 && rect.Right == GetSystemMetrics(SM_CXSCREEN) && rect.Bottom == GetSystemMetrics(SM_CYSCREEN);
        }
        /// <summary>
        /// 获得窗口范围
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        private Rect GetWindowRange(IntPtr hwnd)
        {
            Rect rect = new Rect();
            GetWindowRect(hwnd, out rect);
            return rect;
        }

        /// <summary>
        /// 触发获得焦点事件
        /// </summary>
        /// <param name="programType"></param>
        /// <param name="title"></param>
        protected virtual void OnFocused(ProgramType programType, string title)
        {
            // Subscriber exceptions are dropped here, so one failing handler does not disturb the
            // rest of the tick.
            try
            {
                if (Focused != null)
                {
                    Focused(programType, title);
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// 判断是否同一个进程
        /// </summary>
        /// <param name="one"></param>
        /// <param name="two"></param>
        /// <returns></returns>
        private static bool SameProcess(IntPtr one, IntPtr two)
        {
            int ida = -1;
            int idb = -1;
            GetWindowThreadProcessId(one, out ida);
            GetWindowThreadProcessId(two, out idb);
            return ida == idb;
        }
        /// <summary>
        /// 定时扫描前台窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first keeps a slow tick from overlapping the next one. The
            // finally block rearms the timer on every path inside the try.
            _timer.Stop();
            // This return sits outside the try, so the finally block is skipped and the timer
            // stays stopped after Stop.
            if (_isStoped)
            {
                return;
            }

            try
            {
                IntPtr hwnd = GetForegroundWindow();
                if (SameProcess(hwnd, _currentPtr))
                {
                    return;
                }


                if (IsWindow(hwnd))
                {
                    // The buffer is shared across ticks, so it is cleared first. GetWindowText
                    // then fills it with at most 199 characters plus the terminator.
                    _titleBuffer.Clear();
                    GetWindowText(hwnd, _titleBuffer, _titleLength);
                    ProgramType type = GetProgramType(hwnd);

                    Logger.Log?.Debug($"当前活动窗体类型：{type} 句柄:{hwnd}  标题:{_titleBuffer}");

                    // Focused fires on every tick that a full-screen window stays in front, so
                    // subscribers see the same window again every two seconds.
                    if (IsWindowFullScreen(hwnd))
                    {
                        OnFocused(type, _titleBuffer.ToString());
                    }
                }
            }
            catch (AccessViolationException)
            {

            }
            catch (Exception)
            {
            }
            finally
            {
                _timer.Start();
            }


        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowThreadProcessId(IntPtr hwnd, out int ID);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpText, int nCount);

        [DllImport("User32.Dll")]
        public static extern bool IsWindow(IntPtr hwnd);
        [DllImport("user32.dll")]
        private static extern int GetWindowRect(IntPtr hwnd, out Rect lpRect);

        private const int SM_CXSCREEN = 0;
        private const int SM_CYSCREEN = 1;

        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int nIndex);

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // A tick already in progress still rearms the timer in its finally block. This flag
            // makes the tick after it return without rearming.
            _isStoped = true;
            _timer?.Stop();
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void Exit()
        {
            if (_timer == null)
            {
                return;
            }
            _timer.Elapsed -= Timer_Tick;
            _timer.Enabled = false;
            _timer.Close();
            _timer.Dispose();
        }
    }
}
