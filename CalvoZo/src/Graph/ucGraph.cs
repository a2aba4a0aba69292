/*
 * Draws the frame of a graph as a user control: a vertical and a horizontal axis in the fore
 * color, with the max value labelled at the top left and the min value at the bottom left. Each
 * paint renders into a fresh bitmap that is copied in one draw. Background erasing is turned off,
 * so the control is drawn only by OnPaint.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalvoZo.Graph
{
	internal class ucGraph : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;

		private int m_MinValue = 0;
        private int m_MaxValue = 100; 
		private int m_Spacing = 20;
        private Color m_GraphColor = Color.Red;
		private ArrayList Points = new ArrayList();

        public ucGraph()
        {
            InitializeComponent();

            // User painting, all painting in WM_PAINT, and double buffering together make OnPaint
            // the only drawing path and keep redraws from flickering.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        protected override void Dispose( bool disposing )
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        public int MinValue { get { return this.m_MinValue; } set { this.m_MinValue = value; } }
        public int MaxValue { get { return this.m_MaxValue; } set { this.m_MaxValue = value; } }
        public int Spacing { get { return this.m_Spacing; } set { this.m_Spacing = value; } }
        public Color GraphColor { get { return this.m_GraphColor; } set { this.m_GraphColor = value; } }
        
        /// <summary>
        /// Left empty so the background is not erased first. OnPaint covers the whole client area
        /// with the bitmap anyway.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent) {}

        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is drawn in the designer. The bitmap is disposed right after it is copied.
            if(!DesignMode)
                using (Image image = DrawBackground())
                    e.Graphics.DrawImage(image, 0, 0);
        }

        private Image DrawBackground()
        {
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(this.BackColor);

                // The label column is as wide as the max value's text plus 10 pixels. The axes
                // meet at (Value_Width, Height - Value_Height), one font height plus 5 pixels
                // above the bottom edge.
                int Value_Width = (int)g.MeasureString("" + this.m_MaxValue, this.Font).Width + 10;
                int Value_Height = this.Font.Height + 5;

                Pen p = new Pen(this.ForeColor, 2);
                SolidBrush b = new SolidBrush(this.ForeColor);
                try
                {
                    g.DrawLine(p, new Point(Value_Width, 0), new Point(Value_Width, this.Height - Value_Height));
                    g.DrawLine(p, new Point(Value_Width, this.Height - Value_Height),new Point(this.Width, this.Height - Value_Height));

                    g.DrawString("" + this.m_MaxValue, this.Font, b, 0, 0);
                    // The min label sits in the strip below the horizontal axis, level with its
                    // left end.
                    g.DrawString("" + this.m_MinValue, this.Font, b, 0, this.Height - Value_Height);
                }
                finally
                {
                    p.Dispose();
                    b.Dispose();
                } 
            }
            // The caller owns the bitmap and must dispose it.
            return bmp;
        }
	}
}
