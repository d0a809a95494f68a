/*
 * Menu entry exported through MEF under the name StudentUpdate; it opens the student-update
 * window. When switched on, it first asks the server at /updateInfo for student records and
 * creates the window only if at least one comes back. Otherwise it shows a message and resets the
 * shared menu button to unselected. The window is kept in a field and reused until it closes. At
 * that point the closed handler clears the field and deselects the button, so the next click
 * queries the server again.
 */
using StateManager.Interface.Model;
using System;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using TeldaRia.App.StudentUpdate.Model;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.ViewModel;
using System.Windows;
using Newtonsoft.Json;

namespace TeldaRia.App.StudentUpdate.ViewModel
{
    /// <summary>
    /// 菜单ViewModel
    /// </summary>
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "StudentUpdate")]
    public class MenuViewModel : IMenuViewModel
    {
        /// <summary>
        /// 应用主界面
        /// </summary>
        Window _mainWindow = null;

        /// <summary>
        /// 记录服务
        /// </summary>
        [Import(typeof(IRecordInClass))]
        private Lazy<IRecordInClass> recordService;
        #region Public Method

        /// <summary>
        /// 按钮点击
        /// </summary>
        public void MenuClick(MenuState state, params object[] parameters)
        {
            // Any state other than On is treated as deactivation and closes the window if one
            // is open.
            if (state == MenuState.On)
            {
                // If a window is already open, the server query is skipped and the window is
                // simply brought forward again.
                if (_mainWindow == null)
                {
                    string str = HttpClient.Get("/updateInfo", null);
                    if (str != null)
                    {
                        // The response is read as a bare JSON array of student records; a null
                        // result, an empty array or a null response all leave the window unset.
                        StudentUpdateInfo[] infos = JsonConvert.DeserializeObject<StudentUpdateInfo[]>(str);
                        if (infos != null && infos.Length > 0)
                        {
                            _mainWindow = new UpdateWindow();
                            _mainWindow.Closed += _mainWindow_Closed;
                        }
                    }
                    if (_mainWindow == null)
                    {
                        MessageBox.Show("当前课堂没有学生,请登录学生端后再试!");
                        // The button is put back to unselected because no window will open to do
                        // this when it closes.
                        ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo { Key = "StudentUpdate", SyncInfo = new SyncInfo { Selected = false } });
                        return;
                    }
                }
                // Setting Topmost to true and then back to false brings the window in front of
                // others once without pinning it there.
                _mainWindow.Topmost = true;
                _mainWindow.Show();
                _mainWindow.Topmost = false;
                recordService.Value?.UploadAction("StudentUpdate", "学生端升级推送");
            }
            else
            {
                _mainWindow?.Close();
            }
        }

        #endregion

        #region Private Method
        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void _mainWindow_Closed(object sender, EventArgs e)
        {
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo { Key = "StudentUpdate", SyncInfo = new SyncInfo { Selected = false } });
            _mainWindow = null;
        }


        private void _mainWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool visible = Convert.ToBoolean(e.NewValue);
            if (visible == false)
            {
                ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo { Key = "StudentUpdate", SyncInfo = new SyncInfo { Selected = false } });
            }
        }
        #endregion
    }
}
