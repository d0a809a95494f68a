/*
 * Exported through MEF as the ClassroomRecord menu handler. It shows or hides a single, lazily
 * created MainWindow according to the menu state. Whenever that window becomes invisible, it tells
 * the shared button state manager that the menu entry is no longer selected.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.ViewModel;
using StateManager.Interface.Model;

namespace TeldaRia.App.ClassroomRecord
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "ClassroomRecord")]
    public class MenuViewModel : IMenuViewModel
    {
        private Window _mainWindow;

        public void MenuClick(MenuState state, params object[] parameters)
        {
            if (state == MenuState.On)
            {
                // A window is created only when none exists. The Closed handler clears the field,
                // so the next On builds a fresh window, because a closed WPF window can't be shown
                // again.
                if (_mainWindow == null)
                {
                    _mainWindow = new MainWindow();
                    _mainWindow.IsVisibleChanged += _mainWindow_IsVisibleChanged;
                    _mainWindow.Closed += _mainWindow_Closed;
                }
                _mainWindow.Show();
                return;
            }
            // Any state other than On hides the window instead of closing it.
            if (_mainWindow != null)
                _mainWindow.Hide();
        }

        private void _mainWindow_Closed(object sender, EventArgs e)
        {
            _mainWindow = null;
        }

        private void _mainWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Fires whenever the window becomes invisible, whether the menu hid it or the user
            // closed it. It marks the ClassroomRecord button as unselected so the menu stays in
            // sync.
            if (!Convert.ToBoolean(e.NewValue))
            {
                ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo
                {
                    Key = "ClassroomRecord",
                    SyncInfo = new SyncInfo { Selected = false }
                });
            }
        }
    }
}
