/*
 * Starts an installed textbook reader from a menu button and tracks its process. A click reads the
 * reader's shell open command from the registry, takes the quoted executable path, and starts it
 * elevated with a query string as arguments. The newest process with that file name is registered
 * as running under the app key and watched on a background task, so the button is deselected when
 * it exits. When no command is registered, or a forced-update flag is set, a dialog offers a
 * download and the button is deselected; a non-On click on an installed reader closes the tracked
 * process.
 */
namespace TeldaRia.App.RenJiao
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using TeldaRia.Core.Control.Controls.MsgBox;


    using TeldaRia.Core.Interface.ViewModel;
    using TeldaRia.Core.Common;
    using TeldaRia.Core.Common.UAC;
    using global::StateManager.Interface;
    using global::StateManager.Interface.Model;
    using Microsoft.Win32;

    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "RenJiao")]
    public class MenuViewModel : MenuViewBase, IMenuViewModel
    {
        protected override string AppKey
        {
            get
            {
                return "RenJiao";
            }
        }

        protected override string GetParameter()
        {
            // Every query field before the last is left empty; only the user's org account is
            // appended, so an account "abc" gives "...&orgaccount=abc".
            return "microclass://classroom.example?uid=&id=&account=&orgid=&orgaccount=" + GlobalVariant.GetUser().org_account;
        }


        public void MenuClick(MenuState state, params object[] parameters)
        {


            // A typical command value looks like "\"C:\\dir\\app.exe\" \"%1\""; a null or empty
            // result means no handler is registered.
            var pepRenJiao = GetPepFileFullName();
            if (!string.IsNullOrEmpty(pepRenJiao))
            {
                // The forced-update flag blocks launching even when the reader is installed.
                if (GlobalVariant.GetValue<bool>("pep_forced_updating"))
                {
                    WarningMessage(state,"本地【人教数字教材】版本过低请安装最新版后再试,确定下载么?");
                    return;
                }
                else
                {
                    // Splitting on quotes puts the text between the first pair at index 1, e.g.
                    // C:\dir\app.exe; an unquoted command yields one element and nothing is
                    // started.
                    var resources = pepRenJiao.Split('"');
                    if (resources.Length > 1)
                    {
                        var appName = resources[1]?.Trim('"');
                        if (!string.IsNullOrEmpty(appName))
                        {
                            if (File.Exists(appName))
                            {
                                StartExeAsAdministrator(appName, state);
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                WarningMessage(state, "请安装【人教数字教材】后再试,确定下载么?");
            }
        }

        private void WarningMessage(MenuState state, string msg)
        {
            // An unchecking click (also the reset below) shows no dialog and leaves the button as is.
            if (state == MenuState.Off)
            {
                return;
            }
            using (MessageBoxDlg dlg = new MessageBoxDlg())
            {
                dlg.InitialData(msg, "警告", MessageBoxButtons.OKCancel, MessageBoxDlgIcon.Warning, true);
                dlg.StartPosition = FormStartPosition.CenterScreen;
                dlg.ShowInTaskbar = false;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    DownloadPep();
                }
            }


            // Runs after the dialog closes whichever button was pressed.
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo()
            {
                Key = AppKey,
                SyncInfo = new SyncInfo() { Selected = false }
            });


        }

        protected virtual void StartExeAsAdministrator(string fileFullName, MenuState state)
        {
            // Any state other than On is treated as a request to close the reader.
            if (state == MenuState.On)
            {
                AdministratorRoutingService.Instance.RunAsAdministrator(new RoutingServiceParameter()
                {
                    FileFullName = fileFullName,
                    Arguments = GetParameter(),
                });

                // The elevated launch gives no process handle here, so the newest process whose
                // name matches the file name is taken.
                this.CurrentProcess = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fileFullName))?.OrderByDescending(p => p.StartTime)?.FirstOrDefault();
                if (this.CurrentProcess == null)
                {
                    // Without a matching process nothing is registered or watched.
                    return;
                }
                this.ProcessStarted();
                // WaitForExit blocks, so it runs on a background task that then reports the exit
                // through ProcessExited.
                Task.Factory.StartNew(() =>
                {
                    this.CurrentProcess.WaitForExit();
                    this.ProcessExited(null, null);
                });
            }
            else
            {
                this.CloseExe();
            }
        }

        protected override void CloseExe()
        {
            // Any exception from killing or releasing the process, such as one that has already
            // exited, is swallowed.
            try
            {
                if (this.CurrentProcess == null)
                {
                    return;
                }
                this.CurrentProcess.Kill();
                this.CurrentProcess.Close();
                this.CurrentProcess.Dispose();
            }
            catch (Exception)
            {
            }
        }

        private string GetPepFileFullName()
        {
            using (var folderKey = Registry.ClassesRoot.OpenSubKey(@"pep.URL\shell\open\command"))
            {
                if (folderKey == null)
                {
                    return null;
                }
                // Only the first value name is read; null is returned when the key has no values.
                string[] valueNames = folderKey.GetValueNames();
                foreach (var valueName in valueNames)
                {
                    return folderKey.GetValue(valueName)?.ToString();
                }

            }
            return null;
        }

        protected override void ProcessStarted()
        {
            if (this.CurrentProcess != null)
            {
                // Records the process id under the app key so it is known as running.
                GlobalVariant.SetRunningProcess(this.AppKey, this.CurrentProcess.Id);
            }
        }
        protected override void ActionAfterProcessExited()
        {
            // Releases the process and clears the field before resetting the button and the
            // running-process entry.
            this.CurrentProcess?.Dispose();
            this.CurrentProcess = null;

            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo()
            {
                Key = this.AppKey,
                SyncInfo = new SyncInfo() { Selected = false }
            });


            GlobalVariant.RemoveRunningProcess(this.AppKey);
        }

        void DownloadPep()
        {
            // The configured "pep" value is handed to Process.Start, which opens it with its shell
            // handler.
            Process.Start(GlobalVariant.GetValue<string>("pep"));
        }
    }
}
