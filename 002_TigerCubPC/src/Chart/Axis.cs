using System;
using System.Drawing;

namespace TigerCubPC.Chart
{
    /// <summary>
    /// Base for chart axes: holds the scale, the pixel location and the label font. The finalizer
    /// disposes LegendFont.
    /// </summary>
    public abstract class Axis
    {
        
        // axes have location to manage, and units info (used for both)
        private string units = "";           // units for axis

        // drawing parameters
        private Rectangle location;        // drawing location of the axis in host control
        // scaling parameters
        private double minimum = -10;
        /// <summary>
        /// Defaults are -10 to 100 with 10 intervals until SetScale is called.
        /// </summary>
        private double maximum = 100.0;
        private int intervals = 10;
        /// <summary>
        /// Tolerance, in multiples of the step, for snapping bounds that are already almost on a
        /// tick.
        /// </summary>
        private static double GATE = .0002;
        // spacing parameters used internally
        // derived from intervals etc, but don't have to be evenly spaced
        private double intervalstep;

        // how long to make tick marks
        private int tickLength = 5;
        // how much to draw  font and return value associated with 100%
        private Font legendFont;
        /// <summary>
        /// Percentage shift of the scale by Location.Height; 0 keeps the minimum at the bottom
        /// edge.
        /// </summary>
        protected int offset;

        public Axis()
        {
        }
        /// <summary>
        /// The font is disposed only at finalization, so it lives as long as the axis object.
        /// </summary>
        ~Axis()
        {
            if (legendFont != null)
                legendFont.Dispose();
        }

        #region ggetters/setters
        /// <summary>
        /// Set/get a string containing single-letter units tag (e.g. "V")
        /// </summary>
        public string Units { get { return units; } set { units = value; } }

        /// <summary>
        /// Layout rectangle where axis is drawn
        /// </summary>
        public Rectangle Location { get { return location; } set { location = value; } }

        /// <summary>
        /// Minimum Value (bottom) of axis
        /// </summary>
        public double Minimum { get { return minimum; } set { minimum = value; } }

        /// <summary>
        /// Maximum Value (top) of axis
        /// </summary>
        public double Maximum { get { return maximum; } set { maximum = value; } }

        /// <summary>
        /// Number of tick marks
        /// </summary>
        public int Intervals { get { return intervals; } set { intervals = value; } }
        #endregion

        /// <summary>
        /// Set scalepos, minvalue,m= maxvalue
        /// </summary>
        /// <param name="minimum">Minimum value</param>
        /// <param name="maximum">Maximum value</param>
        /// <param name="intervals">Tick intervals spanning range</param>
        public void SetScale(double minimum,double maximum,int intervals)
        {
            // A zero range would make the step zero and the log of it undefined, so it is widened
            // by 0.1.
            if (maximum == minimum)
            {
                maximum = minimum + .1;
            }
            Minimum = minimum;
            Maximum = maximum;
            Intervals = intervals;
            // AutoScale may widen Minimum and Maximum out to whole steps and replace Intervals.
            AutoScale();
        }

        /// <summary>
        /// Geometric mean of two preferred steps, used as the midpoint for rounding on a log scale;
        /// for 2 and 5 it is about 3.16.
        /// </summary>
        private  double  GeomMean(double x1, double x2)
        {
            double sq = Math.Sqrt(x1);
            sq *= Math.Sqrt(x2);
            return sq;
        }

