/*
 * Reads a list of proxy servers from proxy.json in the program folder, picks the first one that
 * accepts a TCP connection, and sets or clears the Windows system proxy. Each failing step leaves
 * its reason in ErrorMsg, which holds the latest failure and is not cleared on success.
 */
using System;
using System.IO;
using System.Net.Sockets;
using Newtonsoft.Json;
using SystemProxy;
using Teldaria.WinProxy.Model;

namespace Teldaria.WebProxy.Services
{
    /// <summary>
    /// The proxy servers listed in proxy.json beside the program, their check, and the system proxy.
    /// </summary>
    public class ProxyService
    {
        public string ErrorMsg { get; private set; }

        public ProxyList GetProxy()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "proxy.json");
            // A missing file gives null rather than an empty list.
            return File.Exists(file) ? JsonConvert.DeserializeObject<ProxyList>(File.ReadAllText(file)) : null;
        }

        public ProxyInfo GetUsableProxy(ProxyInfo[] proxies)
        {
            // Proxies are tried in list order, each for up to three seconds, so n unreachable
            // entries cost up to 3n seconds before null is returned.
            foreach (var proxy in proxies)
                if (CheckDevice(proxy))
                    return proxy;
            ErrorMsg = "没有可用的代理服务器!";
            return null;
        }

        /// <summary>
        /// A proxy is usable when its port takes a connection within three seconds.
        /// </summary>
        public bool CheckDevice(ProxyInfo proxy)
        {
            var uri = new Uri(proxy.url.Contains("://") ? proxy.url : "http://" + proxy.url);
            using (var client = new TcpClient())
            {
                try
                {
                    if (client.ConnectAsync(uri.Host, uri.Port).Wait(3000) && client.Connected)
                        return true;
                }
                catch (AggregateException) { }
            }
            ErrorMsg = $"代理服务器{proxy.url}无法连接!";
            return false;
        }

        public bool OpenProxy(string url)
        {
            return Apply(() => InternetSettings.SetProxy(url));
        }

        public bool CloseProxy()
        {
            return Apply(InternetSettings.ClearProxy);
        }

        private bool Apply(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                ErrorMsg = "设置系统代理失败:" + e.Message;
                return false;
            }
        }
    }
}
