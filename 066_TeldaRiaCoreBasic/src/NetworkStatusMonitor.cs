/*
 * Watches network adapters by taking a snapshot of all interfaces, keyed by Id, at start. On each
 * timer tick it compares a fresh snapshot with the previous one. Only a flip between up and not up
 * counts, and an adapter that appears or vanishes can count too. Each flip raises the events whose
 * Monitor switches are set and that fit its direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;

namespace TeldaRia.Core.Basic
{
    /// <summary>
    /// Polls the network adapters every interval (ms) and raises an event when one comes up, goes
    /// down (or disappears) or changes its state, as the Monitor* switches allow.
    /// </summary>
    public class NetworkStatusMonitor
    {
        public class StatusMonitorEventArgs : EventArgs
        {
            public NetworkInterface Interface { get; set; }
        }

        private readonly int _interval;
        private Timer _timer;
        private Dictionary<string, NetworkInterface> _last;

        public NetworkStatusMonitor(int interval)
        {
            _interval = interval;
        }

        /// <summary>
        /// All three switches start false, so no event fires until a caller sets them.
        /// </summary>
        public bool MonitorAnyChanges { get; set; }
        public bool MonitorDisconnections { get; set; }
        public bool MonitorNewConnections { get; set; }

        public event EventHandler<StatusMonitorEventArgs> NetworkInterfaceConnected;
        public event EventHandler<StatusMonitorEventArgs> NetworkInterfaceDisconnected;
        public event EventHandler<StatusMonitorEventArgs> NetworkInterfaceChanged;

        public void StartMonitoring()
        {
            _last = Snapshot();
            // A System.Threading.Timer fires on thread-pool threads, so handlers run off the UI
            // thread. The first poll comes one interval after the baseline snapshot.
            _timer = new Timer(s => Poll(), null, _interval, _interval);
        }

        public void StopMonitoring()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private static Dictionary<string, NetworkInterface> Snapshot()
        {
            // GroupBy keeps the first interface when two share an Id.
            return NetworkInterface.GetAllNetworkInterfaces().GroupBy(n => n.Id).ToDictionary(g => g.Key, g => g.First());
        }

        private static bool IsUp(NetworkInterface ni)
        {
            return ni != null && ni.OperationalStatus == OperationalStatus.Up;
        }

        private void Poll()
        {
            var now = Snapshot();
            foreach (var id in _last.Keys.Union(now.Keys).ToList())
            {
                NetworkInterface before, after;
                _last.TryGetValue(id, out before);
                now.TryGetValue(id, out after);
                // Example: an up adapter that vanishes compares true with false and is reported. A
                // new adapter that is down, or one moving between two states that are not up, is
                // skipped.
                if (IsUp(before) == IsUp(after))
                    continue;
                var e = new StatusMonitorEventArgs { Interface = after ?? before };
                if (MonitorAnyChanges)
                    NetworkInterfaceChanged?.Invoke(this, e);
                if (IsUp(after) && MonitorNewConnections)
                    NetworkInterfaceConnected?.Invoke(this, e);
                if (!IsUp(after) && MonitorDisconnections)
                    NetworkInterfaceDisconnected?.Invoke(this, e);
            }
            _last = now;
        }
    }
}
