/*
 * Launches the import-courseware executable when its menu is clicked and passes it a JSON start
 * parameter. MenuClick stores the click parameters, which GetParameter later reads. ProcessStarted
 * records the process id under AppKey, and ActionAfterProcessExited undoes this by disposing the
 * process, deselecting the menu button and removing that record.
 */
namespace TeldaRia.App.ImportCourseware
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using Newtonsoft.Json;
    using TeldaRia.App.ImportCourseware.Model;
    using TeldaRia.Core.Common;
    using TeldaRia.Core.Interface.ViewModel;

    [Export(typeof(IMenuViewModel)), ExportMetadata("Name", "ImportCourseware")]
    public class MenuViewModel : MenuViewBase, IMenuViewModel
    {
        private object[] _parameters;
        public void MenuClick(MenuState state, params object[] parameters)
        {
            // Kept so GetParameter can read the main process id from index 3.
            this._parameters = parameters;
            var exePath = Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "ImportCourseware",
                "TeldaRia.App.ImportCourseware.exe");
            this.StartExe(exePath, state);
        }

        protected override string AppKey => "ImportCourseware";

        protected override void CloseExe()
        {
            try
            {
                this.CurrentProcess?.Kill();
            }
            catch (System.Exception)
            {

            }
        }

        protected override string GetParameter()
        {
            // Needs MenuClick to have stored at least four parameters; fewer makes the index throw
            // IndexOutOfRangeException.
            StartParameter parameter = new StartParameter()
            {
                MainProcessId = ((dynamic)this._parameters[3]).ToString(), //传递到课件插件的启动参数:1.RootPath 2.MenusPath(前两个参数由当前插件拼接好传递) 3.LoginInfoJson 4.MainProcessId
                WhiteBoardFileFullName = Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "WhiteBoard", "TeldaRia.App.WhiteBoard.exe"),
                ImageSaveToDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N")),
                UserDir = GlobalVariant.UserDir,
                Skin = GlobalVariant.GetValue<string>("skin"),
            };
           return $"\"{JsonConvert.SerializeObject(parameter).Replace("'", "\\u0027").Replace("\"", "'")}\"";
        }

        protected override void ProcessStarted()
        {
            if (this.CurrentProcess != null)
            {
                GlobalVariant.SetRunningProcess(this.AppKey, this.CurrentProcess.Id);
            }
        }

        protected override void ActionAfterProcessExited()
        {
            this.CurrentProcess?.Dispose();
            // Cleared so the null checks elsewhere treat the app as not running.
            this.CurrentProcess = null;

            Core.Common.ButtonStateManager.Instance.StateManager.Value.ChangeState(new StateManager.Interface.Model.MenuInfo()
            {
                Key = this.AppKey,
                SyncInfo = new StateManager.Interface.Model.SyncInfo()
                {
                     Selected = false
                },
            });
            GlobalVariant.RemoveRunningProcess(this.AppKey);
            
        }
    }
}
