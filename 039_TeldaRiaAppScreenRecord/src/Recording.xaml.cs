/*
 * Drives a small topmost recording window. The window is bound to a RecordingViewModel sized to
 * the primary screen and placed near the lower-left of the work area. It plays a looping sound
 * while the record grid is visible and makes grd blink while the view model reports an error.
 * Remote-control commands arrive over IPC, from a server composed out of a plugin assembly, and
 * are mapped onto view-model commands. The Save button hands the chosen file name to the node and
 * keeps the full path in a static field. When the window is hidden, it may open UploadShare with
 * that path, then closes itself.
 */
using TeldaRia.App.ScreenRecord.Model;
using TeldaRia.App.ScreenRecord.ViewModel;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Media;
using TeldaRia.App.ScreenRecord.Controls;
using System.Threading.Tasks;
using Microsoft.Win32;
using log4net;
using System.IO;
namespace TeldaRia.App.ScreenRecord
{
    /// <summary>
    /// Recording.xaml 的交互逻辑
    /// </summary>
    public partial class Recording : Window
    {
        private ILog _logger = LogManager.GetLogger("ScreenRecord.Recording");

        /// <summary>
        /// Created the first time the record grid becomes visible and reused after that. It is
        /// disposed once the window is hidden.
        /// </summary>
        SoundPlayer spa;

        private RecordingViewModel _vm;
        /// <summary>
        /// Stays null until the window hides with IsUpload set. The CloseCode and SaveCode remote
        /// commands act on it only when it exists.
        /// </summary>
        UploadShare uploadShre;
        public Recording()
        {

            InitializeComponent();
            ScrConfig config = new ScrConfig();
            config.Height = SystemParameters.PrimaryScreenHeight;
            config.Width = SystemParameters.PrimaryScreenWidth;
            // _vm and DataContext hold the same instance, and _ipcServer_DataReceived reads it
            // back through DataContext.
            this.DataContext = _vm = new RecordingViewModel(config);
            Topmost = true;
            // Positioning waits for Loaded because ActualHeight is only known after the first
            // layout pass.
            this.Loaded+=new RoutedEventHandler(Recording_Loaded);

            // Runs in the constructor, before the window is shown. Commands that arrive early are
            // queued on the dispatcher by _ipcServer_DataReceived.
            ListenIpcCommand();
            // Flicker never returns, so this task occupies a pool thread for the life of the
            // process.
            Task.Factory.StartNew(() => { Flicker(); });

        }

        void Recording_Loaded(object sender, RoutedEventArgs e)
        {
            _logger.Debug("加载窗体");
            this.Left = 20;
            // With a work area 1040 high and a window 120 high, Top = 1040 - 120 - 20 = 900. This
            // leaves a 20-pixel gap above the bottom of the work area.
            this.Top = System.Windows.SystemParameters.WorkArea.Height - this.ActualHeight - 20;
        }

        /// <summary>
        /// Only the file name without its extension goes to the node. The full path is kept so it
        /// can be shared later. A default name taken at 14:03:27.045 reads teldaria_v140327045.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _logger.Debug("点击保存");
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.InitialDirectory=Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            sfd.Filter="MP4文件(*.mp4) | *.mp4";
            sfd.FileName = "teldaria_v" + DateTime.Now.ToString("HHmmssfff");
            if (sfd.ShowDialog() == true)
            {
                // Disables Save while the node call runs. The next lines turn it back on only if
                // that call failed, because CanSave is set equal to IsError.
                _vm.CanSave = false;
                
                // Kept in a static so the upload window can be given this path when the recording
                // window hides.
                RecordingViewModel.SaveAsFileFullName = sfd.FileName;
                // IsError is the inverse of the node's result, so a false return marks the save as
                // failed.
                _vm.IsError = !RecordScreenClientLoader.Instance.RecordScreenClient.SetSaveState2Node(System.IO.Path.GetFileNameWithoutExtension(sfd.FileName));
                _vm.CanSave = _vm.IsError;
                _vm.TipMessage = _vm.IsError ? "保存失败" : "视频处理中...";
                this.btnSaveAs.Tag = sfd.FileName;
                _logger.Debug("保存路径" + sfd.FileName);
            }
        }

