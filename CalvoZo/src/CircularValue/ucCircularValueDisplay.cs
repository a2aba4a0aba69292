/*
 * Draws a round dial with tick marks and one line per indicator, each pointing at an angle set by
 * its value within the MinValue to MaxValue range. Setting MinValue or MaxValue recomputes the
 * degrees-per-unit scale that DrawIndicator multiplies by. OnResize keeps the radius, center and
 * circle rectangle in step with the size. Each paint renders the whole dial into a new bitmap
 * through DrawControl and copies only the clipped area to the screen; background painting is
 * suppressed because the bitmap covers it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalvoZo.CircularValue
{
    public class ucCircularValueDisplay : UserControl
    {
        private double m_Radius;
        private System.Drawing.PointF m_CenterPoint;
        private System.Drawing.Rectangle m_DrawingRectangle;

        /// <summary>
        /// Releases the brushes and pens the control created, and every indicator in the current
        /// list, so indicators placed in Indicators are owned by the control from then on.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_BackgroundBrush.Dispose();
                m_BorderPen.Dispose();
                m_CenterBrush.Dispose();
                m_LargeNotchPen.Dispose();
                m_SmallNotchPen.Dispose();
                foreach (ValueIndicator Indicator in m_Indicators)
                {
                    Indicator.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Drawn in list order, so a later indicator paints over an earlier one at the same angle.
        /// </summary>
        private List<ValueIndicator> m_Indicators = new List<ValueIndicator>();
        int m_MaxValue = 100;
        /// <summary>
        /// Subtracted from every angle so that 0 degrees, where MinValue sits, points straight up
        /// rather than to 3 o'clock.
        /// </summary>
        int m_DegreeOffset = 90;
        /// <summary>
        /// Starts at 3.6, the scale of the initial range 0 to 100.
        /// </summary>
        double m_DegreesPerUnit = 3.6;

        System.Drawing.SolidBrush m_BackgroundBrush = new System.Drawing.SolidBrush(Color.White);
        System.Drawing.SolidBrush m_CenterBrush = new System.Drawing.SolidBrush(Color.Black);
        System.Drawing.Pen m_BorderPen = new System.Drawing.Pen(Color.Black, 1);
        System.Drawing.Pen m_SmallNotchPen = new System.Drawing.Pen(Color.Black, 1);
        System.Drawing.Pen m_LargeNotchPen = new System.Drawing.Pen(Color.Black, 3);

        public ucCircularValueDisplay()
            : base()
        {
            // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaint, which,
            // together with the empty OnPaintBackground, avoids a separate background erase.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Radius follows Width alone, so lines end on the drawn circle only when the control
            // is square; integer division drops the half pixel of an odd width.
            m_Radius = Width / 2;
            m_CenterPoint = new System.Drawing.PointF(Width / 2, Height / 2);
            this.m_DrawingRectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
        }

        public System.Drawing.Color CircleBackgroundColor
        {
            get
            {
                return m_BackgroundBrush.Color;
            }
            set
            {
                m_BackgroundBrush.Color = value;
            }
        }

        public System.Drawing.Color CenterCapColor
        {
            get
            {
                return m_CenterBrush.Color;
            }
            set
            {
                m_CenterBrush.Color = value;
            }
        }

        public System.Drawing.Color CircleBorderColor
        {
            get
            {
                return this.m_BorderPen.Color;
            }
            set
            {
                this.m_BorderPen.Color = value;
            }
        }

        /// <summary>
        /// The setter swaps the whole list, and Dispose releases only the indicators in whatever
        /// list this property holds at that time.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public List<ValueIndicator> Indicators
        {
            get
            {
                return m_Indicators;
            }
            set
            {
                this.m_Indicators = value;
            }
        }

        public int MinValue
        {
            get
            {
                return m_MinValue;
            }
            set
            {
                m_MinValue = value;
                // Either bound rescales; with Min 0 and Max 50, each unit becomes 360 / 50 = 7.2
                // degrees.
                CalculateDegreesPerUnit();
            }
        }
        int m_MinValue;

        public int MaxValue
        {
            get
            {
                return m_MaxValue;
            }
            set
            {
                m_MaxValue = value;
                CalculateDegreesPerUnit();
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            m_Radius = Width / 2;
            m_CenterPoint = new System.Drawing.PointF(Width / 2, Height / 2);
            this.m_DrawingRectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            base.OnResize(eventargs);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (System.Drawing.Image image = DrawControl())
            {
                e.Graphics.DrawImage(image, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //We overwrite this, because we don't want the .Net framework to paint the background
            //for us, since we will do its work as part of out paint function.
        }

        private void CalculateDegreesPerUnit()
        {
            int Span = (m_MaxValue - m_MinValue);
            // Equal bounds would divide by zero, so they leave the previous scale in place; a
            // negative span gives a negative scale, which turns indicators counterclockwise.
            if (Span != 0)
            {
                m_DegreesPerUnit = (360.0 / Span);
            }
        }

        /// <summary>
        /// The caller owns the returned bitmap; OnPaint disposes it after copying.
        /// </summary>
        private System.Drawing.Image DrawControl()
        {
            System.Drawing.Bitmap BMP;
            BMP = new System.Drawing.Bitmap(Width, Height);
            using (System.Drawing.Graphics context = System.Drawing.Graphics.FromImage(BMP))
            {
                // Clear fills the corners outside the circle with the control's BackColor.
                context.Clear(BackColor);
                context.FillEllipse(m_BackgroundBrush, m_DrawingRectangle);
                context.DrawEllipse(m_BorderPen, m_DrawingRectangle);
                // A 4 by 4 pixel cap around the midpoint, drawn before the indicators so their
                // lines pass over it.
                context.FillEllipse(m_CenterBrush, new Rectangle(Width / 2 - 2, Height / 2 - 2, 4, 4));
                DrawNotches(context);
                foreach (ValueIndicator Indicator in m_Indicators)
                {
                    DrawIndicator(Indicator, context);
                }
            }
            return BMP;
        }

        private void DrawIndicator(ValueIndicator indicator, System.Drawing.Graphics context)
        {
            // The angle is the distance from MinValue times the scale. For example, Value 25 at
            // 3.6 gives 90°, which points at 3 o'clock.
            double degrees = (indicator.Value - m_MinValue) * m_DegreesPerUnit;
            this.DrawLine(degrees, indicator.DrawingPen, context);
        }

        private void DrawNotches(System.Drawing.Graphics context)
        {
            // 36 notches, one every 10 degrees, fixed no matter what MinValue and MaxValue are;
            // the 12 on multiples of 30 are 10 pixels long and use the 3-pixel pen.
            for (int degrees = 0; degrees < 360; degrees += 10)
            {
                if (degrees % 30 == 0)
                {
                    DrawNotch(degrees, 10, m_LargeNotchPen, context);
                }
                else
                {
                    DrawNotch(degrees, 5, m_SmallNotchPen, context);
                }
            }
        }

        private void DrawLine(double degrees, System.Drawing.Pen drawingPen, System.Drawing.Graphics context)
        {
            // Screen y grows downward, so larger angles turn clockwise; after the offset, 0 points
            // up and 90 points right, with the end point one radius from the center.
            double arc = ((degrees - m_DegreeOffset) * CalvoZo.Graphical.Tools.DegreeToArcMultiplier);
            double x = ((this.m_Radius) * Math.Cos(arc));
            double y = ((this.m_Radius) * Math.Sin(arc));
            System.Drawing.PointF point = new System.Drawing.PointF((float)(this.m_CenterPoint.X + x), (float)(this.m_CenterPoint.Y + y));
            context.DrawLine(drawingPen, this.m_CenterPoint, point);
        }

        private void DrawNotch(double degrees, double length, System.Drawing.Pen drawingPen, System.Drawing.Graphics context)
        {
            double arc = ((degrees - m_DegreeOffset) * CalvoZo.Graphical.Tools.DegreeToArcMultiplier);
            double x = ((this.m_Radius) * Math.Cos(arc));
            double y = ((this.m_Radius) * Math.Sin(arc));
            System.Drawing.PointF outer = new System.Drawing.PointF((float)(this.m_CenterPoint.X + x), (float)(this.m_CenterPoint.Y + y));

            // Steps back from the rim point along the same direction, so the notch runs inward; at
            // 0 degrees a large notch spans the top 10 pixels.
            x = ((length) * Math.Cos(arc));
            y = ((length) * Math.Sin(arc));
            System.Drawing.PointF inner = new System.Drawing.PointF((float)(outer.X - x), (float)(outer.Y - y));
            context.DrawLine(drawingPen, inner, outer);
        }
    }
}
