/*
 * Shows a topmost web page window when the menu item is switched on. When it is switched off, or
 * when that window is closed, a ScreenRecovderModel message is posted to a local HTTP service.
 * Closing the window also deselects the menu button, so both paths end with the off message and an
 * unselected button. Any exception in click or close handling is swallowed.
 */
using System;
using System.Text;
using TeldaRia.Core.Interface.ViewModel;
using System.ComponentModel.Composition;
using StateManager.Interface.Model;
using TeldaRia.Core.Interface.Model;
using System.Net;
using Newtonsoft.Json;
using TeldaRia.Core.Common;
using TeldaRia.Core.WebBrowser;
using System.Diagnostics;
using System.Windows.Forms;
using Message = TeldaRia.Core.Interface.Model.Message;

namespace TeldaRia.App.Tools
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "ScreenRecovder")]
    public class ScreenRecovder : MenuViewBase, IMenuViewModel
    {
        /// <summary>
        /// Set on each On click and not cleared afterwards; the Off branch uses it to close the
        /// window.
        /// </summary>
        private FrmWebPage webPage;
        protected override string AppKey
        {
            get
            {
                return "ScreenRecovder";
            }
        }

        public void MenuClick(MenuState state, params object[] parameters)
        {
            try
            {
                if (state == MenuState.On)
                {
                    webPage = new FrmWebPage("http://localhost:3000");
                    webPage.Text = "投屏";
                    webPage.TopMost = true;
                    // Subscribing before Show means that a user closing the window still sends the
                    // off message and deselects the button.
                    webPage.FormClosed += WebPage_FormClosed;
                    webPage.Show();
                }
                else
                {
                    // Closing the window afterwards raises FormClosed. Its handler posts the same
                    // message again and deselects the button.
                    ExitScreenRecovder();
                    webPage?.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        private void ExitScreenRecovder()
        {
            // A default ScreenRecovderModel has on = false, so the message carries type
            // ScreenRecovder with on false.
            Post(new ScreenRecovderModel());
        }

        /// <summary>
        /// Starts the given executable without a shell or window, with the argument wrapped in
        /// double quotes. It returns the process, or null if starting throws; in that case the
        /// error message is written to the console.
        /// </summary>
        private Process StartNode(string nodePath, string argument)
        {
            try
            {
                ProcessStartInfo processInfo = new ProcessStartInfo(nodePath, $"\"{argument}\"")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                Process p = new Process { StartInfo = processInfo };
                p.Start();
                return p;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return null;
        }

        private void WebPage_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                ExitScreenRecovder();
                ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo()
                {
                    Key = AppKey,
                    SyncInfo = new SyncInfo()
                    {
                        Selected = false
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the same protocol as ScreenRecord.Notify, but with default JSON settings, so nulls
        /// are included, and with no logging. An empty response body means success; a non-empty
        /// body or any exception returns false.
        /// </summary>
        protected virtual bool Post(Message message,string source= "/classroomControl")
        {
            try
            {
                var jsonMessage = JsonConvert.SerializeObject(message);
                Encoding code = Encoding.UTF8;
                byte[] byteArray = code.GetBytes(jsonMessage);
                using (var client = new WebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    byte[] responseArray = client.UploadData("http://localhost:7017" + (source.StartsWith("/") ? source : "/" + source), byteArray);
                    string res = code.GetString(responseArray);
                    if (string.IsNullOrEmpty(res))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        protected override string GetParameter()
        {
            return "";
        }
    }
    /// <summary>
    /// Message whose type is fixed to ScreenRecovder; on is false unless it is set.
    /// </summary>
    public class ScreenRecovderModel : Message
    {
        public override string type
        {
            get
            {
                return "ScreenRecovder";
            }
        }
        public bool on { get; set; }
    }
}
