/*
 * Starts an external Grouping executable when the menu is clicked and passes the click's
 * parameters to it as a quoted command line. MenuClick stores the parameters before calling
 * StartExe, so the GetParameter override can read them; before the first click, _parameters is
 * null. Once the process starts, its id is registered under AppKey. After it exits, the process is
 * disposed, the menu button is deselected and the registration is removed.
 */
using System.ComponentModel.Composition;
using System.Text;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.ViewModel;

namespace TeldaRia.App.Grouping
{
    [Export("Grouping", typeof(IMenuViewModel))]
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "Grouping")]
    public class MenuViewModel : MenuViewBase, IMenuViewModel
    {
        private object[] _parameters;

        public void MenuClick(MenuState state, params object[] parameters)
        {
            _parameters = parameters;
            string path = System.IO.Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "Grouping", "Grouping.Application.exe");
            StartExe(path, state);
        }

        protected override string AppKey
        {
            get { return "Grouping"; }
        }

        protected override string GetParameter()
        {
            var builder = new StringBuilder(_parameters.Length);
            foreach (dynamic p in _parameters)
            {
                // Each parameter must be a string, or this cast fails at runtime. A null parameter
                // becomes an empty quoted argument, "".
                var str = (string)p;
                builder.Append("\"" + EscapeArgument(str) + "\"");
                builder.Append(" ");
            }
            return builder.ToString();
        }

        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var result = new StringBuilder(value.Length);
            int backslashes = 0;
            foreach (char ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (ch == '"')
                {
                    // Backslashes in front of a quote are doubled, and one more is added to escape
                    // the quote itself. For example, a\"b becomes a\\\"b.
                    result.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    result.Append('\\', backslashes);
                }

                backslashes = 0;
                result.Append(ch);
            }

            // Trailing backslashes are doubled so they cannot escape the closing quote that
            // GetParameter adds. For example, C:\dir\ becomes C:\dir\\.
            result.Append('\\', backslashes * 2);
            return result.ToString();
        }

        protected override void ProcessStarted()
        {
            if (CurrentProcess != null)
            {
                GlobalVariant.SetRunningProcess(AppKey, CurrentProcess.Id);
            }
        }

        protected override void ActionAfterProcessExited()
        {
            CurrentProcess?.Dispose();
            // The reference is cleared so that ProcessStarted's null check and a later launch see
            // no exited process.
            CurrentProcess = null;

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
    }
}
