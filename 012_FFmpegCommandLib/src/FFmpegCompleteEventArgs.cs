/*
 * Carries the caller's user state from RunAsync to the completion callback, unchanged and
 * read-only.
 */
using System;

namespace FFmpegCommandLib
{
    public class FFmpegCompleteEventArgs : EventArgs
    {
        private object _userState;
        public FFmpegCompleteEventArgs(object userState)
        {
            this._userState = userState;
        }
        public object UserState { get => _userState;  }
    }
}
