using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TeldaRia.App.AnswerDevice.Models;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.Core.Common;

namespace TeldaRia.App.AnswerDevice
{
    /// <summary>
    /// 作答详情: the answers of one question on the result page. When the page is ready it gets the
    /// question (an AnswersCollection) and the submitted and unsubmitted counts; the close button
    /// asks the page to upload it (FrmQuizBase), and once the page has, the window closes.
    /// </summary>
    public class FrmAnswerResultBase : FrmQuizBase
    {
        protected List<AnswerModel> answerList;
        protected string submitStuCount;
        protected string unSubmitStuCount;

        public FrmAnswerResultBase(List<AnswerModel> answerList, string submitStuCount, string unSubmitStuCount)
        {
            this.answerList = answerList;
            this.submitStuCount = submitStuCount;
            this.unSubmitStuCount = unSubmitStuCount;
            this.Text = "作答详情";
            AnswerDeviceWebPage.webPageEvent += PageDone;
            this.FormClosed += (s, e) => AnswerDeviceWebPage.webPageEvent -= PageDone;
        }

        protected override void Frm_Load(object sender, EventArgs e)
        {
            base.Frm_Load(sender, e);
            InsertBrowseView(GetType().ToString());
            uriAbsolutePath = "assets://AnswerDevice/answerResult.html";
            NavigateHttpUri();
        }

        /// <summary>A message of the page: on webReady the page gets the question and its answers.</summary>
        protected void NotifyAnswers(string msg)
        {
            if (msg != "webReady" || browserView == null)
                return;
            var service = AppService.Instance;
            var question = JsonConvert.SerializeObject(new AnswersCollection
            {
                QuestionType = GlobalVariant.CurrentWorkMode,
                SumStudents = answerList.Count.ToString(),
                BeginTime = service.BeginTime,
                EndTime = service.EndTime,
                CaptureImagePath = service.CaptureImagePath,
                AnswersList = answerList
            });
            browserView.InvokeScript($"answerResult({JsonConvert.SerializeObject(question)},{submitStuCount},{unSubmitStuCount})");
        }

        private void PageDone()
        {
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new Action(Close));
        }
    }
}
