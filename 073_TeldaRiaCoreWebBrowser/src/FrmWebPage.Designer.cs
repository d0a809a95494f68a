using System.Drawing;
using System.Windows.Forms;
using TeldaRia.Core.Control.Controls.Button;

namespace TeldaRia.Core.WebBrowser
{
    partial class FrmWebPage
    {
        private System.ComponentModel.IContainer components;
        private Panel pnlContent;
        private ButtonEx btnClose;
        private ButtonEx btnMin;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlContent = new Panel();
            this.btnClose = new ButtonEx();
            this.btnMin = new ButtonEx();
            this.SuspendLayout();
            // 
            // pnlContent
            // 
            this.pnlContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlContent.Location = new Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new Size(1152, 662);
            this.pnlContent.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.BackColor = Color.Transparent;
            this.btnClose.DownBackColor = Color.Transparent;
            this.btnClose.DownFontColor = Color.Transparent;
            this.btnClose.DownImage = null;
            this.btnClose.EnabledFalseForeColor = Color.White;
            this.btnClose.FlatAppearance.BorderColor = Color.White;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.CheckedBackColor = Color.Transparent;
            this.btnClose.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.btnClose.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.ForeColor = Color.Transparent;
            this.btnClose.HandleEvent = true;
            this.btnClose.HoverFontColor = Color.Black;
            this.btnClose.HoverImage = null;
            this.btnClose.IsDefault1 = false;
            this.btnClose.Location = new Point(1087, 667);
            this.btnClose.Margin = new Padding(2);
            this.btnClose.Mode = false;
            this.btnClose.Name = "btnClose";
            this.btnClose.NormalBackColor = Color.Transparent;
            this.btnClose.NormalFontColor = Color.Transparent;
            this.btnClose.NormalImage = null;
            this.btnClose.Selected = false;
            this.btnClose.SelectedFontColor = Color.Transparent;
            this.btnClose.SelectedImage = null;
            this.btnClose.Size = new Size(38, 35);
            this.btnClose.TabIndex = 7;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // btnMin
            // 
            this.btnMin.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnMin.BackColor = Color.Transparent;
            this.btnMin.DownBackColor = Color.Transparent;
            this.btnMin.DownFontColor = Color.Transparent;
            this.btnMin.DownImage = null;
            this.btnMin.EnabledFalseForeColor = Color.White;
            this.btnMin.FlatAppearance.BorderColor = Color.White;
            this.btnMin.FlatAppearance.BorderSize = 0;
            this.btnMin.FlatAppearance.CheckedBackColor = Color.Transparent;
            this.btnMin.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.btnMin.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.btnMin.FlatStyle = FlatStyle.Flat;
            this.btnMin.ForeColor = Color.Transparent;
            this.btnMin.HandleEvent = true;
            this.btnMin.HoverFontColor = Color.Black;
            this.btnMin.HoverImage = null;
            this.btnMin.IsDefault1 = false;
            this.btnMin.Location = new Point(1030, 667);
            this.btnMin.Margin = new Padding(2);
            this.btnMin.Mode = false;
            this.btnMin.Name = "btnMin";
            this.btnMin.NormalBackColor = Color.Transparent;
            this.btnMin.NormalFontColor = Color.Transparent;
            this.btnMin.NormalImage = null;
            this.btnMin.Selected = false;
            this.btnMin.SelectedFontColor = Color.Transparent;
            this.btnMin.SelectedImage = null;
            this.btnMin.Size = new Size(38, 35);
            this.btnMin.TabIndex = 7;
            this.btnMin.UseVisualStyleBackColor = false;
            this.btnMin.Click += new System.EventHandler(this.BtnMin_Click);
            // 
            // FrmWebPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1152, 711);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnMin);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FrmWebPage";
            this.Text = "FrmWebPage";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }
    }
}
