/*
 * Declares one operation that takes a ProcessRestartEventArgs and returns nothing.
 */
using IProcessHold.Model;

namespace IProcessHold
{
    public interface IHoldProcessService
    {
        void HoldProcess(ProcessRestartEventArgs argument);
    }
}
