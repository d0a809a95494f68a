/*
 * Launches explorer.exe from the Windows folder as a menu action exported through MEF under the
 * name ClassroomFile. A click starts a process only when none is tracked. The start hook records
 * its id under AppKey, and the exit hook disposes it, deselects the menu button and drops that
 * record.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.AOPAttributes;
using TeldaRia.Core.Interface.ViewModel;
using StateManager.Interface;

namespace TeldaRia.App.ClassroomFile
{
    [Export(typeof(IMenuViewModel))]
        [ExportMetadata("Name", "ClassroomFile")]
        public class MenuViewModel:MenuViewBase,IMenuViewModel
        {
            protected override string AppKey
            {
                get { return "ClassroomFile"; }
            }

            [TryCatch]
            public void MenuClick(MenuState state, params object[] parameters)
            {         
                // Builds a full path from the Windows folder, for example C:\Windows\explorer.exe.
                var startInfo = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows),
                    "explorer.exe");
                // While a process is tracked, further clicks do nothing, so only one instance runs
                // per entry.
                if (CurrentProcess == null)
                {
                    StartExe(startInfo, state);
                }
            }

            protected override void ProcessStarted()
            {
                if (CurrentProcess != null)
                {
                    GlobalVariant.SetRunningProcess(AppKey,CurrentProcess.Id);
                }
            }

            protected override void ActionAfterProcessExited()
            {
                if (CurrentProcess != null)
                {
                    CurrentProcess.Dispose();
                    // Clearing the field lets the next MenuClick start a fresh process.
                    CurrentProcess = null;
                }
                
                ButtonStateManager.Instance.StateManager.Value.ChangeState(new StateManager.Interface.Model.MenuInfo
                {
                    Key = AppKey,
                    SyncInfo = new StateManager.Interface.Model.SyncInfo
                    {
                        Selected = false
                    }
                });
                GlobalVariant.RemoveRunningProcess(AppKey);
            }
            protected override string GetParameter()
            {
                // The quotes keep a directory path that contains spaces together as one value.
                return "\"" + GlobalVariant.ClassroomFileDir + "\"";
            }
        }
}
