/*
 * Hosts a local HTML questioning page inside the window and relays messages between that page and
 * the rest of the program. On load it embeds a browser view and navigates to the page with the
 * current user and class ids. When the page reports "webReady", the question images and skin are
 * pushed to it on a background call. Later page messages set a shared started flag, add numbered
 * question buttons when answering ends with several questions, hide or reshow them around
 * analysis, and raise events for stopping answers and lesson records.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TeldaRia.App.AnswerDevice;
using TeldaRia.Core.Common;
using TeldaRia.Core.Control.Controls.Button;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Styles;
using TeldaRia.Core.WebBrowser;

namespace TeldaRia.App.AskQuestion
{
    /// <summary>
    /// 提问业务窗口
    /// </summary>
    public partial class FrmAskQuestion : FrmQuizBase
    {
        public event StopAnswerEventHandler StopAnswerEvent;//停止作答事件
        public event Action<string> LessonRecordEvent;//通信上下课URL的事件;
        /// <summary>
        /// Static, so one value is shared by every instance; it is set true when the page sends
        /// "开始提问", and nothing in this class sets it back to false.
        /// </summary>
        public static bool IsAskQuestionSended = false;//是否已开始提问

        /// <summary>
        /// Read later by NotifyWebPage; null or empty means the page receives an empty argument
        /// instead of JSON.
        /// </summary>
        private string[] _askQuestionImages;
        public FrmAskQuestion(string[] askQuestionImages)
        {
            _askQuestionImages = askQuestionImages;
            InitializeComponent();
        }

        protected override void Frm_Load(object sender, EventArgs e)
        {
            SetWindowState();
            base.Frm_Load(sender, e);
            // Runs after the base load, so the page is embedded only once the base form has
            // finished loading.
            ShowWebPage();
        }

        /// <summary>Closes the window.</summary>
        protected override void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 程序准备好
        /// </summary>
        public void WebReady()
        {
            // NotifyWebPage blocks with sleeps while waiting for the browser, so it runs through
            // the delegate's BeginInvoke; EndInvoke in the callback rethrows any exception it
            // raised so that it can be logged.
            Action act = NotifyWebPage;
            act.BeginInvoke(callback =>
            {
                try
                {
                    act.EndInvoke(callback);
                }
                catch (Exception ex)
                {
                    Logger.Log.Error("通知提问页面题干图片名称时异常.", ex);
                }
            }, null);
        }

        #region 重写页面相关事件

        /// <summary>
        /// 显示html页面
        /// </summary>
        private void ShowWebPage()
        {
            var windowName = GetType().ToString();
            InsertBrowseView(windowName);
            // The port is fixed and the query string carries the current user id and class id.
            uriAbsolutePath = $"http://localhost:7017/client/tiwen.html?user_id={GlobalVariant.GetUser().id}&class_id={GlobalVariant.CurrentClass.class_id}";
            NavigateHttpUri();
        }

        protected override void BrowserView_MessageReceivedEvent(string url, string msg)
        {
            if (msg == "webReady")
            {
                //程序准备完毕
                WebReady();
                // Returning here means "webReady" never reaches any of the checks below.
                return;
            }

            if (!string.IsNullOrEmpty(msg) && msg == "开始提问")
            {
                IsAskQuestionSended = true;
            }

            Logger.Log.Debug($"收到的javascript的通知：【{msg}】");

            // The stop event is raised for every message containing "结束作答", whether or not it
            // carries a questionCount; buttons are created only for more than one question.
            if (!string.IsNullOrEmpty(msg) && msg.Contains("结束作答"))
            {
                dynamic objMsg = JsonConvert.DeserializeObject(msg);

                if (objMsg.questionCount != null)
                {
                    //提问单次提问多题目，创建多题目的随机按钮
                    int questionCount = Convert.ToInt16(objMsg.questionCount.ToString());
                    if (questionCount > 1)
                    {
                        var winStyle = new WinStylesHelper();
                        // Invoke runs the control changes on the thread that owns the form,
                        // because this message can arrive from the browser's thread.
                        Invoke(new Action(() =>
                        {
                            this.lblQuestionNum.Visible = true;
                            // Centres the label plus buttons spaced 72 px apart; with Width 570, a
                            // 60 px label and 3 questions, X = (570 - 60 - 216 + 36) / 2 = 165. Y
                            // centres the label in the strip below pnl_Content.
                            lblQuestionNum.Location = new System.Drawing.Point(
                                (Width - lblQuestionNum.Width - questionCount * 72 + 36) / 2,
                                pnl_Content.Height + (Height - pnl_Content.Height - lblQuestionNum.Height) / 2);

                            for (int i = 0; i < questionCount; i++)
                            {
                                var btnNum = new RoundButton();
                                // The label and every button take the style value "btnBgColor",
                                // falling back to orange.
                                lblQuestionNum.ForeColor = btnNum.FocusBorderColor = btnNum.BorderColor = btnNum.ForeColor = btnNum.IconColor = winStyle.GetValue("btnBgColor", Color.Orange);
                                btnNum.Text = (i + 1).ToString();
                                // btnNum is declared inside the loop, so each handler sends its
                                // own number to the page's changeNum function.
                                btnNum.Click += (s, e) =>
                                {
                                    browserView.InvokeScript($"changeNum({btnNum.Text})");
                                };
                                // Button i sits i * 72 px right of the label's right edge and is
                                // vertically centred on the label.
                                btnNum.Location = new System.Drawing.Point(lblQuestionNum.Location.X + lblQuestionNum.Width + i * 72, lblQuestionNum.Location.Y - (btnNum.Height - lblQuestionNum.Height) / 2);
                                if (i == 0)
                                    btnNum.Checked = true;
                                Controls.Add(btnNum);
                            }
                        }));
                    }
                }

                OnStopAnswerEvent();
            }
            if (msg.Contains("jumpToAnalysis"))
            {
                Invoke(new Action(() =>
                {
                    this.lblQuestionNum.Visible = false;
                    // Hides every RoundButton on the form; "quitAnalysis" below shows them again.
                    foreach (Control con in Controls)
                    {
                        if (con is RoundButton)
                        {
                            con.Visible = false;
                        }
                    }
                }));
            }

            if (msg.Contains("quitAnalysis"))
            {
                Invoke(new Action(() =>
                {
                    foreach (Control con in Controls)
                    {
                        if (con is RoundButton)
                        {
                            con.Visible = true;
                            // The label is shown again only if at least one RoundButton exists.
                            lblQuestionNum.Visible = true;
                        }
                    }
                }));
            }

            if (msg.Contains("msgType") && msg.Contains("lessonRecord"))
            {
                // The raw message text is passed unchanged to subscribers.
                OnLessonRecordEvent(msg);
            }
        }
        #endregion

        #region 中间件接口
        /// <summary>
        /// Returns the generated message id so a caller can match a later reply, or an empty string
        /// when no browser view exists.
        /// </summary>
        public string InvokeJsFunction(string action, params object[] param)
        {
            if (browserView == null) return string.Empty;

            var messageId = JsonHelper.GenerateMessageId();
            var message = JsonHelper.SerializeMsg(messageId, null, action, param);
            browserView.InvokeScript(message);

            return messageId;
        }
        #endregion

        #region 处理事件
        /// <summary>
        /// 通知上下课弹窗中页面记录上下课时间
        /// </summary>
        /// <param name="msg"></param>
        private void OnLessonRecordEvent(string msg)
        {
            try
            {
                // A subscriber's exception is caught and discarded, so it does not stop the rest
                // of message handling.
                LessonRecordEvent?.Invoke(msg);
            }
            catch (Exception)
            {
            }
        }

        private void OnStopAnswerEvent()
        {
            try
            {
                // Subscribers receive null as the argument.
                StopAnswerEvent?.Invoke(null);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 查询并发送所有字段到webpage
        /// </summary>
        private void NotifyWebPage()
        {
            string param = null;
            var skin = GlobalVariant.GetValue<string>("skin");
            var user = new User()
            {
                Uid = GlobalVariant.GetUser().id,
                Skin = string.Equals(skin, "default", StringComparison.OrdinalIgnoreCase) ? string.Empty : skin,
            };
            foreach (var p in _askQuestionImages ?? new string[0])
            {
                user.UserImages.Add(new UserImage { ImageUrl = p });
            }
            // With no images param stays null, and the interpolated script below becomes
            // getAskQuestionImages('').
            if (_askQuestionImages != null && _askQuestionImages.Length > 0)
            {
                param = JsonConvert.SerializeObject(user);
            }

            // Stops before waiting if the form has no handle, is closing, or has no browser view.
            if (!IsHandleCreated || IsDisposed || Disposing || browserView == null) return;
            var browser = browserView?.View as Xilium.CefGlue.WindowsForms.CefWebBrowser;
            try
            {
                // Polls every 100 ms until the CefGlue browser object exists, with no time limit.
                while (browser?.Browser == null)
                {
                    Logger.Log.DebugFormat("通知前端页面题干图片的名称.等待browser?.Browser ！= null后继续");
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (Exception)
            { }

            System.Threading.Thread.Sleep(1000);
            // The form may have been closed during the waits, so it is checked again before
            // touching the browser.
            if (!IsHandleCreated || Disposing || IsDisposed) return;

            // Backslashes are escaped before quotes so the JSON fits a single-quoted script
            // string; the reverse order would double the backslashes just added, while this order
            // turns O'Neil into O\'Neil.
            var scriptParam = param == null ? null : param.Replace("\\", "\\\\").Replace("'", "\\'");
            browserView.InvokeScript($"getAskQuestionImages('{scriptParam}')");
            Logger.Log.DebugFormat("通知前端页面题干图片的名称.{0}", param);
        }

        /// <summary>
        /// Shape of the JSON sent to the page: the user id, the skin, and a list of image entries.
        /// </summary>
        public class User
        {
            public string Uid;
            public string Skin { get; set; }
            public List<UserImage> UserImages = new List<UserImage>();
        }

        public class UserImage
        {
            public string ImageUrl;
        }
        #endregion
    }
}
