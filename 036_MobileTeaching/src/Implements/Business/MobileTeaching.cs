/*
 * Runs the PC side of a remote-control session. Start composes an nginx service from
 * NginxService.dll and starts it. Then, on a thread-pool thread, it opens a server-sent-events
 * listener, registers a connect/leave filter and sends the remote key to the presenter endpoint.
 * The first connect or leave message lazily creates the picture, product-list and video-cast
 * invokers and a PPT focus scanner, and wires their events to this class's events. Later messages
 * only start or stop the scanner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using MobileTeaching.Interfaces.Business;
using MobileTeaching.Interfaces;
using INginxService;
using MobileTeaching.Implements.Model;
using MobileTeaching.Model;
using Newtonsoft.Json;
using RemoteControl.CommandHandler;
using TeldaRia.Core.Common;

namespace MobileTeaching.Implements.Business
{
    class MobileTeaching : IMobileTeaching
    {
        /// <summary>
        /// Exists only while a slide show is driven; its Disposed handler resets it to null, so the
        /// next PPT focus builds a fresh invoker.
        /// </summary>
        private PptCommandInvoker _remoteInvoker = null;
        /// <summary>
        /// True while the latest scanner report was PPT, so SeizeControl runs only on the switch
        /// into PPT focus.
        /// </summary>
        private bool _isPptFocused = false;
        /// <summary>
        /// With AllowDefault the field stays null when no export is found; every use goes through
        /// ?., so nginx calls then do nothing.
        /// </summary>
        [Import(typeof(INginxService.INginxService), AllowDefault = true)]
        private INginxService.INginxService NginxService;
        private Process _playerProcess;
        private SseListener _connectListener = null;
        /// <summary>
        /// 当前是否已经连接遥控器
        /// </summary>
        private bool _isConnect = false;
        /// <summary>
        /// These four are created once, on the first connect or leave callback, so each of their
        /// message filters is registered with the listener only once.
        /// </summary>
        private PptFocusScanner _scanner = null;
        private PictureCommandInvoker _pictureCmdInvoker = null;
        private VideoCastCommandInvoker _videoCastCmdInvoker = null;
        private ProductDisplayListCommandInvoker _productDisplayListCmdInvoker = null;

        public MobileTeaching()
        {
            RefreshRemoteKey();
        }
        private void RefreshRemoteKey()
        {
            RemoteKey = GlobalVariant.StartParameter.TeacherId;
        }

        private void ComposeServiceParts()
        {
            try
            {
                // A missing NginxService.dll or a failed composition is logged and swallowed,
                // which leaves NginxService null.
                var container = new CompositionContainer(new AggregateCatalog(new List<ComposablePartCatalog>() { new AssemblyCatalog("NginxService.dll") }));
                AttributedModelServices.ComposeParts(container, this);
            }
            catch (Exception e)
            {
                Logger.Log?.Error("加载组件【NodeService.dll和NginxService.dll】时异常.",e);
            }
        }

        private void StartAppOnApplicationStartup()
        {
            ComposeServiceParts();
            StartNginxService();
            StartNodeService();
        }

        private void StartNodeService()
        {
        }

        /// <summary>
        /// Example with reports Ppt, Ppt, WhiteBoard, Ppt: SeizeControl runs on the first and
        /// fourth, since the second finds the flag set and WhiteBoard clears it.
        /// </summary>
        private void _scanner_Focused(ProgramType obj, string title)
        {
            if (obj == ProgramType.Ppt)
            {
                //2.PPT创建command对象.当pptcommand对象销毁后.重新开始焦点扫描查找
                Logger.Log?.Info("【step3:扫描到处于演示状态的PPT.并调用PptFocusScanner对象.Stop方法.】");
                if (_remoteInvoker == null)
                {
                    _remoteInvoker = new PptCommandInvoker(title);

                    Logger.Log?.Info("【step4:创建新的PptCommandInvoker对象.】");
                    _remoteInvoker.Disposed += () =>
                    {
                        _remoteInvoker = null;
                        Logger.Log?.Info("【step5:检测到退出幻灯片放映事件并调用PptFocusScanner对象.Start方法.重新启动焦点扫描】");
                    };
                    _remoteInvoker.Start();
                }
                Logger.Log?.Info("【step4:调用PptCommandInvoker.Start方法.】");
                if (!_isPptFocused)
                {
                    _isPptFocused = true;
                    _remoteInvoker.SeizeControl();
                }


            }
            else
            {
                _isPptFocused = false;
            }
        }

        public event System.Action<IList<Uri>> CameraActivated;
        public event System.Action<object> CameraQuieted;

        /// <summary>
        /// Subscriber exceptions are discarded so the caller, such as a listener callback, keeps
        /// running; the same pattern guards every On method here.
        /// </summary>
        protected virtual void OnCameraActivated(IList<Uri> uriList)
        {
            try
            {
                CameraActivated?.Invoke(uriList);

            }
            catch (Exception)
            {
            }
        }

        protected virtual void OnCameraQuieted(object userState)
        {
            try
            {
                CameraQuieted?.Invoke(userState);
            }
            catch (Exception)
            {
            }
        }

        private void StartNginxService()
        {
            // The nginx path is resolved against this assembly's folder, not the current
            // directory.
            NginxService?.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "nginx-rtmp-win32\\nginx.exe"), "");
        }


        public event System.Action<StateChangedEventArgs<bool>> VideoCastActivated;

        /// <summary>
        /// Ends every process named LiveStreamPlayer, including ones not started here; a failing
        /// Kill, such as on an already exited process, is ignored.
        /// </summary>
        private void KillPlayerProcess()
        {
            Process[] processes = Process.GetProcessesByName("LiveStreamPlayer");
            if (processes.Length > 0)
            {
                foreach (var process in processes)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Players are killed first, so cast on replaces a running player and cast off leaves none.
        /// If Process.Start throws, VideoCastActivated is not raised.
        /// </summary>
        protected virtual void OnVideoCastActivated(StateChangedEventArgs<bool> isVideoCastOn)
        {
            KillPlayerProcess();
            if (isVideoCastOn.State)
            {

                _playerProcess = new Process();
                String playerDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "LiveStreamPlayer");
                ProcessStartInfo processInfo = new ProcessStartInfo("\"" + playerDir + "\\LiveStreamPlayer.exe\"");
                processInfo.WorkingDirectory = playerDir;
                // 禁用窗口为隐藏模式
                processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // 传入播放器参数
                processInfo.Arguments = " -i rtmp://localhost:1935/live/valtetro -an -fflags nobuffer -fs";
                _playerProcess.StartInfo = processInfo;
                _playerProcess.Start();

                Win32Api.SetForegroundWindow(_playerProcess.MainWindowHandle);
            }
            else
            {
                NginxService?.Stop();
                StartNginxService();
            }

            try
            {
                VideoCastActivated?.Invoke(isVideoCastOn);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Set from the teacher id in the constructor and again by DisConnect; static, so all
        /// instances share it.
        /// </summary>
        internal static string RemoteKey { get; private set; }

        public event System.Action<Exception> ExceptionReceived;

        protected virtual void OnExceptionReceived(Exception e)
        {
            try
            {
                ExceptionReceived?.Invoke(e);

            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// The nginx start runs synchronously, and its exceptions leave Start without reaching
        /// ExceptionReceived. The listener is set up later, so Start returns before a remote can be
        /// detected.
        /// </summary>
        public void Start()
        {
            StartAppOnApplicationStartup();
            try
            {
                var a = new Action(() =>
                {
                  try
                  {

                    //1.检测遥控是否连接
                    _connectListener = new SseListener("http://localhost:7017/messages/admin", 1, "检测遥控器的连接与断开事件");
                    //2.等待遥控连接，如果有遥控连接则PCService则通过事件触发通知遥控显示必要信息
                    //事件自动触发，遥控连接和断开
                    _connectListener.Register(str => str.Contains("type") && str.Contains("HelloPresenter") || (str.Contains("type") && str.Contains("Leave") && str.Contains("uid") && str.Contains("device-remote")), RemoteConnectStateChangedCallback);
                    _connectListener.Start();
                    var value = RemoteKey ?? (RemoteKey = GlobalVariant.StartParameter.TeacherId);
                    NotifyRdmNoTimeOutToRemoteDevice(value);
                    Logger.Log?.Debug("当前RemoteKey:" + RemoteKey);
                  }
                  catch (Exception ex)
                  {
                      OnExceptionReceived(ex);
                  }
                });
                // BeginInvoke runs the delegate on a thread-pool thread under .NET Framework;
                // exceptions inside it go to ExceptionReceived.
                a.BeginInvoke(null, null);
            }
            catch (Exception e)
            {
                OnExceptionReceived(e);
            }
        }

        /// <summary>
        /// Sends an empty key first so the remote treats the old key as expired, then reloads the
        /// key from the teacher id, sends it and kills any player.
        /// </summary>
        public void DisConnect()
        {
            NotifyRdmNoTimeOutToRemoteDevice("");
            RefreshRemoteKey();
            NotifyRdmNoTimeOutToRemoteDevice(RemoteKey);
            KillPlayerProcess();
        }

        /// <summary>
        /// Any message that passed the connect/leave filter but lacks HelloPresenter counts as a
        /// disconnect.
        /// </summary>
        private void RemoteConnectStateChangedCallback(string message)
        {
            _isConnect = message.Contains("HelloPresenter");

            if (_pictureCmdInvoker == null)
            {
                _pictureCmdInvoker = new PictureCommandInvoker();
                // Like the other filters this is a substring test, so a word such as on matches
                // anywhere in the message.
                _connectListener.Register(str => str.Contains("type") && str.Contains("ImageCast") && str.Contains("images"), _pictureCmdInvoker.ImageReceiveCallback);
                _pictureCmdInvoker.PictureReceived += OnCameraActivated;
            }

            if (_productDisplayListCmdInvoker == null)
            {
                _productDisplayListCmdInvoker = new ProductDisplayListCommandInvoker();
                _connectListener.Register(str => str.Contains("type") && str.Contains("ProductionDisplayList") && str.Contains("on") && str.Contains("false"), _productDisplayListCmdInvoker.ProductDisplayListFormQuiet);
                _productDisplayListCmdInvoker.CameraQuieted += OnCameraQuieted;
            }

            if (_videoCastCmdInvoker == null)
            {
                _videoCastCmdInvoker = new VideoCastCommandInvoker();
                _connectListener.Register(str => str.Contains("type") && str.Contains("VideoCast") && str.Contains("on"), _videoCastCmdInvoker.VideoCastReceiveCallback);
                _videoCastCmdInvoker.VideoCastStateChanged += OnVideoCastActivated;
            }

            if (_scanner == null)
            {
                Logger.Log?.Info("【step1:创建PptFocusScanner对象.】");
                _scanner = new PptFocusScanner();
                _scanner.Focused += _scanner_Focused;

            }
            // On connect the scanner starts looking for a slide show. On disconnect it is
            // suspended and the picture invoker disposed before RemoteDisConnected is raised.
            if (_isConnect)
            {
                _scanner.Start();
                Logger.Log?.Info("【step2:启动PptFocusScanner对象.Start方法.】");
                OnRemoteConnected();
            }
            else
            {
                _scanner.Stop();
                Logger.Log?.Info("【step:调用PptFocusScanner对象.Stop方法.】");
                _pictureCmdInvoker?.Dispose();
                OnRemoteDisConnected();
            }
        }

        /// <summary>
        /// An empty remoteKey tells the remote its key has timed out. A null or empty reply is
        /// logged as success, anything else as failure.
        /// </summary>
        private void NotifyRdmNoTimeOutToRemoteDevice(string remoteKey = "")
        {
            var postContent = new SetRemoteKey() { Type = "SetRemoteKey", Value = remoteKey };
            var result = HttpClient.Post("/presenter", postContent, Encoding.UTF8);
            string setting = string.IsNullOrEmpty(remoteKey) ? "通知遥控器随机数已超时" : ("设置遥控随机数" + remoteKey);
            Logger.Log?.Info(setting + ":" + (String.IsNullOrEmpty(result) ? "成功" : "失败"));

        }

        /// <summary>
        /// The timeout notice goes out while the listener still exists; then the listener is
        /// disposed and the scanner thread ended.
        /// </summary>
        public void Stop()
        {
            NotifyRdmNoTimeOutToRemoteDevice("");
            _connectListener?.Dispose();
            _scanner?.Exit();
            _connectListener?.UnRegister(s=>s.Contains("type") && s.Contains("ImageCast") && s.Contains("images"));
        }

        public void Dispose()
        {
            CallTerminator();
        }

        /// <summary>
        /// 调用Terminator程序
        /// </summary>
        private void CallTerminator()
        {


            //1.调用外部程序前先调用清理程序                

            var terminatorDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Terminator");
            // Starts the Terminator tool hidden, from its own folder, without waiting; a failure
            // to start is ignored.
            ProcessStartInfo process = new ProcessStartInfo(Path.Combine(terminatorDir, @"TeldaRia.Tool.Terminator.exe"));
            process.WindowStyle = ProcessWindowStyle.Hidden;
            process.WorkingDirectory = terminatorDir;
            try
            {
                Process.Start(process);
            }
            catch (Exception)
            {
            }

        }

        #region 遥控器连接与断开事件
        public event System.Action RemoteConnected;

        public event System.Action RemoteDisConnected;

        protected virtual void OnRemoteConnected()
        {
            try
            {
                RemoteConnected?.Invoke();

            }
            catch (Exception)
            {
            }
        }
        protected virtual void OnRemoteDisConnected()
        {
            try
            {
                RemoteDisConnected?.Invoke();

            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
