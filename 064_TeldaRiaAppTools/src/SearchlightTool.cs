/*
 * Menu entry for the searchlight tool. The click passes its executable path under
 * GlobalVariant.Root and the menu state to the inherited StartExe, and uploads an action label
 * only when turned On. It launches with an empty parameter and records the process id under its
 * AppKey when a process is present. On exit it deselects its menu button and removes the
 * running-process entry, leaving CurrentProcess untouched.
 */
using System.IO;
using System.ComponentModel.Composition;
using StateManager.Interface.Model;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.Core.Common;

namespace TeldaRia.App.Tools
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "SearchlightTool")]
    public class SearchlightTool : MenuViewBase, IMenuViewModel
    {
        public void MenuClick(MenuState state, params object[] parameters)
        {
            var eduTEduExe = Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "SearchlightTool", "SearchlightTool.exe");
            StartExe(eduTEduExe, state);
            if (state == MenuState.On)
                UploadAction("探照灯");
        }

        protected override string AppKey
        {
            get { return "SearchlightTool"; }
        }

        protected override string GetParameter()
        {
            return "";
        }

        protected override void ProcessStarted()
        {
            if (CurrentProcess != null)
                GlobalVariant.SetRunningProcess(AppKey, CurrentProcess.Id);
        }

        protected override void ActionAfterProcessExited()
        {
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo()
            {
                Key = AppKey,
                SyncInfo = new SyncInfo()
                {
                    Selected = false
                }
            });
            GlobalVariant.RemoveRunningProcess(AppKey);
        }
    }
}
