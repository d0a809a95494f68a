/*
 * Two flags returned by IAnswerDevice.GetDeviceStatus, one for whitelist state.
 */
namespace TeldaRia.Core.Interface
{
    public class DeviceStatus
    {
        public bool WhiteListStatus;
        public bool AttStatus;
    }
}
