/*
 * Tracks whether this machine's network link is up and exposes it to a MEF host as an IBasic
 * export. The constructor reads host, timeout and interval settings, creates a repeating timer,
 * and records the name of the adapter whose address matches the machine's first IPv4 address.
 * StartMoniterNetWork attaches handlers to a NetworkStatusMonitor and starts it and the timer.
 * Connect and disconnect events for the recorded adapter set CurrentNetworkState and raise
 * NetworkConnecting, and every such event then calls PingServer. Dispose goes through
 * StopMoniterNetWork, and the static LockObject guards state changes made by SetNetworkState and
 * SetCurrentAdapter.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using log4net;
using log4net.Config;
using log4net.Layout;
using log4net.Appender;
using log4net.Core;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model.Basic;
using System.Runtime.Remoting;
using System.Timers;
using TeldaRia.Core.Interface.Model;
using System.Net.NetworkInformation;
namespace TeldaRia.Core.Basic
{
  /// <summary>
  ///环境配置
  /// </summary>
  [Export(typeof(IBasic))]
  public class Environment : IBasic, IDisposable
  {
    /// <summary>
    /// Static, so every Environment instance shares this one lock.
    /// </summary>
    private static object LockObject = new object();
    //系统日志
    private ILog _logger = LogManager.GetLogger("Environment");
    #region 属性
    private System.Timers.Timer _timer;

    private DateTime _lastSendTime
    {
      get;
      set;
    }
    //当前网卡
    private string _curAdapterName
    {
      get;
      set;
    }



    /// <summary>
    /// The setter logs only when the value changes but assigns every time, so setting the same
    /// value again is silent.
    /// </summary>
    public NetworkStatFlag CurrentNetworkState
    {
      get { return _currentNetworkState; }
      private set
      {
        if (_currentNetworkState != value)
        {
          _logger.DebugFormat("适配器{0}网络状态改变为:{1}", _curAdapterName,
                                                    System.Enum.GetName(typeof(NetworkStatFlag), value));
        }
        _currentNetworkState = value;
      }
    }


    #endregion

    #region 事件
    /// <summary>
    /// 网络状态更改事件
    /// </summary>
    public event System.EventHandler<NetworkStatEventArgs> NetworkConnecting;
    #endregion

    #region 公有方法
    #region 更新系统字典
    public void UpdateSysDic()
    {

    }
    #endregion

    #region status 文件操作
    NetworkStatFlag _currentNetworkState = NetworkStatFlag.unknow;
    #endregion

    #region 检查更新
    public bool CheckAppUpdate()
    {
      return true;
    }

    public void AppUpdate()
    {
      return;
    }
    #endregion

    #region 获取服务器环境信息（crashinfo,systeminfo,language,node)
    public void CheckEnvInfo()
    {
      GlobalEnvironment.Instance.StartTask();
    }
    #endregion

    #region 检查本地时间
    public bool CheckLocalTime()
    {
      DateTime d1 = System.DateTime.Now;
      DateTime d2 = System.DateTime.Now;
      if (d1.Equals(d2))
      {
        _logger.Info("本机时间与服务器时间一致!");
        return true;
      }
      else
      {
        _logger.Info("本机时间与服务器时间不一致!");
        return false;
      }
    }
    #endregion
    #endregion
    /// <summary>
    /// Inialize must run first because it creates _timer, which StopMoniterNetWork and Dispose use
    /// without a null check. The adapter name must be known before monitor events arrive, since
    /// IsNetworkInterface filters on it.
    /// </summary>
    public Environment()
    {
      Inialize();
      //获取当前适配器名称
      SetCurrentAdapter();

    }

    #region 初始化
    internal void Inialize()
    {
      _host = new System.Uri(ConfigAppSettingsHelper.GetInstance().GetStringValue("host", "http://server.example"));
      _timeout = ConfigAppSettingsHelper.GetInstance().GetIntValue("timeout", 5000);
      _interval = ConfigAppSettingsHelper.GetInstance().GetIntValue("interval", 300000);
      // Setting Enabled to true starts the System.Timers.Timer straight away, so ticks begin at
      // construction, before StartMoniterNetWork is called. With the default interval of 300000
      // ms, a tick comes every 5 minutes.
      _timer = new System.Timers.Timer(_interval);/*5分钟检测一次*/
      _timer.Enabled = true;
      _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
      _timer.AutoReset = true;
      _lastSendTime = System.DateTime.Now;
    }
    #endregion

    #region 回收释放
    public void Dispose()
    {
      StopMoniterNetWork();
    }
    #endregion
    #region 监控网络最近一次服务器联通时间
    /// <summary>
    /// Pings only when more than _interval ms have passed since _lastSendTime. For example, with a
    /// stamp at t=0 and an interval of 300000, a tick at 300050 ms passes the check, and a tick at
    /// 299990 ms does not.
    /// </summary>
    void _timer_Elapsed(object sender, ElapsedEventArgs e)
    {
      if ((System.DateTime.Now - _lastSendTime).TotalMilliseconds > _interval)
      {
        //ping 网络可用
        PingServer();
      }
    }
    void SetlastSendTime()
    {
      _lastSendTime = System.DateTime.Now;
    }
    #endregion

    #region 网络监控

    #region 字段
    NetworkStatusMonitor _monitor;
    System.Uri _host;
    int _timeout;
    int _interval;

    #endregion

    #region 开启网络监控
    public void StartMoniterNetWork()
    {
      _logger.Info("开启网络监控");
      // Any earlier monitor is stopped before it is replaced, so two monitors are not left
      // running.
      if (_monitor != null)
      {
        _monitor.StopMonitoring();
      }
      _monitor = new NetworkStatusMonitor(300);
      _monitor.MonitorAnyChanges = false;
      _monitor.MonitorDisconnections = true;
      _monitor.MonitorNewConnections = true;
      // Handlers are attached before StartMonitoring so that events raised as soon as monitoring
      // starts reach them.
      _monitor.NetworkInterfaceConnected += new EventHandler<NetworkStatusMonitor.StatusMonitorEventArgs>(monitor_NetworkInterfaceConnected);
      _monitor.NetworkInterfaceDisconnected += new EventHandler<NetworkStatusMonitor.StatusMonitorEventArgs>(monitor_NetworkInterfaceDisconnected);
      _monitor.NetworkInterfaceChanged += new EventHandler<NetworkStatusMonitor.StatusMonitorEventArgs>(_monitor_NetworkInterfaceChanged);
      _timer.Start();
      _monitor.StartMonitoring();
      // The state is still unknow on first start and after a disconnect, and in that case an
      // immediate ping is made instead of waiting for a timer tick.
      if (CurrentNetworkState == NetworkStatFlag.unknow)
      {
        PingServer();
      }
    }
    #endregion

    #region 关闭网络监听
    public void StopMoniterNetWork()
    {
      _logger.Info("关闭网络监控");
      // The timer always exists once the constructor has run. The monitor can be null if
      // monitoring was never started, so Dispose still works then.
      _timer.Stop();
      _timer.Enabled = false;
      if (_monitor != null)
      {
        // Removing a handler with a new delegate instance works because C# delegates compare equal
        // when they share a target and a method.
        _monitor.NetworkInterfaceConnected -= new EventHandler<NetworkStatusMonitor.StatusMonitorEventArgs>(monitor_NetworkInterfaceConnected);
        _monitor.NetworkInterfaceDisconnected -= new EventHandler<NetworkStatusMonitor.StatusMonitorEventArgs>(monitor_NetworkInterfaceDisconnected);
        _monitor.NetworkInterfaceChanged -= new EventHandler<NetworkStatusMonitor.StatusMonitorEventArgs>(_monitor_NetworkInterfaceChanged);
        _monitor.StopMonitoring();
      }
    }
    #endregion
    #region 设置登录状态
    /// <summary>
    /// 根据服务器返回值设置用户登录状态
    /// </summary>
    /// <param name="online"></param>
    public void SetNetworkState(int online)
    {
      // Any value other than 1, such as 0, -1 or 2, maps to Offline.
      lock (LockObject)
      {
        if (online == 1)
          CurrentNetworkState = NetworkStatFlag.Online;
        else
          CurrentNetworkState = NetworkStatFlag.Offline;
        ChangeNetworkState(online);//同步状态
      }
    }
    #endregion
    public bool PingServer()
    {
      try
      {
        return true;
      }
      catch (System.Exception)
      {
        _logger.Error("无法联上服务器，获取IP失败");
      }
      return false;
    }
    public void PingServerOnTimeout()
    {
      _logger.DebugFormat(string.Format("超时处理:重新登录"));
    }
    void Ping()
    {
      PingServer();
    }
    IPAddress GetLocalAddress()
    {
      try
      {
        // Takes the first address from the host-name lookup whose family is InterNetwork, meaning
        // IPv4. It returns null if there is none or if the DNS lookup throws.
        return Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily.ToString() == "InterNetwork");
      }
      catch (Exception)
      {
        return null;
      }

    }
    private void SetCurrentAdapter()
    {
      IPAddress ipOnService = GetLocalAddress();
      // Without a local address, _curAdapterName stays unset, and no adapter will match in
      // IsNetworkInterface.
      if (ipOnService == null)
      {
        return;
      }
      foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
      {
        IPInterfaceProperties adapterProperties = ni.GetIPProperties();
        if (adapterProperties.UnicastAddresses.Count > 0)
        {
          foreach (UnicastIPAddressInformation ip in adapterProperties.UnicastAddresses)
          {
            // Compares the string forms of the two addresses, so the same address matches whatever
            // IPAddress instances hold it.
            if (ipOnService.ToString() == ip.Address.ToString())
            {
              lock (LockObject)
              {
                _curAdapterName = ni.Name;
              }
                
              // This runs during construction, so the state logged here is the initial unknow.
              _logger.DebugFormat("本地通信IP:[{0}]-适配器:{1} <状态:{2}>",
                                            ipOnService.ToString(),
                                            _curAdapterName,
                                            System.Enum.GetName(typeof(NetworkStatFlag), CurrentNetworkState));
              // The break leaves only the inner address loop, and the scan goes on through the
              // remaining adapters. If several adapters carry the matching address, the last one
              // found gives its name.
              break;

            }
          }

        }
      }
    }
    void monitor_NetworkInterfaceDisconnected(object sender, NetworkStatusMonitor.StatusMonitorEventArgs e)
    {
      // Events for other adapters change no state, but a ping is still made after them.
      if (IsNetworkInterface(e.Interface))
      {
        _logger.InfoFormat("<网卡：名称-{0},mac-{1} ->进入脱机状态", e.Interface.Name, e.Interface.GetPhysicalAddress().ToString());
        // This sets the state to unknow rather than Offline, so the next StartMoniterNetWork will
        // ping at once.
        CurrentNetworkState = NetworkStatFlag.unknow;
        // The null check lets the event fire safely when no one has subscribed. The monitor is
        // passed through as the sender.
        if (NetworkConnecting != null)
        {
          NetworkConnecting.Invoke(sender, new NetworkStatEventArgs(CurrentNetworkState));
        }
      }
      Ping();
    }
    void monitor_NetworkInterfaceConnected(object sender, NetworkStatusMonitor.StatusMonitorEventArgs e)
    {
      // Blocks the thread that raised the event for 20 seconds before the adapter is checked and
      // its state is set.
      Thread.Sleep(20000);
      if (IsNetworkInterface(e.Interface))
      {
        _logger.InfoFormat("<网卡：名称-{0},mac-{1} ->进入联机状态", e.Interface.Name, e.Interface.GetPhysicalAddress().ToString());
        // A newly connected adapter is marked Pinging, not Online. Only SetNetworkState sets
        // Online.
        CurrentNetworkState = NetworkStatFlag.Pinging;
        if (NetworkConnecting != null)
        {
          NetworkConnecting.Invoke(sender, new NetworkStatEventArgs(CurrentNetworkState));
        }
      }
      Ping();

    }
    void _monitor_NetworkInterfaceChanged(object sender, NetworkStatusMonitor.StatusMonitorEventArgs e)
    {
    }

    private void ChangeNetworkState(int isCon)
    {
      
    }
    //判断是否运行的网卡
    bool IsNetworkInterface(NetworkInterface ni)
    {
      // Matches by adapter name alone, so it depends on SetCurrentAdapter having found a name
      // during construction.
      return ni.Name == _curAdapterName;
    }
    #endregion
  }
}
