using System.Windows.Forms;
using TeldaRia.Core.Control.Controls.Button;

namespace TeldaRia.Updater.Controls
{
	partial class FrmBaseBigMsgDlg
	{
		protected System.Windows.Forms.PictureBox pspliter;
        public ButtonEx btnIco;
        public System.Windows.Forms.PictureBox pctIco;
		public System.Windows.Forms.PictureBox pbxClose;

		#region Windows 窗体设计器生成的代码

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

    



		private void InitializeComponent()
		{
			this.pspliter = new System.Windows.Forms.PictureBox();
			this.pbxClose = new System.Windows.Forms.PictureBox();
			this.pctIco = new System.Windows.Forms.PictureBox();
			this.btnIco = new ButtonEx();
			((System.ComponentModel.ISupportInitialize)(this.pspliter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbxClose)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pctIco)).BeginInit();
			this.SuspendLayout();
			// 
			// pspliter
			// 
			this.pspliter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pspliter.BackColor = System.Drawing.Color.Black;
			this.pspliter.Location = new System.Drawing.Point(233, 0);
			this.pspliter.Name = "pspliter";
			this.pspliter.Size = new System.Drawing.Size(14, 30);
			this.pspliter.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pspliter.TabIndex = 2;
			this.pspliter.TabStop = false;
			this.pspliter.Visible = false;
			// 
			// pbxClose
			// 
			this.pbxClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbxClose.BackColor = System.Drawing.Color.Transparent;
			this.pbxClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pbxClose.Location = new System.Drawing.Point(272, 15);
			this.pbxClose.Name = "pbxClose";
			this.pbxClose.Size = new System.Drawing.Size(15, 15);
			this.pbxClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbxClose.TabIndex = 1;
			this.pbxClose.TabStop = false;
            this.pbxClose.Click += new System.EventHandler(this.pbxClose_Click);
			// 
			// pctIco
			// 
	        this.pctIco.BackColor = System.Drawing.Color.Transparent;
	        this.pctIco.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	        this.pctIco.Location = new System.Drawing.Point(16, 19);
	        this.pctIco.Name = "pctIco";
	        this.pctIco.Size = new System.Drawing.Size(15, 17);
	        this.pctIco.TabIndex = 4;
	        this.pctIco.TabStop = false;
	        this.pctIco.Visible = false;
			// 
			// btnIco
			// 
			this.btnIco.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnIco.BackColor = System.Drawing.Color.Transparent;
            this.btnIco.DownBackColor = System.Drawing.Color.Transparent;
			this.btnIco.DownFontColor = System.Drawing.Color.Black;
			this.btnIco.DownImage = null;
			this.btnIco.FlatAppearance.BorderSize = 0;
			this.btnIco.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
			this.btnIco.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.btnIco.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.btnIco.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnIco.ForeColor = System.Drawing.Color.Black;
			this.btnIco.HandleEvent = true;
			this.btnIco.HoverFontColor = System.Drawing.Color.Black;
			this.btnIco.HoverImage = null;
			this.btnIco.IsDefault1 = false;
			this.btnIco.Location = new System.Drawing.Point(250, 8);
			this.btnIco.Mode = false;
			this.btnIco.Name = "btnIco";
            this.btnIco.NormalBackColor = System.Drawing.Color.Transparent;
			this.btnIco.NormalFontColor = System.Drawing.Color.Black;
			this.btnIco.NormalImage = null;
			this.btnIco.Selected = false;
			this.btnIco.SelectedFontColor = System.Drawing.Color.Black;
			this.btnIco.SelectedImage = null;
			this.btnIco.Size = new System.Drawing.Size(16, 16);
			this.btnIco.TabIndex = 3;
			this.btnIco.TabStop = false;
			this.btnIco.UseVisualStyleBackColor = false;
			this.btnIco.Visible = false;
			// 
			// FrmBaseBigMsgDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(232)))), ((int)(((byte)(223)))));
			this.ClientSize = new System.Drawing.Size(298, 222);
			this.Controls.Add(this.pctIco);
			this.Controls.Add(this.btnIco);
            this.Controls.Add(this.pspliter);
            this.Controls.Add(this.pbxClose);
            this.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FrmBaseBigMsgDlg";
			this.Text = "FrmBaseBigMsgDlg";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmBaseBigMsgDlg_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.pspliter)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbxClose)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pctIco)).EndInit();
            this.ResumeLayout(false);
		}

		#endregion
	}
}
