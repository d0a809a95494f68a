/*
 * Base form that hosts an embedded browser view, loads the student link check page, and then sends
 * the current class roster as JSON to the page's internetMonitoring function. On load it sets the
 * window state, runs the base load, inserts and navigates the browser, and only then starts the
 * roster push on a background thread. The UI thread is therefore not blocked while the push waits
 * for the browser. Before invoking the script, the push waits for the CEF browser to exist, pauses
 * one second and checks that the form is still alive.
 */
using System.Windows.Forms;
using TeldaRia.App.AnswerDevice;
using TeldaRia.App.AnswerInternetMonitor.Models;
using TeldaRia.Core.Common;
using static TeldaRia.Core.Common.Logger;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Interface.View;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.App.AnswerDevice.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;


using Newtonsoft.Json;
using Xilium.CefGlue.WindowsForms;


namespace TeldaRia.App.AnswerInternetMonitor
{
    /// <summary>
    /// 互联监控基类窗体，Division组件可添加在此Form
    /// </summary>
    public class FrmInternetMonitorBase : FrmQuizBase
    {
        /// <summary>
        /// 设计器所需的变量
        /// </summary>
        private IContainer components = null;
        public FrmInternetMonitorBase()
        {
            InitializeComponent();
        }
        protected override void Frm_Load(object sender, EventArgs e)
        {
            // The push is started last, after the browser view has been inserted and navigation
            // has begun, because it waits on that browser.
            base.SetWindowState();
            base.Frm_Load(sender, e);
            ShowWebPage();
            this.InitInternetMonitorWebPage();
        }

        /// <summary>
        /// 加载Web页面 并刷新
        /// </summary>
        private void ShowWebPage()
        {
            // The browse view is keyed by the runtime type name, so a derived form passes its own
            // fully qualified name, not this base class's.
            var calssName = this.GetType().ToString();
            this.InsertBrowseView(calssName);
            base.uriAbsolutePath = "assets://AnswerDevice/checkStudentsLink.html";

            base.NavigateHttpUri();
        }

        /// <summary>
        /// 关闭按钮单击事件，.NET自动绑定，请不要手动再绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void btnClose_Click(object sender, EventArgs e)
        {
            // Only closes the form; FrmInternetMonitor overrides this to also stop answering and
            // update the menu state.
            this.Close();
        }

        /// <summary>
        /// 初始化互联监控web页面
        /// </summary>
        private void InitInternetMonitorWebPage()
        {
            Action pushAnswersList = new Action(InitMonitorWebPage);
            // BeginInvoke runs InitMonitorWebPage on a thread pool thread. EndInvoke in the
            // callback rethrows any exception it raised, and that exception is logged here.
            pushAnswersList.BeginInvoke(callback =>
            {
                try
                {
                    pushAnswersList.EndInvoke(callback);
                }
                catch (Exception ex)
                {
                    Log.Error($"初始化互联监控web页面时异常.", ex);
                }

            }, null);
        }

        /// <summary>
        /// 向web页面推送响应数据。
        /// </summary>
        private void InitMonitorWebPage()
        {
            // Same roster as FrmInternetMonitor's InitData: one unanswered entry per student in
            // the current class.
            List<Student> stuList = GlobalVariant.CurrentClass.studentList;
            var IMModel = new InternetMonitorModel();
            IMModel.ClassId = GlobalVariant.CurrentClass.class_id;
            IMModel.ClassName = GlobalVariant.CurrentClass.class_name;
            IMModel.SumStudents = stuList.Count.ToString();
            IMModel.StudentsList = new List<AnswerModel>();
            foreach (var item in stuList)
            {
                IMModel.StudentsList.Add(new AnswerModel() { Answer = "", AnswerStatus = "0", CardID = item.card_id, CostTime = "0", QuestionType = "InternetMonitor", StudentName = item.student_name, StudentNumber = item.student_num, StudentID = item.student_id });
            }
            var jsondata = Newtonsoft.Json.JsonConvert.SerializeObject(IMModel);
            // Gives up if the window handle does not exist yet, the form is closing or disposed,
            // or there is no browser view.
            if (!IsHandleCreated || IsDisposed || Disposing || browserView == null)
            {
                return;
            }

            var browser = browserView.View as CefWebBrowser;
            try
            {
                // Polls every 100 ms until the underlying CEF browser has been created; any
                // exception during the wait is swallowed and the push goes on.
                while (browser?.Browser == null)
                {
                    //要获取到窗口handle，否则调用Invoke抛异常
                    Log.DebugFormat("等待browser?.Browser ！= null后继续");
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
            }

            // After a fixed one-second pause the form's state is checked again, because the user
            // may have closed it during the waits.
            System.Threading.Thread.Sleep(1000);
            if (!IsHandleCreated || Disposing || IsDisposed)
            {
                return;
            }
            // Double serialization, as in SubmitAnswer, so the page receives the roster JSON as a
            // string argument.
            browserView.InvokeScript("internetMonitoring(" + JsonConvert.SerializeObject(jsondata) + ")");

        }

        /// <summary>
        ///  清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmInternetMonitorBase));
            this.SuspendLayout();
            // 
            // pnl_Content
            // 
            this.pnl_Content.Size = new System.Drawing.Size(570, 404);
            // 
            // btn_Min
            // 
            this.btn_Min.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btn_Min.FlatAppearance.BorderSize = 0;
            this.btn_Min.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.btn_Min.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Min.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Min.Location = new System.Drawing.Point(493, 12);
            // 
            // rebtnClose
            // 
            this.rebtnClose.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.rebtnClose.FlatAppearance.BorderSize = 0;
            this.rebtnClose.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.rebtnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.rebtnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.rebtnClose.Location = new System.Drawing.Point(531, 12);
            // 
            // FrmAnswerResultBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(570, 442);
            this.Name = "FrmAnswerResultBase";
            this.Text = "作答详情";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
