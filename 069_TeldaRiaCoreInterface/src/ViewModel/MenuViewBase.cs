/*
 * Base class for menu view models that launch an external program. StartExe starts the program
 * when the state is On and closes it otherwise, and it hooks the exit event so subclasses can
 * react. Subclasses supply AppKey and the command line through GetParameter. UploadAction reports
 * actions under AppKey through an optionally imported IRecordInClass.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace TeldaRia.Core.Interface.ViewModel
{
    public abstract class MenuViewBase
    {

        #region Members
        /// <summary>
        /// Holds only the most recently started process; CloseExe acts on this one.
        /// </summary>
        protected Process CurrentProcess;

        /// <summary>
        /// AllowDefault lets composition leave this null when no IRecordInClass export exists;
        /// UploadAction checks for that case.
        /// </summary>
        [System.ComponentModel.Composition.Import(typeof(IRecordInClass), AllowDefault = true)]
        private Lazy<IRecordInClass> recordService;
        #endregion

        /// <summary>
        /// 应用标识
        /// </summary>
        protected abstract string AppKey { get; }


        #region Methods
        /// <summary>
        /// 获取应用程序参数
        /// </summary>
        /// <returns></returns>
        protected abstract string GetParameter();

        /// <summary>
        /// 启动exe
        /// </summary>
        /// <param name="state"></param>
        public virtual void StartExe(string appExeFileName, MenuState state)
        {
            // A missing file does nothing for either state, so an Off request also skips CloseExe
            // when the path doesn't exist.
            if (!File.Exists(appExeFileName))
            {
                return;
            }
            else
            {
                if (state == MenuState.On)
                {
                    CurrentProcess = new Process();
                    // Exited fires only when EnableRaisingEvents is true; ProcessExited then runs
                    // ActionAfterProcessExited.
                    CurrentProcess.EnableRaisingEvents = true;
                    CurrentProcess.Exited += this.ProcessExited;
                    ProcessStartInfo startInfo = new ProcessStartInfo(appExeFileName);
                    // The working directory is the exe's own folder, so relative paths used by the
                    // program resolve from there.
                    startInfo.WorkingDirectory = Path.GetDirectoryName(appExeFileName);
                    startInfo.Arguments = GetParameter();
                    CurrentProcess.StartInfo = startInfo;
                    CurrentProcess.Start();
                    ProcessStarted();
                }
                else
                {
                    CloseExe();
                }

            }
        }

        /// <summary>
        /// 数据上报
        /// </summary>
        /// <param name="actionName"></param>
        protected void UploadAction(string actionName)
        {
            // Reading Value creates the imported service on first access; a null Lazy or a null
            // Value skips the report.
            if (recordService != null && recordService.Value != null)
            {
                recordService.Value.UploadAction(this.AppKey, actionName);
            }
        }

        /// <summary>
        /// 关闭应用程序
        /// </summary>
        protected virtual void CloseExe()
        {
            try
            {
                // After an earlier CloseExe the field still holds the closed Process, and its
                // HasExited throws InvalidOperationException; the empty catch absorbs that.
                if (CurrentProcess == null || CurrentProcess.HasExited)
                {
                    return;
                }
                // CloseMainWindow only asks the main window to close; Close and Dispose then
                // release this handle without waiting, so the program may keep running.
                CurrentProcess.CloseMainWindow();
                CurrentProcess.Close();
                CurrentProcess.Dispose();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 进程启动后的操作
        /// </summary>
        protected virtual void ProcessStarted() 
        {
        
        }

        /// <summary>
        /// Process raises Exited on a thread-pool thread, so overrides that touch controls must
        /// marshal to the UI thread; exceptions from the override are swallowed here.
        /// </summary>
        protected void ProcessExited(object sender, EventArgs e)
        {
            try
            {
                ActionAfterProcessExited();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 进程退出后得操作
        /// </summary>
        protected virtual void ActionAfterProcessExited()
        {
            
        }
        #endregion
    }
}
