using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using IRemoteControl;
using TeldaRia.App.ScreenRecord.Command;
using TeldaRia.App.ScreenRecord.Model;

namespace TeldaRia.App.ScreenRecord.ViewModel
{
    /// <summary>
    /// The recorder window's state and commands. Recording starts with the window; stop ends
    /// ffmpeg's file; a save (the save-as dialog, or a remote save naming its target) has
    /// ScreenRecordProcessor copy it to SaveAsFileFullName, after which the recorder closes (and
    /// opens the share window when the save was an upload). A command given "FromRemoteControl"
    /// came from node and is not reported back to it.
    /// </summary>
    public class RecordingViewModel : INotifyPropertyChanged
    {
        private const string Remote = "FromRemoteControl";

        public static string SaveAsFileFullName { get; set; }

        private readonly ScrConfig _config;
        private string[] _audio = new string[0];
        private ScreenRecordProcessor _processor;
        private bool _canSave, _isError, _isUpload, _isRecording, _isPaused;
        private string _tipMessage;

        public RecordingViewModel(ScrConfig config)
        {
            _config = config;
            PauseCommand = new CommandBase(p => { FFmpegHelper.Instance.PauseRecord(); IsPaused = true; Notify(p, c => c.SetPauseState2Node()); }, p => IsRecording && !IsPaused);
            ResumeCommand = new CommandBase(p => { FFmpegHelper.Instance.ResotreRecord(); IsPaused = false; Notify(p, c => c.SetStartState2Node(_audio)); }, p => IsRecording && IsPaused);
            StopCommand = new CommandBase(p => { Stop(); Notify(p, c => c.SetStopState2Node()); }, p => IsRecording);
            DeleteCommand = new CommandBase(p => { Stop(); FFmpegHelper.Instance.DeleteFile(); Notify(p, c => c.SetDeleteState2Node()); Exit(); });
            SaveToRicCommand = new CommandBase(p => Save(p as string));
            UploadCommand = new CommandBase(p => { IsUpload = true; Save(p as string); });
            Start();
        }

        public ICommand PauseCommand { get; }
        public ICommand ResumeCommand { get; }
        public ICommand StopCommand { get; }
        public ICommand DeleteCommand { get; }
        public ICommand SaveToRicCommand { get; }
        public ICommand UploadCommand { get; }

        public bool CanSave { get { return _canSave; } set { Set(ref _canSave, value); } }
        public bool IsError { get { return _isError; } set { Set(ref _isError, value); } }
        public bool IsUpload { get { return _isUpload; } set { Set(ref _isUpload, value); } }
        public bool IsRecording { get { return _isRecording; } set { Set(ref _isRecording, value); } }
        public bool IsPaused { get { return _isPaused; } set { Set(ref _isPaused, value); } }
        public string TipMessage { get { return _tipMessage; } set { Set(ref _tipMessage, value); } }

        private void Start()
        {
            // ffmpeg's DirectShow audio devices become the helper's drivers, from which it picks
            // the microphone.
            _audio = FFmpegHelper.Instance.GetDriverList();
            FFmpegHelper.Instance.Drivers.AddRange(_audio.Select(a => new Driver { DriverType = 1, DriverName = a }));
            FFmpegHelper.Instance.Start(_config, 0, null);
            IsRecording = true;
            TipMessage = "录制中...";
            Notify(App.StartParameter.RemoteParameter, c => c.SetStartState2Node(_audio));
        }

        private void Stop()
        {
            if (!IsRecording)
            {
                return;
            }
            FFmpegHelper.Instance.QuitRecord();
            FFmpegHelper.Instance.WaitForExit(10000);
            IsRecording = false;
            IsPaused = false;
            CanSave = true;
            TipMessage = "录制已结束";
        }

        /// <summary>
        /// A target name (remote save) saves into the user's folder; without one the save-as
        /// dialog has set SaveAsFileFullName, or was cancelled.
        /// </summary>
        private void Save(string targetName)
        {
            if (_processor != null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(targetName))
            {
                SaveAsFileFullName = Path.Combine(App.StartParameter.UserDir ?? Environment.GetFolderPath(Environment.SpecialFolder.Desktop), targetName + ".mp4");
            }
            if (string.IsNullOrEmpty(SaveAsFileFullName))
            {
                return;
            }
            Stop();
            TipMessage = "视频处理中...";
            _processor = new ScreenRecordProcessor();
            _processor.AppExited += Exit;
            _processor.Add(new RecordScreenResult { path = FFmpegHelper.Instance._tempPath });
        }

        private void Exit()
        {
            // Hiding the recorder closes it (Recording.RecordingWindow_IsVisibleChanged).
            Application.Current.Dispatcher.BeginInvoke(new Action(() => Application.Current.MainWindow?.Hide()));
        }

        private void Notify(object source, Func<IRecordScreenClient, bool> notify)
        {
            var client = RecordScreenClientLoader.Instance.RecordScreenClient;
            if (!Equals(source, Remote) && client != null)
            {
                IsError = !notify(client);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
