namespace TeldaRia.App.AnswerDevice
{
    partial class FrmQuizBase
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.pnl_Content = new System.Windows.Forms.Panel();
            this.lblQuestionNum = new System.Windows.Forms.Label();
            this.btn_Min = new TeldaRia.Core.Control.Controls.Button.ButtonEx();
            this.rebtnClose = new TeldaRia.Core.Control.Controls.Button.ButtonEx();
            this.SuspendLayout();
            // 
            // pnl_Content
            // 
            this.pnl_Content.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl_Content.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.pnl_Content.Location = new System.Drawing.Point(0, 0);
            this.pnl_Content.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.pnl_Content.Name = "pnl_Content";
            this.pnl_Content.Size = new System.Drawing.Size(368, 173);
            this.pnl_Content.TabIndex = 5;
            // 
            // lblQuestionNum
            // 
            this.lblQuestionNum.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblQuestionNum.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(144)))), ((int)(((byte)(9)))));
            this.lblQuestionNum.Name = "lblQuestionNum";
            this.lblQuestionNum.Size = new System.Drawing.Size(100, 24);
            this.lblQuestionNum.Text = "题 号：";
            this.lblQuestionNum.Visible = false;
            // 
            // btn_Min
            // 
            this.btn_Min.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Min.BackColor = System.Drawing.Color.Transparent;
            this.btn_Min.DownBackColor = System.Drawing.Color.Transparent;
            this.btn_Min.DownFontColor = System.Drawing.Color.Transparent;
            this.btn_Min.DownImage = null;
            this.btn_Min.EnabledFalseForeColor = System.Drawing.Color.White;
            this.btn_Min.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btn_Min.FlatAppearance.BorderSize = 0;
            this.btn_Min.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.btn_Min.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Min.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Min.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Min.ForeColor = System.Drawing.Color.Transparent;
            this.btn_Min.HandleEvent = true;
            this.btn_Min.HoverFontColor = System.Drawing.Color.Black;
            this.btn_Min.HoverImage = null;
            this.btn_Min.IsDefault1 = false;
            this.btn_Min.Location = new System.Drawing.Point(229, 174);
            this.btn_Min.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btn_Min.Mode = false;
            this.btn_Min.Name = "btn_Min";
            this.btn_Min.NormalBackColor = System.Drawing.Color.Transparent;
            this.btn_Min.NormalFontColor = System.Drawing.Color.Transparent;
            this.btn_Min.NormalImage = null;
            this.btn_Min.Selected = false;
            this.btn_Min.SelectedFontColor = System.Drawing.Color.Transparent;
            this.btn_Min.SelectedImage = null;
            this.btn_Min.Size = new System.Drawing.Size(38, 35);
            this.btn_Min.TabIndex = 6;
            this.btn_Min.UseVisualStyleBackColor = false;
            this.btn_Min.Click += new System.EventHandler(this.btn_Min_Click);
            // 
            // rebtnClose
            // 
            this.rebtnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.rebtnClose.BackColor = System.Drawing.Color.Transparent;
            this.rebtnClose.DownBackColor = System.Drawing.Color.Transparent;
            this.rebtnClose.DownFontColor = System.Drawing.Color.Transparent;
            this.rebtnClose.DownImage = null;
            this.rebtnClose.EnabledFalseForeColor = System.Drawing.Color.White;
            this.rebtnClose.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.rebtnClose.FlatAppearance.BorderSize = 0;
            this.rebtnClose.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.rebtnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.rebtnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.rebtnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rebtnClose.ForeColor = System.Drawing.Color.Transparent;
            this.rebtnClose.HandleEvent = true;
            this.rebtnClose.HoverFontColor = System.Drawing.Color.Black;
            this.rebtnClose.HoverImage = null;
            this.rebtnClose.IsDefault1 = false;
            this.rebtnClose.Location = new System.Drawing.Point(303, 174);
            this.rebtnClose.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.rebtnClose.Mode = false;
            this.rebtnClose.Name = "rebtnClose";
            this.rebtnClose.NormalBackColor = System.Drawing.Color.Transparent;
            this.rebtnClose.NormalFontColor = System.Drawing.Color.Transparent;
            this.rebtnClose.NormalImage = null;
            this.rebtnClose.Selected = false;
            this.rebtnClose.SelectedFontColor = System.Drawing.Color.Transparent;
            this.rebtnClose.SelectedImage = null;
            this.rebtnClose.Size = new System.Drawing.Size(38, 35);
            this.rebtnClose.TabIndex = 7;
            this.rebtnClose.UseVisualStyleBackColor = false;
            this.rebtnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FrmQuizBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(5F, 9F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(368, 210);
            this.Controls.Add(this.lblQuestionNum);
            this.Controls.Add(this.btn_Min);
            this.Controls.Add(this.rebtnClose);
            this.Controls.Add(this.pnl_Content);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "FrmQuizBase";
            this.Text = "提问";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Frm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Frm_FormClosed);
            this.ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.Panel pnl_Content;
        protected TeldaRia.Core.Control.Controls.Button.ButtonEx btn_Min;
        protected TeldaRia.Core.Control.Controls.Button.ButtonEx rebtnClose;
        protected System.Windows.Forms.Label lblQuestionNum;
    }
}