        private void RecordingWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                bool isShow = (bool)e.NewValue;
                _logger.Debug("RecordingWindow_IsVisibleChanged:" + isShow);
                if (!isShow) //窗体关闭后,用户不点击保存.还需要打开分享窗体.
                {
                    // IsUpload decides whether the share window opens. Otherwise the window only
                    // releases the sound player and closes.
                    if (this._vm.IsUpload)
                    {
                        uploadShre = new UploadShare(RecordingViewModel.SaveAsFileFullName);
                        uploadShre.Show();
                    }
                    // Disposing the player here also ends the looping sound started when the grid
                    // appeared.
                    if (spa != null)
                        spa.Dispose();
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("RecordingWindow_IsVisibleChanged方法执行异常.", ex);
            }
        }

        private void recordGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isVisible = Convert.ToBoolean(e.NewValue);
            _logger.Debug("recordGrid_IsVisibleChanged:" + isVisible);
            if (isVisible)
            {
                //PlayLooping循环播放
                if (spa == null)
                {
                    // The player wraps the embedded du resource. Later shows of the grid call
                    // PlayLooping again on this same player.
                    spa = new SoundPlayer(Properties.Resources.du);
                }
                spa.PlayLooping();//播放声音
                _logger.Debug("PlayLooping");
            }
            else
            {
                // When the grid hides, the tip panel is capped at 380 so the message area stays
                // narrow.
                this.tip_pnl.MaxWidth = 380;
            }
        }

        private void RecordingWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }


        /// <summary>
        /// AllowDefault lets composition succeed without a matching export, in which case the
        /// property is left null.
        /// </summary>
        [System.ComponentModel.Composition.Import(typeof(Communication.Interface.Ipc.IIpcServer), AllowDefault = true)]
        private Communication.Interface.Ipc.IIpcServer _ipcServer { get; set; }

        private void LoadCommunicationPart()
        {
            try
            {
                string strApplicationPath = AppDomain.CurrentDomain.BaseDirectory;
                string strCommunicationImplPath;
                // The plugin is looked up in a Plugins folder beside the executable.
                strCommunicationImplPath = System.IO.Path.Combine(strApplicationPath, "Plugins", "Communication.Impl.dll");
                if (!System.IO.File.Exists(strCommunicationImplPath))
                {
                    MessageBox.Show("插件文件:" + strCommunicationImplPath + "不存在.【点名】将会禁用遥控功能.");
                    // Returning here skips composition, so _ipcServer stays null and remote
                    // control is off.
                    return;
                }

                // LoadFile loads the assembly from this exact path rather than through the normal
                // probing rules.
                var catalog = new System.ComponentModel.Composition.Hosting.AssemblyCatalog(System.Reflection.Assembly.LoadFile(strCommunicationImplPath));
                var container = new System.ComponentModel.Composition.Hosting.CompositionContainer(catalog);
                // ComposeParts fills the _ipcServer import on this window from the plugin's
                // exports.
                container.ComposeParts(this);
            }
            catch (Exception exp)
            {
                App.Log.Error("加载Communication.Impl.dll组件异常.", exp);
                MessageBox.Show("加载Communication.Impl.dll组件异常,【点名】将会禁用遥控功能.");
            }
        }


        private void IpcListen()
        {
            try
            {
                // If composition left _ipcServer null, this line throws. The catch below logs the
                // exception, so construction finishes without remote control.
                _ipcServer.DataReceived += (obj) => { _ipcServer_DataReceived(obj); };
                _ipcServer.Listen("RecordScreen", "RemoteControl",
                    "RecordScreenPort");
                App.Log.Info("调用IpcListen方法成功.");
            }
            catch (Exception ex)
            {
                App.Log.Error("调用IpcListen方法时异常.", ex);
            }
        }

        private void _ipcServer_DataReceived(string obj)
        {
            // DataReceived can fire off the UI thread, so handling is queued onto the dispatcher
            // before it touches the view model or windows.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                App.Log.Info("收到IPC命令:" + obj);
                if (String.IsNullOrEmpty(obj))
                {
                    return;
                }

                var vm = this.DataContext as RecordingViewModel;
                if (vm != null)
                {
                    // The checks are tried in order and the first match wins. CloseCode and
                    // SaveCode are tested last, by plain substring.
                    if (RecordScreenClientLoader.Instance.RecordScreenClient.IsDeleteCommand(obj)) //取消
                    {
                        vm.DeleteCommand.Execute("FromRemoteControl");
                    }
                    else if (RecordScreenClientLoader.Instance.RecordScreenClient.IsSaveCommand(obj))  //保存
                    {
                        // The anonymous template reads only targetName from the JSON. If the
                        // property is absent, it stays an empty string.
                        var target = new { targetName = string.Empty };
                        var data = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(obj, target);
                        vm.SaveToRicCommand.Execute(data.targetName);
                    }
                    else if (RecordScreenClientLoader.Instance.RecordScreenClient.IsSaveShareCommand(obj))
                    {
                        var target = new { targetName = string.Empty };
                        var data = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(obj, target);
                        vm.UploadCommand.Execute(data.targetName);
                    }
                    else if (RecordScreenClientLoader.Instance.RecordScreenClient.IsStopCommand(obj)) //停止
                    {
                        vm.StopCommand.Execute("FromRemoteControl");
                    }
                    else if (RecordScreenClientLoader.Instance.RecordScreenClient.IsPauseCommand(obj)) //暂停
                    {
                        vm.PauseCommand.Execute("FromRemoteControl");
                        // A pause message may carry an error text. Non-empty text is shown as the
                        // tip and sets IsError, which starts the blinking in Flicker.
                        var target = new { error = string.Empty };
                        var data = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(obj, target);
                        if (!string.IsNullOrEmpty(data.error))
                        {
                            vm.TipMessage = data.error;
                            vm.IsError = true;
                        }
                    }
                    else if (RecordScreenClientLoader.Instance.RecordScreenClient.IsStartCommand(obj)) //开始
                    {
                        vm.ResumeCommand.Execute("FromRemoteControl");
                    }
                    else if (obj.Contains("CloseCode")) ////关闭本机公网分享窗口
                    {
                        if (uploadShre != null)
                            uploadShre.CloseWin();
                    }
                    else if (obj.Contains("SaveCode"))
                    {
                        if (uploadShre != null)
                            uploadShre.SaveQRCodeImage(null);
                    }
                }
            }));
        }

        /// <summary>
        /// Every 500 ms this makes grd fully visible if there is no error. While IsError is set, it
        /// swaps opacity between 0 and 1, so one blink takes 1 second: 1 at 0 ms, 0 at 500 ms, 1 at
        /// 1000 ms. Dispatcher.Invoke blocks this thread until the UI applies each change.
        /// </summary>
        private void Flicker()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(500);
                if (!_vm.IsError)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (grd.Opacity == 0)
                            grd.Opacity = 1;
                    }));
                }
                else
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        grd.Opacity = (grd.Opacity == 0) ? 1 : 0;
                    }));
            }
        }

        //监听遥控的命令.

        private void ListenIpcCommand()
        {
            // LoadCommunicationPart must run first, because IpcListen uses the _ipcServer it
            // composes.
            LoadCommunicationPart();
            IpcListen();
        }
    }
}
