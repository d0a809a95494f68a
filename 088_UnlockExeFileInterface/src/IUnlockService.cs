/*
 * Contract for unlocking a program folder with a streams tool, raising events for output, error
 * text and exceptions.
 */
using System;

namespace UnlockExeFile.Interface
{
    /// <summary>
    /// 解锁文件服务.
    /// </summary>
    public interface IUnlockService
    {
        event Action<string> OutputDataReceived;
        event Action<string> ErrorDataReceived;
        event Action<Exception> ErrorReceived;

        void Unlock(string streamsDir, string mainExeDir);

        bool IsNtfsDriverFormat(string dir);
    }
}
