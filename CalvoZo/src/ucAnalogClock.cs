/*
 * Shows the current local time as an analog clock face with hour, minute and second hands. A
 * Windows Forms timer invalidates the control on each tick. Each repaint reads DateTime.Now once,
 * draws the face and all three hands into a new bitmap, and copies the clipped area to the screen.
 * OnResize updates the radius and center that DrawHand uses. The pens and brushes behind the color
 * properties are created once and disposed with the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalvoZo
{
    public sealed class ucAnalogClock : Panel
    {
        private IContainer components;
        private double m_Radius;
        private System.Drawing.PointF m_CenterPoint;

        protected override void Dispose(bool disposing)
        {
            // Releases the container, the pens and brushes, and the timer, so that no further
            // ticks call Invalidate on a disposed control.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                BackgroundBrush.Dispose();
                CenterBrush.Dispose();
                BorderPen.Dispose();
                SecondsPen.Dispose();
                MinutesPen.Dispose();
                HoursPen.Dispose();
                m_Timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        private System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Converts degrees to radians for Math.Cos and Math.Sin: 180 times this gives pi.
        /// </summary>
        double DegreeMultiplyier = Math.PI / 180;
        System.Drawing.SolidBrush BackgroundBrush = new System.Drawing.SolidBrush(Color.White);
        System.Drawing.SolidBrush CenterBrush = new System.Drawing.SolidBrush(Color.Black);
        System.Drawing.Pen BorderPen = new System.Drawing.Pen(Color.Black, 1);
        System.Drawing.Pen SecondsPen = new System.Drawing.Pen(Color.Red, 1);
        System.Drawing.Pen MinutesPen = new System.Drawing.Pen(Color.Black, 1);
        System.Drawing.Pen HoursPen = new System.Drawing.Pen(Color.Black, 3);

        public ucAnalogClock()
            : base()
        {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            InitializeComponent();
            // Radius comes from Width alone, so hands reach the drawn rim only when the control is
            // square.
            m_Radius = Width / 2;
            m_CenterPoint = new System.Drawing.PointF(Width / 2, Height / 2);
            // Ticks only request a repaint; the time shown is read when painting, not stored.
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
            m_Timer.Enabled = !DesignMode;
        }

        void m_Timer_Tick(object sender, EventArgs e)
        {
            Invalidate();
        }

        public System.Drawing.Color HandSecondsColor
        {
            get
            {
                return SecondsPen.Color;
            }
            set
            {
                SecondsPen.Color = value;
            }
        }

        public System.Drawing.Color HandMinutesColor
        {
            get
            {
                return MinutesPen.Color;
            }
            set
            {
                MinutesPen.Color = value;
            }
        }

        public System.Drawing.Color HandHoursColor
        {
            get
            {
                return HoursPen.Color;
            }
            set
            {
                HoursPen.Color = value;
            }
        }

        public System.Drawing.Color ClockBackgroundColor
        {
            get
            {
                return BackgroundBrush.Color;
            }
            set
            {
                BackgroundBrush.Color = value;
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            m_Radius = Width / 2;
            m_CenterPoint = new System.Drawing.PointF(Width / 2, Height / 2);
            base.OnResize(eventargs);
        }

        /// <summary>
        /// Renders a full bitmap every time but copies only the region the system asked to repaint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (System.Drawing.Image clock = DrawClock())
            {
                e.Graphics.DrawImage(clock, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //We overwrite this, because we don't want the .Net framework to paint the background
            //for us, since we will do its work as part of out paint function.
        }

        private System.Drawing.Image DrawClock()
        {
            System.Drawing.Bitmap BMP;
            BMP = new System.Drawing.Bitmap(Width, Height);
            using (System.Drawing.Graphics context = System.Drawing.Graphics.FromImage(BMP))
            {
                context.Clear(BackColor);
                context.FillEllipse(BackgroundBrush, ClientRectangle);
                context.DrawEllipse(BorderPen, ClientRectangle);
                context.FillEllipse(CenterBrush, new Rectangle(Width / 2 - 2, Height / 2 - 2, 4, 4));
                // Read once, so all three hands show the same instant even if a second passes
                // while drawing.
                DateTime Now = DateTime.Now;
                // Draw order sets stacking: the hour hand first, the seconds hand next, and the
                // minute hand last, on top.
                DrawHandHours(context, Now);
                DrawHandSeconds(context, Now);
                DrawHandMinutes(context, Now);
            }
            return BMP;
        }

        private void DrawHandSeconds(System.Drawing.Graphics context, DateTime time)
        {
            // 6 degrees per second, so 60 seconds make 360; 15 seconds gives 90, pointing at 3
            // o'clock.
            this.DrawHand(time.Second * 6, SecondsPen, context);
        }

        private void DrawHandMinutes(System.Drawing.Graphics context, DateTime time)
        {
            // Whole minutes only, so the minute hand moves in one-minute steps.
            this.DrawHand(time.Minute * 6, MinutesPen, context);
        }

        private void DrawHandHours(System.Drawing.Graphics context, DateTime time)
        {
            // Fractional hours times 30 degrees, so the hour hand moves smoothly; at 15:30, 15.5 ×
            // 30 = 465 degrees, the same direction as 105, halfway between 3 and 4.
            this.DrawHand(((time.TimeOfDay.TotalSeconds / 3600) * 30), HoursPen, context);
        }

        private void DrawHand(double degrees, System.Drawing.Pen drawingPen, System.Drawing.Graphics context)
        {
            // Subtracting 90 puts 0 degrees at 12 o'clock: cos is 0 and sin is −1, giving a point
            // one radius above the center. Because screen y grows downward, larger angles turn
            // clockwise, and each hand spans the full radius.
            double arc = ((degrees - 90) * DegreeMultiplyier);
            double x = ((this.m_Radius) * Math.Cos(arc));
            double y = ((this.m_Radius) * Math.Sin(arc));
            System.Drawing.PointF point = new System.Drawing.PointF((float)(this.m_CenterPoint.X + x), (float)(this.m_CenterPoint.Y + y));
            context.DrawLine(drawingPen, this.m_CenterPoint, point);
        }
    }
}
