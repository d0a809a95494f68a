/*
 * Makes the class window available as the "ClassManage" menu entry. MenuClick with On creates the
 * window the first time and shows it, and any other state hides it. Whenever the window becomes
 * hidden, the menu button state for "ClassManage" is set to not selected. Closing the window drops
 * the reference, so the next On builds a new window.
 */
using log4net;
using StateManager.Interface;
using StateManager.Interface.Model;
using System;
using System.ComponentModel.Composition;
using TeldaRia.Core.Interface.View;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.App.ClassManage.ViewModel;
using TeldaRia.Core.Common;
using System.Windows;

namespace TeldaRia.App.ClassManage.ViewModel
{
    /// <summary>
    /// 班级管理左侧菜单视图模型
    /// * 该视图等同于Presenter
    /// * 该类的任务只是响应菜单点击事件，即调用了菜单点击的方法后进行必要初始化并显示窗口
    /// * 类上需要导出相关标记，否则不作为菜单被加载
    /// </summary>
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "ClassManage")]
    public class MenuViewModel : IMenuViewModel
    {
        /// <summary>
        /// One window is reused across menu clicks until it is closed.
        /// </summary>
        Window _mainWindow;
        public void MenuClick(MenuState state, params object[] parameters)
        {
            if (state == MenuState.On)
            {
                if (_mainWindow == null)
                {
                    _mainWindow = new MainWindow();
                    _mainWindow.IsVisibleChanged += _mainWindow_IsVisibleChanged;
                    _mainWindow.Closed += _mainWindow_Closed;
                }
                _mainWindow.Show();
            }
            else
            {
                 _mainWindow?.Hide();
            }
        }

        /// <summary>
        /// 窗口关闭后变量赋空，以便下次使用时重新加载
        /// </summary>
        private void _mainWindow_Closed(object sender, EventArgs e)
        {
            _mainWindow = null;
        }

        /// <summary>
        /// 隐藏时将按钮切换到未选中的状态
        /// </summary>
        private void _mainWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the boxed IsVisible value, and false means the window was just hidden.
            if (!Convert.ToBoolean(e.NewValue))
            {
                ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo() { Key = "ClassManage", SyncInfo = new SyncInfo() { Selected = false } });
            }
        }
    }
}
