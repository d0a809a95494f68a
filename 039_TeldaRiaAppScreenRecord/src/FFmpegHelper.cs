/*
 * Drives an external ffmpeg.exe, found in the folder named by the ffmpegDir app setting, to list
 * DirectShow audio devices and to record the screen into one temporary MP4. A single shared
 * instance holds the running recording process, the audio mode and the message callback, so Start,
 * the pause, resume and quit methods, WaitForExit and SaveFile all act on the same process. Device
 * listing runs ffmpeg synchronously on the WPF dispatcher and parses its stderr. Recording starts
 * ffmpeg through the dispatcher without waiting, sends key commands over its stdin and streams its
 * output lines to the caller. The usual sequence is Start, QuitRecord, WaitForExit, then SaveFile.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using TeldaRia.App.ScreenRecord.Model;
using log4net;
using System.Configuration;

namespace TeldaRia.App.ScreenRecord
{
    /// <summary>
    /// FFmpeg 帮助类
    /// </summary>
    public class FFmpegHelper
    {

        /// <summary>
        /// 音视频设备
        /// </summary>
        private List<Driver> _drivers;

        /// <summary>
        /// 输出视频文件路径
        /// 0:存放到临时文件夹
        /// </summary>
        public readonly string _tempPath = Path.Combine(Path.GetTempPath(), "teldaria", "screen", "temp.mp4");

        /// <summary>
        /// Created empty on first read, so GetAudioArgs can count entries without a null check; an
        /// empty list makes recording run without audio.
        /// </summary>
        public List<Driver> Drivers
        {
            get
            {
                if (_drivers == null)
                {
                    _drivers = new List<Driver>();
                }
                return _drivers;
            }
            private set { _drivers = value; }
        }

        /// <summary>
        /// 清晰度--广播偏清晰一些
        /// </summary>
        string[] claritys = new string[]
        {
            // 清晰
            "-crf 28 -maxrate 350k -profile main -preset veryfast",
            // 高清
            "-profile high -preset faster"
        };

        /// <summary>
        /// 视频捕获模式--默认模式gdigrab
        /// </summary>
        private VideoMode videoMode = VideoMode.Gdigrab;

        /// <summary>
        /// 音频捕获模式--默认麦克风和系统音频都打开
        /// </summary>
        private AudioMode audioMode = AudioMode.SystemAndMicAudio;

        private string cmdArgs = "-y -f gdigrab -video_size {0} -i desktop" +
                            " {1} -pix_fmt yuv420p -c:v libx264 -r 10 -profile high -preset faster" +
                            " -b:a 64k -strict -2 -c:a aac -filter_complex amix \"{2}\"";


        /// <summary>
        /// appPath is the folder that must contain ffmpeg.exe; both process launchers also use it
        /// as the working directory.
        /// </summary>
        private ILog logger = LogManager.GetLogger("ScreenRecord-ffmpeg");
        private string appPath = ConfigurationManager.AppSettings.Get("ffmpegDir");

        /// <summary>
        /// Private so the only instance is the one handed out by Instance.
        /// </summary>
        private FFmpegHelper()
        {
            RegScr();
        }
        private void RegScr()
        {
        }
        private void RunRegsvr(string dllFile)
        {
        }

        /// <summary>
        /// 获取设备列表
        /// </summary>
        public string[] GetDriverList()
        {
            // ffmpeg has no real input here: with -list_devices it prints the DirectShow devices
            // to stderr and exits, and GetFFmpegOutput collects that text.
            logger.Debug(@"获取设备列表:" + @" -list_devices true -f dshow -i dummy");
            List<string> audioDeviceIdArr = new List<string>();

            // GetFFmpegOutput runs the callback before it returns, so audioDeviceIdArr is filled
            // by the time the array is built; if ffmpeg.exe is missing the callback never runs and
            // the result is empty.
            GetFFmpegOutput(" -list_devices true -f dshow -i dummy", data =>
            {
                if (!string.IsNullOrWhiteSpace(data))
                {
                    using (StringReader sr = new StringReader(data))
                    {
                        string line = null;
                        // Stays 0 through the video section of the listing; after the audio header
                        // line every later alternative-name line is collected.
                        var audioFlag = 0;
                        var isVirtualAudio = false;
                        // Matches from the first to the last double quote on the line, e.g. a line
                        // ending in Alternative name "@device_x" yields @device_x without the
                        // quotes.
                        Regex regex = new Regex(@"(?<=\"").*(?=\"")");
                        while ((line = sr.ReadLine()) != null)
                        {
                            logger.Debug("Ffmpeg输出内容" + line);
                            //使用正则表达式解析器

                            // 音频设备
                            if (line.Contains("DirectShow audio devices"))
                            {
                                audioFlag = 1;
                            }

                            // 虚拟音频设备过滤
                            if (line.Contains("virtual-audio-capturer"))
                            {
                                // Marks the virtual capturer so its following alternative-name
                                // line is dropped rather than added.
                                isVirtualAudio = true;
                                continue;
                            }


                            // 遍历解析 "{device}" (Alternative name);
                            var altNameIndex = line.IndexOf("Alternative name", StringComparison.Ordinal);
                            // IndexOf returns -1 when the text is absent, so only lines that carry
                            // an alternative name reach either branch.
                            if (isVirtualAudio && altNameIndex > 0)
                            {
                                isVirtualAudio = false;
                            }
                            else if (audioFlag == 1 && altNameIndex > 0)
                            {
                                // Cutting the line after the label keeps the regex from picking up
                                // the quoted friendly name that can appear earlier in the same
                                // line.
                                var value = regex.Match(line.Substring((altNameIndex + 1)).Trim()).Value;
                                audioDeviceIdArr.Add(value);
                            }
                        }


                    }
                }
            });
            return audioDeviceIdArr.ToArray();
        }

        /// <summary>
        /// 开始屏幕录制
        /// 初始化控制台模式--传入编解码参数--通过修改ffmpeg源码添加暂停功能：终端输入p暂停，r恢复录制
        /// 当暂停录制的时候va_list状态机停止，录制的音视频缓存到队列中并统一采集编码；为了保证音视频同步采用系统时间控制pts
        /// </summary>
        /// <returns></returns>
        public void Start(ScrConfig scrConfig, int clarity_index, Action<string> onMessage)
        {
            OnMessage = onMessage;
            // Builds the arguments before the launch, and this also fixes audioMode for this
            // recording.
            var commandLineArgs = GetCommandLineArgs(clarity_index, scrConfig);
            // Returns as soon as the launch is queued on the dispatcher, so the process may not
            // exist yet when Start returns.
            AsyncFFmpegOutput(commandLineArgs);
        }


        // 获取执行的命令行参数
        private string GetCommandLineArgs(int clarity_index, ScrConfig scrConfig)
        {
            // CreateDirectory also creates the missing teldaria and screen folders.
            if (!Directory.Exists(Path.GetDirectoryName(_tempPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_tempPath));
            }
            // Must run before audioMode is read below, because GetAudioArgs can lower the mode to
            // None or SystemAudio.
            var audioArgs = GetAudioArgs();
            string audioCmdLine;
            if (audioMode == AudioMode.None)
            {
                audioCmdLine = "";
            }
            else
            {
                // Audio encoding options are added only when at least one audio input exists; with
                // two inputs amix mixes them into one track.
                audioCmdLine = " -b:a 64k -strict -2 -c:a aac ";
                if (audioMode == AudioMode.SystemAndMicAudio)
                {
                    audioCmdLine += " -filter_complex amix ";
                }
            }
            // clarity_index picks an entry of claritys and must be 0 or 1. -y overwrites the
            // temp.mp4 left by an earlier run; video always comes from the screen-capture-recorder
            // DirectShow source.
            return " -y -pause_support -f dshow -i video=\"screen-capture-recorder\" " + audioArgs + " -pix_fmt yuv420p -c:v libx264 -r 10 " + claritys[clarity_index] + $" {audioCmdLine} \"{_tempPath}\"";

        }


        /// <summary>
        /// 注册表修改
        /// </summary>
        /// <param name="scrConfig"></param>
        private void RegEdit(ScrConfig scrConfig)
        {
            try
            {
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\screen-capture-recorder", true);
                if (registryKey != null)
                {
                    registryKey.SetValue("capture_height", scrConfig.Height);
                    registryKey.SetValue("capture_width", scrConfig.Width);
                    registryKey.SetValue("default_max_fps", scrConfig.Fps);
                    registryKey.SetValue("start_x", scrConfig.StartX);
                    registryKey.SetValue("start_y", scrConfig.StartY);
                    registryKey.Close();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// 下课后将录制视频拷贝到指定文件夹
        /// </summary>
        /// <param name="destFileName"></param>
        public void SaveFile(string destFileName, bool isClassRecord = false)
        {
            try
            {
                // Without a temp file, for example when ffmpeg never started, nothing is copied
                // and no error is raised.
                if (File.Exists(_tempPath))
                {
                    // Overwrites destFileName if it exists; the temp file is removed only after
                    // the copy succeeds.
                    File.Copy(_tempPath, destFileName, true);
                    DeleteFile();
                    // 截取首帧图片
                    if (isClassRecord)
                    {
                        // Takes the frame at 1 second as a 160x120 JPEG next to the video; Replace
                        // changes every ".mp4" in the path, so for D:\a.mp4 the image is D:\a.jpg.
                        string cmd = $" -i \"{destFileName}\" -ss 1 -vframes 1 -r 1 -ac 1 -ab 2 -s 160*120 -f image2 \"{destFileName.Replace(".mp4",".jpg") }\"";
                        // This launch replaces recordProcess and routes its output to the current
                        // OnMessage, so later pause or quit calls reach the snapshot process.
                        AsyncFFmpegOutput(cmd);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                // Logged and rethrown so the caller learns the copy failed, unlike DeleteFile
                // which only logs.
                throw;
            }
        }

        /// <summary>
        /// cmd执行完成后--删除之前生成的视频文件
        /// </summary>
        public void DeleteFile()
        {
            try
            {
                // File.Delete does not throw when the file is absent; other failures such as a
                // locked file are only logged.
                File.Delete(_tempPath);
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }

        }

        /// <summary>
        /// 获取FFmpeg输出
        /// </summary>
        /// <param name="args"></param>
        /// <param name="eventHandler"></param>
        /// <returns></returns>
        public void GetFFmpegOutput(string args, Action<string> eventHandler)
        {

            try
            {
                logger.Debug(args);
                // Invoke blocks the caller until the delegate has finished; on the UI thread this
                // means the window waits for ffmpeg to exit.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Process proc = new Process();
                    ProcessStartInfo start = new ProcessStartInfo
                    {
                        FileName = Path.Combine(appPath, "ffmpeg.exe"),
                        Arguments = args,
                        UseShellExecute = false,
                        RedirectStandardError = true,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        WorkingDirectory = appPath
                    };
                    logger.Debug("运行ffmpeg" + appPath);
                    if (!File.Exists(start.FileName))
                    {
                        logger.Debug(start.FileName + "文件不存在");
                        return;
                    }
                    proc.StartInfo = start;
                    proc.Start();

                    // ffmpeg writes its device listing and diagnostics to stderr, the only
                    // redirected stream here; ReadToEnd returns once ffmpeg closes it.
                    StreamReader reader = new StreamReader(proc.StandardError.BaseStream, Encoding.UTF8);//截取输出流
                    eventHandler(reader.ReadToEnd());//显示数据
                    // Called after reading so a full pipe cannot stall ffmpeg before the output is
                    // consumed.
                    proc.WaitForExit();
                    proc.Close();
                    proc.Dispose();
                }));
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message + ex.StackTrace);
            }

        }
        private void AsyncFFmpegOutput(string args)
        {
            try
            {
                logger.Debug(args);
                // BeginInvoke only queues the work, so this try/catch covers queuing alone;
                // failures inside the delegate occur later on the dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    recordProcess = new Process();
                    ProcessStartInfo start = new ProcessStartInfo
                    {
                        FileName = Path.Combine(appPath, "ffmpeg.exe"),
                        Arguments = args,
                        UseShellExecute = false,
                        StandardErrorEncoding = Encoding.Default,
                        RedirectStandardError = true,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true,
                        RedirectStandardInput = true,
                        StandardOutputEncoding = Encoding.Default,
                        WorkingDirectory = appPath
                    };
                    logger.Debug("运行ffmpeg" + appPath);
                    if (!File.Exists(start.FileName))
                    {
                        logger.Debug(start.FileName + "文件不存在");
                        return;
                    }
                    recordProcess.StartInfo = start;
                    recordProcess.OutputDataReceived += FfmpegProcess_OutputDataReceived;
                    recordProcess.ErrorDataReceived += RecordProcess_ErrorDataReceived;
                    // Reading both streams asynchronously keeps either pipe from filling and
                    // blocking ffmpeg while it records.
                    recordProcess.Start();
                    recordProcess.BeginErrorReadLine();
                    recordProcess.BeginOutputReadLine();
                }));
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message + ex.StackTrace);
            }
        }

        private void RecordProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            var message = e.Data;
            // A null Data marks the end of the stream and empty lines carry nothing, so neither is
            // forwarded.
            if (!string.IsNullOrEmpty(message))
            {
                logger.Debug("ErrorDataReceived:" + message);
                // Raised on a thread-pool thread, so the callback has to marshal to the UI thread
                // before touching controls.
                OnMessage?.Invoke(message);
            }
        }

        /// <summary>
        /// Set by each AsyncFFmpegOutput call, so it always refers to the most recently launched
        /// ffmpeg.
        /// </summary>
        Process recordProcess;
        public void PauseRecord()
        {
            // Each command is one line on ffmpeg's stdin; with no process started nothing is sent.
            recordProcess?.StandardInput.WriteLine("p");
            if (recordProcess != null) recordProcess.StandardInput.AutoFlush = true;
        }

        public void ResotreRecord()
        {
            recordProcess?.StandardInput.WriteLine("r");
            if (recordProcess != null) recordProcess.StandardInput.AutoFlush = true;
        }

        /// <summary>
        /// Waits for the recording process to finish its file after q.
        /// </summary>
        public bool WaitForExit(int milliseconds)
        {
            // Returns true when there is no process or it exited within the time, false on
            // timeout; e.g. WaitForExit(5000) gives false if ffmpeg is still writing after 5
            // seconds.
            return recordProcess == null || recordProcess.WaitForExit(milliseconds);
        }

        public void QuitRecord()
        {
            // q makes ffmpeg stop capturing and finish the output file, after which the process
            // exits and WaitForExit can return true.
            recordProcess?.StandardInput.WriteLine("q");
            if (recordProcess != null) recordProcess.StandardInput.AutoFlush = true;
        }



        private void FfmpegProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            var message = e.Data;
            if (!string.IsNullOrEmpty(message))
            {
                logger.Debug(message);
                // Forwarded with the same filtering as stderr lines, so the caller sees both
                // streams through one callback.
                OnMessage?.Invoke(message);
            }
        }

        /// <summary>
        /// 获取音频参数
        /// </summary>
        /// <returns></returns>
        private string GetAudioArgs()
        {
            var micAudio = "";
            // DriverType 1 marks an audio device; with the mobile input option on or no audio
            // device listed, recording has no audio track.
            if (App.UseMobileAudioInputDevice || Drivers.Count(d => d.DriverType == 1) == 0)
            {
                audioMode = AudioMode.None;
                return "";
            }
            // Any audio device other than the virtual capturer counts as a microphone, and the
            // first such entry is used.
            if (Drivers.Count(d => d.DriverType == 1 && d.DriverName != "virtual-audio-capturer") > 0)
            {
                micAudio = " -f dshow -i audio=\"" + Drivers.First(d => d.DriverType == 1 && d.DriverName != "virtual-audio-capturer")?.DriverName + "\" ";
            }
            else
            {
                // Only the virtual capturer is present, so recording keeps system sound alone.
                audioMode = AudioMode.SystemAudio;
            }

            // Example: with the virtual capturer and a device "Mic A" in Drivers and the default
            // mode, this returns both dshow inputs, system audio first. Only this method changes
            // audioMode after construction, so a lowered mode stays in force for later recordings
            // on the shared instance.
            switch (audioMode)
            {
                case AudioMode.None:
                    return "";
                case AudioMode.SystemAudio:
                    return " -f dshow -i audio=\"virtual-audio-capturer\" ";
                case AudioMode.MicAudio:
                    return micAudio;
                case AudioMode.SystemAndMicAudio:
                    return " -f dshow -i audio=\"virtual-audio-capturer\" " + micAudio;
            }
            return "";
        }

        /// <summary>
        /// 获取视频参数
        /// </summary>
        /// <returns></returns>
        private string GetVideoArgs(VideoMode mode, ScrConfig scrConfig)
        {
            switch (mode)
            {
                case VideoMode.ScreenCaputreRecorder:
                    return " -f dshow -i video=\"screen-capture-recorder\" ";
                case VideoMode.Gdigrab:

                    return $" -offset_x {scrConfig.StartX} -offset_y {scrConfig.StartY} -video_size {scrConfig.Width}x{scrConfig.Height} -f gdigrab -i desktop -framerate 10";
                default:
                    return "";
            }

        }


        private static FFmpegHelper instance;
        /// <summary>
        /// Built on first access; every caller then shares its recordProcess, audioMode and
        /// OnMessage.
        /// </summary>
        public static FFmpegHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FFmpegHelper();
                }
                return instance;
            }
        }
        /// <summary>
        /// Replaced by each Start call, so output from any running process goes to the latest
        /// caller's handler.
        /// </summary>
        private Action<string> OnMessage;
    }
}
