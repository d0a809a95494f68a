/*
 * Starts an external settings program with elevated rights when its menu is switched on, and kills
 * it when the menu is switched off. The program gets a '$'-separated argument string: update
 * version, quoted host executable path, main process id and skin. After launch, the newest process
 * with the program's name is tracked, and a background task waits for it to exit before calling
 * the base exit handling. ActionAfterProcessExited then clears that process, deselects the menu
 * button and unregisters the running process. The student online status setting is reported as the
 * fixed AggressiveMode, and changing it is rejected.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using TeldaRia.Core.Common;
using Constant = TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Common.UAC;
using TeldaRia.Core.Interface.Settings;
using TeldaRia.Core.Interface.ViewModel;

namespace TeldaRia.Core.Settings
{
    /// <summary>
    /// 设置界面viewmodel
    /// </summary>
    [Export(typeof(IMenuViewModel)),ExportMetadata("Name", "Settings")]
    [Export(typeof(INotifyStudentOnlineStatusSetting))]
    public class MenuViewModel : MenuViewBase, IMenuViewModel, INotifyStudentOnlineStatusSetting
    {
       

        protected override string AppKey
        {
            get
            {
                return "Settings";
            }
        }

        protected override string GetParameter()
        {
            string config = Path.Combine(GlobalVariant.BinDir, "updateconfig", "update.xml");
            // Stays empty when update.xml is absent.
            string version = string.Empty;
            if (File.Exists(config))
            {
                using (var fs = File.OpenRead(config))
                {
                    // A missing version element gives null, which the interpolation below prints
                    // as empty.
                    version = XElement.Load(fs).Element("version")?.Value;
                }
            }
            // With version 1.2, host path C:\a.exe, process id 40 and skin Dark, this yields
            // 1.2$"C:\a.exe"$40$Dark.
            return $"{version}${'"'}{Process.GetCurrentProcess().MainModule.FileName}{'"'}${GlobalVariant.GetValue<int>(Constant.GlobalObjDefine.MainProcessId)}${GlobalVariant.GetValue<string>("skin")}";
        }

        public void MenuClick(MenuState state, params object[] parameters)
        {
            //启动设置程序
            string fileName = Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "Settings", "SystemSettings.Application.exe");
            StartExeAsAdministrator(fileName, state);

        }

        protected virtual void StartExeAsAdministrator(string fileFullName, MenuState state)
        {
            if (state == MenuState.On/*启动*/)
            {
                AdministratorRoutingService.Instance.RunAsAdministrator(new RoutingServiceParameter() { FileFullName = fileFullName, Arguments = GetParameter() });
                // Finds the process by the executable's name and takes the one with the latest
                // StartTime, so an older instance with the same name is not chosen.
                CurrentProcess = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fileFullName))?.OrderByDescending(p => p.StartTime)?.FirstOrDefault();

                // Without a found process, no exit watcher is started and CloseExe later does
                // nothing.
                if (CurrentProcess == null)
                {
                    return;
                }

                //进程退出
                Task.Factory.StartNew(() =>
                {
                    // Blocks only the background task until the settings program ends.
                    CurrentProcess.WaitForExit();
                    base.ProcessExited(null, null);
                });
            }
            else
            {
                CloseExe();
            }
        }

        protected override void CloseExe()
        {
            try
            {
                // Also returns after ActionAfterProcessExited, which sets CurrentProcess to null.
                if (CurrentProcess == null)
                {
                    return;
                }
                // An exception here, such as one from an already exited process, is swallowed by
                // the empty catch.
                this.CurrentProcess.Kill();
                this.CurrentProcess.Close();
                this.CurrentProcess.Dispose();
            }
            catch (Exception)
            {                
            }
        }


        public Interface.Settings.StudentOnlineStatusSetting GetStudentOnlineStatusSetting()
        {
            return Interface.Settings.StudentOnlineStatusSetting.AggressiveMode;
        }

        public bool SetStudentOnlineStatusSetting(Interface.Settings.StudentOnlineStatusSetting setting)
        {
            throw new NotSupportedException();
        }

        protected override void ProcessStarted()
        {
            if (CurrentProcess != null)
            {
                // Registers the process id under the key Settings.
                GlobalVariant.SetRunningProcess(AppKey, CurrentProcess.Id);
            }
        }

        protected override void ActionAfterProcessExited()
        {
            CurrentProcess?.Dispose();
            // Clearing the field stops a later CloseExe from touching a disposed process.
            CurrentProcess = null;
            // Deselects the Settings menu button so the UI shows the program as closed.
            Common.ButtonStateManager.Instance.StateManager.Value.ChangeState(new StateManager.Interface.Model.MenuInfo()
            {
                Key = AppKey,
                SyncInfo = new StateManager.Interface.Model.SyncInfo { Selected = false }
            });
            GlobalVariant.RemoveRunningProcess(AppKey);
        }
    }
}
