/*
 * Hosts the mobile teaching window and is exported through MEF as a menu view model, so a shell
 * can show or close it through MenuClick. The constructor lets only one process instance continue,
 * then wires the business object's events, whose handlers go through the dispatcher to switch the
 * frame between the QR, success and picture pages. Loading starts the business object, composes
 * the IPC and process-hold imports, and then starts the IPC, remote-control and helper-process
 * services. Closing stops the business object and the IPC server, and Closed disposes the business
 * object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Communication.Interface.Ipc;
using IProcessHold;
using IProcessHold.Model;
using IRemoteControl;
using MobileTeaching.Interfaces.Business;
using MobileTeaching.Pages;
using MobileTeaching.ProductDisplay;
using TeldaRia.Core.Common.UAC;
using TeldaRia.Core.Interface.ViewModel;
namespace MobileTeaching
{
    /// <summary>
    /// WindowPanel.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "MobileTeaching")]
    public partial class WindowPanel : Window, IMenuViewModel
    {
        /// <summary>
        /// Kept static for the life of the process. The named mutex is created initially owned, so
        /// a second process gets isNew false.
        /// </summary>
        private static Mutex _mutex;

        internal static IMobileTeaching MobileTeachingObj = new Implements.Business.MobileTeaching();

        /// <summary>
        /// Both Lazy imports stay null until ComposeParts runs in the Loaded handler; Value is read
        /// only in Loaded's later steps and in Closing.
        /// </summary>
        [Import(typeof(IHoldProcessService))]
        private Lazy<IHoldProcessService> _holdProcessService; 

        [Import(typeof(IIpcServer))]
        private Lazy<IIpcServer> _ipcServer;

        public WindowPanel()
        {
            // A second instance returns here, before InitializeComponent and event wiring, after
            // RunOnlyOneInstance has already asked the application to shut down.
            if (!RunOnlyOneInstance())
            {
                return;
            }
            MobileTeaching.ExceptionHandle.RegisterExceptionHandleLog();

            InitializeComponent();
            RegisterEvents();
        }

        #region Event
        private void RegisterEvents()
        {
            MobileTeachingObj.ExceptionReceived += _mobileTeachingObj_ExceptionReceived;
            MobileTeachingObj.CameraActivated += _mobileTeachingObj_CameraActivated;
            MobileTeachingObj.RemoteConnected += _mobileTeachingObj_RemoteConnected;
            MobileTeachingObj.RemoteDisConnected += _mobileTeachingObj_RemoteDisConnected;
            MobileTeachingObj.VideoCastActivated += _mobileTeachingObj_VideoCastActivated;

            Loaded += MainPanel_Loaded;
            Closing += MainPanel_Closing;
            Closed += MainPanel_Closed;
            MouseLeftButtonDown += MainWindow_MouseLeftButtonDown;
            SizeChanged += MainPanel_SizeChanged;
            MouseDoubleClick += MainPanel_MouseDoubleClick;
        }

        private void _mobileTeachingObj_VideoCastActivated(StateChangedEventArgs<bool> obj)
        {
            Logger.Log?.Debug("当前直播状态:" + (obj.State ? "已开启" : "已关闭"));
        }

        /// <summary>
        /// Goes back to the QR-code page and shows the window again; both steps are queued on the
        /// dispatcher so they run on the UI thread whichever thread raises the event.
        /// </summary>
        private void _mobileTeachingObj_RemoteDisConnected()
        {
            NavigateToConnectReadyWindow();
            Dispatcher.BeginInvoke(new Action(Show));
            Logger.Log.Info("因移动端断开连接.手动授课即将退出.");
        }

        private void _mobileTeachingObj_RemoteConnected()
        {
            NavigateToConnectSucessWindow();
        }

        private void _mobileTeachingObj_CameraActivated(IList<Uri> obj)
        {
            NavigateToPictureBrowserPage(obj);
        }

        private void _mobileTeachingObj_ExceptionReceived(Exception obj)
        {
            MessageBox.Show(obj.Message);
        }

        #endregion

        private bool RunOnlyOneInstance()
        {
            bool isNew;
            // When another process in the session already created the same named mutex, isNew is
            // false and the application shuts down.
            _mutex = new Mutex(true, "MobileTeaching", out isNew);

            if (!isNew)
            {
                Application.Current.Shutdown();
            }
            return isNew;
        }

        private void MainPanel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
           
        }

        /// <summary>
        /// 导航本地图片浏览页面
        /// </summary>
        /// <param name="uriList"></param>
        private void NavigateToPictureBrowserPage(IList<Uri> uriList)
        {
            // On the UI thread, navigates the frame to a new picture browser for the given URIs,
            // restores a minimized window, shows it and brings it to the foreground through its
            // native handle.
            Dispatcher.BeginInvoke(new Action(() =>
                   {
                       var pictureBrowserPage = new PictureBrowserPage(uriList);
                       MainFrame.NavigationService?.Navigate(pictureBrowserPage);
                       if (WindowState == WindowState.Minimized)
                       {
                           WindowState = WindowState.Normal;
                       }
                       Show();
                       Win32Api.SetForegroundWindow(new WindowInteropHelper(this).Handle);
                   }));
        }

        private void NavigateToConnectSucessWindow()
        {
            Dispatcher.BeginInvoke(new Action(() =>
                   {
                       try
                       {
                           // After a connection, the success page is shown and the window hidden.
                           // Hide is queued again so it runs after this navigation call returns,
                           // and any failure is logged rather than propagated.
                           MainFrame.NavigationService?.Navigate(new Uri("Pages/SucessPage.xaml", UriKind.Relative));
                           Dispatcher.BeginInvoke(new Action(Hide));
                       }
                       catch (Exception ex)
                       {
                           Logger.Log.Error("跳转到连接成功页面并隐藏窗口时异常.", ex);
                       }
                   }));
        }

        /// <summary>
        /// 导航到连接二维码页面
        /// </summary>
        private void NavigateToConnectReadyWindow()
        {
            Dispatcher.BeginInvoke(new Action(() =>
                   {
                       try
                       {
                           // Exceptions from this navigation are swallowed, so a failed switch
                           // back to the QR-code page leaves the current page in place.
                           MainFrame.NavigationService.Navigate(new Uri("Pages/LinkReadyPage.xaml", UriKind.Relative));
                       }
                       catch (Exception)
                       {
                       }
                   }));
        }

        private void MainPanel_Closed(object sender, EventArgs e)
        {
            MobileTeachingObj.Dispose();
        }

        private void MainPanel_Closing(object sender, CancelEventArgs e)
        {
            // Stops the business object and closes the IPC server here; disposing the business
            // object waits until Closed.
            MobileTeachingObj.Stop();
            _ipcServer.Value.Close();
        }

        private void MainPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // ComposeParts must run before StartIpcListen and StartAdministratorRoutingService,
            // because they read the imported Lazy values. Identity logging and the mouse-service
            // launcher run on worker tasks so that the launcher's polling loop does not block the
            // UI thread.
            RegisterMainProcessExitEvent();

            MobileTeachingObj.Start();
            ComposeParts();
            StartIpcListen();

            Task.Factory.StartNew(PrintIdentity);
            EnableRemoteCommandListen();
            StartAdministratorRoutingService();
            Task.Factory.StartNew(() =>
            {
                StartAnalogMouseEventService();
            });
        }

        private void StartAnalogMouseEventService()
        {
            // Polls until a process named AnalogMouseEventService exists. Each pass asks the
            // administrator routing service to launch the executable under
            // Service/AnalogMouseEventService, checks again, then waits one second. The arguments
            // are Base64 of UTF-8 text such as {'MainProcessId':1234,'Port':5000}, built from the
            // current process id and the port in LinkReady.QrInformation.
            var faProcesses = Process.GetProcessesByName("AnalogMouseEventService");
            while (faProcesses.Length == 0)
            {
                var parameter = new RoutingServiceParameter
                {
                    FileFullName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Service", "AnalogMouseEventService",
                        "AnalogMouseEventService.exe"),
                    Arguments =
                        Convert.ToBase64String(
                            System.Text.Encoding.UTF8.GetBytes("{'MainProcessId':" +
                                                               Process.GetCurrentProcess().Id.ToString() + "," + "'Port':" + Implements.Business.LinkReady.QrInformation?.AnalogMousePort + "}"))
                };
                AdministratorRoutingService.Instance.RunAsAdministrator(parameter);
                faProcesses = Process.GetProcessesByName("AnalogMouseEventService");
                Thread.Sleep(1000);
            }
        }

        private void StartAdministratorRoutingService()
        {
            // The hold-process service starts AsAdministratorRoutingService.exe only when this app
            // setting parses as true; a missing or unparsable value leaves result false and
            // nothing is started.
            var runMobileTeachingWithoutWisdomClassroom = System.Configuration.ConfigurationManager.AppSettings.Get("RunMobileTeachingWithoutWisdomClassroom");
            var result = false;
            bool.TryParse(runMobileTeachingWithoutWisdomClassroom, out result);

            if (result)
            {
                _holdProcessService.Value.HoldProcess(new ProcessRestartEventArgs(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Service", "AsAdministratorRoutingService", "AsAdministratorRoutingService.exe"), "{'MainProcessId':" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + "}"));
            }
        }

        private static void PrintIdentity()
        {
            try
            {
                // Logs whether the current Windows identity is in the built-in Administrators
                // role. A failure while reading the identity is logged as a warning, because this
                // runs on a worker task and no caller is there to catch it.
                if (new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
                {
                    Logger.Log.Info(
                        WindowsIdentity.GetCurrent().Name + "  以【管理员Administrator】标识启动的移动授课,这样可能导致PPT没法被遥控.");

                }
                else
                {
                    Logger.Log.Info(@WindowsIdentity.GetCurrent().Name + "  以【非管理员】标识启动的移动授课.");
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Warn("获得当前登录的Windows用户标识时异常.", ex);
            }


        }

        private void RegisterMainProcessExitEvent()
        {
            try
            {
                // A MainProcessId below 1, e.g. 0, skips the hook. Otherwise the window closes
                // when that process exits, and lookup failures such as an id that has already
                // exited are only logged.
                if (GlobalVariant.StartParameter.MainProcessId < 1)
                {
                    return;
                }
                var process = Process.GetProcessById(GlobalVariant.StartParameter.MainProcessId);
                process.EnableRaisingEvents = true;
                process.Exited += MainProcess_Exited;
            }
            catch (Exception ex)
            {
                Logger.Log?.Warn("注册主进程退出事件时异常.", ex);
            }
        }

        private void MainProcess_Exited(object sender, EventArgs e)
        {
            // Exited is raised on a thread-pool thread, so Close is queued to the dispatcher.
            Dispatcher.BeginInvoke(new Action(Close));
        }

        private void StartIpcListen()
        {
            // The text messages "Show" and "Close", compared case-insensitively, show or close the
            // window on the UI thread; any other message is ignored.
            _ipcServer.Value.Listen("MobileTeaching", "WindowState", "MobileTeachingPort");
            _ipcServer.Value.DataReceived += message =>
            {
                if (message.Equals("Show", StringComparison.OrdinalIgnoreCase))
                {
                    Dispatcher.BeginInvoke(new Action(Show));
                }
                if (message.Equals("Close", StringComparison.OrdinalIgnoreCase))
                {
                    Dispatcher.BeginInvoke(new Action(Close));
                }
            };
        }

        private void ComposeParts()
        {
            // Composes the assemblies in the executable's folder, which is what fills the
            // IHoldProcessService and IIpcServer imports.
            var catelog = new DirectoryCatalog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            var container = new CompositionContainer(catelog);
            container.ComposeParts(this);
        }

        private void MainPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        #region 窗体事件

        /// <summary>
        /// 主窗体移动
        /// </summary>
        private void MainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Marks the click handled and starts a window drag. DragMove throws when the left
                // button is no longer pressed, and that exception is swallowed.
                e.Handled = true;
                DragMove();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// 外壳事件
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="state"></param>
        public void MenuClick(MenuState state, params object[] parameters)
        {
            // Only MenuState.On shows the window; every other state closes it.
            if (state == MenuState.On)
            {
                Show();
                return;
            }
            Close();
        }

        /// <summary>
        /// 使用遥控器远程遥控
        /// </summary>
        void EnableRemoteCommandListen()
        {
            var remoteControlLoader = new RemoteControl.RemoteControlLoader();
            remoteControlLoader.Listen();
            // When the ProductionDisplay invoker reports 准备好, the parameter is treated as a file
            // name under ProductPlayer.TempImagePath. The callback passed to ShowProductImage
            // turns Topmost off on the UI thread.
            remoteControlLoader.GetCommandInvoker("ProductionDisplay").StateChanged += (state, parameter) =>
            {
                if (state == BaseCommandInvoker.InvokeState.准备好)
                {
                    ProductPlayer.ShowProductImage(Path.Combine(ProductPlayer.TempImagePath, parameter), () =>
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            Topmost = false;
                        }));
                    });
                }
            };
        }
    }
}
