using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeldaRia.Core.Control.Controls.Button
{
    /// <summary>
    /// Button drawn with the image and colours of its state: down, selected, hover, else normal;
    /// disabled it takes EnabledFalseForeColor. With HandleEvent false mouse moves keep its look.
    /// </summary>
    public class ButtonEx : System.Windows.Forms.Button
    {
        private bool _hover;
        private bool _down;
        private bool _selected;

        public Image NormalImage { get; set; }
        public Image HoverImage { get; set; }
        public Image DownImage { get; set; }
        public Image SelectedImage { get; set; }
        public Color NormalBackColor { get; set; }
        public Color DownBackColor { get; set; }
        public Color NormalFontColor { get; set; }
        public Color HoverFontColor { get; set; }
        public Color DownFontColor { get; set; }
        public Color SelectedFontColor { get; set; }
        public Color EnabledFalseForeColor { get; set; }
        public bool HandleEvent { get; set; } = true;
        public bool IsDefault1 { get; set; }

        /// <summary>
        /// When true, each click toggles Selected.
        /// </summary>
        public bool Mode { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; SetState(_hover, _down); }
        }

        private void SetState(bool hover, bool down)
        {
            _hover = hover;
            _down = down;
            ForeColor = !Enabled ? EnabledFalseForeColor : _down ? DownFontColor : _selected ? SelectedFontColor : _hover ? HoverFontColor : NormalFontColor;
            BackColor = _down ? DownBackColor : NormalBackColor;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e) { base.OnMouseEnter(e); if (HandleEvent) SetState(true, _down); }

        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); if (HandleEvent) SetState(false, false); }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); if (HandleEvent) SetState(_hover, true); }

        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); if (HandleEvent) SetState(_hover, false); }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); SetState(_hover, _down); }

        protected override void OnClick(EventArgs e)
        {
            if (Mode)
                Selected = !Selected;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            var image = !Enabled ? null : _down ? DownImage : _selected ? SelectedImage : _hover ? HoverImage : null;
            if ((image ?? NormalImage) != null)
                pevent.Graphics.DrawImage(image ?? NormalImage, ClientRectangle);
        }
    }
}
