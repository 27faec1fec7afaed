/*
 * Draws and scales the horizontal time axis of a chart. It picks a tick step from a fixed ladder
 * so the tick count suits the zoom, chooses a font that fits two text rows, and paints ticks, time
 * labels, day labels and dash-dot grid lines. Two ranges are kept: the data range set through
 * SetScale or the MinimumDate and MaximumDate properties, and the rounded axis range that GetPixel
 * and GetTime map linearly onto Location's width. A scroll offset, scaled by the row count given
 * to ReDate, shifts every pixel position left. LayoutAxis sets Location and LegendFont, which the
 * drawing and mapping methods read.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace TigerCubPC.Chart
{
    public class HAxis : Axis
    {
        /// <summary>
        /// Start of the axis range; SetAxisDates snaps it to a step boundary at zoom 10000, and it
        /// is pixel Location.Left before scrolling.
        /// </summary>
        private DateTime minimumAxisDate;
        /// <summary>
        /// Start of the data range; SetAxisDates and the day-label scan read it.
        /// </summary>
        private DateTime minimumDate;
        private DateTime maximumAxisDate;
        private DateTime maximumDate;
        /// <summary>
        /// Tick step; SetAxisDates and the day-label scan divide by it or loop on it, so it should
        /// be positive before either runs.
        /// </summary>
        private TimeSpan intervalDate;
        /// <summary>
        /// Row count used to turn the scroll offset into pixels: doffset = offset * Width /
        /// rowcount.
        /// </summary>
        private int rowcount = 1000;
        /// <summary>
        /// Scroll shift in pixels, recomputed by DrawAxis, GetPixel and GetTime from the current
        /// offset.
        /// </summary>
        public double doffset = 0;
        /// <summary>
        /// Zoom at the last day-label rebuild; -1 forces the first DrawAxis to rebuild.
        /// </summary>
        int LastZoom = -1;
        int Zoom = 100;

        public HAxis()
        {
        }
        public override void drawGrid(Graphics g, Rectangle clip)
        {
            if (Lined == true)
            {
                // Grid lines divide the width evenly into Intervals steps, with both ends
                // included, then shift left by the scroll.
                for (int i = 0; i <= Intervals; i++)
                {
                    int x;
                    x = Location.Left + (int)((double)i * (double)Location.Width / Intervals - doffset);
                    // Lines scrolled left of the clip are skipped.
                    if (x >= clip.Left)
                    {
                        Pen pen = new Pen(Color.Black,1);
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                        g.DrawLine(pen, x, clip.Top, x, clip.Bottom);
                        pen.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Date strings (DateTime.Date.ToString()) whose day label has room to be drawn; rebuilt
        /// lazily by DrawAxis.
        /// </summary>
        ArrayList Days = new ArrayList();

        /// <summary>
        /// Clearing Days makes the next DrawAxis rebuild the day labels for the new row count.
        /// </summary>
        public void ReDate(int count)        
        {
            Days.Clear();
            rowcount = count;
        
        }
        Rectangle lastPlotArea = new Rectangle(0, 0, 0, 0);
        public override void DrawAxis(Graphics g, int offset, Rectangle plotArea)
        {
            bool r = false;
            // The day-label set depends on zoom and plot size, so it is rebuilt only when either
            // changes or after ReDate clears it.
            if ((LastZoom != Zoom)||(lastPlotArea != plotArea)||(Days.Count == 0))
            {
                LastZoom = Zoom;
                lastPlotArea = plotArea;
                Days.Clear();
                r = true;
            }
            int pixel = 0;
            string Prev = "";
            int LastX = -1;
            int count = 0;
            if (r == true)
            {
                DateTime time = minimumDate;
                while (time < maximumDate)
                {
                    // A date is kept only if its step lies further from the last kept one than the
                    // width of that day's label. For example, a 120-pixel label with 20-pixel
                    // steps keeps about one date in every seven steps.
                    if ((pixel - LastX) > g.MeasureString(Prev, LegendFont).Width)
                    {
                        if (Days.Contains(time.Date.ToString()) == false)
                        {                        
                            Days.Add(time.Date.ToString());
                            Prev = time.ToString("dd MMMM yyyy");
                            LastX = pixel;                        
                        }
                    }
                    time += intervalDate;
                    count++;
                    pixel = (int)((double)count * (double)Location.Width / Intervals);
                }
            }
            this.offset = offset;
            // The same scroll shift GetPixel computes, kept here for drawGrid.
            doffset = (double)offset * (double)Location.Width / rowcount;
            LastX = 0;
            string last = "";
            Prev = "";
            // One day before the axis start, so the first labelled tick can show its date.
            DateTime prevTime = this.minimumAxisDate - new TimeSpan(1, 0, 0, 0, 0);

            DateTime axisTime = this.minimumAxisDate;

            count = 0;
            while (count < Intervals)
            {
                pixel = 0;

                pixel = GetPixel(axisTime);
                g.DrawLine(Pens.Black, pixel, this.Location.Top, pixel, this.Location.Top + this.TickLength);

                // A time label is drawn only when this tick is further from the last labelled tick
                // than the width of that label. For example, with 50-pixel ticks and a 30-pixel
                // label every tick is labelled; with a 60-pixel label every second tick is
                // labelled.
                if ((pixel - LastX) > g.MeasureString(last, LegendFont).Width)
                {
                    if (intervalDate.TotalSeconds < 60)
                    {
                        last = axisTime.ToString("HH:mm:ss");                        
                    }
                    else
                    {
                        last = axisTime.ToString("HH:mm");
                    }

                    LastX = pixel;

                    // Centres the label on the tick and clamps it at x = 0 so the first label is
                    // not cut off.
                    pixel -= (int)g.MeasureString(last, LegendFont).Width / 2;
                    pixel = (pixel < 0) ? 0 : pixel;
                    g.DrawString(last, LegendFont, Brushes.Black, new PointF(pixel, this.Location.Top + this.TickLength));
                    // The date goes in a second row under the time, once per day-of-month change,
                    // and only for dates the rebuild kept.
                    if (Days.Contains(axisTime.Date.ToString())
                        && (
                            (axisTime.Day != prevTime.Day)
                            )
                        )
                    {
                        Prev = axisTime.ToString("dd MMMM yyyy");
                        g.DrawString(Prev, LegendFont, Brushes.Black, new PointF(pixel, this.Location.Top + this.TickLength + g.MeasureString(last, LegendFont).Height));
                        prevTime = axisTime;
                    }
                }
                count++;
                axisTime += this.intervalDate;
            }
            g.DrawLine(Pens.Black, this.Location.Left, this.Location.Top, this.Location.Right, this.Location.Top);
        }
        /// <summary>
        /// Climbs the step ladder (10 s, 1, 5, 10, 30 min, 1, 3, 6, 12 h, 1 day, then one more day
        /// per pass) until Intervals * zoom / 10000 is at most 15. At zoom 10000 this means 15
        /// ticks; at 100 it means about 1600. For example, data from 09:07:23 to 11:52:00 at zoom
        /// 10000 passes 988, 165, 34 and 18 ticks, then stops at 30 min with 6 ticks, on an axis
        /// from 09:00 to 12:00.
        /// </summary>
        public void SetAxisDates(int zoom)
        {
            IntervalDate = new TimeSpan(0, 0, 0, 0, 0);
            Zoom = zoom;
            do
            {
                if (intervalDate.TotalSeconds < 10)
                {
                    IntervalDate = new TimeSpan(0, 0, 0, 10, 0);
                    // Only at zoom 10000 is the axis start snapped down to the step boundary; at
                    // other zooms the current minimumAxisDate is kept.
                    if (zoom == 10000)
                        minimumAxisDate = new DateTime(minimumDate.Year, minimumDate.Month, minimumDate.Day, minimumDate.Hour, minimumDate.Minute, (int)minimumDate.Second / 10 * 10);
                }
                else if (intervalDate.TotalSeconds < 60)
                {
                    IntervalDate = new TimeSpan(0, 0, 1, 0, 0);
                    if (zoom == 10000)
                        minimumAxisDate = new DateTime(minimumDate.Year, minimumDate.Month, minimumDate.Day, minimumDate.Hour, minimumDate.Minute, 0);
                }
                else if (intervalDate.TotalSeconds < 60 * 5)
                {
                    IntervalDate = new TimeSpan(0, 0, 5, 0, 0);
                    if (zoom == 10000)
                        minimumAxisDate = new DateTime(minimumDate.Year, minimumDate.Month, minimumDate.Day, minimumDate.Hour, (int)minimumDate.Minute /5*5, 0);
                }
                else if (intervalDate.TotalSeconds < 60 * 10)
                {
                    IntervalDate = new TimeSpan(0, 0, 10, 0, 0);
                    if (zoom == 10000)
                        minimumAxisDate = new DateTime(minimumDate.Year, minimumDate.Month, minimumDate.Day, minimumDate.Hour, (int)minimumDate.Minute /10*10, 0);
                }
                else if (intervalDate.TotalSeconds < 60 * 30)
                {
                    IntervalDate = new TimeSpan(0, 0, 30, 0, 0);
                    // The 30-minute step snaps the start to the whole hour.
                    if (zoom == 10000)
                        minimumAxisDate = new DateTime(minimumDate.Year, minimumDate.Month, minimumDate.Day, minimumDate.Hour, 0, 0);
                }
                else if (intervalDate.TotalSeconds < 60 * 60)
                {
                    IntervalDate = new TimeSpan(0, 1, 0, 0, 0);
                    if (zoom == 10000)
                        minimumAxisDate = new DateTime(minimumDate.Year, minimumDate.Month, minimumDate.Day, minimumDate.Hour, 0, 0);
                }
                else if (intervalDate.TotalSeconds < 60 * 60 * 3)
                {
                    IntervalDate = new TimeSpan(0, 3, 0, 0, 0);
                    if (zoom == 10000)
                        minimumAxisDate = new DateTime(minimumDate.Year, minimumDate.Month, minimumDate.Day, (int)minimumDate.Hour/3*3, 0, 0);
                }
                else if (intervalDate.TotalSeconds < 60 * 60 * 6)
                {
                    IntervalDate = new TimeSpan(0, 6, 0, 0, 0);
                    if (zoom == 10000)
                        minimumAxisDate = new DateTime(minimumDate.Year, minimumDate.Month, minimumDate.Day, (int)minimumDate.Hour/6*6, 0, 0);
                }
                else if (intervalDate.TotalSeconds < 60 * 60 * 12)
                {
                    IntervalDate = new TimeSpan(0, 12, 0, 0, 0);
                    if (zoom == 10000)
                        minimumAxisDate = new DateTime(minimumDate.Year, minimumDate.Month, minimumDate.Day, (int)minimumDate.Hour/12*12, 0, 0);
                }
                else if (intervalDate.TotalSeconds < 60 * 60 * 24)
                {
                    IntervalDate = new TimeSpan(1, 0, 0, 0, 0);
                    if (zoom == 10000)
                        minimumAxisDate = new DateTime(minimumDate.Year, minimumDate.Month, minimumDate.Day, 0, 0, 0);
                }
                else
                {
                    IntervalDate += new TimeSpan(1, 0, 0, 0, 0);
                }
                TimeSpan totalDates = maximumDate - minimumAxisDate;
                // Rounding then adding one when the ceiling differs gives the ceiling. For
                // example, 17.2 becomes 18 and 3.0 stays 3, so the last tick reaches maximumDate.
                Intervals = (int)(0.5 + totalDates.TotalSeconds / intervalDate.TotalSeconds);
                if (Math.Ceiling(totalDates.TotalSeconds / intervalDate.TotalSeconds) != Intervals)
                {
                    Intervals += 1;
                }
            } while ((long)Intervals * zoom / 10000 > 15);
            if (zoom == 10000)
                maximumAxisDate = minimumAxisDate.Add(new TimeSpan(intervalDate.Ticks * Intervals));
        }
        /// <summary>
        /// Changes only the mapped range; Intervals and the tick step stay as they were.
        /// </summary>
        public void AdjustScale(DateTime min, DateTime max)
        {
            minimumAxisDate = min;
            maximumAxisDate = max;
        }
        public void AdjustScale(DateTime minimum, DateTime maximum, TimeSpan interval)
        {
            minimumAxisDate = minimum;
            maximumAxisDate = maximum;
            IntervalDate = interval;
            TimeSpan totalDates = maximum - minimum;
            // Truncates, so a part-step left at the end gets no tick.
            Intervals = (int)(totalDates.TotalSeconds / intervalDate.TotalSeconds);
        }
        public override Size LayoutAxis(Graphics g, Rectangle r, int zoom)
        {
            int width = r.Width;
            int height;
            SizeF size;
            Font font = null;
            float fontSize = 10f;
            // Shrinks the font from 10 pt one point at a time, down to 6 pt, until two text rows
            // plus the tick fit in r.Height. The 6 pt font is kept even if it still does not fit.
            do
            {
                if (font != null)
                {
                    // Each rejected font is disposed before the next is tried.
                    font.Dispose();
                    fontSize--;
                }
                font = new Font("Arial", fontSize);
                size = g.MeasureString("1000", font);
                height = (int)(size.Height + .5) * 2 + TickLength;
            } while (height > r.Height && fontSize > 6);
            // The old legend font is replaced and disposed, so this axis owns LegendFont.
            if (LegendFont != null) LegendFont.Dispose();
            LegendFont = font;
            Location = new Rectangle(r.Left, r.Top, width, height);
            return new Size(width, height);
        }
        public void SetScale(DateTime minimum, DateTime maximum)
        {
            MinimumDate = minimum;
            MaximumDate = maximum;
            // Without a given step, the data range starts with a 10-second step.
            IntervalDate = new TimeSpan(0, 0, 0, 10, 0);
            TimeSpan totalDates = maximum - minimum;
            Intervals = (int)(totalDates.TotalSeconds / intervalDate.TotalSeconds);
        }
        public void SetScale(DateTime minimum, DateTime maximum, TimeSpan interval)
        {
            MinimumDate = minimum;
            MaximumDate = maximum;
            IntervalDate = interval;
            TimeSpan totalDates = maximum - minimum;
            Intervals = (int)(totalDates.TotalSeconds / intervalDate.TotalSeconds);
        }
        /// <summary>
        /// Data range bounds, unlike the axis bounds that drawing maps.
        /// </summary>
        public DateTime MinimumDate
        {
            get { return minimumDate; }
            set { minimumDate = value; }
        }
        public DateTime MinimumAxisDate
        {
            get { return minimumAxisDate; }
            set { minimumAxisDate = value; }
        }
        public DateTime MaximumAxisDate
        {
            get { return maximumAxisDate; }
            set { maximumAxisDate = value; }
        }
        public DateTime MaximumDate
        {
            get { return maximumDate; }
            set { maximumDate = value; }
        }
        public TimeSpan IntervalDate
        {
            get { return intervalDate; }
            set { intervalDate = value; }
        }
        /// <summary>
        /// Maps a time linearly from the axis range onto Location, then subtracts the scroll. For
        /// example, an axis from 09:00 to 12:00 on a 600-pixel width at Left 50 puts 10:30 at 50 +
        /// 300 = 350. With offset 100 and rowcount 1000 the shift is 60 pixels, so it lands at 290.
        /// </summary>
        public int GetPixel(DateTime time)
        {
            TimeSpan delta = time - minimumAxisDate;
            TimeSpan total = maximumAxisDate - minimumAxisDate;
            doffset = (double)offset * (double)Location.Width / rowcount;
            return Location.Left + (int)(Location.Width * delta.TotalSeconds / total.TotalSeconds - doffset);
        }
        /// <summary>
        /// Inverse of GetPixel. For example, with Left 50, no scroll and the same 3-hour, 600-pixel
        /// axis, pixel 350 maps to 300 * 10800 / 600 = 5400 s after 09:00, which is 10:30.
        /// </summary>
        public DateTime GetTime(int pixel)
        {
            TimeSpan total = maximumAxisDate - minimumAxisDate;
            doffset = (double)offset * (double)Location.Width / rowcount;
            double totalseconds = ((double)(pixel - Location.Left + doffset) * total.TotalSeconds / Location.Width);
            TimeSpan delta = TimeSpan.FromSeconds(totalseconds);
            return minimumAxisDate.Add(delta);
        }
    }
}
