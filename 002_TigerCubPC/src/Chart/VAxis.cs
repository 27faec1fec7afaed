using System;
using System.Drawing;

namespace TigerCubPC.Chart
{
    /// <summary>
    /// Vertical axis that chooses its tick count from the zoom level and shrinks its label font to
    /// fit the width it is given.
    /// </summary>
    public class VAxis : Axis
    {
        public int plotIntervals;       // number of plot interval display

        public VAxis()
            : base()
        {
        }


        /// <summary>
        /// draws grid on the plot area
        /// also called by drawAxis, but drawn below
        /// relies on avalid scale factor and offset
        /// </summary>
        /// <param name="g"></param>
        /// <param name="clip"></param>
        public override void drawGrid(Graphics g, Rectangle clip)
        {
            if (Lined)
            {
                Pen p = new Pen(Color.Black, 1.0f);
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                for (int iter = 0; iter <= plotIntervals; iter++)
                {
                    // Same spacing as DrawAxis, so grid lines line up with the ticks. Integer
                    // division truncates, so the pixel rows can drift by one.
                    int y = Location.Bottom + (offset * Location.Height / 100) - iter * Location.Height / plotIntervals;
                    // Lines below the clip bottom are skipped, which happens when the offset
                    // pushes the scale downward.
                    if (y <= clip.Bottom)
                        g.DrawLine(p, clip.Left, y, clip.Right, y);
                }
                p.Dispose();
            }
        }


        /// <summary>
        /// Layout horizontal scale for minimum size and set up entire Axis Rectangle
        /// </summary>
        /// <param name="g">Drawing surface</param>
        /// <param name="r"> The proposed rectangle for the axis.</param>
        public override Size LayoutAxis(Graphics g, Rectangle r,int zoom)
        {
            // Zoom 1 or less uses Maximum as the interval count, for example 100 gives 100 ticks.
            // Zoom 50 and above keeps Intervals unchanged.
            plotIntervals = Intervals;
            if (zoom <= 1)
            {
                plotIntervals = (int)Maximum;
            }
            else if (zoom < 5)
            {
                plotIntervals *= 16;
            }
            else if (zoom < 10)
            {
                plotIntervals *= 8;
            }
            else if (zoom < 25)
            {
                plotIntervals *= 4;
            }
            else if (zoom < 50)
            {
                plotIntervals *= 2;
            }
            // The floor of 1 keeps the divisions by plotIntervals below from dividing by zero.
            if (plotIntervals < 1)
                plotIntervals = 1;
 
            int hh = r.Height;
            int ww;
            Font ff = null;
            float scSize = 10.0F;
            string fmt = String.Format("{0}", Maximum);
            // Starts at 10 point and drops 1 point per pass until the widest label plus the tick
            // fits; it stops at 6 point even if the labels still overflow.
            do
            {
                // don't use a bigger font than it started with (of C subcontrol)
                if (ff != null)
                {
                    // Each font that is not used is disposed before the next size is tried.
                    ff.Dispose();
                    scSize -= 1f;
                }
                ff = new Font("Arial", scSize);
                ww = GetWidestLabel(g, ff);
                ww = (int)(ww + .5) + TickLength;
            }
            // never squeeze to less than 6 point
            while (ww > r.Width && scSize > 6f);
            // The previous font is replaced and disposed; the axis now owns the new one.
            if (LegendFont != null)
                LegendFont.Dispose();
            LegendFont = ff;
            Location = new Rectangle(r.Left, r.Top, r.Width, hh);

            return new Size(ww, hh);

        }

        // format value that ensures total less than 5 chars (24.9try to keep it 4)
        // since Minimum and Maximum are known, first adjust.
        private string FormatValue(double v)
        {
            // max decimal places is 3
            int dcm = 3;
            // reduce by 1 for each of minimum and maximum>9, 99, 999 (so that 
            // result is always less than 4 chars)
            if (Maximum >= 10.0)
                dcm--;
            // Each threshold reached removes one decimal: Maximum 250 gives 1 decimal and 24.9
            // displays as "24.9".
            if (Maximum >= 100.0)
                dcm--;
            if (Maximum >= 1000.0)
                dcm--;
            switch (dcm)
            {
                case 0:
                    return String.Format("{0:#0}", v);
                case 1:
                    return String.Format("{0:#0.0}", v);
                case 2:
                    return String.Format("{0:#0.00}", v);
                case 3:
                    return String.Format("{0:#0.000}", v);

            }
            // Only reached when dcm is out of the 0 to 3 range, so whole numbers are shown.
            return String.Format("{0:#0}", v);

        }

