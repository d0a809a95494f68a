/*
 * Turns a video-cast message into an on or off state and raises VideoCastStateChanged with it,
 * dropping any handler exceptions.
 */
using System;
using System.Linq;

namespace MobileTeaching
{
    /// <summary>
    /// 视频投屏命令调用者
    /// </summary>
    public class VideoCastCommandInvoker
    {
        /// <summary>
        /// 视频投屏状态改变
        /// </summary>
        public event Action<StateChangedEventArgs<bool>> VideoCastStateChanged;

        public void VideoCastReceiveCallback(string message)
        {
            // Any message that contains the lowercase substring true counts as on. For example,
            // "state":true gives true, while "True" gives false.
            OnVideoCastStateChanged(new StateChangedEventArgs<bool>(message.Contains("true")));
        }

        protected virtual void OnVideoCastStateChanged(StateChangedEventArgs<bool> state)
        {
            try
            {
                if (VideoCastStateChanged != null)
                {
                    VideoCastStateChanged(state);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
