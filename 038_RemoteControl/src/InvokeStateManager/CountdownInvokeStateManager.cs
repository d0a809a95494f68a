/*
 * Holds the fields of a countdown message; the type value CountDown names the message kind, and
 * the other fields carry its lifespan, start, pause and elapsed times.
 */
using IRemoteControl;

namespace RemoteControl.InvokeStateManager
{
    /// <summary>
    /// 倒计时
    /// </summary>
    public class CountdownInvokeStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "CountDown";

        public string actionName { get; set; }
        public bool hidden { get; set; }
        public bool mute { get; set; }
        public long lifeSpan { get; set; }
        public long startTime { get; set; }
        public bool paused { get; set; }

        public long pausedTime { get; set; }

        public long elapsedTime { get; set; }

    }
}