        /// <summary>
        /// Picks a 1, 2 or 5 times power-of-ten step and widens the range to whole multiples of it.
        /// </summary>
        private void AutoScale()
        {
            // no limit to intervals, but less than 1/3rd the inital screen height 
            // cannot be set as a property (yet)
            double[] preferred = { 1.0, 2.0, 5.0, 10.0 };
            double x;
            double y;
            double newRange;
            int i;
            int j;

            // a few sanity checks first
            if (Maximum < Minimum)
            {
                // A reversed range is swapped so the range stays positive.
                double t = Maximum;
                Maximum = Minimum;
                Minimum = t;
            }
            // maximun intervals is also dependent on zoom, which will be handled later
            // preferably an even multiple of 2.5

            if (intervals < 2)
            {
                intervals = 2;
            }
            // Example: 0 to 100 over 10 intervals gives a range of 10 per interval, j = 1, and a
            // step of 10 after the loops below.
            newRange = (Maximum - Minimum) / intervals;
            // Truncation goes toward zero, so for values below 1 the decrement gives the floor
            // (0.05 becomes -2).
            j = (int)(Math.Log10(newRange));
            // adjust for number just smaller than a decade (19 instead of 20)
            if (newRange < 1)
                j--;
            x = newRange;  // j will be zero for 1.0, 2.0 or 10.0, but can be
            // changed by the scale number generator below for 
            // more reasonable display sizes
            if (j > 0)
            {
                for (i = 0; i < j; i++)
                    x /= 10.0;
            }
            if (j < 0)
            {
                for (i = j; i < 0; i++)
                    x *= 10.0;
            }
            // now resluts should be between 1 and 10 exclusive, roop through
            // preferred tick sizes and know where it falls
            // number is between preffered values [i] and [i+1]
            for (i = 1; i < 4; i++)
            {
                // When x is at or above 10 no break happens and i ends at 4, which picks the
                // preferred step 5.
                if (x < GeomMean(preferred[i - 1], preferred[i]))
                    break;
            }
            // now have index to preferred, adjust for decade
            intervalstep = preferred[i - 1];
            if (j > 0)
            {
                for (i = 0; i < j; i++)
                    intervalstep *= 10;
            }
            if (j < 0)
            {
                for (i = j; i < 0; i++)
                    intervalstep *= 0.1;
            }
            // Both fBotton and fTop are within decade+1 of fMin and fMax, and are
            // multiples of intervalstep, each chosen to be within GATE
            x = minimum / intervalstep;
            // Casting to int rounds toward zero, so the decrement makes the floor for negative
            // values.
            j = (int)x;
            if (x < 0)
                j--;
            // A bound lying within GATE of the next multiple snaps onto it, so no extra step is
            // added for rounding noise.
            if (Math.Abs((double)(j + 1) - x) < GATE)
                j += 1;
            double fBottom = intervalstep * j;
            y = maximum / intervalstep;
            j = (int)(y + 1);
            if (y < -1)
                j--;
            if (Math.Abs(y + 1 - (double)j) < GATE)
                j -= 1;
            double fTop = intervalstep * j;
            // Bounds are only ever widened and never narrowed into the data range.
            if (!(fBottom > minimum))
                minimum = fBottom;
            if (!(fTop < maximum))
                maximum = fTop;
            // Rounded, so floating-point error that leaves the quotient just short of a whole
            // number does not drop an interval.
            intervals = (int)Math.Round((maximum - minimum) / intervalstep);
         
        }

        /// <summary>
        /// Set/get tick length in pixels
        /// </summary>
        public int TickLength { get { return tickLength; } set { tickLength = value; } }
     
        /// <summary>
        /// Set/get scale label font
        /// </summary>
        public Font LegendFont { get { return legendFont; } set { legendFont = value; } }

        /// <summary>
        /// Set/get offset. 0 is all the way down and 100 is all the way up
        /// between zero and 100, 50 is a good value when not zooming
        /// </summary>
        public int Offset { get { return offset; } set { offset = value; } }

        // show lines between points, or dots at data points due to sparse data    
        private bool lined;
        public bool Lined { get { return lined; } set { lined = value; } }

        /// <summary>
        /// Layout all the axis, minimum-- get a size (should be rectangle)
        /// </summary>
        /// <param name="g"> a drawing surface</param>
        /// <param name="r"> a rectangle where to be found</param>
        /// <returns> A size!</returns>
        public abstract Size LayoutAxis(Graphics g, Rectangle r, int zoom);

        /// <summary>
        /// Draw the axis assuming a good height for ticks
        /// </summary>
        /// <param name="g">a drawing surface</param>
        /// <param name="offset">relative position down from 100%, used for forward or backward
        /// causueway scrolling - if 0 the latest data is at the bottom</param>
        /// <param name="plotArea"> the plot area drawing location with just data, used to 
        /// draw the horizontal (for instance) ticks corresponding to the values </param>
        public abstract void DrawAxis(Graphics g, int offset, Rectangle plotArea);

        /// <summary>
        /// draws grid on the plot area
        /// also called by drawAxis, but drawn below
        /// relies on avalid scale factor and offset
        /// </summary>
        /// <param name="g"></param>
        /// <param name="clip"></param>
        public abstract void drawGrid(Graphics g, Rectangle clip);
    }
}
