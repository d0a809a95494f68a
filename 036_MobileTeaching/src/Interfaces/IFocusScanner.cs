using System;

namespace MobileTeaching.Interfaces
{
    public interface IFocusScanner
    {
        /// <summary>
        /// Reports the kind of program that has focus and its window title.
        /// </summary>
        event System.Action<ProgramType, String> Focused;
        /// <summary>
        /// 开始监控
        /// </summary>
        void Start();
        /// <summary>
        /// 挂起监控
        /// </summary>
        void Stop();
        /// <summary>
        /// 结束监控，退出线程
        /// </summary>
        void Exit();
    }
}
