/*
 * Launches a bundled executable for the MyCourseware menu entry and tracks its process. MenuClick
 * builds the program path and passes it to StartExe. GetParameter supplies an argument holding the
 * current user's id and org account as escaped JSON. The overrides record the process id on start,
 * and on exit they clear it and deselect the menu button.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.Model.User;
using TeldaRia.Core.Interface.ViewModel;
using StateManager.Interface.Model;

namespace TeldaRia.App.MyCourseware
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "MyCourseware")]
    public class MenuViewModel : MenuViewBase, IMenuViewModel
    {
        protected override string AppKey
        {
            get { return "MyCourseware"; }
        }

        public void MenuClick(MenuState state, params object[] parameters)
        {
            var path = Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "MyCourseware", "beikedashi_xulrunner.exe");

            StartExe(path, state);
        }

        protected override string GetParameter()
        {
            app_user user = GlobalVariant.GetUser();
            // Outer quotes wrap the whole argument, and each JSON quote is written as
            // backslash-quote, so a command-line parser yields
            // classroom:{"user_id":"…","org_account":"…"}.
            return "\"classroom:{\\\"user_id\\\":\\\"" + EscapeArgument(user.id) + "\\\",\\\"org_account\\\":\\\"" + EscapeArgument(user.org_account) + "\\\"}\"";
        }

        private static string EscapeArgument(string value)
        {
            // Null or empty comes back unchanged; a null then concatenates as empty text.
            if (string.IsNullOrEmpty(value))
                return value;

            // Escapes as JSON first, then applies the command-line rule that backslashes matter
            // only before a quote.
            var json = value.Replace("\\", "\\\\").Replace("\"", "\\\"");
            var builder = new StringBuilder();
            int slashes = 0;
            foreach (char c in json)
            {
                if (c == '\\')
                {
                    slashes++;
                    continue;
                }
                // n backslashes before a quote become 2n+1, e.g. a"b → JSON a\"b → a\\\"b, which
                // parses back to a\"b.
                if (c == '"')
                    builder.Append('\\', slashes * 2 + 1).Append('"');
                else
                    builder.Append('\\', slashes).Append(c);
                slashes = 0;
            }
            // Trailing backslashes are doubled because GetParameter follows the value with a
            // backslash-quote.
            builder.Append('\\', slashes * 2);
            return builder.ToString();
        }

        protected override void ProcessStarted()
        {
            if (CurrentProcess != null)
                GlobalVariant.SetRunningProcess(AppKey, CurrentProcess.Id);
        }

        protected override void ActionAfterProcessExited()
        {
            //进程退出后调用函数
            CurrentProcess?.Dispose();
            CurrentProcess = null;
            //更新菜单按钮状态
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo() { Key = AppKey, SyncInfo = new SyncInfo() { Selected = false } });
            //从全局状态管理器中清除该应用注册状态
            GlobalVariant.RemoveRunningProcess(AppKey);
        }
    }
}
