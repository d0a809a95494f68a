namespace TeldaRia.App.AnswerDevice
{
    partial class FrmFloat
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
            this.picFloat = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picFloat)).BeginInit();
            this.SuspendLayout();
            // 
            // picFloat
            // 
            this.picFloat.Location = new System.Drawing.Point(12, 12);
            this.picFloat.Name = "picFloat";
            this.picFloat.Size = new System.Drawing.Size(100, 50);
            this.picFloat.TabIndex = 0;
            this.picFloat.TabStop = false;
            this.picFloat.Click += new System.EventHandler(this.picFloat_Click);
            // 
            // FrmFloat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(378, 436);
            this.Controls.Add(this.picFloat);
            this.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "FrmFloat";
            this.Text = "FrmFloat";
            ((System.ComponentModel.ISupportInitialize)(this.picFloat)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox picFloat;
    }
}
