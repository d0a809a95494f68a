/*
 * Wires the window to the shared MainWindowViewModel events and loads an IPC server from a plugin,
 * all in the constructor before the window shows. Loaded then ties the window's life to the host
 * process and may announce the roll call, and Closing undoes the event wiring and closes the IPC
 * server. IPC commands, view-model events and the host's exit can all arrive off the UI thread, so
 * each is passed through the Dispatcher before it touches the Frame, the commands or Close.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Communication.Interface.Ipc;
using RandomCall.Application.Pages;
using RandomCall.Application.ViewModel;

namespace RandomCall.Application
{
    /// <summary>
    /// Holds the Frame the pages navigate, listens on the RandomCall IPC channel that 038 sends the
    /// remote "Start" and "Evaluation" to, shows the praise and follows the host process.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// AllowDefault lets composition succeed without an IIpcServer export, leaving this null.
        /// </summary>
        [Import(typeof(IIpcServer), AllowDefault = true)]
        private IIpcServer _ipcServer { get; set; }

        public MainWindow()
        {
            InitializeComponent();
            // DragMove throws unless the left button is down, so the catch keeps right or middle
            // clicks harmless.
            MouseDown += (s, e) => { try { DragMove(); } catch (Exception) { } };
            Loaded += MainWindow_Loaded;
            Closing += MainWindow_Closing;
            // The view model is a static singleton that outlives this window, so both handlers are
            // removed again in Closing.
            MainWindowViewModel.Instance.CloseViewEvent += MainWindowViewModel_CloseViewEvent;
            MainWindowViewModel.Instance.GreatViewEvent += MainWindowViewModel_GreatViewEvent;
            ListenIpcCommand();
        }

        private void MainWindowViewModel_CloseViewEvent()
        {
            // Invoke blocks the raiser until the window has closed on its own thread.
            Dispatcher.Invoke(new Action(Close));
        }

        private void MainWindowViewModel_GreatViewEvent()
        {
            // Each praise opens a new popup without waiting; the popup closes itself.
            Dispatcher.BeginInvoke(new Action(() => new GreatWindow().Show()));
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterMainProcessExitEvent();
            // As the quick-answer program does: a start from the menu (no remote parameter)
            // announces the roll call to node.
            if (string.IsNullOrEmpty(RandomCallViewModel.RemoteParameter))
            {
                // Runs on a pool thread so the node call does not hold up loading.
                Task.Factory.StartNew(() => RandomCallClientLoader.Instance.RandomCallClient?.ReadyToNode());
            }
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            MainWindowViewModel.Instance.CloseViewEvent -= MainWindowViewModel_CloseViewEvent;
            MainWindowViewModel.Instance.GreatViewEvent -= MainWindowViewModel_GreatViewEvent;
            try
            {
                _ipcServer?.Close();
            }
            catch (Exception exception)
            {
                Log.Logger.Error("MainWindow_Closing方法执行期间异常.", exception);
            }
        }

        private void RegisterMainProcessExitEvent()
        {
            try
            {
                // An id that was not passed deserializes as 0, so there is no host to follow.
                if (RandomCallViewModel.MainProcessId < 1) return;
                // This throws if the host has already gone; the warning is logged and the window
                // then stays open on its own.
                var process = Process.GetProcessById(RandomCallViewModel.MainProcessId);
                process.EnableRaisingEvents = true;
                // Exited is raised on a pool thread, so Close is sent to the window's Dispatcher.
                process.Exited += (s, e) => Dispatcher.BeginInvoke(new Action(Close));
            }
            catch (Exception exception)
            {
                Log.Logger.Warn("注册主进程退出事件时异常.", exception);
            }
        }

        private void ListenIpcCommand()
        {
            try
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "Communication.Impl.dll");
                // Without the plugin only remote control is lost; the window still works.
                if (!File.Exists(filePath))
                {
                    Log.Logger.Error(string.Format("插件文件:{0}不存在.【点名】将会禁用遥控功能.", filePath));
                    return;
                }
                // ComposeParts fills _ipcServer from the plugin's exports.
                new CompositionContainer(new AssemblyCatalog(Assembly.LoadFile(filePath))).ComposeParts(this);
                _ipcServer.DataReceived += IpcServer_DataReceived;
                _ipcServer.Listen("RandomCall", "RemoteControl", "RandomCallPort");
            }
            catch (Exception exception)
            {
                Log.Logger.Error("点名IPC监听时异常.", exception);
            }
        }

        /// <summary>
        /// "Start" spins (again, from MiniPage) without reporting the start back to node;
        /// "Evaluation" praises the picked student.
        /// </summary>
        private void IpcServer_DataReceived(string obj)
        {
            // Queued to the UI thread so commands run there in the order they arrived.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Log.Logger.Info(string.Format("收到IPC命令:{0}", obj));
                var viewModel = RandomCallViewModel.Instance;
                if (obj.Equals("Start", StringComparison.OrdinalIgnoreCase))
                {
                    // From MiniPage it goes back to a result page that carries the earlier top
                    // record, then restarts instead of starting.
                    if (MainFrame.Content is MiniPage)
                    {
                        MainFrame.Navigate(new RandomResult { TopRecord = MiniPage.RandomResultTopRecord });
                        viewModel.ReStartRandomCommand.Execute("FromRemoteControl");
                        return;
                    }
                    // An existing result page is kept, so a repeated Start does not replace it.
                    if (!(MainFrame.Content is RandomResult))
                    {
                        MainFrame.Navigate(new RandomResult());
                    }
                    viewModel.RandomStartCommand.Execute("FromRemoteControl");
                }
                else if (obj.Equals("Evaluation", StringComparison.OrdinalIgnoreCase))
                {
                    // Commands match in any case; any other text is logged and ignored.
                    viewModel.EvaluateCommand.Execute("FromRemoteControl");
                }
            }));
        }
    }
}
