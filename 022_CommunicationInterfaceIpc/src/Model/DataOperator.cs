/*
 * A single string slot shared through remoting: Write replaces it, Read returns and empties it,
 * and Writeflag reports whether it is empty; the lease is lengthened so idle instances survive.
 */
using System;
using System.Runtime.Remoting.Lifetime;

namespace Communication.Interface.Ipc.Model {
    public class DataOperator : MarshalByRefObject {
        public event WriteOptionFinishedHandler OnClientWriteEvent;

        public delegate void WriteOptionFinishedHandler();

        /// <summary>
        /// Handler exceptions are swallowed and never reach the caller.
        /// </summary>
        public void SendClientWriteEvent() {
            try {
                OnClientWriteEvent?.Invoke();
            }
            catch (Exception) { }
        }

        //服务器数据---------------------------------
        private string InformationStr = string.Empty;

        /// <summary>
        /// Also true after writing an empty string.
        /// </summary>
        public bool Writeflag {
            get {
                if (InformationStr == string.Empty) {
                    return true;
                }
                else {
                    return false;
                }
            }
        }

        public string Write {
            set {
                InformationStr = string.Empty;
                InformationStr = value;
            }
        }

        public string Read {

            // Consuming read: reading again before the next Write yields an empty string.
            get {
                var tmp = InformationStr;
                InformationStr = string.Empty;
                return tmp;
            }
        }
        public override object InitializeLifetimeService() {
            ILease l = ((ILease)base.InitializeLifetimeService());
            // Lease times can only be set in the initial state; later changes throw.
            if (l.CurrentState == LeaseState.Initial) {
                l.InitialLeaseTime = TimeSpan.FromDays(30);
                l.RenewOnCallTime = TimeSpan.FromDays(30);
                l.SponsorshipTimeout = TimeSpan.FromDays(30);
            }
            return l;
        }

    }
}
