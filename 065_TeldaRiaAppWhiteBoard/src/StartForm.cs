/*
 * Hidden host form: fully transparent, minimized and kept off the taskbar. It acts as the
 * single-instance enforcer and owns the MainWindow. The public constructors chain down to the
 * private one, which runs the designer setup. On Load it imports the start path and closes itself
 * if the import fails or the board window closes, which ends Program's message loop. Messages from
 * later launches insert pages, and a new launch brings the board forward. Application exit also
 * closes the board.
 */
using SingleInstancing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia.App.WhiteBoard
{
    public class StartForm : Form, ISingleInstanceEnforcer
    {
        /// <summary>
        /// 启动白板窗口
        /// </summary>
        /// <param name="importPath"></param>
        /// <param name="userDir"></param>
        public StartForm(string importPath, string userDir) : this(importPath)
        {
            // Only this constructor creates whiteBoard. With the one-argument constructor it stays
            // null, and the `?.` calls below then do nothing.
            whiteBoard = new MainWindow(userDir);
            Application.ApplicationExit += Application_ApplicationExit;
        }

        private void Application_ApplicationExit(object sender, EventArgs e)
        {
            whiteBoard.Close();
        }

        public StartForm(string importPath) : this()
        {
            _importPath = importPath;
        }

        private MainWindow whiteBoard = null;
        private string _importPath = null;
        private IContainer components = null;
        private StartForm()
        {
            InitializeComponent();
            // The window is capped at the primary screen's working area.
            this.MaximumSize = Screen.PrimaryScreen.WorkingArea.Size;
            this.WindowState = FormWindowState.Minimized;
            this.ShowIcon = false;
        }

        public void OnMessageReceived(MessageEventArgs e)
        {
            // The message text is used as a file path and inserted as a new page.
            string str = e.Message.ToString();
            whiteBoard?.InsertPage(str);
        }

        public void OnNewInstanceCreated(EventArgs e)
        {
            if (whiteBoard != null)
                whiteBoard.ShowWindow();
        }

        /// <summary>
        /// 启动完成后接收上传文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartForm_Load(object sender, EventArgs e)
        {
            try
            {
                // With an empty path, no close hook is attached and nothing is imported, so the
                // form stays open until the application exits.
                if (string.IsNullOrWhiteSpace(_importPath))
                    return;

                // The closed event can arrive off the UI thread. Invoke runs Close on the form's
                // own thread, and closing this main form ends Application.Run.
                whiteBoard.OnWindowClosed += (s, ea) =>
                {
                    if (this == null)
                        return;
                    this.Invoke(new Action(() =>
                    {
                        Close();
                    }));
                };

                // Only an explicit false closes the form. When whiteBoard is null, `null == false`
                // evaluates to false and the form stays open.
                if (whiteBoard?.ImportPages(_importPath) == false)
                    Close();
            }
            catch
            {
            }
        }

        // 清理所有正在使用的资源。
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码 
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StartForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Name = "StartForm";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "StartForm";
            this.Load += new System.EventHandler(this.StartForm_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }

}
