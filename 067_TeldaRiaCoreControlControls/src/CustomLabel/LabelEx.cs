/*
 * Extends the WinForms Label so that, while the left mouse button is held on it, a one-pixel
 * border in BorderColor and a translucent FillColor wash are painted over its text. The mouse-down
 * and mouse-up overrides flip a single pressed flag and invalidate the control. OnPaint reads that
 * flag after the base label has drawn, so the overlay always lands on top of the text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace TeldaRia.Core.Control.Controls.CustomLabel
{
    /// <summary>
    /// Label自定义控件
    /// </summary>
    public partial class LabelEx : Label
    {
        #region Variable

        /// <summary>
        /// True from a left-button press until its release; OnPaint is the only reader.
        /// </summary>
        private bool isselected;
        private Color _bordercolor = Color.Red;
        private Color _fillcolor;

        #endregion

        #region Constructor
        public LabelEx()
        {
            InitializeComponent();
            // Double buffering keeps each press and release repaint of text plus overlay from
            // flickering.
            this.DoubleBuffered = true;
        }
        #endregion

        #region Property

        [System.ComponentModel.Description("边框颜色")]
        [System.ComponentModel.Browsable(true)]
        public Color BorderColor
        {
            get { return _bordercolor; }
            set { _bordercolor = value; this.Invalidate(true); }
        }

        public Color FillColor
        {
            get { return _fillcolor; }
            set { _fillcolor = value; this.Invalidate(true); }
        }
        #endregion
        #region Method

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                isselected = true;
                this.Invalidate(true);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                isselected = false;
                this.Invalidate(true);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                Graphics g = e.Graphics;
                Rectangle rect = e.ClipRectangle;
                if (isselected)
                {
                    // Width and height shrink by one because DrawRectangle's outline extends one
                    // pixel past the given size, so without this the right and bottom edges would
                    // be clipped.
                    g.DrawRectangle(new Pen(new SolidBrush(_bordercolor), 1.0f), new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1));
                    // FromArgb replaces FillColor's own alpha with 130 of 255, so the text stays
                    // visible through the wash; an unset FillColor (Color.Empty) becomes
                    // translucent black.
                    g.FillRectangle(new SolidBrush(Color.FromArgb(130, _fillcolor)), rect);
                }

            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
