namespace TeldaRia.App.AskQuestion
{
    partial class FrmAskQuestion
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAskQuestion));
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
            // FrmAskQuestion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(570, 442);
            this.Name = "FrmAskQuestion";
            this.Text = "提问";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
