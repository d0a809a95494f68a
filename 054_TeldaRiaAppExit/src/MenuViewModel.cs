/*
 * Handles the "Exit" menu entry, which is exported through MEF under that name: when the entry is
 * turned on, a modal dialog asks for confirmation. Confirming exits the application object held in
 * the global variables, and cancelling sends the Exit entry's state back through the shared button
 * state manager as unselected.
 */
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Control.Controls.MsgBox;
using System.Windows.Forms;
using StateManager.Interface.Model;
using System.ComponentModel.Composition;

namespace TeldaRia.App.Exit
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "Exit")]
    public class MenuViewModel : IMenuViewModel
    {
        public void MenuClick(MenuState state, params object[] parameters)
        {
            // Turning the entry off needs no prompt and does not exit.
            if (state == MenuState.Off)
            {
                return;
            }

            var msgBox = new MessageBoxDlg();
            msgBox.InitialData("确定要下课么?", "警告", MessageBoxButtons.OKCancel, MessageBoxDlgIcon.Question, true);
            msgBox.StartPosition = FormStartPosition.CenterScreen;
            msgBox.ShowInTaskbar = false;
            // Any result other than OK, such as Cancel or closing the dialog, counts as a refusal.
            if (msgBox.ShowDialog() != DialogResult.OK)
            {
                // Reports the "Exit" key as not selected, so the entry does not stay on after a
                // refusal.
                ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo
                {
                    Key = "Exit",
                    SyncInfo = new SyncInfo
                    {
                        Selected = false
                    }
                });
                return;
            }

            // This is reached only after the user chose OK.
            GlobalVariant.GetValue<IApp>(GlobalObjDefine.App).Exit();
        }

    }
}
