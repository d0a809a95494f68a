/*
 * Carries only the ScreenRecovder type value and no other fields.
 */
using IRemoteControl;

namespace RemoteControl.InvokeStateManager
{
    public class ScreenRecovderInvokeStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "ScreenRecovder";
    }
}
