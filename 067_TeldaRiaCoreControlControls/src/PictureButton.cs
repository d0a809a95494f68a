using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia.Core.Control.Controls
{
    /// <summary>
    /// Picture box that acts as a button: it shows the image of its state (disabled, down,
    /// selected, hover, else normal) with its text centred, and carries a DialogResult.
    /// </summary>
    public class PictureButton : PictureBox, IButtonControl
    {
        private bool _hover;
        private bool _down;
        private bool _selected;

        public DialogResult DialogResult { get; set; }

        public Image NormalImage { get; set; }

        public Image HoverImage { get; set; }

        public Image DownImage { get; set; }

        public Image SelectedImage { get; set; }

        public Image DisenabledImage { get; set; }

        /// <summary>
        /// When true, each click toggles Selected.
        /// </summary>
        public bool Mode { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; Invalidate(); }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        public void NotifyDefault(bool value)
        {
        }

        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }

        protected override void OnClick(EventArgs e)
        {
            if (Mode)
                Selected = !Selected;
            base.OnClick(e);
        }

        protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }

        protected override void OnMouseLeave(EventArgs e) { _hover = _down = false; Invalidate(); base.OnMouseLeave(e); }

        protected override void OnMouseDown(MouseEventArgs e) { _down = true; Invalidate(); base.OnMouseDown(e); }

        protected override void OnMouseUp(MouseEventArgs e) { _down = false; Invalidate(); base.OnMouseUp(e); }

        protected override void OnPaint(PaintEventArgs pe)
        {
            var image = !Enabled ? DisenabledImage : _down ? DownImage : _selected ? SelectedImage : _hover ? HoverImage : null;
            if ((image ?? NormalImage) != null)
                pe.Graphics.DrawImage(image ?? NormalImage, ClientRectangle);
            TextRenderer.DrawText(pe.Graphics, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            base.OnPaint(pe);
        }
    }
}
