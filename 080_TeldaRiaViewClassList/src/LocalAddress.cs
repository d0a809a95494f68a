using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.Tool;

namespace TeldaRia.View.ClassList
{
    /// <summary>
    /// 本机有效IP: the adapters the registry classifies; where the system keeps no such record, the
    /// IPv4 addresses of the adapters that are up.
    /// </summary>
    [Export(typeof(ILocalAddress))]
    public class LocalAddress : ILocalAddress
    {
        public IList<string> GetValidIpAddress()
        {
            var list = IpAddressHelper.GetValidIPAddress();
            if (list.Count > 0)
                return list;
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString())
                .DefaultIfEmpty("127.0.0.1")
                .ToList();
        }
    }
}
