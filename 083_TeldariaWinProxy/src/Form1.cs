/*
 * Keeps a system proxy running only while another process is alive, behind a window that never
 * shows. On load it looks up that process by the id stored under the domain value "process" and
 * exits if it is missing; otherwise it subscribes to its exit, opens a usable proxy and starts a
 * 15-second check loop. Each tick health-checks the current proxy and closes it if it fails, or
 * searches again when no proxy is set, then re-checks the process.
 */
using System;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using Teldaria.WebProxy.Services;
using Timer = System.Timers.Timer;
using Teldaria.WinProxy.Model;
using log4net;
using TeldaRia.Core.Common.Domain;
using System.Diagnostics;
using System.Threading;

namespace Teldaria.WinProxy
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Created in Form1_Load only after MainProcessExit returns, so it is still null if the
        /// program exits on load.
        /// </summary>
        ProxyService _service;
        ILog _logger = log4net.LogManager.GetLogger("Form1");
        /// <summary>
        /// Null tells the timer to search again with SetProxy.
        /// </summary>
        ProxyInfo currentProxy = null;
        Timer timer = null;
        /// <summary>
        /// Assigned once, so repeated checks attach the Exited handler only a single time.
        /// </summary>
        Process mainProcess = null;
        /// <summary>
        /// Last error shown, so a repeated error is shown only once until a proxy opens
        /// successfully.
        /// </summary>
        string _errorMsg = null;
        public Form1()
        {
            InitializeComponent();
            // 默认程序隐藏解决界面标题栏显示程序名称问题
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
            // Together with zero opacity and no taskbar entry, this keeps the form from appearing.
            this.SetVisibleCore(false);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // 检查主进程是否启动 ， 如果没有启动则等待主进程启动以后启动自己
            // 主进程退出自己也退出
            MainProcessExit();

            if (_service == null)
            {
                _service = new ProxyService();
            }

            // 设置代理
            SetProxy();

            // 启动定时任务 检查代理服务器是否正常运行
            MinoterProxyServer();
        }

        

        /// <summary>
        /// 主程序退出
        /// </summary>
        void MainProcessExit()
        {
            // 检查主进程是否启动
            var process = Process.GetProcesses().FirstOrDefault(p => p.Id.ToString() == DomainHelper.GetDomainValue<string>("process"));
            if (process == null)
            {
                _logger.Debug("主程序未启动");
                CloseProxyExit();
                timer?.Stop();
               
            }else if(mainProcess==null)
            {
                mainProcess = process;
                // Without this the Exited event never fires for the watched process.
                mainProcess.EnableRaisingEvents = true;
                _logger.Debug("注册事件");
                mainProcess.Exited += Process_Exited;
            }
        }

        private void Process_Exited(object sender, EventArgs e)
        {
            _logger.Debug("主程序退出");
            CloseProxyExit();
        }

        
        /// <summary>
        /// 退出本程序
        /// </summary>
        void CloseProxyExit()
        {
            // 退出程序 先关闭程序代理服务器
            _logger.Debug("关闭代理服务器");
            _service?.CloseProxy();
            _logger.Debug("本程序退出");
            Environment.Exit(0);
        }
        /// <summary>
        /// 设置代理
        /// </summary>
        void SetProxy()
        {
            // 获取代理服务器列表
            var list = _service.GetProxy();
            // 判断代理服务器列表是否为空
            if (list != null && list.proxies?.Length > 0)
            {
                // 查找可用代理服务器
                var proxy = _service.GetUsableProxy(list.proxies);
                if (proxy == null)
                {
                    _logger.Debug(_service.ErrorMsg);
                    currentProxy = null;
                    // Two ticks failing with the same message log both but show one box; a
                    // different message is shown again.
                    if (_service.ErrorMsg != _errorMsg)
                    {
                        _errorMsg = _service.ErrorMsg;
                        MessageBox.Show(this, _errorMsg);
                    }
                }
                else
                {
                    // 设置可用代理服务器
                    _logger.Debug($"设置代理服务器{proxy.url}");
                    // If opening fails, currentProxy stays null on both call paths, so the next
                    // tick retries.
                    if (_service.OpenProxy(proxy.url))
                    {
                        currentProxy = proxy;
                        _errorMsg = null;
                    }
                }
            }
            else
            {
                _logger.Debug("没有获取到代理服务器信息!");
            }
        }

        /// <summary>
        /// 启动定时任务检查代理服务器
        /// </summary>
        void MinoterProxyServer()
        {
            Stopwatch sw = new Stopwatch();
            // 定时任务 每隔15秒执行一次
            timer = new Timer();
            timer.Interval = 15000;
            timer.Enabled = true;
            // Elapsed runs on a pool thread; stopping first and restarting at the end keeps ticks
            // from overlapping, so an open message box delays the next check.
            timer.Elapsed += (s, e) =>
            {
                timer.Stop();
                try
                {
                    sw.Start();
                    _logger.Debug("定时执行检测代理服务器运行状态");
                    if (currentProxy != null)
                    {
                        // 检查当前可用代理服务器状态是否正常
                        if (!_service.CheckDevice(currentProxy))
                        {
                            _logger.Debug($"代理服务器连接出现问题{currentProxy.url}");
                            MessageBox.Show(_service?.ErrorMsg);

                            // 如果服务器状态出现问题则关闭
                            if (_service.CloseProxy())
                                currentProxy = null;
                        }
                    }else
                    {
                        // 也许用户手工关闭了代理服务器 所以要检测重新执行以下
                        SetProxy();
                    }

                    // 检查主程序是否退出
                    MainProcessExit();

                }catch(Exception ex)
                {
                    // Swallowing the exception lets the timing log, reset and restart below still
                    // run.
                    _logger.Error("定时执行出错"+ex.Message);
                }
                _logger.Debug("定时执行 运行时间:" + sw.Elapsed);
                // Clearing the stopwatch makes each logged duration cover one tick only.
                sw.Reset();
                timer.Start();
            };
            timer.Start();
        }
    }
}
