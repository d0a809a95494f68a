namespace Teldaria.WinProxy.Model
{
    /// <summary>
    /// A proxy server, "host:port".
    /// </summary>
    public class ProxyInfo
    {
        public string url { get; set; }
    }

    /// <summary>
    /// The proxy servers this machine may use.
    /// </summary>
    public class ProxyList
    {
        public ProxyInfo[] proxies { get; set; }
    }
}
