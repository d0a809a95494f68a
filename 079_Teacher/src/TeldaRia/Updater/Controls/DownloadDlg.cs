/*
 * Shows a borderless, centred form with a caption and a progress bar. Callers set the Progress
 * property, which moves the bar update onto the bar's thread when needed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TeldaRia.Updater.Common.Extension;

namespace TeldaRia.Updater.Controls
{
    public class DownloadDlg : Form
    {
        private ProgressBar probar;
        private Label label1;
        private int _progress = 0;
        /// <summary>
        /// Stores the value first. It then invokes onto the bar's thread when
        /// ControlEx.GetValidlHandle passes and InvokeRequired is true, and otherwise assigns on
        /// the calling thread. ProgressBar throws for values outside Minimum to Maximum, which
        /// default to 0 to 100.
        /// </summary>
        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                if (ControlEx.GetValidlHandle(probar) && probar.InvokeRequired)
                    probar.Invoke(new MethodInvoker(() => { 
                        probar.Value = _progress;
                    }));
                else
                    probar.Value = _progress;
            }
        }

        public DownloadDlg()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private IContainer components = null;

        private void InitializeComponent()
        {
            this.probar = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // probar
            // 
            this.probar.Location = new System.Drawing.Point(27, 60);
            this.probar.Name = "probar";
            this.probar.Size = new System.Drawing.Size(258, 26);
            this.probar.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.Location = new System.Drawing.Point(27, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(114, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "更新程序下载：";
            // 
            // DownloadDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(313, 105);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.probar);
            this.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DownloadDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Download";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
