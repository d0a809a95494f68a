namespace TeldaRia.View.Login
{
    partial class FrmPassword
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

        private void InitializeComponent()
        {
            this.wbNavigate = new TeldaRia.Core.Control.Controls.Browser.WebBrowserEx();
            this.pnlContent = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pbxClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pspliter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctIco)).BeginInit();
            this.pnlContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbxClose
            // 
            this.pbxClose.Location = new System.Drawing.Point(701, 12);
            // 
            // pspliter
            // 
            this.pspliter.Location = new System.Drawing.Point(688, 0);
            // 
            // btnIco
            // 
            this.btnIco.FlatAppearance.BorderSize = 0;
            this.btnIco.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.btnIco.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnIco.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnIco.Location = new System.Drawing.Point(224, 8);
            // 
            // wbNavigate
            // 
            this.wbNavigate.Location = new System.Drawing.Point(6, 6);
            this.wbNavigate.Margin = new System.Windows.Forms.Padding(0);
            this.wbNavigate.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbNavigate.Name = "wbNavigate";
            this.wbNavigate.ScrollBarsEnabled = false;
            this.wbNavigate.Size = new System.Drawing.Size(718, 392);
            this.wbNavigate.TabIndex = 0;
            this.wbNavigate.Url = new System.Uri("", System.UriKind.Relative);
            // 
            // pnlContent
            // 
            this.pnlContent.BackColor = System.Drawing.Color.FromArgb(247, 251, 251);
            this.pnlContent.Controls.Add(this.wbNavigate);
            this.pnlContent.Location = new System.Drawing.Point(5, 63);
            this.pnlContent.Margin = new System.Windows.Forms.Padding(0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(730, 404);
            this.pnlContent.TabIndex = 5;
            this.pnlContent.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlContent_Paint);
            // 
            // FrmPassword
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(93, 179, 171);
            this.ClientSize = new System.Drawing.Size(740, 472);
            this.Controls.Add(this.pnlContent);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("微软雅黑", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "FrmPassword";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.StrokeColor = System.Drawing.Color.Black;
            this.Text = "找回密码";
            this.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.TopColor = System.Drawing.Color.FromArgb(93, 179, 171);
            this.TopHeight = 62;
            this.Load += new System.EventHandler(this.FrmPassword_Load);
            this.Controls.SetChildIndex(this.btnIco, 0);
            this.Controls.SetChildIndex(this.pctIco, 0);
            this.Controls.SetChildIndex(this.pbxClose, 0);
            this.Controls.SetChildIndex(this.pspliter, 0);
            this.Controls.SetChildIndex(this.pnlContent, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pbxClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pspliter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctIco)).EndInit();
            this.pnlContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private TeldaRia.Core.Control.Controls.Browser.WebBrowserEx wbNavigate;
        private System.Windows.Forms.Panel pnlContent;
    }
}
