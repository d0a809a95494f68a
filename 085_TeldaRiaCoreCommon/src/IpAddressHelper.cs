/*
 * Collects the IPv4 unicast addresses of network adapters that the registry marks as physical,
 * virtual or wireless. Adapters that have no Connection key or match none of these labels are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;

namespace TeldaRia.Core.Common
{
    /// <summary>
    /// ip地址助手
    /// </summary>
    public class IpAddressHelper
    {
        /// <summary>
        /// 获取有效的IP地址
        /// </summary>
        public static List<string> GetValidIPAddress()
        {
            List<string> iplist = new List<string>();
            try
            {
                //获取网卡名称
                foreach (NetworkInterface wanic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    string wanicname = "未知网卡";
                    // The adapter's Id is the subkey name under this key, which is opened
                    // read-only. A missing key leaves the label unknown.
                    string rknickname = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + wanic.Id + @"\Connection";
                    var rk = Registry.LocalMachine.OpenSubKey(rknickname, false);
                    if (rk != null)
                    {
                        string pnpinstanceid = rk.GetValue("PnpInstanceID", "").ToString();
                        int mediasubtype = Convert.ToInt32(rk.GetValue("MediaSubType", 0));
                        // The checks run in order: a PnpInstanceID that starts with PCI marks the
                        // adapter physical even when MediaSubType is 1 or 2. Otherwise
                        // MediaSubType 1 means virtual and 2 means wireless.
                        if (pnpinstanceid.Length > 3 && pnpinstanceid.Substring(0, 3) == "PCI")
                        {
                            wanicname = "物理网卡";
                        }
                        else if (mediasubtype == 1)
                        {
                            wanicname = "虚拟网卡";
                        }
                        else if (mediasubtype == 2)
                        {
                            wanicname = "无线网卡";
                        }
                    }
                    //获取IP对象的集合
                    var ipcol = wanic.GetIPProperties().UnicastAddresses;
                    // Any label other than unknown passes this check; the label itself is not
                    // returned.
                    if (wanicname != "未知网卡" && wanic.Speed >= 0)
                    {
                        foreach (UnicastIPAddressInformation cip in ipcol)
                        {

                            if (cip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                iplist.Add(cip.Address.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception on any adapter ends the scan, and the addresses gathered before it
                // are still returned.
                Logger.Log?.Error("获取本机IP地址时异常.", ex);
            }

            return iplist;
        }
    }
}
