/*
 * Exported through MEF as the IMenuViewModel named SystemSettings, this toggles a single
 * MainWindow from the menu state. On opens a topmost window if none is open, and any other state
 * closes the open one. Whenever the window closes, the menu key is reported as unselected and the
 * field is cleared, so the next On builds a new window. Exceptions are logged, not rethrown.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Interop;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.ViewModel;
using StateManager.Interface.Model;

namespace TeldaRia.App.SystemSettings.ViewModel
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "SystemSettings")]
    public class MenuViewModel : IMenuViewModel
    {
        private MainWindow window = null;
        public void MenuClick(MenuState state, params object[] parameters)
        {
            try
            {
                if (state == MenuState.On)
                {
                    // A repeated On while the window is open does nothing, so at most one window
                    // exists.
                    if (window == null)
                    {
                        window = new MainWindow();
                        // Subscribed before Show so that every close path, including btnClose
                        // inside the window, resets the button state and the field.
                        window.Closed += new EventHandler((s, e) =>
                        {
                            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo() { Key = "SystemSettings", SyncInfo = new SyncInfo() { Selected = false } });

                            window = null;
                        });
                        window.Topmost = true;
                        window.Show();
                    }
                }
                else
                {
                    if (window != null)
                    {
                        // The field is not cleared here; Close raises Closed, and that handler
                        // sets it to null.
                        window.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Error(ex);
            }
        }
    }
}
