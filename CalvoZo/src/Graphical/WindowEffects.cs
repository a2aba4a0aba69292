/*
 * Animates a form by shrinking its visible region, centred in the window, as an ellipse, a
 * rectangle, a horizontal band or a vertical band. Each method shows the form and then loops until
 * a shrinking dimension is 1 pixel or less. Elapsed DateTime ticks are turned into pixels through
 * TickDivisor, so the speed follows the clock rather than the loop rate. Application.DoEvents in
 * each pass lets the form repaint. The calls block until the shrink ends and leave the last region
 * on the form.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Resources;

#endregion

namespace CalvoZo.Graphical
{
    public class WindowEffects
    {

        /// <summary>
        /// Width and height shrink by the same number of pixels, so a non-square form ends when its
        /// smaller side reaches 1. A TickDivisor of 0 throws DivideByZeroException.
        /// </summary>
        public static void ShrinkElliptic(System.Windows.Forms.Form Window, int TickDivisor)
        {
            Window.Show();
            long start = DateTime.Now.Ticks ;
            long tick;

            int CurrentWidth = Window.Width, CurrentHeight = Window.Height;

            while(CurrentWidth>1 && CurrentHeight >1)
            {
                GraphicsPath EllipsePath = new GraphicsPath();
                try
                {
                    // The path uses the size from before this pass's shrink, so the region set
                    // below trails the counters by one step.
                    EllipsePath.AddEllipse(Window.Width / 2 - CurrentWidth / 2, Window.Height / 2 - CurrentHeight / 2, CurrentWidth, CurrentHeight);
                    // Integer division means a pass shorter than TickDivisor ticks shrinks
                    // nothing; the remainder is kept for the next pass.
                    tick = (int)(DateTime.Now.Ticks - start) / TickDivisor;
                    // start advances only by whole steps. With TickDivisor 10000 (one millisecond,
                    // since a tick is 100 ns) and 25000 elapsed ticks, tick is 2, both sides lose
                    // 2 pixels, and start moves by 20000, keeping 5000 ticks for the next pass.
                    start += tick * TickDivisor;
                    CurrentWidth -= (int)tick;
                    CurrentHeight -= (int)tick;

                    // Each pass gives the form a new Region.
                    Window.Region = new Region(EllipsePath);

                    Application.DoEvents();
                }
                finally
                {
                    EllipsePath.Dispose();
                }
            }
        }

        public static void ShrinkCubic(System.Windows.Forms.Form Window, int TickDivisor)
        {
            Window.Show();
            long start = DateTime.Now.Ticks ;
            long tick;

            // Save the Height and Width Members of Form.
            int CurrentWidth = Window.Width, CurrentHeight = Window.Height;

            while(CurrentWidth>1 && CurrentHeight >1)
            {
                GraphicsPath RectanglePath = new GraphicsPath();
                try 
                {
                    // Same timing and centring as the ellipse, with a rectangle in its place.
                    RectanglePath.AddRectangle(new Rectangle(Window.Width / 2 - CurrentWidth / 2, Window.Height / 2 - CurrentHeight / 2, CurrentWidth, CurrentHeight));
                    tick = (int)(DateTime.Now.Ticks - start) / TickDivisor;
                    start += tick * TickDivisor;
                    CurrentWidth -= (int)tick;
                    CurrentHeight -= (int)tick;

                    Window.Region = new Region(RectanglePath);

                    Application.DoEvents();
                }
                finally
                {
                    RectanglePath.Dispose();
                }
            }
        }

        public static void ShrinkHorizontal(System.Windows.Forms.Form Window, int TickDivisor)
        {
            Window.Show();
            long start = DateTime.Now.Ticks ;
            long tick;

            int CurrentHeight = Window.Height;

            // Only the height shrinks. The band keeps the full width and stays centred vertically.
            while(CurrentHeight >1)
            {
                GraphicsPath RectanglePath = new GraphicsPath();
                try 
                {
                    RectanglePath.AddRectangle(new Rectangle(0, Window.Height / 2 - CurrentHeight / 2, Window.Width, CurrentHeight));
                    tick = (int)(DateTime.Now.Ticks - start) / TickDivisor;
                    start += tick * TickDivisor;
                    CurrentHeight -= (int)tick;

                    Window.Region = new Region(RectanglePath);

                    Application.DoEvents();
                }
                finally
                {
                    RectanglePath.Dispose();
                }
            }
        }

        public static void ShrinkVertical(System.Windows.Forms.Form Window, int TickDivisor)
        {
            Window.Show();
            long start = DateTime.Now.Ticks;
            long tick;

            int CurrentWidth = Window.Width;

            // Only the width shrinks. The band keeps the full height and stays centred
            // horizontally.
            while (CurrentWidth > 1)
            {
                GraphicsPath RectanglePath = new GraphicsPath();
                try
                {
                    RectanglePath.AddRectangle(new Rectangle(Window.Width / 2 - CurrentWidth / 2, 0, CurrentWidth, Window.Height));
                    tick = (int)(DateTime.Now.Ticks - start) / TickDivisor;
                    start += tick * TickDivisor;
                    CurrentWidth -= (int)tick;

                    Window.Region = new Region(RectanglePath);

                    Application.DoEvents();
                }
                finally 
                {
                    RectanglePath.Dispose();
                }
            }
        }
    }
}//Namespace End
