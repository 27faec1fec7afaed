/*
 * Plots one datalog run's readings as a line chart of value against time, with alarm lines or
 * bump-test guide lines, and lets the user pick a reading, zoom and pan. SetCub stores the
 * instrument and run and calls ZoomToFit, which scales the horizontal and vertical axis objects to
 * the run and records the scroll-bar limits. Paint and the mouse handlers go through DrawAll,
 * which rebuilds a cached bitmap of axes and graph only when asked to or when none exists, then
 * copies it to the screen. Each zoom pushes the previous axis ranges onto a stack, and right
 * clicks or the wheel pop it; the scroll bars stay hidden while that stack is empty. Picking a
 * reading draws a marker and label over the bitmap and raises DataPointSelectedEvent.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using TigerCub;
using Utilities;
using Language;
using Configuration;
using log4net;
using System;
using System.Drawing.Drawing2D;
using System.Collections;


namespace TigerCubPC.Chart
{
	public class ctlChart : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Handler signature for DataPointSelectedEvent; the arguments carry the instrument, the
        /// run and the row index of the picked reading.
        /// </summary>
        public delegate void DataPointSelectedEventHandler(object sender, DataPointSelectedEventArgs e);

        /// <summary>
        /// Properties have private setters, so the three values are fixed by the constructor for
        /// the life of the arguments object.
        /// </summary>
        public class DataPointSelectedEventArgs : EventArgs
        {
            public Cub Cub { get; private set; }
            public DatalogRun Run { get; private set; }
            public int Row { get; private set; }

            public DataPointSelectedEventArgs(Cub cub, DatalogRun run, int row)
            {
                Run = run;
                Cub = cub;
                Row = row;
            }
        }

        /// <summary>
        /// One saved view, pushed by SaveZoom before a zoom and popped by UnZoom: the horizontal
        /// date range and interval, and the vertical value range.
        /// </summary>
        private class ZoomData
        {
            public DateTime start_time;
            public DateTime end_time;
            public double min_value;
            public double max_value;
            public TimeSpan interval;
        }

		
        /// <summary>
        /// Pixel margin around the plot area; Resize subtracts it twice from each client dimension,
        /// so a 521x320 client gives a 401x200 plot at (60,60). DrawAll also uses it as the width
        /// of the vertical-axis strip and the height of the horizontal-axis strip.
        /// </summary>
        private const int _rectGraphBorderSize = 60;

		/// <summary>
		/// reading picks a point on left click, zoomarea zooms to a dragged rectangle, zoomcentre
		/// zooms around a clicked point; ZoomArea and ZoomCentre toggle between them.
		/// </summary>
		private enum MouseModes { reading, zoomarea, zoomcentre };

		private MouseModes _mouseMode = MouseModes.reading;

		/// <summary>
		/// True only between a left button press and the button release in zoomarea mode.
		/// </summary>
		private bool _tracking;
		private int _tracking_xs;
		private int _tracking_ys;
		/// <summary>
		/// Drag rectangle in client pixels, kept with non-negative width and height by MouseMove.
		/// </summary>
		private Rectangle _tracking_rectangle;


        /// <summary>
        /// Set by SetScrollBars from the fitted view; AdjustScrollBars clamps the horizontal axis
        /// to _horizontal_min.._horizontal_max and measures the scroll position in seconds from
        /// _baseAxisDate.
        /// </summary>
        private DateTime _baseAxisDate;
        private DateTime _horizontal_max;
        private DateTime _horizontal_min;
        private TimeSpan _horizontal_length;
        /// <summary>
        /// Vertical limits recorded by SetScrollBars as axis value times 1000 in whole numbers,
        /// because the vertical scroll bar works in thousandths of a value.
        /// </summary>
        private int vertical_max;
        private int vertical_min;
		private DatalogRun _run;
		private Cub _cub;
		/// <summary>
		/// Cached rendering of background, axes and graph at client size; null before the first
		/// DrawAll and after every resize.
		/// </summary>
		private Bitmap _screen;

		private HAxis _haxis;
		
		private VAxis _vaxis;

        /// <summary>
        /// ZoomData entries with the newest view on top; ZoomToFit empties it, and an empty stack
        /// is what hides the scroll bars.
        /// </summary>
        private Stack _zoom_stack;

        /// <summary>
        /// Largest x pixel of a valid reading plotted by the last DrawGraph.
        /// </summary>
        private float _extentX;

        private Rectangle _rectGraph;

        /// <summary>
        /// Row last marked by DrawCurrentReading; Paint and ExportJPG redraw that marker while
        /// _currentValid is set, and every change of run, size or scale clears the flag because the
        /// marker's pixel position would no longer match.
        /// </summary>
        private int _currentReading;
        private bool _currentValid;

        private static readonly ILog log = LogManager.GetLogger(typeof(ctlChart));
		/// <summary>
		/// Mouse handlers are attached here; Paint, Resize and the two scroll-bar handlers are
		/// attached in InitializeComponent.
		/// </summary>
		public ctlChart()
		{
            InitializeComponent();

            _haxis = new HAxis();
            _vaxis = new VAxis();
            _zoom_stack = new Stack();

            
            MouseWheel += new MouseEventHandler(ctlChart_MouseWheel);
            MouseMove += new MouseEventHandler(ctlChart_MouseMove);
            MouseClick += new MouseEventHandler(ctlChart_MouseClick);
            MouseUp += new MouseEventHandler(ctlChart_MouseUp);
            MouseDown += new MouseEventHandler(ctlChart_MouseDown);
		}
  

		/// <summary>
		/// Clears the selection before ZoomToFit rescales and repaints. A null cub or run is
		/// accepted; ValidRun then makes drawing and mouse handling do nothing.
		/// </summary>
		public void SetCub(Cub cub, DatalogRun run)
		{
            _currentValid = false;
			_cub = cub;
			_run = run;
			ZoomToFit();
 		}


        /// <summary>
        /// Drawing and the axis code index Values[0] and need an instrument, so every drawing and
        /// most mouse paths return early when this is false, including for a run with no readings.
        /// </summary>
        private bool ValidRun()
        {
            if (_cub == null || _run == null || _run.Values.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Acts only in zoomarea mode while a drag is in progress: ends it, releases mouse capture
        /// and zooms to the dragged rectangle. Any button ends the drag.
        /// </summary>
        private void ctlChart_MouseUp(object sender, MouseEventArgs e)
        {
                switch (_mouseMode)
                {
                    case MouseModes.reading:
                        break;
                    case MouseModes.zoomarea:
                        if (_tracking)
                        {
                            _tracking = false;
                            this.Capture = false;
                            ZoomRectangle(_tracking_rectangle);
                        }
                        break;
                    case MouseModes.zoomcentre:
                        break;
                }
        }

        /// <summary>
        /// Starts a drag on the left button in zoomarea mode; capture keeps move and up events
        /// coming even if the pointer leaves the control.
        /// </summary>
        private void ctlChart_MouseDown(object sender, MouseEventArgs e)
        {
            if (ValidRun() == false)
            {
                return;
            }
            switch (_mouseMode)
            {
                case MouseModes.reading:
                    break;
                case MouseModes.zoomarea:
                    if (e.Button == MouseButtons.Left)
                    {
                        _tracking = true;
                        this.Capture = true;
                        _tracking_xs = e.X;
                        _tracking_ys = e.Y;
                        _tracking_rectangle = new Rectangle(e.X, e.Y, 0, 0);
                        DrawTrackingRectangle();
                    }
                    break;
                case MouseModes.zoomcentre:
                    break;
            }
        }

        private void ctlChart_MouseClick(object sender, MouseEventArgs e)
        {
            // Without a run the axes are not laid out and there is no reading to pick.
            if (ValidRun() == false)
            {
                return;
            }
            Point trackingPoint = new Point(e.X, e.Y);
            switch (_mouseMode)
            {
                case MouseModes.reading:
                    switch (e.Button)
                    {
                        case MouseButtons.Left:
                            // Only the horizontal position matters; the reading picked is the one
                            // nearest in time to the clicked column.
                            int reading = NearestReadingByX(trackingPoint.X);
                            double val = _run.Values[reading].Value;

                            bool redraw = false;
                            if (reading >= 0)
                            {
                                float valY = _vaxis.GetPixel(val);
                                // A reading above or below the plot shifts the vertical axis with
                                // the same span, its start rounded down to a whole interval.
                                // Example: axis 0..100 in 10 intervals (interval 10) and value 137
                                // give a new axis of 130..230.
                                if (valY > _rectGraph.Bottom  ||  valY < _rectGraph.Top)
                                {
                                    redraw = true;
                                }
                                if ( redraw)
                                {
                                    double interval = (_vaxis.Maximum - _vaxis.Minimum) / _vaxis.Intervals;
                                    double run_start = interval * (int)(val / interval);
                                    double run_end = run_start + (_vaxis.Maximum - _vaxis.Minimum);
                                    _vaxis.AdjustScale(run_start, run_end);
                                    // Keeps the vertical scroll thumb in step with the shifted
                                    // axis; redraw then makes DrawAll rebuild the bitmap at the
                                    // new scale.
                                    AdjustScrollBars();
                                    valY = _vaxis.GetPixel(val);
                                }
                            }


                            // The full redraw erases any earlier marker before the new one is
                            // drawn on top.
                            using (Graphics g = this.CreateGraphics()) DrawAll(g, redraw);


                            if (reading >= 0)
                            {

                                using (Graphics g = CreateGraphics()) DrawCurrentReading(g, reading);
                                // Listeners are told after the marker is on screen.
                                OnDataPointSelectedEvent(new DataPointSelectedEventArgs(_cub, _run, reading));
                            }
                            break;
                        case MouseButtons.Right:
                            // Right click in reading mode steps back one saved zoom.
                            ZoomOut();
                            break;
                    }
                    break;
                case MouseModes.zoomarea:
                    if (e.Button == MouseButtons.Right)
                    {
                        ZoomOut();
                    }
                    break;
                case MouseModes.zoomcentre:
                    switch (e.Button)
                    {
                        case MouseButtons.Left:
                            // Shows 50% of the current span on both axes, centred on the clicked
                            // point.
                            ZoomIn(50, e.Location);
                            break;

                        case MouseButtons.Right:
                            ZoomOut();
                            break;
                    }
                    break;
            }
        }



        /// <summary>
        /// Mouse moves only matter during a zoomarea drag.
        /// </summary>
        private void ctlChart_MouseMove(object sender, MouseEventArgs e)
        {
            Point trackingPoint = new Point(e.X, e.Y);
            switch (_mouseMode)
            {
                case MouseModes.reading:
                    break;
                case MouseModes.zoomarea:
                    if (_tracking)
                    {
                        // ys and ye hold x coordinates and xs and xe hold y coordinates. Each pair
                        // is swapped into order so the rectangle is valid for any drag direction:
                        // a start of (200,150) and pointer at (120,180) give
                        // Rectangle(120,150,80,30).
                        int ys = _tracking_xs;
                        int xs = _tracking_ys;

                        int ye = e.X;
                        int xe = e.Y;

                        if (ys > ye)
                        {
                            int temp = ye;
                            ye = ys;
                            ys = temp;
                        }

                        if (xs > xe)
                        {
                            int temp = xe;
                            xe = xs;
                            xs = temp;
                        }

                        _tracking_rectangle = new Rectangle(ys, xs, ye - ys, xe - xs);
                        // Redraws the cached bitmap and the new rectangle so the previous
                        // rectangle disappears.
                        DrawTrackingRectangle();
                    }
                    break;
                case MouseModes.zoomcentre:
                    break;
            }
        }

        private void ctlChart_MouseWheel(object sender, MouseEventArgs e)
        {
            if (ValidRun() == false)
            {
                return;
            }
			// Negative wheel delta zooms to 75% around the pointer; positive delta steps back one
			// saved zoom.
			if (e.Delta < 0)
			{
				ZoomIn(75,e.Location);
			} 
			else 
			{
				ZoomOut();
			}

        }

        /// <summary>
        /// Turns pixel x into a time through the horizontal axis, then walks Values, which it takes
        /// to be in time order. The step halves each round with a floor of 1, moving forward while
        /// the tested time is earlier than the target and back while it is later. It returns an
        /// exact match, the last row if that is still earlier, or row 0 if that is already later.
        /// When a one-row step reverses across the target, it returns whichever of the two rows is
        /// closer. Example: readings at 0, 10, 20 and 30 s with a target of 12 s test rows 0, 2, 1
        /// and 2, then return row 1, because 2 s back is closer than 8 s ahead.
        /// </summary>
        private int NearestReadingByX(float x)
        {
            DateTime getTime = _haxis.GetTime((int)x);

            // binary search
            int index  = 0;
            int length = _run.Values.Count;
    
            int half = length;
            DateTime lastDate = getTime;

            int prevPos = index;
            DateTime thisTest = getTime;

            int dir = 0;
            int dirNow = 0;

            try
            {
                while (true)
                {
                    half /= 2;

                    // Once the step has shrunk to nothing it stays at one row, so the walk keeps
                    // creeping towards the target.
                    if (half == 0)
                    {
                        half = 1;
                    }

                    thisTest = _run.Values[index].Time;

                    // Detects a reversal at step 1: the last move went the opposite way to the one
                    // before it, and the target lies between the previous row's time and this
                    // row's time.
                    if (half == 1 && dir + dirNow == 0 && dir != 0 && lastDate < getTime && thisTest > getTime)
                    {
                        TimeSpan last = getTime - lastDate;
                        TimeSpan next = thisTest - getTime;
                        if (last < next)
                        {
                            return prevPos;
                        }

                        return index;
                    }


                    lastDate = thisTest;
                    prevPos = index;
                    dir = dirNow;
                    if (thisTest < getTime)
                    {
                        // Past the last row with the target still later, the last row is the
                        // nearest.
                        if (index >= length - 1)
                        {
                            return index;
                        }

                        index += half;
                        if (index < 0)
                        {
                            index = 0;
                        }
                        if (index >= length)
                        {
                            index = length - 1;
                        }

                        dirNow = half;

                    }
                    else if (thisTest > getTime)
                    {
                        // Row 0 is already later than the target, so it is the nearest.
                        if (index == 0)
                        {
                            return index;
                        }

                        index -= half;
                        if (index < 0)
                        {
                            index = 0;
                        }
                        if (index >= length)
                        {
                            index = length - 1;
                        }

                        dirNow = -half;
                    }
                    else if (thisTest == getTime)
                    {
                        break;
                    }
                }

                return index;
            }
            catch
            {
            }

            // Reached only when the search throws; row 0 is returned in that case.
            return 0; 
        }


		/// <summary>
		/// Recomputes the plot rectangle, moves the scroll bars and drops the selection, because
		/// pixel positions change with the size.
		/// </summary>
		private void ctlChart_Resize(object sender, System.EventArgs e)
		{
            _currentValid = false;
            _rectGraph = new Rectangle(_rectGraphBorderSize,
                                        _rectGraphBorderSize,
                                        this.ClientRectangle.Width - _rectGraphBorderSize * 2,
                                        this.ClientRectangle.Height - _rectGraphBorderSize * 2);

            // The horizontal bar spans the bottom edge, and the vertical bar runs down the right
            // edge and stops above the horizontal bar.
            hScrollBarPanX.Left = 0;
            hScrollBarPanX.Top = this.ClientRectangle.Height - hScrollBarPanX.Height;
            hScrollBarPanX.Width = this.ClientRectangle.Width;

            vScrollBarPanY.Top = 0;
            vScrollBarPanY.Left = this.ClientRectangle.Right - vScrollBarPanY.Width;
            vScrollBarPanY.Height = this.ClientRectangle.Height - hScrollBarPanX.Height;

            // Disposes and drops the cached bitmap, which still has the old size.
            if (_screen != null) _screen.Dispose();
            _screen = null;
			// Refresh repaints at once, and Paint rebuilds the bitmap at the new size.
			this.Refresh();

		}

		private void ctlChart_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Every paint rebuilds the bitmap; the selection marker is not part of the bitmap, so
			// it is drawn again afterwards.
			DrawAll(e.Graphics, true);
            if (_currentValid)
            {
                DrawCurrentReading(e.Graphics,_currentReading);
            }
		}

        /// <summary>
        /// Copies the bitmap last built by DrawAll into a new client-sized image, adds the
        /// selection marker if one is set, and saves it in JPEG format.
        /// </summary>
        public void ExportJPG(string filename)
        {
            Rectangle r = this.ClientRectangle;
            using (Bitmap image = new Bitmap(r.Width, r.Height))
            {
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.DrawImageUnscaled(_screen, 0, 0);
                    if (_currentValid)
                    {
                        DrawCurrentReading(g, _currentReading);
                    }
                }
                image.Save(filename, ImageFormat.Jpeg);
            }

        }

		/// <summary>
		/// With renew false and a bitmap present, this only copies the cached image, which the
		/// drag-rectangle and click redraws rely on to stay cheap. On a rebuild it creates the
		/// bitmap at client size if it is missing, fills it white and lays out the vertical axis in
		/// the left margin strip and the horizontal axis in the strip below the plot. It then draws
		/// axes and graph into the bitmap before copying it to g.
		/// </summary>
		private void DrawAll(Graphics g, bool renew)
		{
            if (ValidRun() == false)
            {
                return;
            }
			if (renew || _screen == null)
			{
				if (_screen == null)
				{
					_screen = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
				}

				Graphics screen = Graphics.FromImage(_screen);
                screen.ResetClip();
                screen.FillRectangle(Brushes.White, 0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);

                Rectangle rectVertical = new Rectangle(this.ClientRectangle.Left, _rectGraphBorderSize, _rectGraphBorderSize, _rectGraph.Height);
                _vaxis.LayoutAxis(screen, rectVertical, 100);

                Rectangle rectHorizontal = new Rectangle(_rectGraph.Left, _rectGraph.Bottom, _rectGraph.Width, _rectGraphBorderSize);
                _haxis.LayoutAxis(screen, rectHorizontal, 10000);

                DrawAxes(screen);
				DrawGraph(screen);
				screen.Dispose();

 
			}
			g.DrawImageUnscaled(_screen, 0, 0);
		}

        /// <summary>
        /// Fills the four margin strips around the plot, each reaching one pixel past the edges,
        /// and then draws both axes over them.
        /// </summary>
        private void DrawAxes(Graphics g)
		{
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.ResetTransform();
            g.ResetClip();

            SolidBrush brushAxis = new SolidBrush(Color.LightGoldenrodYellow);
            Rectangle rAxis;
            rAxis = new Rectangle(-1, -1, _rectGraph.X, this.ClientSize.Height + 1);
            g.FillRectangle(brushAxis, rAxis);

            rAxis = new Rectangle(_rectGraph.Right, -1, this.ClientRectangle.Width - _rectGraph.Right, this.ClientSize.Height + 1);
            g.FillRectangle(brushAxis, rAxis);

            rAxis = new Rectangle(-1, -1, this.ClientRectangle.Width + 1, _rectGraph.Y);
            g.FillRectangle(brushAxis, rAxis);

            rAxis = new Rectangle(-1, _rectGraph.Bottom, this.ClientRectangle.Width + 1, this.ClientRectangle.Height - _rectGraph.Bottom);
            g.FillRectangle(brushAxis, rAxis);
            brushAxis.Dispose();

            _vaxis.DrawAxis(g,0, this.ClientRectangle);

            _haxis.ReDate(1000);
            _haxis.DrawAxis(g,0,this.ClientRectangle);

		}


		/// <summary>
		/// Paints the plot white, then draws either bump-test guide lines or the alarm lines, then
		/// the readings in blue. The bump-test lines are drawn before SetClip, so they are not
		/// confined to the plot; the baseline, alarm lines and readings are clipped to it.
		/// </summary>
		private void DrawGraph(Graphics g)
		{
			if (ValidRun())
			{
                g.ResetTransform();
				g.ResetClip();

                SolidBrush brushGraph = new SolidBrush(Color.White);
                g.FillRectangle(brushGraph, _rectGraph);
                brushGraph.Dispose();

                g.SmoothingMode = SmoothingMode.None;

                // Bump-test guides appear only when the T90 preference is on, the licence enables
                // the feature and the run is a bump test, the same condition ZoomToFit uses to fix
                // the value axis at 0..150.
                if (Preferences.GetBool(Preferences.DoT90Test, false) && SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.T90) && _run.IsBumpTest)
                {
                    // Two red vertical lines at the run start plus the minimum and maximum test
                    // times, 5 and 15 seconds by default.
                    DateTime vline = _run.Values[0].Time;
                    vline += new TimeSpan(0, 0, Preferences.GetInt(Preferences.T90TestMinTime, 5));

                    float x = _haxis.GetPixel(vline);

                    PointF p1 = new PointF(x, _rectGraph.Bottom);
                    PointF p2 = new PointF(x, _rectGraph.Top);
                    g.DrawLine(Pens.Red, p1, p2);

                    vline = _run.Values[0].Time;

                    vline += new TimeSpan(0, 0, Preferences.GetInt(Preferences.T90TestMaxTime, 15));
                    x = _haxis.GetPixel(vline);
                    p1 = new PointF(x, _rectGraph.Bottom);
                    p2 = new PointF(x, _rectGraph.Top);
                    g.DrawLine(Pens.Red, p1, p2);

                    // Black line at 90% of the run's maximum value; a maximum of 95 puts it at
                    // 85.5.
                    double t90line = 0.9 * _run.Maximum.Value;
                    float f = (float) t90line;
                    f = _vaxis.GetPixel(f);
                    p1 = new PointF(_rectGraph.Left, f);
                    p2 = new PointF(_rectGraph.Right - 1, f);
                    g.DrawLine(Pens.Black, p1, p2);

                    // Orange and red horizontal lines at the bump-test minimum and maximum
                    // preferences, 90 and 110 by default.
                    f = (float) Preferences.GetDouble(Preferences.BumpTestMin, 90);
                    f = _vaxis.GetPixel(f);
                    p1 = new PointF(_rectGraph.Left, f);
                    p2 = new PointF(_rectGraph.Right - 1, f);
                    g.DrawLine(Pens.Orange, p1, p2);

                    f = (float)Preferences.GetDouble(Preferences.BumpTestMax, 110);
                    f = _vaxis.GetPixel(f);
                    p1 = new PointF(_rectGraph.Left, f);
                    p2 = new PointF(_rectGraph.Right - 1, f);
                    g.DrawLine(Pens.Red, p1, p2);
                    
                    
                }
   

                GraphicsPath path = new GraphicsPath();
				g.SetClip(_rectGraph);

                float y = 0;

                // Black baseline at the bottom of the visible value range.
                y = _vaxis.GetPixel(_vaxis.Minimum);
                PointF low = new PointF(_rectGraph.Left, y);
                PointF high = new PointF(_rectGraph.Right - 1, y);
                g.DrawLine(Pens.Black, low, high);


                // Alarm lines appear only outside the bump-test view, and only when the alarm
                // value lies within the visible value range.
                if (!Preferences.GetBool(Preferences.DoT90Test, false) || !SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.T90) || !_run.IsBumpTest)
                {

                    // 1) low alarm line
                    if (_cub.LowAlarmAsDouble >= _vaxis.Minimum && _cub.LowAlarmAsDouble <= _vaxis.Maximum)
                    {
                        float y2 = (float)_cub.LowAlarmAsDouble;
                        y2 = _vaxis.GetPixel(y2);
                        PointF low2 = new PointF(_rectGraph.Left, y2);
                        PointF high2 = new PointF(_rectGraph.Right - 1, y2);
                        g.DrawLine(Pens.Orange, low2, high2);
                    }
                }

                if (!Preferences.GetBool(Preferences.DoT90Test, false) || !SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.T90) || !_run.IsBumpTest)
                {
                    //2) high alarm line
                    if (_cub.HighAlarmAsDouble >= _vaxis.Minimum && _cub.HighAlarmAsDouble <= _vaxis.Maximum)
                    {
                        float y2 = (float)_cub.HighAlarmAsDouble;
                        y2 = _vaxis.GetPixel(y2);
                        PointF low2 = new PointF(_rectGraph.Left, y2);
                        PointF high2 = new PointF(_rectGraph.Right - 1, y2);
                        g.DrawLine(Pens.Red, low2, high2);
                    }
                }

                    
                
				try
				{

                    _extentX = 0;
					double value;
					PointF lastPoint = new PointF();
					bool hasLast = false;

					// 3) then draw the readings, breaking the line at invalid values
					for ( int row=0; row < _run.Values.Count;row++)
					{

                        DateTime time = _run.Values[row].Time;
  						float x = _haxis.GetPixel(time);
                        float yy = 0.0f;

                        bool errValue = false;
                        value = _run.Values[row].Value;
                        if (Double.IsNaN(value))
                        {
                            errValue = true;
                        }
                        else
                        {
                            yy = (float) value;
                        }
                        

						if (errValue == false)
						{
							if (x > _extentX)
							{
								_extentX = x;
							}

							g.SmoothingMode = SmoothingMode.AntiAlias;
							
							yy = _vaxis.GetPixel(yy);
							PointF thisPoint = new PointF(x,yy);
							
							if (hasLast)
							{
								g.DrawLine(Pens.Blue, lastPoint, thisPoint);
							}
                            
							lastPoint = thisPoint;
							hasLast = true;
						}
						else
						{
							hasLast = false;
                        
						}
					}
				}
				catch (Exception ex)
				{
                    // A failure part-way is logged and leaves whatever was already drawn in the
                    // bitmap.
                    log.Error("Exception drawing graph", ex);

				}
				path.Dispose();

			}
		}

        /// <summary>
        /// Red circle 10 pixels across, centred on the point; drawing errors are ignored.
        /// </summary>
        private void DrawSymbol(Graphics g, float x, float y)
		{
			try
			{
				GraphicsPath path = new GraphicsPath();

			
				path.AddEllipse(x - 5, y - 5, 10, 10);
				g.DrawPath(Pens.Red, path);
				path.Dispose();
			}
			catch
			{
			}
		}

        /// <summary>
        /// Green vertical line across the full plot height at the given x.
        /// </summary>
        private void DrawXMarker(Graphics g, float x)
		{
            PointF start = new PointF(x, (float)_rectGraph.Top);
            PointF end = new PointF(x, (float)_rectGraph.Bottom);
			GraphicsPath path = new GraphicsPath();

			g.DrawLine(Pens.Green, start, end);
			path.Dispose();

		}

		/// <summary>
		/// Records the row as the current selection so that Paint and ExportJPG can draw it again.
		/// The clip is reset so the two-line label of gas, value, and time can sit in the top
		/// margin, starting 20 pixels left of the marker.
		/// </summary>
		private void DrawCurrentReading(Graphics g, int row)
		{
            _currentValid = true;
            _currentReading = row;
            float x = _haxis.GetPixel(_run.Values[row].Time);

            g.ResetClip();
            DrawSymbol(g, x, _vaxis.GetPixel(_run.Values[row].Value));
            DrawXMarker(g, x);

 
            Font f = new Font("Courier", 8.0f);

            float y = ClientRectangle.Top+2;

            g.DrawString(_cub.Gas + ": " + StringUtils.FormatReading(_run.Values[row].Value,_cub.PPBResolution), f, Brushes.Black, x - 20, y);
            y += f.Height;
            g.DrawString(StringUtils.FormatTime(_run.Values[row].Time), f, Brushes.Black, x - 20, y);
            f.Dispose();
		}

		/// <summary>
		/// Copies the cached bitmap without rebuilding it to erase the previous rectangle, then
		/// draws the new rectangle straight onto the control, so the rectangle is never stored in
		/// the bitmap.
		/// </summary>
		private void DrawTrackingRectangle()
		{
			Graphics g = CreateGraphics();
			DrawAll(g,false);
			g.DrawRectangle(Pens.Red,_tracking_rectangle);
			g.Dispose();
		}



        /// <summary>
        /// Ignores rows outside Values. A reading left or right of the plot moves the horizontal
        /// axis so the reading sits at its left edge with the same span. A reading above or below
        /// the plot shifts the vertical axis as the click handler does. The bitmap is rebuilt only
        /// if a scale changed, and any exception is swallowed.
        /// </summary>
        private void ShowRow(Graphics g, int row)
        {
            if (row < 0)
            {
                return;
            }
            if (row >= _run.Values.Count)
            {
                return;
            }
            try
            {
                DateTime time = _run.Values[row].Time;
                int x = _haxis.GetPixel(time);

                double val = _run.Values[row].Value;
                int y = _vaxis.GetPixel(val);

                bool redrawScaleX = false;
                bool redrawScaleY = false;

                if (x < _rectGraph.X)
                {
                    redrawScaleX = true;
                }
                else if (x > _rectGraph.X + _rectGraph.Width)
                {
                    redrawScaleX = true;
                }

                if (redrawScaleX)
                {

                    DateTime run_start = time;
                    DateTime run_end = run_start + (_haxis.MaximumAxisDate - _haxis.MinimumAxisDate);
                    _haxis.AdjustScale(run_start, run_end);

                    x = _haxis.GetPixel(time);
                }

                if (y > _rectGraph.Bottom)
                {
                    redrawScaleY = true;
                }
                else if (y < _rectGraph.Top)
                {
                    redrawScaleY = true;
                }

                if (redrawScaleY)
                {
                    double interval = (_vaxis.Maximum - _vaxis.Minimum) / _vaxis.Intervals;
                    double run_start = interval * (int)(val / interval);
                    double run_end = run_start + (_vaxis.Maximum - _vaxis.Minimum);
                    _vaxis.AdjustScale(run_start, run_end);
                    y = _vaxis.GetPixel(val);

                }

                AdjustScrollBars();


                DrawAll(g, redrawScaleX || redrawScaleY);

                DrawCurrentReading(g, row);

            }
            catch
            {
            }
        }


        /// <summary>
        /// Public way to select a row from outside, for example from a table of readings; it draws
        /// on the control directly and raises no event.
        /// </summary>
        public void ShowDataPoint(int row)
        {
            try
            {
                Graphics g = this.CreateGraphics();


                ShowRow(g, row);
            }
            catch
            {
            }
        }



		/// <summary>
		/// Returns to reading mode with the default cursor, clears the selection and zoom history,
		/// and scales the axes to the whole run. SetScrollBars then records this view as the
		/// panning limits.
		/// </summary>
		public void ZoomToFit()
		{
            _currentValid = false;
			_mouseMode = MouseModes.reading;
			Cursor = Cursors.Default;

            if (Preferences.GetBool(Preferences.DoT90Test, false) && SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.T90) && _run != null && _run.IsBumpTest)
            {
                if (ValidRun())
                {

                    // Bump-test view uses a fixed 0..150 value range in 10 intervals, whatever the
                    // readings are.
                    _vaxis.SetScale(0, 150, 10);
                    _haxis.SetScale(_run.StartTime, _run.EndTime);
                    _haxis.SetAxisDates(10000);

                    SetScrollBars();
                }


            }
            else
            {
                if (ValidRun())
                {

                    _vaxis.SetScale(_run.Minimum.Value, _run.Maximum.Value, 10);
                    _haxis.SetScale(_run.StartTime, _run.EndTime);
                    _haxis.SetAxisDates(10000);

                    SetScrollBars();
                }
            }
			_zoom_stack.Clear();
			this.Refresh();
		}

		/// <summary>
		/// Toggles zoomarea mode and returns true when the mode is now on; calling it in zoomcentre
		/// mode switches straight to zoomarea.
		/// </summary>
		public bool ZoomArea()
		{
			if (_mouseMode == MouseModes.zoomarea)
			{
				_mouseMode = MouseModes.reading;
				Cursor = Cursors.Default;
				return false;
			}
			_mouseMode = MouseModes.zoomarea;
			Cursor = Cursors.Cross;
			return true;
		}

		/// <summary>
		/// Toggles zoomcentre mode the same way and returns true when it is now on.
		/// </summary>
		public bool ZoomCentre()
		{
			if (_mouseMode == MouseModes.zoomcentre)
			{
				_mouseMode = MouseModes.reading;
				Cursor = Cursors.Default;
				return false;
			}
			_mouseMode = MouseModes.zoomcentre;
			Cursor = Cursors.SizeAll;
			return true;
		}

		/// <summary>
		/// Maps the rectangle's left and right edges to dates and its bottom and top to the lower
		/// and upper values. A drag whose value span truncates to under 0.001 or whose time span is
		/// under 1 s counts as a plain click and only repaints; otherwise the current view is saved
		/// and the rectangle becomes the new view.
		/// </summary>
		private void ZoomRectangle(Rectangle r)
        {
            DateTime date1 = _haxis.GetTime(r.Left);
			DateTime date2 = _haxis.GetTime(r.Right);

            double value1 =  _vaxis.GetValue(r.Bottom);
            double value2 = _vaxis.GetValue(r.Top);

			bool simpleClick = false;
            // The cast truncates, so any value span under 0.001 counts here: 0.0009 times 1000 is
            // 0.9, which becomes 0.
            if ((int)((value2 - value1) * 1000) == 0)
            {
				simpleClick = true;
			}
			if ((date2 - date1).TotalSeconds < 1)
			{
				simpleClick = true;
			}

			if (simpleClick == false)
			{
                _currentValid = false;
				SaveZoom();

				_haxis.SetScale(date1,date2);
                _haxis.SetAxisDates(10000);

                _vaxis.SetScale(value1, value2, 10);
                AdjustScrollBars();
			}
            this.Refresh();
		}

		/// <summary>
		/// Repaints and updates the scroll bars only when ZoomPercent accepted the zoom.
		/// </summary>
		private void ZoomIn(int percent, Point centre)
		{

            if (ZoomPercent(percent, centre))
            {
                _currentValid = false;
                AdjustScrollBars();
                this.Refresh();
            }
		}

		/// <summary>
		/// Pushes the current view so UnZoom can restore it; callers save before changing any
		/// scale.
		/// </summary>
		private void SaveZoom()
		{
			ZoomData data = new ZoomData();
			data.min_value = _vaxis.Minimum;
			data.max_value = _vaxis.Maximum;
			data.start_time = _haxis.MinimumAxisDate;
			data.end_time = _haxis.MaximumAxisDate;
            data.interval = _haxis.IntervalDate;

			_zoom_stack.Push(data);
		}

		/// <summary>
		/// Restores the newest saved view, with its saved horizontal interval and 10 vertical
		/// intervals. When the stack becomes empty the scroll bars are hidden; with an empty stack
		/// nothing changes.
		/// </summary>
		private void UnZoom()
		{
            if ( _zoom_stack.Count > 0)
            {
                _currentValid = false;
                ZoomData zoom = (ZoomData)_zoom_stack.Pop();

                _haxis.AdjustScale(zoom.start_time, zoom.end_time, zoom.interval);
                _vaxis.SetScale(zoom.min_value, zoom.max_value, 10);

                if (_zoom_stack.Count == 0)
                {
                    vScrollBarPanY.Visible = false;
                    hScrollBarPanX.Visible = false;
                }
                else
                {
                    AdjustScrollBars();
                }
            }
		}

		/// <summary>
		/// Repaints even when there was no saved zoom to restore.
		/// </summary>
		private void ZoomOut()
		{
			UnZoom();
			this.Refresh();
		}
		
		/// <summary>
		/// Builds new ranges of percent of the current span on each axis, centred on the point and
		/// clipped to the current axis limits, so it can only narrow the view. Example: value axis
		/// 0..100, percent 50 and a point at 80 give 55..105, clipped to 55..100. It returns false
		/// without saving when the value span truncates to under 0.001 or the time span is under 10
		/// s.
		/// </summary>
		private bool ZoomPercent(int percent, Point centre)
		{
            DateTime timeMidpoint = _haxis.GetTime(centre.X);
			double valueMidpoint = _vaxis.GetValue(centre.Y);

			// graph axis extents, zoom relative to it
			double run_range = _vaxis.Maximum - _vaxis.Minimum;
			run_range = (run_range * percent) / 200;
			double run_start = valueMidpoint - run_range;
			double run_end = valueMidpoint + run_range;

            if (run_start < _vaxis.Minimum)
            {
                run_start = _vaxis.Minimum;
            }
            if (run_end > _vaxis.Maximum)
            {
                run_end = _vaxis.Maximum;
            }

            TimeSpan time_range = _haxis.MaximumAxisDate - _haxis.MinimumAxisDate;
			double t_range = ((time_range.TotalSeconds * percent)/100);
            // Converts the new time span to ticks (10,000,000 per second) and halves it to get the
            // distance either side of the centre; 600 s at 50% gives 150 s each way.
            time_range = new TimeSpan((long)(t_range * 10000000 / 2));

            DateTime date_start = timeMidpoint - time_range;
            DateTime date_end = timeMidpoint + time_range;

            if (date_start < _haxis.MinimumAxisDate)
            {
                date_start = _haxis.MinimumAxisDate;
            }
            if (date_end > _haxis.MaximumAxisDate)
            {
                date_end = _haxis.MaximumAxisDate;
            }

			if ((int) ((run_end - run_start) * 1000) == 0)
			{
				return false;
			}

			if ((date_end - date_start).TotalSeconds < 10)
			{
				return false;
			}

			SaveZoom();

			_vaxis.SetScale(run_start, run_end, 10);
			_haxis.SetScale(date_start, date_end);
            _haxis.SetAxisDates(10000);

			return true;
		}

		#region ctlChart_DataPointSelectedEvent

        /// <summary>
        /// Raises the event to every subscriber with this control as sender.
        /// </summary>
        protected virtual void OnDataPointSelectedEvent(DataPointSelectedEventArgs e)
        {
            if (_dataPointSelected != null)
            {
                _dataPointSelected(this, e);
            }
        }

        private DataPointSelectedEventHandler _dataPointSelected;
        /// <summary>
        /// Each add and remove runs synchronized on this control instance.
        /// </summary>
        public event DataPointSelectedEventHandler DataPointSelectedEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _dataPointSelected += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _dataPointSelected -= value;
            }
        }
		#endregion


        /// <summary>
        /// Vertical bar units are thousandths of a value: Minimum and Maximum come from the axis
        /// range, LargeChange is two intervals and SmallChange one. Maximum is then raised by
        /// LargeChange because a scroll bar can only reach Maximum minus LargeChange plus 1.
        /// Example: 0..150 in 10 intervals gives 0..150000, large 30000, small 15000 and a final
        /// Maximum of 180000. The horizontal bar counts seconds from the fitted start; both bars
        /// start hidden.
        /// </summary>
        private void SetScrollBars()
        {
            vertical_min = (int)(_vaxis.Minimum * 1000);
            vertical_max = (int)(_vaxis.Maximum * 1000);
            vScrollBarPanY.Minimum = vertical_min;
            vScrollBarPanY.Maximum = vertical_max;
            vScrollBarPanY.Value = vertical_max;
            vScrollBarPanY.LargeChange = (int)((_vaxis.Maximum - _vaxis.Minimum) * 2000 / _vaxis.Intervals);
            vScrollBarPanY.SmallChange = (int)((_vaxis.Maximum - _vaxis.Minimum) * 1000 / _vaxis.Intervals);
            vScrollBarPanY.Maximum += vScrollBarPanY.LargeChange;
            vScrollBarPanY.Visible = false;

            _baseAxisDate = _haxis.MinimumAxisDate;
            _horizontal_min = _haxis.MinimumAxisDate;
            _horizontal_max = _haxis.MaximumAxisDate;

            hScrollBarPanX.Minimum = 0;

            TimeSpan run = _haxis.MaximumAxisDate - _haxis.MinimumAxisDate;
            _horizontal_length = run;
            hScrollBarPanX.Maximum = (int) run.TotalSeconds;
            hScrollBarPanX.Value = 0;
            hScrollBarPanX.LargeChange = 5*(int)_haxis.IntervalDate.TotalSeconds;
            hScrollBarPanX.SmallChange = (int)_haxis.IntervalDate.TotalSeconds;
            hScrollBarPanX.Maximum += hScrollBarPanX.LargeChange;
            hScrollBarPanX.Visible = false;

        }

        /// <summary>
        /// With no zoom saved the bars are hidden and the axes left alone. Otherwise each axis is
        /// clamped to the limits from SetScrollBars and the thumbs are placed from the current
        /// view. The vertical value is inverted so the top of the bar means high values: limits
        /// 0..100, view 20..40 and 10 intervals give a range of 20000, a large change of 4000, a
        /// Maximum of 84000 and a Value of 60000.
        /// </summary>
        private void AdjustScrollBars()
        {
            if (_zoom_stack.Count == 0)
            {
                hScrollBarPanX.Visible = false;
                vScrollBarPanY.Visible = false;
                return;
            }

            int i;


            // make sure the draw area is within bounds

            if (_vaxis.Minimum < vertical_min / 1000.0)
            {
                _vaxis.Minimum = vertical_min / 1000.0;
            }
            if (_vaxis.Maximum > vertical_max / 1000.0)
            {
                _vaxis.Maximum = vertical_max / 1000.0;
            }

            int vertical_range = (int)(1000 * (_vaxis.Maximum - _vaxis.Minimum));
            if (vertical_range == 0)
            {
                // A floor of 1 keeps a zero-height view from giving a zero LargeChange.
                vertical_range = 1;
            }

            vScrollBarPanY.Minimum = vertical_min;
            vScrollBarPanY.LargeChange = 2 * vertical_range / _vaxis.Intervals;
            vScrollBarPanY.SmallChange = vertical_range / _vaxis.Intervals;
            if (vScrollBarPanY.SmallChange == 0)
            {
                vScrollBarPanY.SmallChange = 1;
            }

            vScrollBarPanY.Maximum = vertical_max - vertical_range + vScrollBarPanY.LargeChange;

            i = (int)(vScrollBarPanY.Maximum + vScrollBarPanY.Minimum - vScrollBarPanY.LargeChange - 1000 * _vaxis.Minimum);
            if (i < vScrollBarPanY.Minimum)
            {
                i = vScrollBarPanY.Minimum;
            }

            if (i > vScrollBarPanY.Maximum)
            {
                i = vScrollBarPanY.Maximum;
            }

            vScrollBarPanY.Value = i;


            // now the horizontals
            if (_haxis.MinimumAxisDate < _horizontal_min)
            {
                _haxis.MinimumAxisDate = _horizontal_min;
            }
            if (_haxis.MaximumAxisDate > _horizontal_max)
            {
                _haxis.MaximumAxisDate = _horizontal_max;
            }

            TimeSpan run = _haxis.MaximumAxisDate - _haxis.MinimumAxisDate;

            hScrollBarPanX.LargeChange = 5*(int)_haxis.IntervalDate.TotalSeconds;
            hScrollBarPanX.SmallChange = (int)_haxis.IntervalDate.TotalSeconds;
            // The horizontal travel is the fitted length minus the visible span in seconds, plus
            // LargeChange so the end stays reachable.
            hScrollBarPanX.Maximum = (int)(_horizontal_length.TotalSeconds - run.TotalSeconds) + hScrollBarPanX.LargeChange;

            i = (int)(_haxis.MinimumAxisDate - _baseAxisDate).TotalSeconds;
            if (i < hScrollBarPanX.Minimum)
            {
                i = hScrollBarPanX.Minimum;
            }

            if (i > hScrollBarPanX.Maximum)
            {
                i = hScrollBarPanX.Maximum;
            }

            hScrollBarPanX.Value = i;

            hScrollBarPanX.Visible = true;
            vScrollBarPanY.Visible = true;
        }

        /// <summary>
        /// Rounds the new position to the nearest SmallChange, then moves the horizontal axis to
        /// start that many seconds after _baseAxisDate, keeping the visible span. Example:
        /// SmallChange 60 and NewValue 95 give (95+30)/60 = 2, so a start 120 s after the base.
        /// </summary>
        private void hScrollBarPanX_Scroll(object sender, ScrollEventArgs e)
        {
            if (hScrollBarPanX.Minimum == hScrollBarPanX.Maximum)
            {
                return;
            }

            _currentValid = false;

            int adjustNewValue = (e.NewValue + hScrollBarPanX.SmallChange / 2) / hScrollBarPanX.SmallChange;
            adjustNewValue *= hScrollBarPanX.SmallChange;


            DateTime start = _baseAxisDate + new TimeSpan((long)adjustNewValue * 10000000);
            DateTime end = start + (_haxis.MaximumAxisDate - _haxis.MinimumAxisDate);
            _haxis.AdjustScale(start, end);
            Refresh();
        }

        /// <summary>
        /// Rounds to the nearest SmallChange and reverses the inversion used by AdjustScrollBars to
        /// get the new lower value, keeping the visible span. With Maximum 84000, Minimum 0,
        /// LargeChange 4000 and value 60000 the axis starts at 20.
        /// </summary>
        private void vScrollBarPanY_Scroll(object sender, ScrollEventArgs e)
        {
            int adjustNewValue = (e.NewValue + vScrollBarPanY.SmallChange / 2) / vScrollBarPanY.SmallChange;
            adjustNewValue *= vScrollBarPanY.SmallChange;

            double run_start = (vScrollBarPanY.Maximum + vScrollBarPanY.Minimum - vScrollBarPanY.LargeChange - adjustNewValue) / 1000.0;
            double run_end = run_start + (_vaxis.Maximum - _vaxis.Minimum);

            _vaxis.AdjustScale(run_start, run_end);

            this.Refresh();
        }




        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Pan bars, shown only while a zoom is saved; both are repositioned by ctlChart_Resize.
		/// </summary>
		private HScrollBar hScrollBarPanX;
		private VScrollBar vScrollBarPanY;
 
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent()
		{
            this.hScrollBarPanX = new System.Windows.Forms.HScrollBar();
            this.vScrollBarPanY = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // hScrollBarPanX
            // 
            this.hScrollBarPanX.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.hScrollBarPanX.Location = new System.Drawing.Point(201, 211);
            this.hScrollBarPanX.Maximum = 5000;
            this.hScrollBarPanX.Name = "hScrollBarPanX";
            this.hScrollBarPanX.Size = new System.Drawing.Size(150, 16);
            this.hScrollBarPanX.TabIndex = 0;
            this.hScrollBarPanX.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBarPanX_Scroll);
            // 
            // vScrollBarPanY
            // 
            this.vScrollBarPanY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.vScrollBarPanY.Location = new System.Drawing.Point(537, 0);
            this.vScrollBarPanY.Maximum = 9;
            this.vScrollBarPanY.Minimum = -500;
            this.vScrollBarPanY.Name = "vScrollBarPanY";
            this.vScrollBarPanY.Size = new System.Drawing.Size(16, 287);
            this.vScrollBarPanY.TabIndex = 3;
            this.vScrollBarPanY.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBarPanY_Scroll);
            // 
            // ctlChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.vScrollBarPanY);
            this.Controls.Add(this.hScrollBarPanX);
            this.BackColor = System.Drawing.Color.White;
            this.Name = "ctlChart";
            this.Size = new System.Drawing.Size(521, 320);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ctlChart_Paint);
            this.Resize += new System.EventHandler(this.ctlChart_Resize);
            this.ResumeLayout(false);
        }


        #endregion
    }
}
