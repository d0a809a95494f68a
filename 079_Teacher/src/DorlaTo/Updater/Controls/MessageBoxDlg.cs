/*
 * Builds an update prompt whose layout depends on an UpdateType. NONE shows only the current
 * version and a single centred OK. COERCE and UNCOERCE show the new version, a renumbered list of
 * notes in a scrollable panel, and both OK and Cancel. The constructor stores its arguments, lets
 * InitializeComponent create the controls, and then runs LoadImage, Reload, Registor and InitForm
 * in that order, so Reload lays out controls that already exist. The mouse handlers recolour the
 * two label buttons and set DialogResult when the mouse is pressed. After Load, a timer keeps the
 * form on top and a wheel handler scrolls the notes panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using TeldaRia.Updater.Common.ResourcesManager;
using TeldaRia.Updater.Controls;

namespace DorlaTo.Updater.Controls
{
    /// <summary>
    /// Besides its own controls, the form also positions the pspliter, btnIco, pctIco and pbxClose
    /// controls from FrmBaseBigMsgDlg.
    /// </summary>
    public class MessageBoxDlg : FrmBaseBigMsgDlg
    {
        private Label infoLbl;
        private Label versionLbl;
        private Label descriptionLbl;
        private Panel btnPan;
        private Label okBtn;
        private Label cancelBtn;
        private Panel panel1;
        private PictureBox pctUpdateLogo;
        /// <summary>
        /// Set once in the constructor; it decides the layout in Reload and which branch every
        /// mouse handler takes.
        /// </summary>
        private UpdateType _updateType = UpdateType.NONE;
        private string _version = string.Empty;
        private string _description = string.Empty;
        /// <summary>
        /// The handlers set this to 0 after an OK press in two-button mode, 1 after a Cancel press,
        /// 2 after an OK press in NONE mode, and 3 on release; each change is followed by a repaint
        /// of btnPan.
        /// </summary>
        private int backclr = 3;

        private const string NONE_INFO = "您的系统已是最新版本";
        private const string COERCE_INFO = "不升级将无法使用客户端";
        private const string UNCOERCE_INFO = "检查到新版本，请立即升级";
        private const string NEW_VERSION = "新版本号：";
        private const string CUR_VERSION = "当前版本号：";

        /// <summary>
        /// The description may be left empty; Reload ignores it for NONE, and for the other types
        /// an empty text makes ProcessDescription return an empty string.
        /// </summary>
        public MessageBoxDlg(UpdateType uptype, string version, string description = "")
            : base(false)
        {
            _updateType = uptype;
            _version = version;
            _description = description;
            // The fields above are assigned before this call because Reload reads them, and every
            // call below touches controls created here.
            InitializeComponent();
            LoadImage();
            Reload();
            Registor();
            InitForm();
        }

        /// <summary>
        /// Skips the banner while the form is hosted by the designer.
        /// </summary>
        private void LoadImage()
        {
            if (!this.DesignMode)
            {
                this.pctUpdateLogo.Image = ImageResources.updater_banner;
            }
        }

        private void InitForm()
        {
            // Replaces the close-box image that the base dialog provides.
            this.pbxClose.Image = ImageResources.massageDlg_close;
        }

        /// <summary>
        /// Sets texts, fonts, images and positions for the chosen UpdateType; an UpdateType value
        /// not listed leaves the designer layout untouched.
        /// </summary>
        private void Reload()
        {
            switch (this._updateType)
            {
                case UpdateType.NONE:
                    // This case has no notes and no Cancel. The form is shortened, the button
                    // panel is lifted by the same amount to match, and OK is centred in the panel.
                    int shrink = this.Height - 345;
                    this.Height = 345;
                    this.btnPan.Location = new Point(this.btnPan.Location.X, this.btnPan.Location.Y - shrink);
                    this.infoLbl.Text = NONE_INFO;
                    // Centres the label by half the spare width plus a fixed 8 pixels; for
                    // example, Width 426 and a label 200 wide give x = 113 + 8 = 121.
                    this.infoLbl.Location = new Point((this.Width - this.infoLbl.Width) / 2 + 8, this.infoLbl.Location.Y);
                    this.versionLbl.Text = string.Format("{0}{1}", CUR_VERSION, this._version);
                    this.versionLbl.Font = new Font("微软雅黑", 16, FontStyle.Regular, GraphicsUnit.Pixel);
                    // Placed 10 pixels below infoLbl. The two-button cases below use no gap.
                    this.versionLbl.Location = new Point((this.Width - this.versionLbl.Width) / 2 + 10, this.infoLbl.Location.Y + this.infoLbl.Height + 10);
                    this.descriptionLbl.Visible = false;
                    this.cancelBtn.Visible = false;
                    panel1.Visible = false;
                    this.okBtn.Image = ImageResources.core_setup_Button_ok;
                    // With the designer's 394×51 panel and 60×26 label, OK lands at (167, 12).
                    this.okBtn.Location = new Point((this.btnPan.Width - this.okBtn.Width) / 2, (this.btnPan.Height - this.okBtn.Height) / 2);
                    break;
                case UpdateType.COERCE:
                    this.infoLbl.Text = COERCE_INFO;
                    this.infoLbl.Location = new Point((this.Width - this.infoLbl.Width) / 2 + 8, this.infoLbl.Location.Y);
                    this.versionLbl.Text = string.Format("{0}{1}", NEW_VERSION, this._version);
                    this.versionLbl.Font = new Font("微软雅黑", 14, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.versionLbl.Location = new Point((this.Width - this.versionLbl.Width) / 2 + 10, this.infoLbl.Location.Y + this.infoLbl.Height);
                    // The notes arrive as a renumbered list with one item per line.
                    this.descriptionLbl.Text = this.ProcessDescription(this._description);
                    this.descriptionLbl.Font = new Font("微软雅黑", 14, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.descriptionLbl.ForeColor = ColorTranslator.FromHtml("#9c9c9c");
                    this.okBtn.Image = ImageResources.core_setup_Button_ok;
                    this.cancelBtn.Image = ImageResources.core_setup_Button_cancel;
                    // Estimates the wrapped line count by treating 23 characters as one row: each
                    // newline-separated piece takes ceil(length / 23) rows, with a minimum of 1.
                    // The trailing newline from ProcessDescription leaves an empty last piece,
                    // which still counts as one row. For example, pieces of 10, 46 and 50
                    // characters plus the empty tail give 1 + 2 + 3 + 1 = 7.
                    string[] texts = Regex.Split(this.descriptionLbl.Text, "\\n");
                    int rows1 = 0;
                    int limitLen1 = 23;
                    foreach (var text in texts)
                    {
                        if (text.Length > limitLen1)
                        {
                            if (text.Length % limitLen1 == 0)
                            {
                                rows1 += text.Length / limitLen1;
                            }
                            else
                            {
                                rows1 = rows1 + (text.Length / limitLen1) + 1;
                            }
                        }
                        else
                        {
                            rows1++;
                        }
                    }
                    // Each row is the font size truncated to int plus 4 pixels, so 7 rows at 14 px
                    // give 126. Setting MaximumSize to the same value keeps the AutoSize label
                    // from growing past this estimate. The width stays 17 pixels inside panel1, so
                    // 348 − 17 = 331.
                    this.descriptionLbl.Size = new Size(panel1.Width - 17 , rows1 * ((int) descriptionLbl.Font.Size + 4));
                    this.descriptionLbl.MaximumSize = new Size(panel1.Width - 17 , rows1 * ((int)descriptionLbl.Font.Size + 4));
                    panel1.Visible = true;
                    
                    this.SetFormHeight();
                    break;
                // Uses the same layout and row estimate as COERCE; only the headline text differs.
                case UpdateType.UNCOERCE:
                    this.infoLbl.Text = UNCOERCE_INFO;
                    this.infoLbl.Location = new Point((this.Width - this.infoLbl.Width) / 2 + 8, this.infoLbl.Location.Y);
                    this.versionLbl.Text = string.Format("{0}{1}", NEW_VERSION, this._version);
                    this.versionLbl.Font = new Font("微软雅黑", 14, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.versionLbl.Location = new Point((this.Width - this.versionLbl.Width) / 2 + 10, this.infoLbl.Location.Y + this.infoLbl.Height);
                    this.descriptionLbl.Text = this.ProcessDescription(this._description);
                    this.descriptionLbl.Font = new Font("微软雅黑", 14, FontStyle.Regular, GraphicsUnit.Pixel);
                    this.descriptionLbl.ForeColor = ColorTranslator.FromHtml("#9c9c9c");
                    this.okBtn.Image = ImageResources.core_setup_Button_ok;
                    this.cancelBtn.Image = ImageResources.core_setup_Button_cancel;
                    string[] texts1 = Regex.Split(this.descriptionLbl.Text, "\\n");
                    int rows11 = 0;
                    int limitLen11 = 23;
                    foreach (var text in texts1)
                    {
                        if (text.Length > limitLen11)
                        {
                            if (text.Length % limitLen11 == 0)
                            {
                                rows11 += text.Length / limitLen11;
                            }
                            else
                            {
                                rows11 = rows11 + (text.Length / limitLen11) + 1;
                            }
                        }
                        else
                        {
                            rows11++;
                        }
                    }
                    this.descriptionLbl.Size = new Size(panel1.Width - 17, rows11 * ((int)descriptionLbl.Font.Size + 4));
                    this.descriptionLbl.MaximumSize = new Size(panel1.Width - 17 , rows11 * ((int)descriptionLbl.Font.Size + 4));
                    panel1.Visible = true;

                    this.SetFormHeight();
                    break;
            }
        }

        /// <summary>
        /// Turns on scrolling only when the label is at least as tall as panel1; for example, 12
        /// rows × 18 = 216 against the designer height of 200. The form height itself is not
        /// changed.
        /// </summary>
        private void SetFormHeight()
        {
            if (this.descriptionLbl.Height >= panel1.Height)
            {
                panel1.AutoScroll = true;
            }
        }

        /// <summary>
        /// Splits on a run of digits followed by the ideographic comma and drops the first piece,
        /// which is whatever comes before the first marker, so text with no marker yields an empty
        /// string. The original numbers are discarded and items are renumbered from 1. For example,
        /// "1、A2、B" splits into "", "A" and "B" and becomes "1.A\n2.B\n".
        /// </summary>
        private string ProcessDescription(string des)
        {
            string result = string.Empty;
            var arr = Regex.Split(des, @"\d+[、]");
            for (int i = 1; i < arr.Length; i++)
            {
                result += string.Format("{0}.{1}\n", i, arr[i]);
            }
            return result;
        }


        /// <summary>
        /// Must run after InitializeComponent. Because Load is hooked here, the timer and the wheel
        /// handler start only once the form is shown.
        /// </summary>
        private void Registor()
        {
            this.btnPan.Paint += new PaintEventHandler(btnPan_Paint);
            this.okBtn.MouseEnter += new EventHandler(okBtn_MouseEnter);
            this.okBtn.MouseLeave += new EventHandler(okBtn_MouseLeave);
            this.okBtn.MouseDown += new MouseEventHandler(okBtn_MouseDown);
            this.okBtn.MouseUp += new MouseEventHandler(okBtn_MouseUp);
            this.btnPan.MouseEnter += new EventHandler(btnPan_MouseEnter);
            this.btnPan.MouseLeave += new EventHandler(btnPan_MouseLeave);
            this.btnPan.MouseDown += new MouseEventHandler(btnPan_MouseDown);
            this.btnPan.MouseUp += new MouseEventHandler(btnPan_MouseUp);
            this.btnPan.MouseMove += new MouseEventHandler(btnPan_MouseMove);
            this.cancelBtn.MouseEnter += new EventHandler(cancelBtn_MouseEnter);
            this.cancelBtn.MouseLeave += new EventHandler(cancelBtn_MouseLeave);
            this.cancelBtn.MouseDown += new MouseEventHandler(cancelBtn_MouseDown);
            this.cancelBtn.MouseUp += new MouseEventHandler(cancelBtn_MouseUp);
            this.Load += new EventHandler(MessageBoxDlg_Load);
        }

        void MessageBoxDlg_Load(object sender, EventArgs e)
        {
            // The timer is local and is never stopped here, so it keeps ticking for the life of
            // the form.
            Timer tm = new Timer();
            tm.Interval = 100;
            tm.Tick += new EventHandler(time_Tick);
            tm.Start();
            this.MouseWheel += new MouseEventHandler(Form_MouseWheel);
        }

        /// <summary>
        /// Pulls the dialog in front of other windows on every tick.
        /// </summary>
        void time_Tick(object sender, EventArgs e)
        {
            this.BringToFront();
            this.TopMost = true;
        }

        void cancelBtn_MouseUp(object sender, MouseEventArgs e)
        {
            this.cancelBtn.ForeColor = Color.FromArgb(170, 170, 170);
            backclr = 3;
            btnPan.Refresh();
        }

        void cancelBtn_MouseDown(object sender, MouseEventArgs e)
        {
            this.cancelBtn.ForeColor = Color.FromArgb(255, 255,255);
            backclr = 1;
            btnPan.Refresh();
            // Setting DialogResult closes the dialog when it is shown modally.
            this.DialogResult = DialogResult.Cancel;
        }

        void cancelBtn_MouseLeave(object sender, EventArgs e)
        {
            this.cancelBtn.ForeColor = Color.FromArgb(85, 85, 85);
        }

        void cancelBtn_MouseEnter(object sender, EventArgs e)
        {
            this.cancelBtn.ForeColor = Color.FromArgb(170, 170, 170);
        }

        /// <summary>
        /// Only in two-button mode: the left half of the panel highlights OK and dims Cancel, and
        /// the right half does the opposite. With the 394-wide panel, the split falls at x = 197.
        /// </summary>
        void btnPan_MouseMove(object sender, MouseEventArgs e)
        {
            if (this._updateType != UpdateType.NONE)
            {
                var p = this.btnPan.PointToClient(MousePosition);
                if (p.X <= btnPan.Width / 2)
                {
                    this.okBtn.ForeColor = Color.FromArgb(51, 181, 229);
                    this.cancelBtn.ForeColor = Color.FromArgb(85, 85, 85);
                }
                else
                {
                    this.okBtn.ForeColor = Color.FromArgb(0, 153, 204);
                    this.cancelBtn.ForeColor = Color.FromArgb(170, 170, 170);
                }
            }
        }

        void btnPan_MouseUp(object sender, MouseEventArgs e)
        {
            if (this._updateType == UpdateType.NONE)
            {
                this.okBtn.ForeColor = Color.FromArgb(170, 170, 170);
            }
            else
            {
                // e.X is already relative to btnPan, so no conversion is needed here, unlike in
                // MouseMove.
                if (e.X <= btnPan.Width / 2)
                    this.okBtn.ForeColor = Color.FromArgb(51, 181, 229);
                else
                    this.cancelBtn.ForeColor = Color.FromArgb(170, 170, 170);
            }
            backclr = 3;
            btnPan.Refresh();
        }

        /// <summary>
        /// A press on empty panel area acts like the buttons: in NONE mode any spot means OK, and
        /// otherwise the left half means OK and the right half Cancel. Presses on the label
        /// children raise their own events instead, so this handler covers only the space around
        /// them.
        /// </summary>
        void btnPan_MouseDown(object sender, MouseEventArgs e)
        {
            if (_updateType == UpdateType.NONE)
            {
                this.okBtn.ForeColor = Color.FromArgb(255, 255, 255);
                backclr = 2;
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                if (e.X <= btnPan.Width / 2)
                {
                    this.okBtn.ForeColor = Color.FromArgb(255, 255, 255);
                    backclr = 0;
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    this.cancelBtn.ForeColor = Color.FromArgb(255, 255, 170);
                    backclr = 1;
                    this.DialogResult = DialogResult.Cancel;
                }
            }
            btnPan.Refresh();
        }

        void btnPan_MouseLeave(object sender, EventArgs e)
        {
            if (this._updateType == UpdateType.NONE)
            {
                this.okBtn.ForeColor = Color.FromArgb(85, 85, 85);
            }
            else
            {
                this.okBtn.ForeColor = Color.FromArgb(0, 153, 204);
                this.cancelBtn.ForeColor = Color.FromArgb(85, 85, 85);
            }
        }

        void btnPan_MouseEnter(object sender, EventArgs e)
        {
            if (this._updateType == UpdateType.NONE)
            {
                this.okBtn.ForeColor = Color.FromArgb(170, 170, 170);
            }
            else
            {
                var p = this.btnPan.PointToClient(MousePosition);
                if (p.X <= btnPan.Width / 2)
                    this.okBtn.ForeColor = Color.FromArgb(51, 181, 229);
                else
                    this.cancelBtn.ForeColor = Color.FromArgb(170, 170, 170);
            }
        }

        void okBtn_MouseUp(object sender, MouseEventArgs e)
        {
            if (_updateType == UpdateType.NONE)
            {
                this.okBtn.ForeColor = Color.FromArgb(170, 170, 170);
            }
            else
            {
                this.okBtn.ForeColor = Color.FromArgb(51, 181, 229);
            }
            backclr = 3;
            btnPan.Refresh();
        }

        /// <summary>
        /// Both modes end with DialogResult.OK; they differ only in the backclr value stored before
        /// the repaint.
        /// </summary>
        void okBtn_MouseDown(object sender, MouseEventArgs e)
        {
            if (this._updateType == UpdateType.NONE)
            {
                this.okBtn.ForeColor = Color.FromArgb(255, 255, 255);
                backclr = 2;
            }
            else
            {
                this.okBtn.ForeColor = Color.FromArgb(255, 255, 255);
                backclr = 0;
            }
            btnPan.Refresh();
            this.DialogResult = DialogResult.OK;
        }

        void okBtn_MouseLeave(object sender, EventArgs e)
        {
            if (this._updateType == UpdateType.NONE)
            {
                this.okBtn.ForeColor = Color.FromArgb(85, 85, 85);
            }
            else
            {
                this.okBtn.ForeColor = Color.FromArgb(0, 153, 204);
            }
        }

        void okBtn_MouseEnter(object sender, EventArgs e)
        {
            if (this._updateType == UpdateType.NONE)
            {
                this.okBtn.ForeColor = Color.FromArgb(170, 170, 170);
            }
            else
            {
                this.okBtn.ForeColor = Color.FromArgb(51, 181, 229);
            }
        }

        /// <summary>
        /// Draws a one-pixel #E9E9E9 line along the panel's top edge. The end x uses the form's
        /// width, and anything past the panel is clipped.
        /// </summary>
        void btnPan_Paint(object sender, PaintEventArgs e)
        {
            Color c = ColorTranslator.FromHtml("#E9E9E9");
            SolidBrush sb = new SolidBrush(c);
            Pen p = new Pen(sb);
            e.Graphics.DrawLine(p, new Point(0, 0), new Point(this.Width, 0));
            p.Dispose();
            sb.Dispose();
        }

        /// <summary>
        /// The wheel point is shifted by the form's Location and tested against panel1's display
        /// rectangle in screen coordinates.
        /// </summary>
        private void Form_MouseWheel(object sender, MouseEventArgs e)
        {
            Point p = new Point(e.X, e.Y);
            p.Offset(this.Location.X, this.Location.Y);
            if (this.panel1.RectangleToScreen(this.panel1.DisplayRectangle).Contains(p))
            {
                // AutoScrollPosition is set with a positive offset, so subtracting Delta scrolls
                // down on a negative delta; for example, value 120 with delta −120 gives 240.
                panel1.AutoScrollPosition = new Point(0, panel1.VerticalScroll.Value - e.Delta);
            }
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

        /// <summary>
        /// Designer layout for the base dialog's controls, the labels, btnPan holding the two label
        /// buttons, and panel1 holding descriptionLbl, in a 426×498 client area. Reload later moves
        /// and resizes several of these.
        /// </summary>
        private void InitializeComponent()
        {
            this.infoLbl = new System.Windows.Forms.Label();
            this.versionLbl = new System.Windows.Forms.Label();
            this.descriptionLbl = new System.Windows.Forms.Label();
            this.btnPan = new System.Windows.Forms.Panel();
            this.cancelBtn = new System.Windows.Forms.Label();
            this.okBtn = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pctUpdateLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pspliter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctIco)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxClose)).BeginInit();
            this.btnPan.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctUpdateLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pspliter
            // 
            this.pspliter.Location = new System.Drawing.Point(385, 0);
            // 
            // btnIco
            // 
            this.btnIco.FlatAppearance.BorderSize = 0;
            this.btnIco.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.btnIco.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnIco.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnIco.Location = new System.Drawing.Point(344, 8);
            // 
            // pbxClose
            // 
            this.pbxClose.Location = new System.Drawing.Point(391, 15);
            // 
            // infoLbl
            // 
            this.infoLbl.AutoSize = true;
            this.infoLbl.BackColor = System.Drawing.Color.White;
            this.infoLbl.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.infoLbl.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.infoLbl.Location = new System.Drawing.Point(40, 193);
            this.infoLbl.Name = "infoLbl";
            this.infoLbl.Size = new System.Drawing.Size(0, 21);
            this.infoLbl.TabIndex = 7;
            // 
            // versionLbl
            // 
            this.versionLbl.AutoSize = true;
            this.versionLbl.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.versionLbl.ForeColor = System.Drawing.Color.FromArgb(255, 182, 0);
            this.versionLbl.Location = new System.Drawing.Point(41, 222);
            this.versionLbl.Name = "versionLbl";
            this.versionLbl.Size = new System.Drawing.Size(0, 16);
            this.versionLbl.TabIndex = 8;
            // 
            // descriptionLbl
            // 
            this.descriptionLbl.AutoSize = true;
            this.descriptionLbl.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.descriptionLbl.ForeColor = System.Drawing.Color.FromArgb(139, 143, 151);
            this.descriptionLbl.Location = new System.Drawing.Point(0, 0);
            this.descriptionLbl.MaximumSize = new System.Drawing.Size(355, 0);
            this.descriptionLbl.Name = "descriptionLbl";
            this.descriptionLbl.Size = new System.Drawing.Size(0, 15);
            this.descriptionLbl.TabIndex = 9;
            // 
            // btnPan
            // 
            this.btnPan.Controls.Add(this.cancelBtn);
            this.btnPan.Controls.Add(this.okBtn);
            this.btnPan.Location = new System.Drawing.Point(16, 448);
            this.btnPan.Name = "btnPan";
            this.btnPan.Size = new System.Drawing.Size(394, 51);
            this.btnPan.TabIndex = 10;
            // 
            // cancelBtn
            // 
            this.cancelBtn.BackColor = System.Drawing.Color.Transparent;
            this.cancelBtn.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cancelBtn.Location = new System.Drawing.Point(207, 13);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(60, 26);
            this.cancelBtn.TabIndex = 2;
            this.cancelBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // okBtn
            // 
            this.okBtn.BackColor = System.Drawing.Color.Transparent;
            this.okBtn.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.okBtn.Location = new System.Drawing.Point(127, 13);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(60, 26);
            this.okBtn.TabIndex = 0;
            this.okBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.descriptionLbl);
            this.panel1.Location = new System.Drawing.Point(39, 245);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(348, 200);
            this.panel1.TabIndex = 11;
            // 
            // pctUpdateLogo
            // 
            this.pctUpdateLogo.Location = new System.Drawing.Point(158, 72);
            this.pctUpdateLogo.Name = "pctUpdateLogo";
            this.pctUpdateLogo.Size = new System.Drawing.Size(110, 110);
            this.pctUpdateLogo.TabIndex = 12;
            this.pctUpdateLogo.TabStop = false;
            // 
            // MessageBoxDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(426, 498);
            this.Controls.Add(this.pctUpdateLogo);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnPan);
            this.Controls.Add(this.versionLbl);
            this.Controls.Add(this.infoLbl);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "MessageBoxDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.StrokeColor = System.Drawing.Color.FromArgb(226, 226, 226);
            this.StrokeWidth = 2;
            this.Text = "在线升级";
            this.TopColor = System.Drawing.Color.FromArgb(238, 238, 238);
            this.Controls.SetChildIndex(this.infoLbl, 0);
            this.Controls.SetChildIndex(this.versionLbl, 0);
            this.Controls.SetChildIndex(this.btnPan, 0);
            this.Controls.SetChildIndex(this.btnIco, 0);
            this.Controls.SetChildIndex(this.pctIco, 0);
            this.Controls.SetChildIndex(this.pbxClose, 0);
            this.Controls.SetChildIndex(this.pspliter, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.pctUpdateLogo, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pspliter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctIco)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxClose)).EndInit();
            this.btnPan.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctUpdateLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
