/*
 * Static hub for the random-call window. It holds the single view model and the current
 * MainWindow1, and reports the window's menu button state to ButtonStateManager. CloseMainWindow
 * raises CloseViewEvent, which MainWindow1 answers by closing itself. MainWindowClose instead
 * marks the button unselected, hides the window and forgets it.
 */
using System;
using System.Windows;
using TeldaRia.App.RandomCall.Views;
using TeldaRia.Core.Common;

namespace TeldaRia.App.RandomCall.ViewModel
{
    public class MainWindowViewModel
    {
        static MainWindowViewModel _instance;
        static MainWindow1 mainWindow;

       static MainWindowViewModel()
        {
            _instance = new MainWindowViewModel();
        }

       public static MainWindowViewModel Instance
        {
            get
            {
                return _instance;
            }
        }
        /// <summary>
        /// 随机点名窗体
        /// </summary>
        public static MainWindow1 MainWindow
        {
            get { return mainWindow; }
            set { mainWindow = value; }
        }
        public event CloseViewEventHandler CloseViewEvent;
        public void CloseMainWindow()
        {
            if (CloseViewEvent != null)
            {
                CloseViewEvent();
            }
        }

        /// <summary>
        /// The window is hidden, not closed, and the reference is cleared, so MainWindow must be
        /// set again before the next use. Any exception, e.g. from a second call when mainWindow is
        /// already null, is written to the console and swallowed.
        /// </summary>
        public static void MainWindowClose()
        {
            try
            {
                SetButonState("RandomCall", false);
                mainWindow.Hide();
                mainWindow = null;
            }
            catch (Exception ex)
            {
                Console.Write(ex);
            }
        }

        public static void SetButonState(string key, bool isSelected)
        {
            var stateManager = ButtonStateManager.Instance.StateManager;
            // Sends a MenuInfo for key whose SyncInfo.Selected carries isSelected; e.g.
            // ("RandomCall", false) deselects that menu entry.
            stateManager.Value.ChangeState(new StateManager.Interface.Model.MenuInfo() { Key= key,
             SyncInfo=new StateManager.Interface.Model.SyncInfo() { Selected= isSelected }});
           
        }

       

        public delegate void CloseViewEventHandler();
        
    }
}
