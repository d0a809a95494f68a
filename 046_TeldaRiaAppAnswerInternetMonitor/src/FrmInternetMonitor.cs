/*
 * Shows the interconnect monitoring form for the current class and passes each answer submitted
 * from a student's card on to the embedded web page. The constructor subscribes SubmitAnswer and
 * GetAnsweredList to static AppService events, and the FormClosed handler removes them again.
 * Closing through the close button also stops answering on the device and marks the module's menu
 * entry as not selected. SubmitAnswer finds the student by card ID, builds an answered AnswerModel
 * and calls the page's internetMonitoring script with it as JSON. The base form pushes the initial
 * roster when it loads.
 */
using System.Windows.Forms;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.App.AnswerInternetMonitor.Models;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.App.AnswerDevice.Models;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


using Newtonsoft.Json;


namespace TeldaRia.App.AnswerInternetMonitor
{
    /// <summary>
    /// 互联监控主窗体，包含Division布署
    /// </summary>
    public class FrmInternetMonitor : FrmInternetMonitorBase
    {
        /// <summary>
        /// el-ui的数据模型
        /// </summary>
        private InternetMonitorModel IMModel = null;

        /// <summary>
        /// 设计器所需的变量
        /// </summary>
        private IContainer components = null;

        public FrmInternetMonitor()
        {
            this.InitializeComponent();
            this.Text = "互联监控详情";
            // Handlers are attached from construction, before the form is shown, and detached when
            // it closes, however it is closed.
            this.RegisterEvent();
            this.FormClosed += (s, e) => this.UnregisterEvent();
        }

        /// <summary>
        /// 初始化绑定数据模型IMModel，来自当前班级下的学生列表
        /// </summary>
        private void InitData()
        {
            // Builds the roster model from GlobalVariant.CurrentClass. SumStudents holds the count
            // as a string, so a class of 30 students gives "30" and 30 entries, each unanswered
            // with status "0", an empty answer and cost time "0".
            List<Student> stuList = GlobalVariant.CurrentClass.studentList;
            this.IMModel = new InternetMonitorModel();
            this.IMModel.ClassId = GlobalVariant.CurrentClass.class_id;
            this.IMModel.SumStudents = stuList.Count.ToString();
            this.IMModel.ClassName = GlobalVariant.CurrentClass.class_name;
            this.IMModel.StudentsList = new List<AnswerModel>();
            foreach (var item in stuList)
            {
                this.IMModel.StudentsList.Add(new AnswerModel() { Answer = "", AnswerStatus = "0", CardID = item.card_id, CostTime = "0", QuestionType = "InternetMonitor", StudentName = item.student_name, StudentNumber = item.student_num, StudentID = item.student_id });
            }
        }

        /// <summary>
        /// 关闭按钮单击事件，.NET自动绑定，请不要手动再绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void btnClose_Click(object sender, EventArgs e)
        {
            // The base handler already calls Close; FrmClose then stops the device session,
            // removes the handlers and updates the menu state.
            base.btnClose_Click(sender, e);
            this.FrmClose();
        }

        /// <summary>
        /// closing前动作
        /// </summary>
        private void FrmClose()
        {
            //1 发 结束作答
            AppService.Instance.AnswerDevice.StopAnswer();
            //2 解绑事件
            this.UnregisterEvent();
            //3 通知主视图
            // Sets the AnswerInternetMonitor menu entry to not selected, so the main view shows
            // the module as stopped.
            Core.Common.ButtonStateManager.Instance.StateManager.Value.ChangeState(new StateManager.Interface.Model.MenuInfo
            {
                Key = "AnswerInternetMonitor",
                SyncInfo = new StateManager.Interface.Model.SyncInfo
                {
                    Selected = false
                }
            });
            this.Close();
        }

        #region 事件

        /// <summary>
        /// 绑定事件
        /// </summary>
        private void RegisterEvent()
        {
            // These are static events, so every subscription has to be matched by a removal or the
            // closed form keeps receiving answers.
            AppService.submitAnswer += SubmitAnswer;
            AppService.GetAnsweredList += GetAnsweredList;
        }

        /// <summary>
        /// 解绑事件
        /// </summary>
        private void UnregisterEvent()
        {
            // This can run twice, from FrmClose and from FormClosed; removing a delegate that is
            // no longer subscribed does nothing, so the second call is harmless.
            AppService.submitAnswer -= SubmitAnswer;
            AppService.GetAnsweredList -= GetAnsweredList;
        }

        /// <summary>
        /// 提交一条答案
        /// </summary>
        /// <param name="answerInfo"></param>
        private void SubmitAnswer(OriginalAnswerModel answerInfo)
        {
            // Looks the card up in the current class only; an answer from a card that is not in
            // the class is dropped without any output, and if a card ID appears twice the first
            // student wins.
            Student currentStudent = GlobalVariant.CurrentClass.studentList.FirstOrDefault(stu => stu.card_id == answerInfo.CardID);
            if (currentStudent != null)
            {
                // AnswerStatus "1" marks the student as answered, against "0" in the initial
                // roster; CostTime is always sent as "0".
                var stuAnswerInfo = new AnswerModel() { Answer = answerInfo.Answer, AnswerStatus = "1", CardID = answerInfo.CardID, CostTime = "0", QuestionType = "InternetMonitor", StudentName = currentStudent.student_name, StudentNumber = currentStudent.student_num, StudentID = currentStudent.student_id };
                var stuAnswerInfoJson = JsonConvert.SerializeObject(stuAnswerInfo);

                try
                {
                    // The JSON text is serialized a second time, which turns it into a quoted and
                    // escaped JavaScript string literal, so {"Answer":"A"} arrives as
                    // "{\"Answer\":\"A\"}" and the page receives a string, not an object.
                    this.browserView.InvokeScript("internetMonitoring(" + JsonConvert.SerializeObject(stuAnswerInfoJson) + ")");
                }
                catch (Exception ex)
                {
                    // The exception is written to the console and then rethrown to whoever raised
                    // the submitAnswer event.
                    Console.WriteLine(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// 题目绘制结束
        /// </summary>
        /// <param name="answerList"></param>
        private void GetAnsweredList(List<AnswerModel> answerList)
        {
        }
        #endregion

        /// <summary>
        ///  清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer container; base.Dispose releases everything the base form
            // owns.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法，不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "FrmAnswerResult";
        }
        #endregion
    }
}
