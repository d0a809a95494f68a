namespace TeldaRia.Core.Control.Controls.MsgBox
{
    partial class MessageBoxDlg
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
            this.panel = new System.Windows.Forms.Panel();
            this.lblMsg = new TeldaRia.Core.Control.Controls.CustomLabel.LabelEx();
            this.lblink = new System.Windows.Forms.LinkLabel();
            this.pbxShowImg = new System.Windows.Forms.PictureBox();
            this.btn1 = new PictureButton();
            this.btn2 = new PictureButton();
            this.btn3 = new PictureButton();
            ((System.ComponentModel.ISupportInitialize)(this.pbxClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxMin)).BeginInit();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxShowImg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn3)).BeginInit();
            this.SuspendLayout();
            // 
            // pbxClose
            // 
            this.pbxClose.Location = new System.Drawing.Point(321, 6);
            // 
            // pbxMin
            // 
            this.pbxMin.Location = new System.Drawing.Point(738, 10);
            // 
            // panel
            // 
            this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel.BackColor = System.Drawing.Color.Black;
            this.panel.Controls.Add(this.lblMsg);
            this.panel.Controls.Add(this.lblink);
            this.panel.Controls.Add(this.pbxShowImg);
            this.panel.Location = new System.Drawing.Point(1, 38);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(358, 172);
            this.panel.TabIndex = 2;
            // 
            // lblMsg
            // 
            this.lblMsg.BorderColor = System.Drawing.Color.Black;
            this.lblMsg.FillColor = System.Drawing.Color.Empty;
            this.lblMsg.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblMsg.ForeColor = System.Drawing.Color.White;
            this.lblMsg.Location = new System.Drawing.Point(78, 33);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(244, 95);
            this.lblMsg.TabIndex = 4;
            this.lblMsg.Text = "删除书籍，将同时删除书籍配套的资源，确定删除么？";
            this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblink
            // 
            this.lblink.AutoSize = true;
            this.lblink.Location = new System.Drawing.Point(122, 23);
            this.lblink.Name = "lblink";
            this.lblink.Size = new System.Drawing.Size(65, 12);
            this.lblink.TabIndex = 3;
            this.lblink.TabStop = true;
            this.lblink.Text = "linkLabel1";
            this.lblink.Visible = false;
            // 
            // pbxShowImg
            // 
            this.pbxShowImg.Location = new System.Drawing.Point(36, 68);
            this.pbxShowImg.Name = "pbxShowImg";
            this.pbxShowImg.Size = new System.Drawing.Size(36, 36);
            this.pbxShowImg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbxShowImg.TabIndex = 0;
            this.pbxShowImg.TabStop = false;
            // 
            // btn1
            // 
            this.btn1.BackColor = System.Drawing.Color.Black;
            this.btn1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btn1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btn1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btn1.DisenabledImage = null;
            this.btn1.DownImage = null;
            this.btn1.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.btn1.ForeColor = System.Drawing.Color.White;
            this.btn1.HoverImage = null;
            this.btn1.Location = new System.Drawing.Point(37, 216);
            this.btn1.Mode = false;
            this.btn1.Name = "btn1";
            this.btn1.NormalImage = null;
            this.btn1.Selected = false;
            this.btn1.SelectedImage = null;
            this.btn1.Size = new System.Drawing.Size(73, 30);
            this.btn1.TabIndex = 3;
            this.btn1.TabStop = false;
            this.btn1.Text = "是";
            this.btn1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btn_MouseDown);
            this.btn1.MouseLeave += new System.EventHandler(this.btn_MouseLeave);
            this.btn1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btn_MouseMove);
            this.btn1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btn_MouseUp);
            // 
            // btn2
            // 
            this.btn2.BackColor = System.Drawing.Color.Black;
            this.btn2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btn2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btn2.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btn2.DisenabledImage = null;
            this.btn2.DownImage = null;
            this.btn2.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.btn2.ForeColor = System.Drawing.Color.White;
            this.btn2.HoverImage = null;
            this.btn2.Location = new System.Drawing.Point(134, 216);
            this.btn2.Mode = false;
            this.btn2.Name = "btn2";
            this.btn2.NormalImage = null;
            this.btn2.Selected = false;
            this.btn2.SelectedImage = null;
            this.btn2.Size = new System.Drawing.Size(73, 30);
            this.btn2.TabIndex = 4;
            this.btn2.TabStop = false;
            this.btn2.Text = "否";
            this.btn2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btn_MouseDown);
            this.btn2.MouseLeave += new System.EventHandler(this.btn_MouseLeave);
            this.btn2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btn_MouseMove);
            this.btn2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btn_MouseUp);
            // 
            // btn3
            // 
            this.btn3.BackColor = System.Drawing.Color.Black;
            this.btn3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.btn3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btn3.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btn3.DisenabledImage = null;
            this.btn3.DownImage = null;
            this.btn3.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.btn3.ForeColor = System.Drawing.Color.White;
            this.btn3.HoverImage = null;
            this.btn3.Location = new System.Drawing.Point(238, 216);
            this.btn3.Mode = false;
            this.btn3.Name = "btn3";
            this.btn3.NormalImage = null;
            this.btn3.Selected = false;
            this.btn3.SelectedImage = null;
            this.btn3.Size = new System.Drawing.Size(73, 30);
            this.btn3.TabIndex = 5;
            this.btn3.TabStop = false;
            this.btn3.Text = "取消";
            this.btn3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btn_MouseDown);
            this.btn3.MouseLeave += new System.EventHandler(this.btn_MouseLeave);
            this.btn3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btn_MouseMove);
            this.btn3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btn_MouseUp);
            // 
            // MessageBoxDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(360, 250);
            this.Controls.Add(this.btn3);
            this.Controls.Add(this.btn2);
            this.Controls.Add(this.btn1);
            this.Controls.Add(this.panel);
            this.Name = "MessageBoxDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "提示";
            this.Controls.SetChildIndex(this.panel, 0);
            this.Controls.SetChildIndex(this.btn1, 0);
            this.Controls.SetChildIndex(this.btn2, 0);
            this.Controls.SetChildIndex(this.btn3, 0);
            this.Controls.SetChildIndex(this.pbxMin, 0);
            this.Controls.SetChildIndex(this.pbxClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pbxClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxMin)).EndInit();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxShowImg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn3)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.PictureBox pbxShowImg;
        private PictureButton btn1;
        private PictureButton btn2;
        private PictureButton btn3;
        private System.Windows.Forms.LinkLabel lblink;
        private TeldaRia.Core.Control.Controls.CustomLabel.LabelEx lblMsg;
    }
}
