/*
 * Shows a live grid of student name tiles while an answer session runs, and turns each tile green
 * as its answer device reports in. On load it registers static AppService event handlers and lays
 * out one label per student in the current class. Each label is named by its card id so that
 * incoming answers can find their tile. Stopping builds the full result list, padding it with
 * students who did not answer, and hands it to a result form. Closing unregisters the handlers,
 * may stop the device and deselects this session's menu entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.App.AnswerDevice;

using TeldaRia.Core.Common;
using TeldaRia.App.AnswerDevice.Service;
using log4net;
using TeldaRia.App.AnswerDevice.Models;
using TeldaRia.Core.Common;
using TeldaRia.App.AnswerDevice;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.App.BaseAnswer
{
    public partial class FrmAnswerDetail : FrmAnswerBase
    {
        /// <summary>
        /// Shared service singleton; GetAnsweredList fills its AnswersList, and btnStopAnswer_Click
        /// reads it when the session is stopped.
        /// </summary>
        IAppService answerDeviceService = AppService.Instance;

        /// <summary>
        /// Count of distinct tiles turned green; it is compared with the class size to end the
        /// session once everyone has answered.
        /// </summary>
        private int submitNumber;
        /// <summary>
        /// Both properties are null unless a subclass overrides them; FrmClose uses them to choose
        /// the menu entry to deselect and the work mode that allows stopping the device.
        /// </summary>
        protected virtual string AnswerKey { get; }
        protected virtual string AWorkMode { get; }
        public FrmAnswerDetail()
        {
            InitializeComponent();
            this.Load += new EventHandler(FrmAnswerDetail_Load); 
            // InitFrm is virtual and called from the constructor, so a subclass override runs
            // before that subclass's own constructor body.
            InitFrm();
        }
        protected virtual void InitFrm()
        {
            this.BackColor = Color.White;
        }

        void FrmAnswerDetail_Load(object sender, EventArgs e)
        {
            // Handlers are attached on Load and detached in OnClosed, so a form that is never
            // shown never subscribes.
            RegisterEvent();
            BindStudents();
        }

        private void BindStudents()
        {
            GetStudentListCompleted();
        }

        void RegisterEvent()
        {
            AppService.submitAnswer += SubmitAnswerHandle;   
            AppService.GetAnsweredList += GetAnsweredList;
        }

        public void UnregisterEvent()
        {
            AppService.submitAnswer -= SubmitAnswerHandle;
            AppService.GetAnsweredList -= GetAnsweredList;
        }

        /// <summary>
        /// Lays tiles out left to right, 129 px apart from x = 49, and wraps to a new row 52 px
        /// lower when fewer than 129 px remain inside the width minus a 98 px margin. Example with
        /// Width 500: the usable width is 402, so tiles go at sumWidth 0, 129 and 258; at 387 only
        /// 15 px remain, so the fourth tile starts row two at (49, 78).
        /// </summary>
        void GetStudentListCompleted()
        {
            int initialTheLeft = 1;
            int initialInitialTerms = 1;
            int sumWidth = 0; //lbl总宽度
                foreach (Student item in GlobalVariant.CurrentClass.studentList)
                {
                    // Load runs on the UI thread, so Invoke executes the lambda at once and the
                    // captured counters are updated before initialTheLeft is incremented below.
                    this.Invoke(new Action(() =>
                    {
                        Label lblStudentName = new Label();
                        // SubmitAnswerHandle finds a student's tile by this card id name.
                        lblStudentName.Name = item.card_id;
                        lblStudentName.ForeColor = Color.White;
                        lblStudentName.TextAlign = ContentAlignment.MiddleCenter;
                        lblStudentName.Text = item.student_name;
                        lblStudentName.BackColor = ColorTranslator.FromHtml("#acacac");
                        if (sumWidth < this.Width - 98 && (this.Width - 98) - sumWidth >= 129)
                        {
                            if (initialInitialTerms == 1)
                            {
                                lblStudentName.Location = new Point(49 + 129 * (initialTheLeft - 1), 26);
                            }
                            else
                            {
                                lblStudentName.Location = new Point(49 + 129 * (initialTheLeft - 1), 26 + 52 * (initialInitialTerms - 1));
                            }
                            sumWidth += 129;
                        }
                        else
                        {
                            // Wrapping resets the column to 1; the increment after Invoke then
                            // moves the next tile to column 2.
                            sumWidth = 0;
                            initialInitialTerms++;
                            initialTheLeft = 1;
                            lblStudentName.Location = new Point(49 + 129 * (initialTheLeft - 1), 26 + 52 * (initialInitialTerms - 1));
                            sumWidth += 129;
                        }
                        lblStudentName.Font = new Font("微软雅黑", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
                        lblStudentName.AutoSize = false;
                        lblStudentName.Size = new Size(107, 36);
                        this.Controls.Add(lblStudentName);
                    }));
                    initialTheLeft++;
                }
        }

        /// <summary>
        /// Controls are only touched on the UI thread; a call from another thread is re-posted with
        /// BeginInvoke and returns. An empty CardID is ignored.
        /// </summary>
        void SubmitAnswerHandle(OriginalAnswerModel answerInfo)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<OriginalAnswerModel>(SubmitAnswerHandle), answerInfo);
                return;
            }
            if (answerInfo.CardID != "")
            {
                if (this.Controls.Find(answerInfo.CardID, true).Count() > 0)
                {
                    Control control = this.Controls.Find(answerInfo.CardID, true)[0];
                    // The green colour doubles as the submitted flag, so a second answer from the
                    // same card neither adds to the count nor triggers the stop again.
                    if (control.BackColor != ColorTranslator.FromHtml("#73bc56"))
                    {
                        control.BackColor = ColorTranslator.FromHtml("#73bc56");
                        submitNumber++;
                        this.Invoke(new Action(() =>
                        {
                            lbSubmitNumber.Text = string.Format("{0}/", submitNumber.ToString());
                        }));

                        // When every student in the class has a green tile, the stop trigger is
                        // called without the user pressing anything.
                        if (submitNumber == GlobalVariant.CurrentClass.studentList.Count)
                        {
                            TriggerStopAnswerClick();
                        }
                    }
                }
                else
                {
                    // A card id with no matching tile is not bound to any student shown here; a
                    // modal notice shows its serial number and the answer is dropped.
                    using (var msgDlg = new MessageBoxDlg())
                    {
                        msgDlg.InitialData(string.Format("发现新答题器设备，该答题器未与学生绑定。请绑定！答题器序列号：{0}", answerInfo.CardID), "提示", MessageBoxButtons.OK, MessageBoxDlgIcon.Asterisk, true);
                        msgDlg.StartPosition = FormStartPosition.CenterScreen;
                        msgDlg.ShowDialog();
                        return;
                    }
                }
            }
        }

        protected override void btnClose_Click(object sender, EventArgs e)
        {
            base.btnClose_Click(sender, e);
        }

        /// <summary>
        /// The list from the event replaces the service's list wholesale; btnStopAnswer_Click reads
        /// it when the session is stopped.
        /// </summary>
        private void GetAnsweredList(List<AnswerModel> answerList)
        {
            answerDeviceService.AnswersList = new List<AnswerModel>();
            answerDeviceService.AnswersList = answerList;
        }

        protected override void btnStopAnswer_Click(object sender, EventArgs e)
        {
            try
            {
                answerDeviceService.AnswerDevice.StopAnswer();
                answerDeviceService.EndTime = DateTime.Now.ToLocalTime().ToString();
                // Only entries with AnswerStatus "1" count as answered; they are mapped to Student
                // objects so that Except with StudentComparer can subtract them from the class
                // roster.
                var answersStuInfoList = answerDeviceService.AnswersList.Where(a => a.AnswerStatus == "1").Select(a => new Core.Interface.Model.Student()
                {
                    card_id = a.CardID,
                    student_name = a.StudentName,
                    student_num = a.StudentNumber,
                    student_id = a.StudentID
                }).ToList();
                var unAnswerStuInfoList = GlobalVariant.CurrentClass.studentList.Except(answersStuInfoList, new StudentComparer()).ToList();
                var handledAnswersList = answerDeviceService.AnswersList.FindAll(a => a.AnswerStatus == "1");
                // Each student without an answer gets a placeholder row with status "0", cost "0"
                // and the not-submitted text, so the result list covers the whole class.
                unAnswerStuInfoList.ForEach(un => handledAnswersList.Add(new AnswerModel()
                {
                    Answer = "未提交",
                    AnswerStatus = "0",
                    CardID = un.card_id,
                    CostTime = "0",
                    QuestionType = GlobalVariant.CurrentWorkMode,
                    StudentName = un.student_name,
                    StudentNumber = un.student_num,
                    StudentID = un.student_id
                }));
                // The result form is owned by this one, and this form is only hidden, so it stays
                // alive and subscribed until it is closed.
                var FrmAnswerResult = ShowAnswerResultWin(handledAnswersList, answersStuInfoList.Count.ToString(), unAnswerStuInfoList.Count.ToString());
                FrmAnswerResult.Owner = this;
                FrmAnswerResult.Show();
                this.Hide();
            }
            catch (Exception ex)
            {
                // Any failure while stopping or building the list is only logged, and this form
                // then stays visible.
                Logger.Log.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Subclasses override this to open their own result form type with the same data.
        /// </summary>
        protected virtual FrmAnswerResult ShowAnswerResultWin(List<AnswerModel> handledAnswersList, string answeredStudentsCount, string unansweredStudentsCount)
        {
            return new FrmAnswerResult(handledAnswersList, answeredStudentsCount, unansweredStudentsCount);
        }

        private void FrmClose()
        {
            // The device is stopped only while the global work mode still matches this form, so a
            // session running under another work mode is left alone.
            if (GlobalVariant.CurrentWorkMode == this.AWorkMode)
            {
                answerDeviceService.AnswerDevice.StopAnswer();
            }
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new StateManager.Interface.Model.MenuInfo()
            {
                Key = this.AnswerKey,
                SyncInfo = new StateManager.Interface.Model.SyncInfo()
                {
                    Selected = false
                }
            });
        }

        /// <summary>
        /// The base close runs first; unregistering the static events next stops the service from
        /// calling into the closed form and holding a reference to it.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            UnregisterEvent();
            FrmClose();
        }
    }
}
