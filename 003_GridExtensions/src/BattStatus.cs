/*
 * Draws a battery gauge for one cub in a grid cell: a bar filled in proportion to the battery
 * level and coloured by level band, with the station's charge current written underneath when the
 * licence enables that feature. Nothing is drawn over the white background while the cub is
 * absent. The cub's battery and presence events repaint through SafeRefresh, which moves the call
 * onto the UI thread when needed. Below level 10, a half-second timer flips _flash and repaints,
 * so the paint handler and DrawLevel alternate between two red pictures; DrawLevel also starts and
 * stops that timer.
 */
using System;
using System.Windows.Forms;
using SourceGrid;
using Language;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Configuration;
using Utilities;
using TigerCub;
using System.ComponentModel;
using System.Threading;

namespace GridExtensions
{
    public class BattStatus : UserControl
    {
        #region ControlDesigner
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            if( disposing )
            {
                // Detaches from the cub so its events stop reaching a disposed control. A freshly
                // built delegate matches the subscribed one because delegate equality compares
                // target and method.
                _theCub.BatteryEvent -= new Cub.BatteryEventDelegate(_theCub_BatteryEvent);
                _theCub.PresentEvent -= this._theCub_PresentEvent;
                _timer.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BattStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BattStatus";
            this.Size = new System.Drawing.Size(88, 18);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.BattStatus_Paint);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
        private Cub _theCub;
        protected SourceGrid.Grid _grid;

        public Cub TheCub
        {
            get
            {
                return (_theCub);
            }
            set
            {
                // Moves the event subscriptions from the old cub to the new one, then repaints.
                // The new value must not be null, since it is subscribed to straight away.
                if (_theCub != null)
                {
                    _theCub.BatteryEvent -= new Cub.BatteryEventDelegate(_theCub_BatteryEvent);
                    _theCub.PresentEvent -= this._theCub_PresentEvent;
                }
                _theCub = value;
                _theCub.PresentEvent += new BaseDevice.PresentEventDelegate(_theCub_PresentEvent);
                _theCub.BatteryEvent += new Cub.BatteryEventDelegate(_theCub_BatteryEvent);
                SafeRefresh();
            }
        }

        private void _theCub_BatteryEvent(int level)
        {
            SafeRefresh();
        }

        private void _theCub_PresentEvent(bool present)
        {
            SafeRefresh();
        }

        private delegate void SafeRefreshDelegate();

        /// <summary>
        /// Repaints from any thread. Off the UI thread it re-invokes itself synchronously through
        /// Invoke, so Refresh always runs on the control's own thread.
        /// </summary>
        private void SafeRefresh()
        {
            if (InvokeRequired)
            {
                SafeRefreshDelegate f = SafeRefresh;
                Invoke(f);
            }
            else
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Blink state for low battery: DrawLevel enables and disables the timer during painting,
        /// and each tick flips _flash.
        /// </summary>
        public System.Windows.Forms.Timer _timer;
        public bool _flash;

        public int Row { get; set; }

        public int Col { get; set; }

        public BattStatus( SourceGrid.Grid grid, Cub cub, int row, int col)
        {
            this._grid = grid;
            TheCub = cub;
            this.Row = row;
            this.Col = col;
            this.InitializeComponent();
            BackColor = Color.White;

            this._timer = new System.Windows.Forms.Timer();
            this._timer.Interval = 500;
            this._timer.Tick += new EventHandler(_timer_Tick);
            this._timer.Enabled = false;
            this._flash = false;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            this._flash = !this._flash;
            this.Refresh();
        }

        protected override void OnResize(System.EventArgs e)
        {
            this.Refresh();
            base.OnResize(e);
        }

        /// <summary>
        /// Preferred size is the width and height of five X characters in a 12-point sans-serif
        /// font, whatever the battery level.
        /// </summary>
        public virtual SizeF Measure(Graphics g)
        {
            using (Font f = new Font(FontFamily.GenericSansSerif, 12))
                return (g.MeasureString("XXXXX", f));
        }

        private void BattStatus_Paint( object sender, PaintEventArgs e )
        {
            Font f = new Font(FontFamily.GenericSansSerif, 12);
            SizeF s = e.Graphics.MeasureString("X", f);
            f.Dispose();
            Rectangle r;

            // The bar is inset by one X width on each side, starts one third of an X height from
            // the top, and is one third of an X tall. Example: an X measuring 10 by 18 in an 88 by
            // 18 control gives a bar at (10, 6) sized 68 by 6.
            r = new Rectangle(this.ClientRectangle.X + (int)s.Width, this.ClientRectangle.Y + (int)(s.Height/3), this.ClientRectangle.Width - 2 * (int)s.Width, (int)(s.Height/3));
            
            if (TheCub.Present)
            {
                // Below level 10 on a flash tick, the whole control is painted red and DrawLevel
                // leaves the level unfilled. On the other ticks the background stays white and the
                // level is filled red.
                if (_theCub.BatteryState < 10)
                {
                    if (this._flash)
                    {
                        e.Graphics.FillRectangle(Brushes.Red, this.ClientRectangle);
                    }
                }
                DrawLevel(e.Graphics, r, _theCub.BatteryState);
                if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.ChargeCurrent))
                {
                    RectangleF rf = new RectangleF(r.X, r.Bottom, r.Width, this.ClientRectangle.Height - r.Bottom);
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Near;
                    sf.Trimming = StringTrimming.None;
                    sf.FormatFlags = StringFormatFlags.NoWrap;
                    // The charge current is centred in the strip below the bar, written with no
                    // decimal places and a mA suffix.
                    e.Graphics.DrawString(_theCub.Connection.Station.ChargeCurrent.ToString("#0") + " mA", this.Font, Brushes.Black, rf, sf);
                    sf.Dispose();
                }
            }
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            Rectangle r = this.ClientRectangle;
            using (SolidBrush b = new SolidBrush(this.BackColor))
                e.Graphics.FillRectangle(b, r);
        }

        private void DrawLevel(Graphics g, Rectangle r, int level)
        {
            g.FillRectangle(Brushes.White, r);
            g.DrawRectangle(Pens.Black, r);
            // Multiplying before dividing keeps integer precision: level 7 on a 68-pixel bar gives
            // 476 / 100 = 4 pixels. The fill is then moved one pixel in and shrunk one pixel so
            // the black outline stays visible.
            r.Width = level * r.Width / 100;
            r.X += 1;
            r.Y += 1;
            r.Height -= 1;
            r.Width -= 1;
            // Level bands are red and blinking below 10, orange from 10 to 29, and pale green from
            // 30 up. Leaving the lowest band stops the blink timer.
            if (level < 10)
            {
                if (!_flash)
                {
                    g.FillRectangle(Brushes.Red, r);
                }
                _timer.Enabled = true;
            }
            else if (level < 30)
            {
                _timer.Enabled = false;
                g.FillRectangle(Brushes.Orange, r);
            }
            else
            {
                _timer.Enabled = false;
                g.FillRectangle(Brushes.PaleGreen, r);
            }
        }
    }
}
