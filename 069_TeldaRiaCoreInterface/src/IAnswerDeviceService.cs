/*
 * Exposes a single settable IAnswerDevice for callers to share.
 */
namespace TeldaRia.Core.Interface
{
    public interface IAnswerDeviceService
    {
        IAnswerDevice AnswerDevice { get; set; }
    }
}
