/*
 * A WPF countdown window that drives the shared CountdownViewModel and hands over to a
 * MiniToolWindow. The constructor binds the view model, then loads Plugins\Communication.Impl.dll
 * through MEF to get an IPC server. Data from that server goes to IpcCommandInvoker.AddCommand,
 * and the invoker's CommandReceived reaches the view model's OnIpcCommand. Closing unhooks the
 * window, closes the view model and the server, then disposes the invoker.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Media;
using System.Reflection;
using System.Windows;
using Communication.Interface.Ipc;
using Countdown_V2.ViewModel;

namespace Countdown_V2
{
    /// <summary>
    /// The countdown window. It listens on the Countdown IPC channel that 038 sends the remote
    /// commands to (queued by IpcCommandInvoker for the view model) and switches to the mini
    /// window and back as the view model's Visibility says.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// AllowDefault leaves this null when the loaded assembly exports no IIpcServer, so closing
        /// checks it before use.
        /// </summary>
        [Import(typeof(IIpcServer), AllowDefault = true)]
        private IIpcServer _ipcServer { get; set; }

        private readonly CountdownViewModel _viewModel = CountdownViewModel.Instance;
        private readonly MiniToolWindow _miniWindow;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;
            // While the view is Mini this window is only hidden, so closing the mini window is
            // what ends the application.
            _miniWindow = new MiniToolWindow(this);
            _miniWindow.Closed += (s, e) => System.Windows.Application.Current.Shutdown();
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;
            Closing += MainWindow_Closing;
            // This handler is attached before listening starts, so commands queued from the first
            // message on have a receiver.
            IpcCommandInvoker.Instance.CommandReceived += _viewModel.OnIpcCommand;
            ListenIpcCommand();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The change can be raised off the UI thread, so window work is marshalled to this
            // window's dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.PropertyName == "Visibility")
                {
                    // Any Visibility value other than "Mini" brings the full window back and hides
                    // the mini one.
                    if (_viewModel.Visibility == "Mini") { Hide(); _miniWindow.Show(); }
                    else { _miniWindow.Hide(); Show(); }
                }
                else if (e.PropertyName == "IsFinished" && _viewModel.IsFinished && !_viewModel.Mute)
                {
                    SystemSounds.Exclamation.Play();
                }
            }));
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            // The handler is removed first, so changes raised while the view model closes no
            // longer reach the closing window.
            _viewModel.Close();
            try
            {
                // A failure here is only logged, so the invoker is still disposed below.
                _ipcServer?.Close();
            }
            catch (Exception exception)
            {
                Log.Logger.Error("关闭计时器IPC时异常.", exception);
            }
            // Its polling thread would keep the process alive.
            IpcCommandInvoker.Instance.Dispose();
        }

        private void ListenIpcCommand()
        {
            try
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "Communication.Impl.dll");
                if (!File.Exists(filePath))
                {
                    Log.Logger.Error(string.Format("插件文件:{0}不存在.【计时器】将会禁用遥控功能.", filePath));
                    return;
                }
                // Composing fills _ipcServer from that single assembly's exports.
                new CompositionContainer(new AssemblyCatalog(Assembly.LoadFile(filePath))).ComposeParts(this);
                _ipcServer.DataReceived += IpcCommandInvoker.Instance.AddCommand;
                _ipcServer.Listen("Countdown", "RemoteControl", "CountdownPort");
            }
            catch (Exception exception)
            {
                Log.Logger.Error("计时器IPC监听时异常.", exception);
            }
        }

        private void LifeSpan_DropDownClosed(object sender, EventArgs e)
        {
            // Both lists need a selection; the selected strings go through unchanged as minutes
            // and seconds.
            if (cbMinutes.SelectedItem != null && cbSeconds.SelectedItem != null)
            {
                _viewModel.SetLifeSpan((string)cbMinutes.SelectedItem, (string)cbSeconds.SelectedItem);
            }
        }

        private void Start_Click(object sender, RoutedEventArgs e) => _viewModel.Start();

        private void Pause_Click(object sender, RoutedEventArgs e) => _viewModel.Pause();

        private void Reset_Click(object sender, RoutedEventArgs e) => _viewModel.Reset();

        private void Mute_Click(object sender, RoutedEventArgs e) => _viewModel.SetMute(!_viewModel.Mute);

        /// <summary>
        /// The window does not swap itself; the view model's Visibility change triggers the swap in
        /// ViewModel_PropertyChanged.
        /// </summary>
        private void Mini_Click(object sender, RoutedEventArgs e) => _viewModel.SetVisible("Mini", true);
    }
}
