/*
 * Controls the screen recorder as a menu item. Turning it on starts the recorder executable unless
 * a process named ScreenRecord is already running, in which case that process is adopted as
 * CurrentProcess. Turning it off asks the user to confirm a forced exit. On cancel the button is
 * put back to selected; on confirm a stop command and then a delete command are posted as JSON to
 * a local HTTP service. The launch argument is a StartParameter built from global settings, and a
 * one-shot remote-control value is cleared after each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TeldaRia.Core.Interface.ViewModel;
using System.ComponentModel.Composition;
using System.Xml;
using StateManager.Interface.Model;
using Newtonsoft.Json;
using System.Net;
using System.Diagnostics;
using TeldaRia.Core.Common;
using static TeldaRia.Core.Common.Logger;
using TeldaRia.Core.Interface.Model;
using TeldaRia.App.Tools.Model;
using TeldaRia.Core.Interface.Model.UserBehavior;
using System.IO;
using TeldaRia.Core.Control.Controls.MsgBox;
using System.Windows.Forms;

namespace TeldaRia.App.Tools
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "ScreenRecord")]
    public class ScreenRecord : MenuViewBase, IMenuViewModel
    {
        public void MenuClick(MenuState state, params object[] parameters)
        {
            // The lookup runs before the state check so both branches know whether a recorder is
            // already running.
            List<Process> lp = Process.GetProcessesByName("ScreenRecord").ToList();
            if (state == MenuState.Off)
            {
                // With no recorder process there is nothing to stop, so no prompt is shown.
                if (lp.Count == 0)
                {
                    return;
                }
                MessageBoxDlg msg = new MessageBoxDlg();
                msg.InitialData("强制退出录屏会导致数据丢失,确定退出吗?", "警告", System.Windows.Forms.MessageBoxButtons.OKCancel,
                    MessageBoxDlgIcon.Warning, true);
                msg.StartPosition = FormStartPosition.CenterScreen;
                msg.ShowInTaskbar = false;
                // Any result other than OK, including closing the dialog, counts as cancel. The
                // key is both synced and changed back to Selected = true so the button stays on.
                if (msg.ShowDialog() != DialogResult.OK)
                {
                    ButtonStateManager.Instance.StateManager.Value.SyncState(new MenuInfo()
                    {
                        Key = AppKey,
                        SyncInfo = new SyncInfo()
                        {
                            Selected = true
                        }
                    });
                    ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo()
                    {
                        Key = AppKey,
                        SyncInfo = new SyncInfo()
                        {
                            Selected = true
                        }
                    });
                    return;
                }

                // Stop is sent before delete. Both return values are discarded, so the click ends
                // whether or not the posts succeed.
                SetStopState2Node();
                SetDeleteState2Node();
                return;
            }
            var exe = Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "ScreenRecord", "ScreenRecord.exe");
            // Only the On path reaches here. With an existing recorder, no new process starts and
            // no action is uploaded; the running process becomes CurrentProcess instead.
            if (lp.Count == 0)
            {
                StartExe(exe, state);
                UploadAction("录屏");
            }
            else
                CurrentProcess = lp[0];
        }

        protected override void CloseExe()
        {
            try
            {
                // Same close sequence as Countdown: request a window close, refresh, then kill if
                // the process is still running. Any exception is swallowed.
                if (CurrentProcess == null || CurrentProcess.HasExited) return;
                CurrentProcess.CloseMainWindow();
                CurrentProcess.Refresh();
                if (!CurrentProcess.HasExited)
                {
                    CurrentProcess.Kill();
                    CurrentProcess = null;
                }
                else
                {
                    CurrentProcess.Close();
                    CurrentProcess.Dispose();
                }
            }
            catch (Exception)
            {

            }
        }

        protected override string AppKey
        {
            get { return "ScreenRecord"; }
        }

        protected override string GetParameter()
        {
            StartParameter parameters = new StartParameter();
            parameters.RemoteParameter = GlobalVariant.GetValue<string>("ScreenRecordRemoteControl");
            parameters.UseMobileAudioInputDevice = Core.Common.SettingsLoaderHelper.Instance.SettingsLoader.Value.GetValue<bool>("UseAppSoundInput");
            parameters.UserDir = GlobalVariant.UserDir;
            parameters.netDevice = GlobalVariant.NetDevice;
            parameters.skin = GlobalVariant.GetValue<string>("skin");
            // The remote-control value is consumed: it is cleared after being copied so a later
            // launch does not reuse it.
            GlobalVariant.SetValue<string>("ScreenRecordRemoteControl", string.Empty);
            var serializeObject = JsonConvert.SerializeObject(parameters);
            serializeObject = serializeObject.Replace("'", "\\u0027").Replace("\"", "'");
            return "\"" + serializeObject + "\"";
        }

        protected override void ProcessStarted()
        {
            if (CurrentProcess != null)
                GlobalVariant.SetRunningProcess(AppKey, CurrentProcess.Id);
        }

        protected override void ActionAfterProcessExited()
        {
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo()
            {
                Key = AppKey,
                SyncInfo = new SyncInfo()
                {
                    Selected = false
                }
            });
            GlobalVariant.RemoveRunningProcess(AppKey);
        }

        /// <summary>
        /// Serializes the message and posts its UTF-8 bytes to a fixed local port under the given
        /// path, adding a leading slash if one is missing. An empty response body counts as
        /// success. A non-empty body is logged together with the request JSON and returns false.
        /// Any exception, such as a refused connection, is logged and also returns false.
        /// </summary>
        private bool Notify(BaseInvokeStateManager message, string source = "/classroomControl")
        {
            try
            {
                JsonSerializerSettings js = new JsonSerializerSettings();
                // Ignoring nulls keeps unset nullable fields such as pause, error or cmd out of
                // the payload.
                js.NullValueHandling = NullValueHandling.Ignore;
                var jsonMessage = JsonConvert.SerializeObject(message, Newtonsoft.Json.Formatting.None, js);
                Encoding code = Encoding.UTF8;
                byte[] byteArray = code.GetBytes(jsonMessage);
                using (var client = new WebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    byte[] responseArray = client.UploadData("http://127.0.0.1:7017" +
                                                             (source.StartsWith("/") ? source : "/" + source), byteArray);
                    string res = code.GetString(responseArray);
                    if (string.IsNullOrEmpty(res))
                    {
                        return true;
                    }
                    Log.Error($"请求:{client.BaseAddress} 参数:{jsonMessage} 服务器返回异常信息:{res}");
                    return false;
                }

            }
            catch (Exception ex)
            {
                Log.Error("发送消息到node服务期间异常:", ex);
                return false;
            }
        }

        private bool SetStopState2Node()
        {
            // Posts a stop command and returns whether the service answered with an empty body.
            if (Notify(new RecordScreenInvokeStateManager()
            {
                stop = true,
                actionName = "停止录屏"
            }, source: "/classroomControl"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool SetDeleteState2Node()
        {
            // Sends the same stop flag plus cmd delete. It relies on the default path, which
            // matches the path SetStopState2Node passes explicitly.
            if (Notify(new RecordScreenInvokeStateManager()
            {
                stop = true,
                cmd = "delete",
                actionName = "删除录屏"
            }))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Base payload for the local service: each subclass fixes type, and client defaults to a
        /// fixed identifier string.
        /// </summary>
        public abstract class BaseInvokeStateManager
        {
            public bool on { get; set; }

            public abstract string type { get; set; }

            public string client { get; set; } = "PcAnalogMobileClient";
        }

        /// <summary>
        /// Recorder command payload. Its nullable flags are sent only when set, because Notify
        /// ignores null values.
        /// </summary>
        public class RecordScreenInvokeStateManager : BaseInvokeStateManager
        {
            public override string type { get; set; } = "RecordScreen";
            public bool? on { get; set; }

            public string actionName { get; set; }
            public bool? pause { get; set; }
            public bool? stop { get; set; }
            public string error { get; set; }
            public string[] audioSrc { get; set; }
            public string cmd { get; set; }
            public string targetName { get; set; }
        }
    }
}
