/*
 * Shows a cub's calibration state as an expandable grid view with one Calibrate button. The text
 * is black when the cub reports valid calibration and red otherwise, in both the shrunk and the
 * expanded form. When expanded, valid and not busy with a progress operation, the view adds two
 * rows under the buttons: the zero-point values, and the span values with the span setting. Labels
 * go in the left half and values, in blue, in the right half.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SourceGrid;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.IO;
using Configuration;
using Language;
using Utilities;
using TigerCub;

namespace GridExtensions
{
    public class CalibrateView : ButtonExpandableView
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer _timer;
        private int _calibCounter;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion


        public CalibrateView(SourceGrid.Grid grid, Cub cub, int row, int col): base(grid, cub, BaseDevice.Fields.calibrate, row, col)
        {
            this.InitializeComponent();

            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Small cal button.gif");
            base.AddButton(new Bitmap(s), "Calibrate");
        }

        protected override bool isButtonEnabled(string ID)
        {
            // The button also needs the cub to report that it can calibrate, on top of the base
            // view's own conditions.
            return base.isButtonEnabled(ID) && (TheCub as Cub).CanCalibrate;
        }

        /// <summary>
        /// Expanded height reserves two extra text lines for the zero and span rows drawn by
        /// DrawExpanded. The shrunk size is just the base size.
        /// </summary>
        public override SizeF Measure(Graphics g)
        {
            if (Expanded)
            {
                SizeF si = base.Measure(g);
                SizeF s = g.MeasureString(" - " + Text, Font);
                s.Height *= 2;
                si.Height += s.Height;
                return (si);
            }
            else
            {
                SizeF si = base.Measure(g);
                return (si);
            }
        }
        
        protected override void DrawShrunk(System.Drawing.Graphics g, Rectangle r, Color c)
        {
            // The passed colour is ignored. Black or red, chosen by calibration validity, is
            // stored in ForeColor and handed to the base drawing.
            if ((TheCub as Cub).IsCalValid)
                ForeColor = Color.Black;
            else
                ForeColor = Color.Red;

            base.DrawShrunk(g, r, ForeColor);
        }

        protected override void DrawExpanded(System.Drawing.Graphics g, Rectangle r, Color c)
        {
            if ((TheCub as Cub).IsCalValid)
                ForeColor = Color.Black;
            else
                ForeColor = Color.Red;

            base.DrawExpanded(g, r, ForeColor);

            

            if (!_progressing && (TheCub as Cub).IsCalValid)
            {
                SizeF s = g.MeasureString("XXX", Font);

                // Rows start at the bottom of the button area and step down by the height of one
                // text line.
                float ypos = r.Y + this.buttonBottom;

                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Near;
                sf.Trimming = StringTrimming.None;
                sf.FormatFlags = StringFormatFlags.NoWrap;

                RectangleF rf = new RectangleF(r.X, ypos, r.Width, r.Height - ypos);
                rf.X = r.X;

                g.DrawString(Language.Language.Zero + ":", Font, Brushes.Black, rf, sf);
                rf.X += r.Width/2f;

                // Each value pair is shown as its high part, then a comma, then its low part.
                string text = (TheCub as Cub).CalAt0High + "," + (TheCub as Cub).CalAt0Low;
                g.DrawString(text, Font, Brushes.Blue, rf, sf);
                rf.Y += s.Height;

                rf.X = r.X;
                g.DrawString(Language.Language.Span + " (" + (TheCub as Cub).CalSpan + "):", Font, Brushes.Black, rf, sf);
                rf.X += r.Width/2f;

                text = (TheCub as Cub).CalAt100High + "," + (TheCub as Cub).CalAt100Low;
                g.DrawString(text, Font, Brushes.Blue, rf, sf);
                sf.Dispose();
            }
        }
    }
}
