namespace TeldaRia.App.AnswerDevice
{
    partial class FrmAnswerBase
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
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
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            this.btnStopAnswer = new System.Windows.Forms.Button();
            this.pnBottom = new System.Windows.Forms.Panel();
            this.lbTips = new TeldaRia.Core.Control.Controls.CustomLabel.LabelEx();
            this.lbSumNumber = new TeldaRia.Core.Control.Controls.CustomLabel.LabelEx();
            this.btnClose = new TeldaRia.Core.Control.Controls.Button.ButtonEx();
            this.lbSubmitNumber = new TeldaRia.Core.Control.Controls.CustomLabel.LabelEx();
            this.btnMin = new TeldaRia.Core.Control.Controls.Button.ButtonEx();
            this.pnBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStopAnswer
            // 
            this.btnStopAnswer.BackColor = System.Drawing.Color.White;
            this.btnStopAnswer.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(144)))), ((int)(((byte)(9)))));
            this.btnStopAnswer.FlatAppearance.BorderSize = 0;
            this.btnStopAnswer.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(144)))), ((int)(((byte)(9)))));
            this.btnStopAnswer.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(144)))), ((int)(((byte)(9)))));
            this.btnStopAnswer.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(144)))), ((int)(((byte)(9)))));
            this.btnStopAnswer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopAnswer.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.btnStopAnswer.ForeColor = System.Drawing.Color.Black;
            this.btnStopAnswer.Location = new System.Drawing.Point(630, 25);
            this.btnStopAnswer.Margin = new System.Windows.Forms.Padding(0);
            this.btnStopAnswer.Name = "btnStopAnswer";
            this.btnStopAnswer.Size = new System.Drawing.Size(126, 36);
            this.btnStopAnswer.TabStop = false;
            this.btnStopAnswer.Text = "结束作答";
            this.btnStopAnswer.UseVisualStyleBackColor = true;
            this.btnStopAnswer.Click += new System.EventHandler(this.btnStopAnswer_Click);
            this.btnStopAnswer.Paint += new System.Windows.Forms.PaintEventHandler(this.btnStopAnswer_Paint);
            // 
            // pnBottom
            // 
            this.pnBottom.Controls.Add(this.lbTips);
            this.pnBottom.Controls.Add(this.lbSumNumber);
            this.pnBottom.Controls.Add(this.btnClose);
            this.pnBottom.Controls.Add(this.lbSubmitNumber);
            this.pnBottom.Controls.Add(this.btnMin);
            this.pnBottom.Controls.Add(this.btnStopAnswer);
            this.pnBottom.Location = new System.Drawing.Point(-1, 148);
            this.pnBottom.Name = "pnBottom";
            this.pnBottom.Size = new System.Drawing.Size(1261, 100);
            this.pnBottom.TabIndex = 6;
            this.pnBottom.Paint += new System.Windows.Forms.PaintEventHandler(this.pnBottom_Paint);
            // 
            // lbTips
            // 
            this.lbTips.AutoSize = true;
            this.lbTips.BorderColor = System.Drawing.Color.Red;
            this.lbTips.FillColor = System.Drawing.Color.Empty;
            this.lbTips.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lbTips.Location = new System.Drawing.Point(19, 36);
            this.lbTips.Margin = new System.Windows.Forms.Padding(0);
            this.lbTips.Name = "lbTips";
            this.lbTips.Size = new System.Drawing.Size(100, 24);
            this.lbTips.TabIndex = 3;
            this.lbTips.Text = "提交人数：";
            // 
            // lbSumNumber
            // 
            this.lbSumNumber.AutoSize = true;
            this.lbSumNumber.BorderColor = System.Drawing.Color.Red;
            this.lbSumNumber.FillColor = System.Drawing.Color.Empty;
            this.lbSumNumber.Font = new System.Drawing.Font("微软雅黑", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lbSumNumber.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.lbSumNumber.Location = new System.Drawing.Point(167, 38);
            this.lbSumNumber.Margin = new System.Windows.Forms.Padding(0);
            this.lbSumNumber.Name = "lbSumNumber";
            this.lbSumNumber.Size = new System.Drawing.Size(56, 27);
            this.lbSumNumber.TabIndex = 5;
            this.lbSumNumber.Text = "20人";
            this.lbSumNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.White;
            this.btnClose.DownBackColor = System.Drawing.Color.White;
            this.btnClose.DownFontColor = System.Drawing.Color.Black;
            this.btnClose.DownImage = null;
            this.btnClose.EnabledFalseForeColor = System.Drawing.Color.White;
            this.btnClose.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            this.btnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.ForeColor = System.Drawing.Color.Black;
            this.btnClose.HandleEvent = true;
            this.btnClose.HoverFontColor = System.Drawing.Color.Black;
            this.btnClose.HoverImage = null;
            this.btnClose.IsDefault1 = false;
            this.btnClose.Location = new System.Drawing.Point(1220, 36);
            this.btnClose.Mode = false;
            this.btnClose.Name = "btnClose";
            this.btnClose.NormalBackColor = System.Drawing.Color.White;
            this.btnClose.NormalFontColor = System.Drawing.Color.Black;
            this.btnClose.NormalImage = null;
            this.btnClose.Selected = false;
            this.btnClose.SelectedFontColor = System.Drawing.Color.Black;
            this.btnClose.SelectedImage = null;
            this.btnClose.Size = new System.Drawing.Size(24, 24);
            this.btnClose.TabStop = false;
            this.btnClose.Text = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lbSubmitNumber
            // 
            this.lbSubmitNumber.AutoSize = true;
            this.lbSubmitNumber.BorderColor = System.Drawing.Color.Red;
            this.lbSubmitNumber.FillColor = System.Drawing.Color.Empty;
            this.lbSubmitNumber.Font = new System.Drawing.Font("微软雅黑", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lbSubmitNumber.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(19)))), ((int)(((byte)(19)))));
            this.lbSubmitNumber.Location = new System.Drawing.Point(116, 39);
            this.lbSubmitNumber.Margin = new System.Windows.Forms.Padding(0);
            this.lbSubmitNumber.Name = "lbSubmitNumber";
            this.lbSubmitNumber.Size = new System.Drawing.Size(33, 27);
            this.lbSubmitNumber.TabIndex = 4;
            this.lbSubmitNumber.Text = "0/";
            this.lbSubmitNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnMin
            // 
            this.btnMin.BackColor = System.Drawing.Color.White;
            this.btnMin.DownBackColor = System.Drawing.Color.White;
            this.btnMin.DownFontColor = System.Drawing.Color.Black;
            this.btnMin.DownImage = null;
            this.btnMin.EnabledFalseForeColor = System.Drawing.Color.White;
            this.btnMin.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnMin.FlatAppearance.BorderSize = 0;
            this.btnMin.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            this.btnMin.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.btnMin.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.btnMin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMin.ForeColor = System.Drawing.Color.Black;
            this.btnMin.HandleEvent = true;
            this.btnMin.HoverFontColor = System.Drawing.Color.Black;
            this.btnMin.HoverImage = null;
            this.btnMin.IsDefault1 = false;
            this.btnMin.Location = new System.Drawing.Point(1177, 37);
            this.btnMin.Mode = false;
            this.btnMin.Name = "btnMin";
            this.btnMin.NormalBackColor = System.Drawing.Color.White;
            this.btnMin.NormalFontColor = System.Drawing.Color.Black;
            this.btnMin.NormalImage = null;
            this.btnMin.Selected = false;
            this.btnMin.SelectedFontColor = System.Drawing.Color.Black;
            this.btnMin.SelectedImage = null;
            this.btnMin.Size = new System.Drawing.Size(24, 24);
            this.btnMin.TabStop = false;
            this.btnMin.Text = "btnMin";
            this.btnMin.UseVisualStyleBackColor = true;
            this.btnMin.Click += new System.EventHandler(this.btnMin_Click);
            // 
            // FrmAnswerBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1260, 250);
            this.Controls.Add(this.pnBottom);
            this.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "FrmAnswerBase";
            this.Text = "FrmAnswerBase";
            this.Load += new System.EventHandler(this.FrmAnswerBase_Load);
            this.pnBottom.ResumeLayout(false);
            this.pnBottom.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnStopAnswer;
        private TeldaRia.Core.Control.Controls.CustomLabel.LabelEx lbTips;
        private TeldaRia.Core.Control.Controls.Button.ButtonEx btnClose;
        private TeldaRia.Core.Control.Controls.Button.ButtonEx btnMin;
        private TeldaRia.Core.Control.Controls.CustomLabel.LabelEx lbSumNumber;
        protected TeldaRia.Core.Control.Controls.CustomLabel.LabelEx lbSubmitNumber;
        private System.Windows.Forms.Panel pnBottom;
    }
}
