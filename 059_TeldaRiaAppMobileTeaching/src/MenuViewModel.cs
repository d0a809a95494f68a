/*
 * Puts a MEF-exported menu button in charge of one external exe: a click either starts that exe
 * with a JSON parameter or, if the started process is still alive, asks it over IPC to show its
 * window. When the host app is about to exit, the same IPC channel sends the exe a close request.
 * The IPC client is not built in directly; on the first connect it is composed from a catalog over
 * a DLL loaded from the bin folder. _tempMobileTeachingProcId remembers which process was last
 * connected so each process is connected only once.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using Communication.Interface;
using Communication.Interface.Ipc;
using Newtonsoft.Json;
using StateManager.Interface.Model;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using static TeldaRia.Core.Common.Logger;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.ViewModel;

namespace TeldaRia.App.MobileTeaching
{
    /// <summary>
    /// 移动授课应用启动按钮viewmodel。
    /// </summary>
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "MobileTeaching")]
    public class MenuViewModel : MenuViewBase, IMenuViewModel
    {
        /// <summary>
        /// AllowDefault lets composition succeed without an IIpcClient export, leaving this field
        /// null, which IPCCommonSend checks for.
        /// </summary>
        [Import(typeof(IIpcClient), AllowDefault = true)]
        private Lazy<IIpcClient> _ipcClient;

        /// <summary>
        /// -1 matches no live process id, so the first process seen always triggers a connect.
        /// </summary>
        private int _tempMobileTeachingProcId = -1;

        public MenuViewModel()
        {
            // Hooking BeforeExit here means the exe is asked to close whenever the host shuts
            // down.
            GlobalVariant.GetValue<IApp>(GlobalObjDefine.App).BeforeExit += App_BeforeExit;
        }

        private void App_BeforeExit()
        {
            // Connecting must come first, since the close message is sent on this connection.
            ConnectToMobileTeachingExe();
            NotifyMobileTeachingExeExit();
        }

        private void LoadCommunicationPart()
        {
            try
            {
                string dllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin", "Communication.Impl.dll");
                if (!File.Exists(dllPath))
                {
                    Log.Error("插件文件:" + dllPath + "不存在.【计分板】将会禁用遥控功能.");
                    return;
                }
                var assemblyCatalog = new AssemblyCatalog(Assembly.LoadFile(dllPath));
                var container = new CompositionContainer(assemblyCatalog);
                // Fills the Import fields of this instance from the loaded DLL's exports only.
                container.ComposeParts(this);
            }
            catch (Exception ex)
            {
                Log.Error("加载Communication.Impl.dll组件异常,【移动授课】在已连接状态下将无法从工具条启动.", ex);
            }
        }

        private void ConnectToMobileTeachingExe()
        {
            // Composition happens lazily, at most once successfully; if it fails the field stays
            // null.
            if (_ipcClient == null)
            {
                LoadCommunicationPart();
            }
            // A restarted exe has a new id, so it gets a fresh connection and another Error
            // subscription.
            if (CurrentProcess != null && CurrentProcess.Id != _tempMobileTeachingProcId)
            {
                try
                {
                    _tempMobileTeachingProcId = CurrentProcess.Id;
                    _ipcClient.Value.Error += Value_Error;
                    // With AppKey "MobileTeaching", this connects with "MobileTeaching",
                    // "WindowState" and "MobileTeachingPort".
                    _ipcClient.Value.Connect(AppKey, "WindowState", AppKey + "Port");
                }
                catch (Exception ex)
                {
                    Log.Error("尝试连接IPC服务端失败.", ex);
                }
            }
        }

        private void NotifyMobileTeachingExeExit()
        {
            if (CurrentProcess != null && !CurrentProcess.HasExited)
            {
                var result = IPCCommonSend("Close");
                Log.Error(string.Format("通知移动授课退出.返回结果:{0}", result));
            }
        }

        private bool IPCCommonSend(string message)
        {
            if (_ipcClient == null)
            {
                return false;
            }
            // Any reply containing "false" counts as failure; trynum-- > 1 allows 9 retries (10
            // down to 2), so at most 10 sends, sleeping 100 ms after each retry.
            var trynum = 10;
            var result = _ipcClient.Value.Send(message);
            while (result.Contains("false") && trynum-- > 1)
            {
                result = _ipcClient.Value.Send(message);
                System.Threading.Thread.Sleep(100);
            }
            return !result.Contains("false");
        }

        private void NotifyMobileTeachingExeShow()
        {
            if (CurrentProcess != null && !CurrentProcess.HasExited)
            {
                var result = IPCCommonSend("Show");
                Log.Error(string.Format("通知移动授课呈现窗口:返回结果:{0}", result));
            }
        }

        private void Value_Error(Exception ex)
        {
            Log.Error("与移动授课通信时异常.", ex);
        }



        public void MenuClick(MenuState state, params object[] parameters)
        {
            // Off clicks do nothing.
            if (state == MenuState.Off)
            {
                return;
            }
            // The menu button is shown as not selected after every checking (On) click.
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo
            {
                Key = AppKey,
                SyncInfo = new SyncInfo() { Selected = false }
            });
            string path = Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "MobileTeaching", "MobileTeaching.exe");
            // Only an On click with a live process reuses it by showing its window; otherwise
            // the exe is started.
            if (state == MenuState.On && CurrentProcess != null && !CurrentProcess.HasExited)
            {
                // Connecting is a no-op if this process id is already connected.
                ConnectToMobileTeachingExe();
                NotifyMobileTeachingExeShow();
                return;
            }
            StartExe(path, state);
            UploadAction("移动授课");
        }

        protected override string AppKey
        {
            get { return "MobileTeaching"; }
        }

        protected override string GetParameter()
        {
            var skin = ConfigAppSettingsHelper.GetInstance().GetStringValue("skin", "Default");
            // Double quotes become single quotes so the JSON can be wrapped in double quotes
            // below, e.g. {"skin":"Default"} becomes "{'skin':'Default'}".
            var str = JsonConvert.SerializeObject(new { parent = GlobalVariant.GetValue<int>(GlobalObjDefine.MainProcessId), userid = GlobalVariant.GetUser().id, classid = GlobalVariant.CurrentClass.class_name, skin }).Replace('"', '\'');
            return "\"" + str + "\"";
        }

        protected override void CloseExe()
        {
            base.CloseExe();
            // Clearing the process makes the next On click start a new exe instead of trying to
            // show the old one.
            CurrentProcess = null;
        }
    }
}
