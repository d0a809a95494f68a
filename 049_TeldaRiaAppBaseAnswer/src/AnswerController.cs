/*
 * Drives an answer-device session from a menu toggle. On "On" with no open form, it sends a
 * window-close message for AppKey, stops any running answer, builds the form through
 * InitAnswerForm and posts a question. Only if posting succeeds does it record the session in
 * GlobalVariant and show the form after a capture. Any other call stops the answer when this work
 * mode is current and tears the form down. Subclasses supply the form and both work modes.
 */
using System;
using System.Windows.Forms;
using TeldaRia.Core.Common;
using static TeldaRia.Core.Common.Logger;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.View;
using TeldaRia.Core.Interface.ViewModel;

namespace TeldaRia.App.BaseAnswer
{
    public class AnswerController : IMenuViewModel, IDisposable
    {
        protected FrmAnswerDetail FrmDetail { get; set; }

        protected TeldaRia.App.AnswerDevice.Service.IAppService answerDeviceService
            = AnswerDevice.Service.AppService.Instance;

        protected virtual string AppKey
        {
            get { return "AnswerVote"; }
        }

        protected virtual string AppName
        {
            get { return "投票"; }
        }

        /// <summary>
        /// Compared with GlobalVariant.CurrentWorkMode to decide whether stopping is this
        /// controller's job, while AWorkModel is what PostQuestion receives.
        /// </summary>
        protected virtual string WorkModel { get; }

        protected virtual WorkMode AWorkModel { get; }

        protected IVisiable mainToolVisiableCtrl
        {
            get { return GlobalVariant.GetValue<IVisiable>("MainMenuToolVisiable"); }
        }

        public void MenuClick(MenuState state, params object[] parameters)
        {
            try
            {
                // A second "On" while the form is open falls to the else branch, so it closes the
                // session instead of opening one.
                if (state == MenuState.On && FrmDetail == null)
                {
                    answerDeviceService.SendMessagetoWindowClose(this.AppKey);
                    if (GlobalVariant.GetValue<bool>("isWorking"))
                        answerDeviceService.AnswerDevice.StopAnswer();
                    FrmDetail = InitAnswerForm();
                    var postFlag = false;
                    answerDeviceService.PostQuestion(AWorkModel, string.Empty, AppKey, ref postFlag);
                    // If posting fails, no global state is set and the built form is never shown.
                    if (postFlag)
                    {
                        answerDeviceService.DataClear(answerDeviceService);
                        GlobalVariant.SetValue("CurrentWorking", this.AppName);
                        GlobalVariant.SetValue("isWorking", true);
                        GlobalVariant.CurrentWorkMode = WorkModel;
                        CaptureAndFrmShow();
                    }
                }
                else
                {
                    if (GlobalVariant.CurrentWorkMode == WorkModel)
                        answerDeviceService.AnswerDevice.StopAnswer();

                    // Owned forms close first, and events are unregistered before Close and
                    // Dispose; clearing the field lets the next "On" build a fresh form. A null
                    // FrmDetail here throws into the catch and is only logged.
                    foreach (Form frm in FrmDetail.OwnedForms)
                    {
                        frm.Close();
                    }
                    this.FrmDetail.UnregisterEvent();
                    this.FrmDetail.Close();
                    this.FrmDetail.Dispose();
                    this.FrmDetail = null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("{0}功能异常。{1}", string.Format("{0}", this.AppName), ex));
            }
        }

        protected virtual FrmAnswerDetail InitAnswerForm() { return null; }

        protected virtual void CaptureAndFrmShow()
        {
            // This app's main-tool entry is hidden while StartProcess runs, then restored, and the
            // path it returns is kept on the service as CaptureImagePath.
            SetMaintoolVisibleFlase(mainToolVisiableCtrl);
            string path;
            answerDeviceService.StartProcess(out path);
            answerDeviceService.CaptureImagePath = path;
            SetMaintoolVisibleTrue(mainToolVisiableCtrl);
            this.FrmDetail.Name = AppKey;
            this.FrmDetail.Show();
            this.FrmDetail.TopMost = true;
        }

        /// <summary>
        /// 设置主菜单状态
        /// </summary>       
        protected virtual void SetMaintoolVisibleTrue(IVisiable VisiableCtrl)
        {
            if (VisiableCtrl != null)
            {
                VisiableCtrl.SetVisiable(AppName, true);
            }
        }

        /// <summary>
        /// 设置主菜单状态
        /// </summary>
        protected virtual void SetMaintoolVisibleFlase(IVisiable VisiableCtrl)
        {
            if (VisiableCtrl != null)
            {
                VisiableCtrl.SetVisiable(AppName, false);
            }
        }

        public void Dispose()
        {
            this.FrmDetail?.Dispose();
        }
    }
}
