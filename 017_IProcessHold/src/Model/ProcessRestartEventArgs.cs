/*
 * Event data holding an address and an argument string, settable only inside this class.
 */
using System;

namespace IProcessHold.Model
{
    public class ProcessRestartEventArgs : EventArgs
    {
        public string Address { get; private set; }

        public string Argument { get; private set; }

        /// <summary>
        /// Stores both values as given, without null or format checks.
        /// </summary>
        public ProcessRestartEventArgs(string address,string argument)
        {
            Address = address;
            Argument = argument;
        }
    }
}
