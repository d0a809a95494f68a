/*
 * Shows the results of a finished answer session through its base form and keeps the answer menu
 * entry in step with it. The constructor subscribes to two static AnswerDeviceWebPage events.
 * FrmClose runs when the form closes or when the web page event fires; it detaches both events and
 * deselects the menu entry keyed by AnswerKey.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TeldaRia.App.AnswerDevice;
using log4net;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.App.AnswerDevice.Models;
using TeldaRia.Core.Common;

namespace TeldaRia.App.BaseAnswer
{
    public partial class FrmAnswerResult : FrmAnswerResultBase
    {
        /// <summary>
        /// Null unless a subclass overrides it.
        /// </summary>
        public virtual string AnswerKey { get; }

        public FrmAnswerResult(List<AnswerModel> answerList, string submitStuCount, string unSubmitStuCount)
            : base(answerList, submitStuCount, unSubmitStuCount)
        {
            InitializeComponent();
            InitFrm();
            RegisterEvent();
            this.FormClosed += FrmAnswerResult_FormClosed;
        }

        void FrmAnswerResult_FormClosed(object sender, FormClosedEventArgs e)
        {
            FrmClose();
        }

        protected virtual void InitFrm()
        {

        }

        protected override void btnClose_Click(object sender, EventArgs e)
        {
            base.btnClose_Click(sender, e);
        }

        /// <summary>
        /// This can run twice, from webPageEvent and later from FormClosed; removing a handler that
        /// is no longer attached has no effect.
        /// </summary>
        private void FrmClose()
        {
            UnregisterEvent();
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new StateManager.Interface.Model.MenuInfo()
            {
                Key = AnswerKey,
                SyncInfo = new StateManager.Interface.Model.SyncInfo()
                {
                    Selected = false
                }
            });
        }

        void RegisterEvent()
        {
            AnswerDeviceWebPage.webPageEvent += FrmClose;
            AnswerDeviceWebPage.receiveMsgEvent += NotifyAnswers;
        }

        void UnregisterEvent()
        {
            AnswerDeviceWebPage.webPageEvent -= FrmClose;
            AnswerDeviceWebPage.receiveMsgEvent -= NotifyAnswers;
        }
    }
}
