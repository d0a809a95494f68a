/*
 * Runs the courseware import as a single-instance helper process that a main process starts with
 * one JSON argument. Startup first claims a named mutex and checks the argument count, then loads
 * the PowerPoint2Image plugin through MEF. It copies the parsed settings into static members of
 * ImportCoursewareViewModel before creating the view model, and ties this process's lifetime to
 * the main process's exit. Any startup failure is logged and ends the process with exit code 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using TeldaRia.App.ImportCourseware.Model;
using TeldaRia.App.ImportCourseware.ViewModel;
using Newtonsoft.Json;
using PowerPoint2Image.Interface;
using System.ComponentModel.Composition;
using TeldaRia.Core.Common;

namespace TeldaRia.App.ImportCourseware
{
    public partial class App
    {
        public ImportCoursewareViewModel ImportCursewareViewModel;
        public static App Instance{get;private set;}
        private string _imageConvertDir;
        /// <summary>
        /// Holds the mutex that marks this as the running instance, keeping it referenced for the
        /// life of the App.
        /// </summary>
        private Mutex _mutex;
        
        #region 导入插件加载组件

        /// <summary>
        ///     来自插件: PowerPoint2Image.Impl.dll的接口实例
        /// </summary>
        [Import(typeof(IPowerPoint2Image))]
        internal IPowerPoint2Image PowerPoint2Image { get; set; }

        /// <summary>
        ///     来自插件: PowerPoint2Image.Impl.dll的接口实例
        /// </summary>
        [Import(typeof(IPowerPointVersion))]
        internal IPowerPointVersion PowerPointVersion { get; set; }

        /// <summary>
        ///     加载插件
        /// </summary>
        private void Compose()
        {
            // Plugin loading failures are only logged, so startup continues and both imported
            // properties may stay null.
            try
            {
                string executePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                Logger.Log.Info("PowerPoint2Image.Impl.dll插件加载路径:" + executePath);
                
                PartLoader.AddAssemblyCatalog(Assembly.LoadFile(Path.Combine(executePath, "PowerPoint2Image.Impl.dll")));
                // Fills the [Import] properties on this App from the catalog just added.
                PartLoader.ComposeParts(this);
            }
            catch (Exception e)
            {
                Logger.Log.Error("加载PowerPoint2Image.Impl.dll插件时异常.", e);
            }
        }

        #endregion

        protected override void OnStartup(StartupEventArgs e)
        {
            bool createdNew = false;
            // Any later launch finds the named mutex already created and exits quietly.
            this._mutex = new Mutex(true, "ImportCourseware", out createdNew);
            if (!createdNew)
            {
                Environment.Exit(0);
                return;
            }
            
            // The whole start parameter must arrive as exactly one JSON argument; zero or several
            // arguments end the process.
            if (e.Args.Length != 1)
            {
                Environment.Exit(0);
                return;
            }

            Compose();
            
            try
            {
                Instance = this;
                
                //处理启动参数
                StartParameter startPar = JsonConvert.DeserializeObject<StartParameter>(e.Args[0]);
                // The settings are static, so they are set before the view model is constructed. A
                // null id becomes 0, which later skips the exit watch.
                ImportCoursewareViewModel.MainProcessId = Convert.ToInt32(startPar.MainProcessId);
                ImportCoursewareViewModel.WhiteBoardFileFullName = startPar.WhiteBoardFileFullName;
                ImportCoursewareViewModel.ImageSaveToDir = startPar.ImageSaveToDir;
                ImportCoursewareViewModel.UserDir = startPar.UserDir;
                ImportCoursewareViewModel.Skin = startPar.Skin;

                //注册主进程退出事件
                RegisterMainProcessExitEvent();

                //加载导入课件视图模型
                this.ImportCursewareViewModel = new ImportCoursewareViewModel();

                //设置图片转换目录
                this._imageConvertDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

                // Runs only after setup succeeded, so the rest of startup sees the filled-in
                // settings.
                base.OnStartup(e);
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【导入课件】启动时异常.", ex);
                Environment.Exit(0);
            }
        }

        /// <summary>
        ///     注册主进程退出事件
        /// </summary>
        private void RegisterMainProcessExitEvent()
        {
            try
            {
                if (ImportCoursewareViewModel.MainProcessId < 1)
                    return;

                // Throws if no process has this id; the catch only logs a warning, so this process
                // then keeps running on its own.
                Process proc = Process.GetProcessById(ImportCoursewareViewModel.MainProcessId);
                // Exited is raised only when EnableRaisingEvents is true.
                proc.EnableRaisingEvents = true;
                proc.Exited += MainProcess_Exited;
            }
            catch (Exception e)
            {
                Logger.Log.Warn("注册主进程退出事件时异常.", e);
            }
        }

        /// <summary>
        ///     主进程退出时事件
        /// </summary>
        private void MainProcess_Exited(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }
    }
}