        /// <summary>
        /// Draw a vertical axis.
        /// </summary>
        /// <param name="g"> A drawing surface, clipped to the parent plot area </param>
        /// <param name="offset"> 0 is all the way down, 100 is all the way up, and 50 is in middle
        /// if showing all data as in a static chart. </param>
        /// <param name="plotArea"> The rectangle of the plot area parent </param>
        /// <returns></returns>
        public override void DrawAxis(Graphics g, int offset, Rectangle plotArea)
        {
            // restrict parent plot to exclude legend portion
            Rectangle plotTopRect = Rectangle.FromLTRB(plotArea.Left, plotArea.Top + (int)g.MeasureString("0", LegendFont).Height, plotArea.Right, plotArea.Bottom);
            // The clip is saved and restored so the Units label is drawn outside the reduced area.
            System.Drawing.Drawing2D.GraphicsState gs = g.Save();
            g.SetClip(plotTopRect);  // WORKS
            this.offset = offset;
            // Starts well below the axis so the first, lowest label always passes the overlap
            // test.
            int lastBottom = Location.Bottom + 100;  // make last bottom so the lowest label displays
            string last;
            last = "0";
                for (int i = 0; i <= plotIntervals; i++)
                {
                    int y = Location.Bottom + (offset * Location.Height / 100) - i * Location.Height / plotIntervals;
                    // Ticks above the top edge are skipped.
                    if (y >= 0)
                    {
                    g.DrawLine(Pens.Black, Location.Right, y, Location.Right - this.TickLength, y);
                    // now draw the valuepos on the other side 
                    y -= (int)g.MeasureString(last, LegendFont).Height / 2;
                    // A label is drawn only when it sits at least one text height above the
                    // previous one, so crowded labels are dropped rather than overlapped.
                    if (lastBottom - y > g.MeasureString(last, LegendFont).Height)
                    {
                        // now calc and print the value aligned to the tick, NOT the other side
                        double v = Minimum + i * (Maximum - Minimum) / plotIntervals;
                        last = FormatValue(v);
                        g.DrawString(last, LegendFont, Brushes.Black, new PointF(Location.Left, y));
                        lastBottom = y;
                    }
                }
                }
                g.DrawLine(Pens.Black, Location.Right, Location.Top, Location.Right, Location.Bottom);
                g.Restore(gs);
                // Units is drawn after Restore so it can use the legend strip that was clipped out
                // above.
                g.DrawString(Units, LegendFont, Brushes.Black, plotArea.X, plotArea.Y);


            
        }

        /// <summary>
        /// convert an a double 'y' value to an int pixel value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int GetPixel(double value)
        {
            // note that offset of 0 is at 100%, and potentially less than 100%
            return Location.Bottom + (offset * Location.Height / 100) - (int)((double)(Location.Height * (value - Minimum) / (Maximum - Minimum)));
        }

        /// <summary>
        /// Inverse of GetPixel for the same offset; it divides by Location.Height, so the axis must
        /// be laid out first.
        /// </summary>
        public double GetValue(int pixel)
        {
            // again zero offset is 100% down, if not all visible
            return Minimum + (Location.Bottom + (offset * Location.Height / 100) - pixel) * (Maximum - Minimum) / Location.Height;

        }
        /// <summary>
        /// adjust the scale of this axis, usually by the user dragging a 
        /// cross on the corner of the axis, which doesn't zoom in the data
        /// </summary>
        /// <param name="min"> min value (Cannot exceed max)</param>
        /// <param name="max"> max value (cannot be less than min)</param>
        public void AdjustScale(double min, double max)
        {
            // No order is checked here, and AutoScale is not run, so min may end up above max.
            this.Minimum = min;
            this.Maximum = max;
        }

        /// <summary>
        /// loop through all tick marks to find the widest one
        /// used by layoutaxis to determine if object is too narrow
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ff"></param>
        /// <returns> the width of the widest string to be drawn</returns>
        private int GetWidestLabel(Graphics g, Font ff)
        {
            // Ticks 0 to plotIntervals are measured, as DrawAxis labels them, the top label
            // (Maximum) included.
            int w = 0;
            for (int i = 0; i <= plotIntervals; i++)
            {
                double v = Minimum + i * (Maximum - Minimum) / plotIntervals;
                string w1 = FormatValue(v);
                int ww1 = (int)g.MeasureString(w1, ff).Width;
                w = w > ww1 ? w : ww1;
            }
            return w;
        }
    }
}
