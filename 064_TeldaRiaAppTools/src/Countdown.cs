/*
 * Launches and stops an external countdown executable as a menu item exported through MEF,
 * building on MenuViewBase. MenuClick passes the executable path and the menu state to the
 * inherited StartExe, and reports an action label only when the state is On. The overrides supply
 * the key used for both the running-process registry and the menu button, a lifespan setting from
 * GlobalVariant as the launch parameter, a close routine, and an exit cleanup that clears
 * CurrentProcess, deselects the button and removes the registry entry.
 */
using System;
using System.IO;
using System.ComponentModel.Composition;
using StateManager.Interface.Model;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.Core.Common;

namespace TeldaRia.App.Tools
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "Countdown")]
    public class Countdown : MenuViewBase, IMenuViewModel
    {
        public void MenuClick(MenuState state, params object[] parameters)
        {
            // Unlike the other tools, which build their path from GlobalVariant.Root, this one
            // resolves against the AppDomain base directory.
            var exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins", "Menus", "Countdown", "Countdown.exe");
            StartExe(exePath, state);
            if (state == MenuState.On)
                UploadAction("倒计时");
        }

        protected override string AppKey
        {
            get { return "Countdown"; }
        }

        protected override string GetParameter()
        {
            return GlobalVariant.GetValue<string>("CountdownLifeSpan");
        }

        protected override void CloseExe()
        {
            try
            {
                if (CurrentProcess == null || CurrentProcess.HasExited) return;
                // CloseMainWindow only posts a close request, and Refresh updates the cached
                // HasExited. A process that has already exited is closed and disposed; one still
                // running is killed at once, with no wait. Any exception is caught, so closing
                // never throws to the caller.
                CurrentProcess.CloseMainWindow();
                CurrentProcess.Refresh();
                if (!CurrentProcess.HasExited)
                {
                    CurrentProcess.Kill();
                    CurrentProcess = null;
                }
                else
                {
                    CurrentProcess.Close();
                    CurrentProcess.Dispose();
                }
            }
            catch (Exception)
            {

            }
        }

        protected override void ProcessStarted()
        {
            if (CurrentProcess != null)
                GlobalVariant.SetRunningProcess(AppKey, CurrentProcess.Id);
        }

        protected override void ActionAfterProcessExited()
        {
            CurrentProcess = null;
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
