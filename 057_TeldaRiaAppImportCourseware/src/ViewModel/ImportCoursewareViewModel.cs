/*
 * Exposes the file name and conversion progress as dependency properties for binding, and relays
 * events from App.Instance.PowerPoint2Image. The constructor subscribes to the converter's four
 * events. Start runs ExportToImage on a background task, writing into the static ImageSaveToDir.
 * Progress callbacks are marshalled onto the dispatcher thread. On success the white-board
 * executable is launched with quoted arguments built from the static properties, and then
 * ConvertCompleted is raised with null. On failure ConvertCompleted is raised with the exception
 * message. The static properties must be set before Start runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using static TeldaRia.Core.Common.Logger;

namespace TeldaRia.App.ImportCourseware.ViewModel
{
    public class ImportCoursewareViewModel : DependencyObject
    {
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(ImportCoursewareViewModel));

        public string FileName
        {
            get { return GetValue(FileNameProperty)?.ToString(); }
            set { SetValue(FileNameProperty, value); }
        }

        public static readonly DependencyProperty CurrentProgressProperty = DependencyProperty.Register("CurrentProgress", typeof(int), typeof(ImportCoursewareViewModel));

        public int CurrentProgress
        {
            get { return Convert.ToInt32(GetValue(CurrentProgressProperty)); }
            set { SetValue(CurrentProgressProperty, value); }
        }

        public static readonly DependencyProperty TotalProgressProperty = DependencyProperty.Register("TotalProgress", typeof(int), typeof(ImportCoursewareViewModel));

        public int TotalProgress
        {
            get { return Convert.ToInt32(GetValue(TotalProgressProperty)); }
            set { SetValue(TotalProgressProperty, value); }
        }

        #region 转换完成发布事件
        public delegate void ConvertCompletedEventHandle<T>(T error);
        public event ConvertCompletedEventHandle<string> ConvertCompleted;
        /// <summary>
        ///  转换完成发布事件,引发 OnConvertCompleted 事件 
        /// </summary>
        protected virtual void OnConvertCompleted(string error)
        {
            // Any exception thrown by a subscriber is swallowed, so a failing handler never
            // propagates into the converter callback that raised the event.
            try
            {
                ConvertCompleted?.Invoke(error);
            }
            catch (Exception)
            {
            }
        }
        #endregion
        public ImportCoursewareViewModel()
        {
            // App.Instance.PowerPoint2Image must already exist when this view model is
            // constructed.
            RegisterEvents();
        }
        /// <summary>
        ///  给PowerPoint2Image手动添加事件
        /// </summary>
        private void RegisterEvents()
        {
            App.Instance.PowerPoint2Image.ProgressChanged += new Action<int>(PowerPoint2ImageProgressChanged);
            App.Instance.PowerPoint2Image.ConvertFailed += new Action<Exception>(PowerPoint2ImagePowerPoint2ImageFailed);
            App.Instance.PowerPoint2Image.ConvertSucceed += new Action<string>(PowerPoint2ImagePowerPoint2ImageSucceed);
            App.Instance.PowerPoint2Image.StateNotified += new Action<string>(PowerPoint2ImageStateNotified);
        }
        /// <summary>
        ///  PowerPoint2Image状态变化 写日志
        /// </summary>
        /// <param name="message">状态消息</param>
        private void PowerPoint2ImageStateNotified(string message)
        {
            Log.Info("【导入课件】" + message);
        }
        /// <summary>
        ///  开始转换
        /// </summary>
        public void Start(string pptFileFullName)
        {
            // Only the name part is kept for display. For example, a file in some folder named
            // lesson.pptx shows as lesson.pptx.
            FileName = Path.GetFileName(pptFileFullName);
            // The export runs on the thread pool so the UI stays responsive. The outcome is
            // reported through the converter's events, not through the task.
            Task task = Task.Factory.StartNew(() =>
            {
                App.Instance.PowerPoint2Image.ExportToImage(pptFileFullName, ImageSaveToDir);
            });
            try
            {
                // The continuation logs once the task ends, whether it finished normally or
                // faulted.
                task.ContinueWith((t) =>
                {
                    Log.Info("【导入课件】完成.");
                });
            }
            catch (Exception ex)
            {
                Log.Error("【导入课件】调用ExportToImage期间异常.", ex);
            }
        }
        public void Reset()
        {
            FileName = string.Empty;
            CurrentProgress = 0;
            TotalProgress = 0;
        }

        /// <summary>
        /// Cancel consists of Reset, so it clears the bound file name and progress.
        /// </summary>
        public void Cancel()
        {
            Reset();
        }

        #region 属性
        /// <summary>
        /// These static values are shared by every instance and are set outside this class. PptFile
        /// is the only per-instance value.
        /// </summary>
        internal static int MainProcessId { get; set; }
        internal static string WhiteBoardFileFullName { get; set; }
        internal static string ImageSaveToDir { get; set; }
        internal static string UserDir { get; set; }
        internal string PptFile { get; set; }
        internal static string Skin { get; set; }
        #endregion
        #region 事件处理
        /// <summary>
        ///  转换成功
        /// </summary>
        /// <param name="imageSaveDir">图片保存目录</param>
        private void PowerPoint2ImagePowerPoint2ImageSucceed(string imageSaveDir)
        {
            try
            {
                // The white board is launched only when its path is set and the file exists.
                // ConvertCompleted(null) is raised either way, unless Process.Start throws, in
                // which case the catch logs and no completion is raised.
                if (!string.IsNullOrEmpty(WhiteBoardFileFullName) && File.Exists(WhiteBoardFileFullName))
                {
                    ProcessStartInfo processStartInfo = new ProcessStartInfo(WhiteBoardFileFullName);
                    // With shell execution off, the executable is started directly and Arguments
                    // is passed exactly as built.
                    processStartInfo.UseShellExecute = false;
                    // There are four positional arguments in this order: image directory, user
                    // directory, main process id, skin. Each is quoted so that spaces and quotes
                    // stay within a single argument.
                    processStartInfo.Arguments = String.Format("{0} {1} {2} {3}", QuoteArgument(ImageSaveToDir),
                        QuoteArgument(UserDir), QuoteArgument(MainProcessId.ToString()), QuoteArgument(Skin));

                    var processes = Process.GetProcessesByName("TeldaRia.App.WhiteBoard").ToList();
                    if (processes.Count > 0)
                    {
                        processes.OrderBy(p => p.StartTime).First();
                        Process.Start(processStartInfo);
                    }
                    else
                    {
                        Process.Start(processStartInfo);
                    }
                }
                OnConvertCompleted(null);
            }
            catch (Exception ex)
            {
                Log.Error("【导入课件】功能启动白板时异常.", ex);
            }
        }
        /// <summary>
        ///  将参数加上引号并转义,作为单个命令行参数传递
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // Backslashes are counted instead of copied. Before a quote they are doubled plus one
            // so the quote is escaped, and before any other character they are copied unchanged.
            // Trailing ones are doubled so they do not escape the closing quote. For example,
            // C:\dir\ becomes "C:\dir\\", a"b becomes "a\"b", and null becomes "".
            StringBuilder builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    builder.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    builder.Append('\\', backslashes);
                }
                builder.Append(c);
                backslashes = 0;
            }
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }
        /// <summary>
        ///  转换失败
        /// </summary>
        /// <param name="e"></param>
        private void PowerPoint2ImagePowerPoint2ImageFailed(Exception e)
        {
            Log.Error("【导入课件】失败", e);
            // Subscribers receive the exception message as the error text, so a non-empty string
            // signals failure.
            OnConvertCompleted(e.Message);
        }
        /// <summary>
        ///  进度修改
        /// </summary>
        /// <param name="process"></param>
        private void PowerPoint2ImageProgressChanged(int process)
        {
            // Progress arrives from the export thread, but dependency properties must be set on
            // this object's dispatcher thread. TotalProgress is copied from the converter only
            // when it differs, and CurrentProgress is then set to the reported value.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (TotalProgress != App.Instance.PowerPoint2Image.TotalProgress)
                {
                    TotalProgress = App.Instance.PowerPoint2Image.TotalProgress;
                }

                CurrentProgress = process;
            }));
        }
        #endregion
    }
}
