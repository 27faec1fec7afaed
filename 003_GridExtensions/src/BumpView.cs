/*
 * Cell view for a Cub's bump test, with one image button labelled "Bump Test". The button is
 * enabled only when the base allows it and the Cub can calibrate. Both the shrunk and the expanded
 * drawing are green when the last bump test passed and red otherwise. When expanded and not in
 * progress, a row below the buttons shows the peak reading, unless that reading is NaN. Measure
 * adds that row's height in the expanded case.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Drawing;
using TigerCub;
using Language;
using Utilities;

namespace GridExtensions
{
    public class BumpView : ButtonExpandableView
    {
        private System.ComponentModel.IContainer components;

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        public BumpView(SourceGrid.Grid grid, Cub cub, int row, int col)
            : base(grid, cub, BaseDevice.Fields.BumpTestGas, row, col)
        {
            InitializeComponent();
            // The resource name must match the embedded gif's name exactly, or no image stream is
            // found for the button bitmap.
            Stream imageStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Small bump button.gif");
            AddButton(new Bitmap(imageStream), "Bump Test");
        }

        protected override bool isButtonEnabled(string ID)
        {
            // TheCub is cast to Cub here and in the drawing code, matching the "cub as Cub" that
            // CreateExpandableControl passes for BumpTestGas.
            return base.isButtonEnabled(ID) && ((TheCub as Cub).CanCalibrate);
        }

        public override SizeF Measure(Graphics g)
        {
            if (Expanded)
            {
                SizeF s = base.Measure(g);
                SizeF s1 = g.MeasureString(" - " + this.Text, this.Font);
                // When expanded, one extra text-line height is added for the peak row drawn in
                // DrawExpanded.
                s.Height += s1.Height;
                return s;
            }
            else
            {
                SizeF s = base.Measure(g);
                return s;
            }
        }

        protected override void DrawShrunk(Graphics g, Rectangle r, Color c)
        {
            // The colour passed in is ignored; the pass or fail result picks the colour instead.
            base.DrawShrunk(g, r, (TheCub as Cub).BumpTestResult ? Color.Green : Color.Red);
        }
        protected override void DrawExpanded(Graphics g, Rectangle r, Color c)
        {
            base.DrawExpanded(g, r, (TheCub as Cub).BumpTestResult ? Color.Green : Color.Red);
            if (!this._progressing)
            {
                SizeF s = g.MeasureString("Bump Test", this.Font);
                // The peak row starts just below the buttons, at buttonBottom from the base class,
                // offset from the cell's top.
                float y = (float)(r.Y + buttonBottom);

                StringFormat fmt = new StringFormat();
                fmt.Alignment = StringAlignment.Near; fmt.LineAlignment = StringAlignment.Near; fmt.Trimming = StringTrimming.None;
                fmt.FormatFlags = StringFormatFlags.NoWrap;

                RectangleF txtRectLabel = new RectangleF(r.X, y, r.Width, r.Height - y);
                txtRectLabel.X = r.X;

                // A NaN reading means there is no result to show, so only the buttons are drawn.
                if (Double.IsNaN((TheCub as Cub).BumpResult))
                {
                    fmt.Dispose();
                    return;
                }
                g.DrawString(Language.Language.Peak, this.Font, Brushes.Black, txtRectLabel, fmt);
                // The label fills the left half and the value starts at the midpoint, e.g. at r.X
                // + 60 for a 120-pixel cell.
                txtRectLabel.X += r.Width / 2.0f;
                // The reading is formatted with the Cub's PPB resolution and suffixed "ppm", in
                // the same colour rule as the cell.
                if ((TheCub as Cub).BumpTestResult)
                    g.DrawString(StringUtils.FormatReading((TheCub as Cub).BumpResult, (TheCub as Cub).PPBResolution) + "ppm", this.Font, Brushes.Green, txtRectLabel, fmt);
                else
                    g.DrawString(StringUtils.FormatReading((TheCub as Cub).BumpResult, (TheCub as Cub).PPBResolution) + "ppm", this.Font, Brushes.Red, txtRectLabel, fmt);
                fmt.Dispose();
            }
        }
    }
}
