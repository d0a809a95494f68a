/*
 * Hosts the main frame and connects it to outside control. The constructor loads an IIpcServer
 * from Plugins\Communication.Impl.dll through MEF and starts listening, so Start and Evaluation
 * commands drive page navigation and view-model commands on the UI thread. On load it sets the
 * icon and ties its own closing to the exit of the launching process. When there is no
 * RemoteParameter, it also reports readiness through the remote client. View-model events close
 * this window or show the GreatWindow.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using AnswerFirst.Application.ViewModel;
using Communication.Interface.Ipc;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;

namespace AnswerFirst.Application
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// AllowDefault lets composition succeed with _ipcServer left null when the plugin exports
        /// no IIpcServer.
        /// </summary>
        [Import(typeof(IIpcServer), AllowDefault = true)]
        private IIpcServer _ipcServer { get; set; }

        private Window GreatWindow;

        public MainWindow()
        {
            InitializeComponent();
            MouseDown += MainWindow_MouseDown;
            Loaded += MainWindow_Loaded;
            this.Closing += MainWindow_Closing;
            MainWindowViewModel.Instance.CloseViewEvent += MainWindowVM_CloseViewEvent;
            MainWindowViewModel.Instance.GreatViewEvent += Instance_GreatViewEvent;
            // Runs in the constructor, so a missing plugin shows its message box before the window
            // appears.
            ListenIpcCommand();
        }

        private void Instance_GreatViewEvent()
        {
            // One GreatWindow is reused because it only hides itself; only a real close clears the
            // field so that the next event builds a new window.
            if (GreatWindow == null)
            {
                GreatWindow = new GreatWindow();
                GreatWindow.Closed += (s, e) =>
                {
                    GreatWindow = null;
                };
                GreatWindow.Show();
                return;
            }
            else
            {
                this.GreatWindow.Visibility = Visibility.Visible;
            }
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Unsubscribes from the singleton view model so it no longer references or calls
                // into this closing window.
                MainWindowViewModel.Instance.CloseViewEvent -= MainWindowVM_CloseViewEvent;
                MainWindowViewModel.Instance.GreatViewEvent -= Instance_GreatViewEvent;
                // If the plugin did not load, _ipcServer is null, and the resulting exception is
                // logged by the catch below.
                _ipcServer.Close();
                Log.Logger.Info("IPC已关闭.");
            }
            catch (Exception exception)
            {
                Log.Logger.Error("MainWindow_Closing方法执行期间异常.",exception);
            }
        }

        private void MainWindowVM_CloseViewEvent()
        {
            // Invoke runs the close on the UI thread, because the event may be raised from another
            // thread.
            this.Dispatcher.Invoke(new Action(this.Close));
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Task.Factory.StartNew(InitIcon).ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    Log.Logger.Warn("抢答主窗体加载Icon图标时异常.",t.Exception?.GetBaseException());
                }
            });
            RegisterMainProcessExitEvent();
            // ReadyToNode is sent only when no RemoteParameter was passed, that is, when Id is a
            // freshly generated GUID; the call runs on a task, and faults are logged.
            if (string.IsNullOrEmpty(AnswerFirstViewModel.RemoteParameter))
            {
                Task.Factory.StartNew(() =>
                {
                    AnswerFirstClientLoader.Instance.AnswerFirstClient?.ReadyToNode(AnswerFirstClientLoader.Id);
                }).ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        Log.Logger.Warn("抢答进程通知Node抢答进程已开启指令发送异常.",t.Exception?.GetBaseException());
                    }
                });
            }
        }

        private void RegisterMainProcessExitEvent()
        {
            try
            {
                // Values below 1 mean no launching process was given; GetProcessById throws if
                // that process has already exited, and the catch below handles that.
                if (AnswerFirstViewModel.MainProcessId < 1)
                {
                    return;
                }
                var process = Process.GetProcessById(AnswerFirstViewModel.MainProcessId);
                // Without EnableRaisingEvents set, Exited is never raised.
                process.EnableRaisingEvents = true;
                process.Exited += MainProcess_Exited;
            }
            catch (Exception exception)
            {
                Log.Logger.Warn("注册主进程退出事件时异常.",exception);
            }
        }

        private void MainProcess_Exited(object sender, EventArgs e)
        {
            // Exited arrives on a worker thread, so Close is queued on the dispatcher.
            this.Dispatcher.BeginInvoke(new Action(this.Close));
        }

        private void InitIcon()
        {
            // InitIcon is started on a task but does its work through BeginInvoke, because Icon
            // belongs to the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var bitmapImage=new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource= new Uri("images/WisdomClassroom.ico",UriKind.Relative);
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                Icon = bitmapImage;
            }));
        }

        private void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not the one pressed, e.g. on a right
                // click; that exception is ignored.
                this.DragMove();
            }
            catch (Exception)
            {
                
            }
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void LoadCommunicationPart()
        {
            try
            {
                //如果程序目录包含文件则使用批量载入程序目录包含的Communication.Impl.dll文件
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "Communication.Impl.dll");
                if (!File.Exists(filePath))
                {
                    MessageBox.Show(string.Format("插件文件:{0}不存在.【抢答】将会禁用遥控功能.",filePath));
                    return;
                }
                // Composes this window so the [Import] _ipcServer property is filled.
                CompositionContainer container = new CompositionContainer(new AssemblyCatalog(Assembly.LoadFile(filePath)));
                container.ComposeParts(this);
            }
            catch (Exception e)
            {
                Log.Logger.Error("加载Communication.Impl.dll组件异常.",e);
                MessageBox.Show("加载Communication.Impl.dll组件异常,【抢答】将会禁用遥控功能.");
            }
        }

        private void IpcListen()
        {
            try
            {
                _ipcServer.DataReceived += _ipcServer_DataReceived;
                // The handler is attached before Listen, so commands that arrive as soon as
                // listening starts are delivered.
                _ipcServer.Listen("AnswerFirst", "RemoteControl", "AnswerFirstPort");
                Log.Logger.Info("调用IpcListen方法成功.");
            }
            catch (Exception exception)
            {
                Log.Logger.Error("调用IpcListen方法时异常.",exception);
            }
        }

        private void _ipcServer_DataReceived(string obj)
        {
            // Runs on the UI thread because the commands navigate MainFrame and touch the pages.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Log.Logger.Info(string.Format("收到IPC命令:{0}",obj));
                // Matching ignores case, so "start" or "EVALUATION" are accepted; any other text
                // is only logged.
                if (obj.Equals("Start",StringComparison.OrdinalIgnoreCase))
                {
                    MainWindowViewModel.IsAnswerFirstStarting = true;
                    AnswerFirstStartViewModel.AnswerStartTime =DateTime.Now;
                    // Compares the current page's ToString() with the MiniPage type name. From
                    // MiniPage, a new SecondPage takes over MiniPage's top record and
                    // ReStartCommand runs with a non-null parameter, which stops StartCommand from
                    // posting a race start. From any other page it navigates to SecondPage by URI.
                    if (MainFrame.NavigationService.Content.ToString()=="AnswerFirst.Application.Pages.MiniPage")
                    {
                        var second= new Pages.SecondPage();
                        second.TopRecord = Pages.MiniPage.AnswerFirstTopRecord;
                        MainFrame?.Navigate(second);
                        App.AnswerFirstStartViewModel.ReStartCommand.Execute("FromRemoteControl");
                        return;
                    }
                    MainFrame.Navigate(new Uri("Pages/SecondPage.xaml",UriKind.Relative));
                    return;
                }
                if (obj.Equals("Evaluation",StringComparison.OrdinalIgnoreCase))
                {
                    App.AnswerFirstViewModel.EvaluateCommand.Execute("FromRemoteControl");
                }
            }));
        }

        /// <summary>
        /// Order matters: the plugin must be composed before IpcListen uses _ipcServer.
        /// </summary>
        private void ListenIpcCommand()
        {
            LoadCommunicationPart();
            IpcListen();
        }
    }
}
