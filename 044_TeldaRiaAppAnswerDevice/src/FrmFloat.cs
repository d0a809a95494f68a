/*
 * A small borderless floating button window whose picture box is sized to a work-mode image and
 * placed near the bottom-right of the working area. Pressing and dragging the picture moves the
 * whole form. A click that was not a drag restores the owner window and hides this form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TeldaRia.Core.Common;

namespace TeldaRia.App.AnswerDevice
{
    public partial class FrmFloat : Form
    {
        /// <summary>
        /// Cursor position inside picFloat at mouse-down, in picture-box coordinates. Each move
        /// subtracts it, so the grabbed point stays under the cursor.
        /// </summary>
        private Point downPoint = new Point();
        /// <summary>
        /// Set by any left-button move that changes position and cleared on mouse-up;
        /// picFloat_Click reads it to tell a drag from a click.
        /// </summary>
        bool isMove = false;
        public FrmFloat()
        {
            InitializeComponent();
            InitForm();
            SetIcon();
        }

        private void InitForm()
        {
            this.BackColor = ColorTranslator.FromHtml("#eeeeee");
            // Pixels in the background colour become see-through, so only the image area of the
            // form shows.
            this.TransparencyKey = this.BackColor;
            // The image file is chosen by the current work mode, and the form and box are then
            // sized to its pixel dimensions.
            this.picFloat.Image = ImageHelper.GetImage(string.Format("AnswerDevice\\{0}_Normal.png", GlobalVariant.CurrentWorkMode));
            this.picFloat.BackColor = ColorTranslator.FromHtml("#2b333e");
            this.picFloat.Location = this.Location;
            this.picFloat.Width = this.picFloat.Image.Width;
            this.picFloat.Height = this.picFloat.Image.Height;
            this.Width = this.picFloat.Image.Width;
            this.Height = this.picFloat.Image.Height;
            // Manual start position is needed for the Location below to be honoured. For example,
            // a 1920×1040 working area gives (1820, 940).
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(SystemInformation.WorkingArea.Width - 100, SystemInformation.WorkingArea.Height - 100);
            this.picFloat.MouseDown += PicFloat_MouseDown;
            this.picFloat.MouseMove += PicFloat_MouseMove;
            this.picFloat.MouseUp += PicFloat_MouseUp;
        }

        void PicFloat_MouseUp(object sender, MouseEventArgs e)
        {
            this.isMove = false;
        }

        void PicFloat_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (e.X != this.downPoint.X || e.Y!=this.downPoint.Y)
                {
                    this.isMove = true;
                    // e.X/e.Y are relative to the picture box, which moves with the form. A press
                    // at (10,10) and a move to (15,12) shift the form by (5,2).
                    this.Location = new Point(this.Location.X + e.X - this.downPoint.X, this.Location.Y + e.Y - this.downPoint.Y);
                } 
            }
           
        }

        void PicFloat_MouseDown(object sender, MouseEventArgs e)
        {
            this.downPoint = new Point(e.X, e.Y);
        }
        private void SetIcon()
        {
            this.Icon = TeldaRia.Core.Common.ResourceManager.ImageResource.ApplicationIco;
        }

        private void picFloat_Click(object sender, EventArgs e)
        {
            if (this.isMove)
            {
                return;
            }
            // The click does nothing while the owner is already in Normal state.
            if (this.Owner.WindowState != FormWindowState.Normal)
            {
                this.Owner.WindowState = FormWindowState.Normal;
                this.Hide();
            }
        }
    }
}
