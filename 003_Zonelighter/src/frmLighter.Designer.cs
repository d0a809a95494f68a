namespace Zonelighter
{
    partial class frmLighter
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLighter));
            this.obtn = new System.Windows.Forms.PictureBox();
            this.menu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.Shape = new System.Windows.Forms.ToolStripMenuItem();
            this.ellipse = new System.Windows.Forms.ToolStripMenuItem();
            this.triangle = new System.Windows.Forms.ToolStripMenuItem();
            this.rectangle = new System.Windows.Forms.ToolStripMenuItem();
            this.polygon5 = new System.Windows.Forms.ToolStripMenuItem();
            this.Trans = new System.Windows.Forms.ToolStripMenuItem();
            this.rate0 = new System.Windows.Forms.ToolStripMenuItem();
            this.rate10 = new System.Windows.Forms.ToolStripMenuItem();
            this.rate25 = new System.Windows.Forms.ToolStripMenuItem();
            this.rate50 = new System.Windows.Forms.ToolStripMenuItem();
            this.rate75 = new System.Windows.Forms.ToolStripMenuItem();
            this.rate90 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.Quit = new System.Windows.Forms.ToolStripMenuItem();
            this.lighter = new System.Windows.Forms.Panel();
            this.pnl_border = new System.Windows.Forms.Panel();
            this.pnl_tools = new System.Windows.Forms.Panel();
            this.pb_shape0 = new System.Windows.Forms.PictureBox();
            this.pnl_separator = new System.Windows.Forms.Panel();
            this.lbl_smaller = new System.Windows.Forms.Label();
            this.lbl_bigger = new System.Windows.Forms.Label();
            this.lbl_shape = new System.Windows.Forms.Label();
            this.pb_smaller = new System.Windows.Forms.PictureBox();
            this.pb_bigger = new System.Windows.Forms.PictureBox();
            this.pb_Shape = new System.Windows.Forms.PictureBox();
            this.pnl_lighterIcon = new System.Windows.Forms.Panel();
            this.vbtn = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.obtn)).BeginInit();
            this.menu.SuspendLayout();
            this.lighter.SuspendLayout();
            this.pnl_border.SuspendLayout();
            this.pnl_tools.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_shape0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_smaller)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_bigger)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_Shape)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vbtn)).BeginInit();
            this.SuspendLayout();
            // 
            // obtn
            // 
            this.obtn.BackColor = System.Drawing.Color.DimGray;
            this.obtn.Image = ((System.Drawing.Image)(resources.GetObject("obtn.Image")));
            this.obtn.Location = new System.Drawing.Point(116, 34);
            this.obtn.Name = "obtn";
            this.obtn.Size = new System.Drawing.Size(21, 21);
            this.obtn.TabIndex = 6;
            this.obtn.TabStop = false;
            this.obtn.Visible = false;
            // 
            // menu
            // 
            this.menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Shape,
            this.Trans,
            this.toolStripMenuItem1,
            this.Quit});
            this.menu.Name = "menu";
            this.menu.Size = new System.Drawing.Size(137, 76);
            // 
            // Shape
            // 
            this.Shape.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ellipse,
            this.triangle,
            this.rectangle,
            this.polygon5});
            this.Shape.Name = "Shape";
            this.Shape.ShowShortcutKeys = false;
            this.Shape.Size = new System.Drawing.Size(136, 22);
            this.Shape.Text = "区域形状";
            this.Shape.Visible = false;
            // 
            // ellipse
            // 
            this.ellipse.Name = "ellipse";
            this.ellipse.Size = new System.Drawing.Size(112, 22);
            this.ellipse.Text = "椭圆";
            this.ellipse.Click += new System.EventHandler(this.ellipse_Click);
            // 
            // triangle
            // 
            this.triangle.Name = "triangle";
            this.triangle.Size = new System.Drawing.Size(112, 22);
            this.triangle.Text = "三角形";
            this.triangle.Click += new System.EventHandler(this.triangle_Click);
            // 
            // rectangle
            // 
            this.rectangle.Name = "rectangle";
            this.rectangle.Size = new System.Drawing.Size(112, 22);
            this.rectangle.Text = "矩形";
            this.rectangle.Click += new System.EventHandler(this.rectangle_Click);
            // 
            // polygon5
            // 
            this.polygon5.Name = "polygon5";
            this.polygon5.Size = new System.Drawing.Size(112, 22);
            this.polygon5.Text = "五角形";
            this.polygon5.Click += new System.EventHandler(this.polygon5_Click);
            // 
            // Trans
            // 
            this.Trans.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rate0,
            this.rate10,
            this.rate25,
            this.rate50,
            this.rate75,
            this.rate90});
            this.Trans.Name = "Trans";
            this.Trans.Size = new System.Drawing.Size(136, 22);
            this.Trans.Text = "背景透明度";
            this.Trans.Visible = false;
            // 
            // rate0
            // 
            this.rate0.Name = "rate0";
            this.rate0.Size = new System.Drawing.Size(101, 22);
            this.rate0.Text = "0%";
            this.rate0.Click += new System.EventHandler(this.rate0_Click);
            // 
            // rate10
            // 
            this.rate10.Name = "rate10";
            this.rate10.Size = new System.Drawing.Size(101, 22);
            this.rate10.Text = "10%";
            this.rate10.Click += new System.EventHandler(this.rate10_Click);
            // 
            // rate25
            // 
            this.rate25.Name = "rate25";
            this.rate25.Size = new System.Drawing.Size(101, 22);
            this.rate25.Text = "25%";
            this.rate25.Click += new System.EventHandler(this.rate25_Click);
            // 
            // rate50
            // 
            this.rate50.Name = "rate50";
            this.rate50.Size = new System.Drawing.Size(101, 22);
            this.rate50.Text = "50%";
            this.rate50.Click += new System.EventHandler(this.rate50_Click);
            // 
            // rate75
            // 
            this.rate75.Name = "rate75";
            this.rate75.Size = new System.Drawing.Size(101, 22);
            this.rate75.Text = "75%";
            this.rate75.Click += new System.EventHandler(this.rate75_Click);
            // 
            // rate90
            // 
            this.rate90.Name = "rate90";
            this.rate90.Size = new System.Drawing.Size(101, 22);
            this.rate90.Text = "90%";
            this.rate90.Click += new System.EventHandler(this.rate90_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(133, 6);
            this.toolStripMenuItem1.Visible = false;
            // 
            // Quit
            // 
            this.Quit.Name = "Quit";
            this.Quit.Size = new System.Drawing.Size(136, 22);
            this.Quit.Text = "退出";
            this.Quit.Visible = false;
            this.Quit.Click += new System.EventHandler(this.Quit_Click);
            // 
            // lighter
            // 
            this.lighter.BackColor = System.Drawing.Color.DarkRed;
            this.lighter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lighter.BackgroundImage")));
            this.lighter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.lighter.Controls.Add(this.pnl_border);
            this.lighter.Controls.Add(this.pnl_lighterIcon);
            this.lighter.Controls.Add(this.obtn);
            this.lighter.Controls.Add(this.vbtn);
            this.lighter.Location = new System.Drawing.Point(0, 0);
            this.lighter.Name = "lighter";
            this.lighter.Size = new System.Drawing.Size(231, 118);
            this.lighter.TabIndex = 7;
            this.lighter.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lighter_MouseDown);
            this.lighter.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lighter_MouseMove);
            this.lighter.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lighter_MouseUp);
            // 
            // pnl_border
            // 
            this.pnl_border.BackColor = System.Drawing.Color.FromArgb(92, 92, 92);
            this.pnl_border.Controls.Add(this.pnl_tools);
            this.pnl_border.Location = new System.Drawing.Point(85, 61);
            this.pnl_border.Name = "pnl_border";
            this.pnl_border.Size = new System.Drawing.Size(143, 56);
            this.pnl_border.TabIndex = 9;
            // 
            // pnl_tools
            // 
            this.pnl_tools.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.pnl_tools.Controls.Add(this.pb_shape0);
            this.pnl_tools.Controls.Add(this.pnl_separator);
            this.pnl_tools.Controls.Add(this.lbl_smaller);
            this.pnl_tools.Controls.Add(this.lbl_bigger);
            this.pnl_tools.Controls.Add(this.lbl_shape);
            this.pnl_tools.Controls.Add(this.pb_smaller);
            this.pnl_tools.Controls.Add(this.pb_bigger);
            this.pnl_tools.Controls.Add(this.pb_Shape);
            this.pnl_tools.Location = new System.Drawing.Point(3, 3);
            this.pnl_tools.Name = "pnl_tools";
            this.pnl_tools.Size = new System.Drawing.Size(136, 51);
            this.pnl_tools.TabIndex = 8;
            // 
            // pb_shape0
            // 
            this.pb_shape0.Image = ((System.Drawing.Image)(resources.GetObject("pb_shape0.Image")));
            this.pb_shape0.Location = new System.Drawing.Point(35, 24);
            this.pb_shape0.Name = "pb_shape0";
            this.pb_shape0.Size = new System.Drawing.Size(24, 24);
            this.pb_shape0.TabIndex = 3;
            this.pb_shape0.TabStop = false;
            this.pb_shape0.Visible = false;
            // 
            // pnl_separator
            // 
            this.pnl_separator.BackColor = System.Drawing.Color.FromArgb(92, 92, 92);
            this.pnl_separator.Location = new System.Drawing.Point(54, 0);
            this.pnl_separator.Name = "pnl_separator";
            this.pnl_separator.Size = new System.Drawing.Size(3, 51);
            this.pnl_separator.TabIndex = 2;
            // 
            // lbl_smaller
            // 
            this.lbl_smaller.AutoSize = true;
            this.lbl_smaller.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_smaller.ForeColor = System.Drawing.Color.White;
            this.lbl_smaller.Location = new System.Drawing.Point(101, 32);
            this.lbl_smaller.Name = "lbl_smaller";
            this.lbl_smaller.Size = new System.Drawing.Size(32, 17);
            this.lbl_smaller.TabIndex = 1;
            this.lbl_smaller.Text = "缩小";
            this.lbl_smaller.Click += new System.EventHandler(this.pb_smaller_Click);
            // 
            // lbl_bigger
            // 
            this.lbl_bigger.AutoSize = true;
            this.lbl_bigger.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_bigger.ForeColor = System.Drawing.Color.White;
            this.lbl_bigger.Location = new System.Drawing.Point(62, 32);
            this.lbl_bigger.Name = "lbl_bigger";
            this.lbl_bigger.Size = new System.Drawing.Size(32, 17);
            this.lbl_bigger.TabIndex = 1;
            this.lbl_bigger.Text = "放大";
            this.lbl_bigger.Click += new System.EventHandler(this.pb_bigger_Click);
            // 
            // lbl_shape
            // 
            this.lbl_shape.AutoSize = true;
            this.lbl_shape.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_shape.ForeColor = System.Drawing.Color.White;
            this.lbl_shape.Location = new System.Drawing.Point(0, 32);
            this.lbl_shape.Name = "lbl_shape";
            this.lbl_shape.Size = new System.Drawing.Size(56, 17);
            this.lbl_shape.TabIndex = 1;
            this.lbl_shape.Text = "切换形状";
            this.lbl_shape.Click += new System.EventHandler(this.lbl_shape_Click);
            // 
            // pb_smaller
            // 
            this.pb_smaller.Image = ((System.Drawing.Image)(resources.GetObject("pb_smaller.Image")));
            this.pb_smaller.Location = new System.Drawing.Point(101, 2);
            this.pb_smaller.Name = "pb_smaller";
            this.pb_smaller.Size = new System.Drawing.Size(24, 24);
            this.pb_smaller.TabIndex = 0;
            this.pb_smaller.TabStop = false;
            this.pb_smaller.Click += new System.EventHandler(this.pb_smaller_Click);
            // 
            // pb_bigger
            // 
            this.pb_bigger.Image = ((System.Drawing.Image)(resources.GetObject("pb_bigger.Image")));
            this.pb_bigger.Location = new System.Drawing.Point(65, 2);
            this.pb_bigger.Name = "pb_bigger";
            this.pb_bigger.Size = new System.Drawing.Size(24, 24);
            this.pb_bigger.TabIndex = 0;
            this.pb_bigger.TabStop = false;
            this.pb_bigger.Click += new System.EventHandler(this.pb_bigger_Click);
            // 
            // pb_Shape
            // 
            this.pb_Shape.Image = ((System.Drawing.Image)(resources.GetObject("pb_Shape.Image")));
            this.pb_Shape.Location = new System.Drawing.Point(13, 3);
            this.pb_Shape.Name = "pb_Shape";
            this.pb_Shape.Size = new System.Drawing.Size(24, 24);
            this.pb_Shape.TabIndex = 0;
            this.pb_Shape.TabStop = false;
            this.pb_Shape.Tag = "\"1\"";
            this.pb_Shape.Click += new System.EventHandler(this.pb_Shape_Click);
            // 
            // pnl_lighterIcon
            // 
            this.pnl_lighterIcon.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnl_lighterIcon.BackgroundImage")));
            this.pnl_lighterIcon.Location = new System.Drawing.Point(0, 0);
            this.pnl_lighterIcon.Name = "pnl_lighterIcon";
            this.pnl_lighterIcon.Size = new System.Drawing.Size(84, 79);
            this.pnl_lighterIcon.TabIndex = 0;
            this.pnl_lighterIcon.Visible = false;
            this.pnl_lighterIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmLighter_MouseDown);
            this.pnl_lighterIcon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmLighter_MouseMove);
            this.pnl_lighterIcon.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frmLighter_MouseUp);
            // 
            // vbtn
            // 
            this.vbtn.BackColor = System.Drawing.Color.DimGray;
            this.vbtn.Image = ((System.Drawing.Image)(resources.GetObject("vbtn.Image")));
            this.vbtn.Location = new System.Drawing.Point(90, 34);
            this.vbtn.Name = "vbtn";
            this.vbtn.Size = new System.Drawing.Size(21, 21);
            this.vbtn.TabIndex = 5;
            this.vbtn.TabStop = false;
            this.vbtn.Tag = "1";
            this.vbtn.Click += new System.EventHandler(this.vbtn_Click);
            this.vbtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.vbtn_MouseDown);
            this.vbtn.MouseLeave += new System.EventHandler(this.vbtn_MouseLeave);
            this.vbtn.MouseHover += new System.EventHandler(this.vbtn_MouseHover);
            // 
            // frmLighter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DarkRed;
            this.ClientSize = new System.Drawing.Size(232, 118);
            this.Controls.Add(this.lighter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmLighter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "探照灯";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.DarkRed;
            this.Load += new System.EventHandler(this.frmLight_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmLighter_MouseDown);
            this.MouseLeave += new System.EventHandler(this.frmLighter_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmLighter_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frmLighter_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.obtn)).EndInit();
            this.menu.ResumeLayout(false);
            this.lighter.ResumeLayout(false);
            this.pnl_border.ResumeLayout(false);
            this.pnl_tools.ResumeLayout(false);
            this.pnl_tools.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_shape0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_smaller)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_bigger)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_Shape)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vbtn)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.PictureBox obtn;
        private System.Windows.Forms.ToolStripMenuItem Shape;
        private System.Windows.Forms.ToolStripMenuItem Trans;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem Quit;
        private System.Windows.Forms.ToolStripMenuItem ellipse;
        private System.Windows.Forms.ToolStripMenuItem triangle;
        private System.Windows.Forms.ToolStripMenuItem rectangle;
        private System.Windows.Forms.ToolStripMenuItem polygon5;
        private System.Windows.Forms.ToolStripMenuItem rate0;
        private System.Windows.Forms.ToolStripMenuItem rate10;
        private System.Windows.Forms.ToolStripMenuItem rate25;
        private System.Windows.Forms.ToolStripMenuItem rate50;
        private System.Windows.Forms.ToolStripMenuItem rate75;
        private System.Windows.Forms.ToolStripMenuItem rate90;
        private System.Windows.Forms.Panel lighter;
        public System.Windows.Forms.ContextMenuStrip menu;
        private System.Windows.Forms.PictureBox vbtn;
        private System.Windows.Forms.Panel pnl_tools;
        private System.Windows.Forms.PictureBox pb_Shape;
        private System.Windows.Forms.Label lbl_smaller;
        private System.Windows.Forms.Label lbl_bigger;
        private System.Windows.Forms.Label lbl_shape;
        private System.Windows.Forms.PictureBox pb_smaller;
        private System.Windows.Forms.PictureBox pb_bigger;
        private System.Windows.Forms.Panel pnl_lighterIcon;
        private System.Windows.Forms.Panel pnl_separator;
        private System.Windows.Forms.Panel pnl_border;
        private System.Windows.Forms.PictureBox pb_shape0;
    }
}
