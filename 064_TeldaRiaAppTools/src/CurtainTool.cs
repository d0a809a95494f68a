/*
 * Menu entry that starts or stops the curtain tool executable under GlobalVariant.Root through the
 * inherited StartExe, and uploads an action label only when turned On. It launches with an empty
 * parameter and records the started process id under its AppKey. On exit it deselects its menu
 * button and drops that registry entry; unlike Countdown, it leaves CurrentProcess as it is and
 * does not override CloseExe.
 */
using System.IO;
using System.ComponentModel.Composition;
using StateManager.Interface.Model;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.Core.Common;

namespace TeldaRia.App.Tools
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "CurtainTool")]
    public class CurtainTool : MenuViewBase, IMenuViewModel
    {
        public void MenuClick(MenuState state, params object[] parameters)
        {
            var exePath = Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "CurtainTool", "CurtainTool.exe");
            StartExe(exePath, state);
            if (state == MenuState.On)
                UploadAction("幕布");
        }

        protected override string AppKey
        {
            get { return "CurtainTool"; }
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
