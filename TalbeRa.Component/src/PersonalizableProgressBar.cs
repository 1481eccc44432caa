using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TalbeRa.Component
{
    /// <summary>
    /// Progress bar drawn with its own colours: a gradient bar from the border colour to the
    /// centre colour, in steps when SteepDistance is set, with the percentage as text.
    /// </summary>
    [Description("Personalizable Progress Bar")]
    public class PersonalizableProgressBar : Control
    {
        #region Fields

        private Color _ColorBackGround = Color.White;
        private Color _ColorBarBorder = Color.LightGreen;
        private Color _ColorBarCenter = Color.SteelBlue;
        private Color _ColorBorderIn = Color.WhiteSmoke;
        private Color _ColorBorderOut = Color.DimGray;
        private Color _ColorBorderShadow = Color.Silver;
        private Color _ColorText = Color.Black;
        private GradientMode _GradientStyle = GradientMode.Vertical;
        private int _Position;
        private int _PositionMin;
        private int _PositionMax = 100;
        private int _SteepDistance;
        private int _SteepWidth = 1;

        #endregion

        public PersonalizableProgressBar()
        {
            // UserPaint with AllPaintingInWmPaint leaves all drawing, background included, to
            // OnPaint. Double buffering stops the repaints caused by each setter's Invalidate from
            // flickering, and ResizeRedraw is needed because the bar width comes from Width.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        #region Properties

        public Color ColorBackGround { get { return _ColorBackGround; } set { _ColorBackGround = value; Invalidate(); } }
        public Color ColorBarBorder { get { return _ColorBarBorder; } set { _ColorBarBorder = value; Invalidate(); } }
        public Color ColorBarCenter { get { return _ColorBarCenter; } set { _ColorBarCenter = value; Invalidate(); } }
        public Color ColorBorderIn { get { return _ColorBorderIn; } set { _ColorBorderIn = value; Invalidate(); } }
        public Color ColorBorderOut { get { return _ColorBorderOut; } set { _ColorBorderOut = value; Invalidate(); } }
        public Color ColorBorderShadow { get { return _ColorBorderShadow; } set { _ColorBorderShadow = value; Invalidate(); } }
        public Color ColorText { get { return _ColorText; } set { _ColorText = value; Invalidate(); } }
        public GradientMode GradientStyle { get { return _GradientStyle; } set { _GradientStyle = value; Invalidate(); } }
        public int Position { get { return _Position; } set { _Position = value; Invalidate(); } }
        public int PositionMin { get { return _PositionMin; } set { _PositionMin = value; Invalidate(); } }
        public int PositionMax { get { return _PositionMax; } set { _PositionMax = value; Invalidate(); } }
        /// <summary>Space between the steps of the bar; 0 draws one continuous bar.</summary>
        public int SteepDistance { get { return _SteepDistance; } set { _SteepDistance = value; Invalidate(); } }
        /// <summary>Width of each step when SteepDistance is set.</summary>
        public int SteepWidth { get { return _SteepWidth; } set { _SteepWidth = value; Invalidate(); } }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // This is one pixel less than the client size, because DrawRectangle covers Width + 1
            // by Height + 1 pixels. Without it the outer border would fall off the right and
            // bottom edges.
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            using (SolidBrush back = new SolidBrush(_ColorBackGround)) g.FillRectangle(back, bounds);

            // The range is at least 1, so the divisions below never divide by zero when
            // PositionMax is not above PositionMin.
            int range = Math.Max(1, _PositionMax - _PositionMin);
            // Position is clamped into [PositionMin, PositionMax] and made relative to
            // PositionMin. With Min 20, Max 120 and Position 70, value is 50 of a range of 100.
            int value = Math.Max(_PositionMin, Math.Min(_PositionMax, _Position)) - _PositionMin;
            Rectangle inner = Rectangle.Inflate(bounds, -2, -2);
            // Multiplying before dividing keeps integer precision. A 201-pixel-wide control has an
            // inner width of 196, and 50 of 100 gives 98 pixels.
            int barWidth = inner.Width * value / range;
            if (barWidth > 0 && inner.Height > 0)
            {
                Rectangle bar = new Rectangle(inner.X, inner.Y, barWidth, inner.Height);
                // The brush spans the whole inner area, not just the filled part, so the gradient
                // stays in place as the bar grows instead of stretching.
                using (Brush brush = CreateBarBrush(inner))
                {
                    if (_SteepDistance > 0)
                    {
                        int step = Math.Max(1, _SteepWidth);
                        // Steps repeat every step + SteepDistance pixels. A width of 3 and a
                        // distance of 2 put them at X, X + 5 and X + 10.
                        for (int x = bar.X; x < bar.Right; x += step + _SteepDistance)
                        {
                            // The last step is cut at bar.Right so it never shows more than value.
                            g.FillRectangle(brush, x, bar.Y, Math.Min(step, bar.Right - x), bar.Height);
                        }
                    }
                    else
                    {
                        g.FillRectangle(brush, bar);
                    }
                }
            }

            using (Pen shadow = new Pen(_ColorBorderShadow)) g.DrawLine(shadow, 1, Height - 1, Width - 1, Height - 1);
            using (Pen borderIn = new Pen(_ColorBorderIn)) g.DrawRectangle(borderIn, Rectangle.Inflate(bounds, -1, -1));
            using (Pen borderOut = new Pen(_ColorBorderOut)) g.DrawRectangle(borderOut, bounds);

            // The percentage truncates, so 199 of 200 shows 99%.
            string text = string.Format("{0}%", value * 100 / range);
            TextRenderer.DrawText(g, text, Font, bounds, _ColorText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private Brush CreateBarBrush(Rectangle area)
        {
            // Diagonal maps to ForwardDiagonal and both horizontal styles map to Horizontal. Every
            // other style is drawn vertically.
            bool horizontal = _GradientStyle == GradientMode.Horizontal || _GradientStyle == GradientMode.HorizontalCenter;
            LinearGradientMode mode = _GradientStyle == GradientMode.Diagonal ? LinearGradientMode.ForwardDiagonal
                : horizontal ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
            LinearGradientBrush brush = new LinearGradientBrush(area, _ColorBarBorder, _ColorBarCenter, mode);
            if (_GradientStyle == GradientMode.VerticalCenter || _GradientStyle == GradientMode.HorizontalCenter)
            {
                // The centre colour in the middle, the border colour at both edges.
                brush.SetBlendTriangularShape(0.5f);
            }
            return brush;
        }

        #endregion
    }
}
