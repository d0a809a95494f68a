/*
 * Carries only the LockScreen type value and no fields of its own.
 */
using IRemoteControl;

namespace RemoteControl.InvokeStateManager
{

    public class LockScreenStateManager : BaseInvokeStateManager
    {
        public override string type { get; set; } = "LockScreen";
    }
}
