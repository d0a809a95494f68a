/*
 * Declares a source of student-side messages, each delivered as a string.
 */
using System;

namespace IRemoteControl
{
    public interface IStudentUpdate
    {
        /// <summary>
        /// 学生端消息提醒
        /// </summary>
        event Action<string> DataReceived;
    }
}
