/*
 * Carries one value of any type as an event argument. State is set only by the constructor, so
 * handlers cannot change it.
 */
using System;

namespace MobileTeaching
{
    /// <summary>
    /// 状态改变事件参数
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class StateChangedEventArgs<T> : EventArgs
    {

        public T State
        {
            get;
            private set;
        }

        public StateChangedEventArgs(T state)
        {
            State = state;
        }
    }

}
