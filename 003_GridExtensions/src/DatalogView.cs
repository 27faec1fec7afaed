/*
 * Presents a cub's datalog as an expandable grid view with an Export button. When expanded, it
 * draws a run button and a summary of one run: start time, minimum, maximum, STEL and TWA,
 * formatted at the cub's resolution. _current_run holds the chosen run as a 1-based number and is
 * shared by the scroll bar, the drawing code and the mouse handlers. The scroll bar appears only
 * when there is more than one run. Releasing the mouse on the run button reports a "Run" press
 * carrying the run number, and a right click with Ctrl held reports "Write Datalog".
 */
using System;
using System.Windows.Forms;
using SourceGrid;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.IO;
using Configuration;
using Utilities;
using Language;
using TigerCub;
using System.Drawing.Text;
using System.ComponentModel;
using System.IO.Ports;


namespace GridExtensions
{
    public class DatalogView : ButtonExpandableView
    {
        private System.ComponentModel.IContainer components = null;
        private VScrollBar vScrollBar1;
        /// <summary>
        /// 1-based number of the run on show; the list entry is Runs[_current_run - 1].
        /// </summary>
        private int _current_run;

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
            this.vScrollBar1 = new VScrollBar();
            this.SuspendLayout();
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Location = new Point(129, 36);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new Size(21, 114);
            this.vScrollBar1.TabIndex = 0;
            // 
            // DatalogView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.vScrollBar1);
            this.Name = "DatalogView";
            this.ResumeLayout(false);

        }
        #endregion
        public DatalogView(SourceGrid.Grid grid, Cub cub, int row, int col): base(grid, cub, BaseDevice.Fields.datalog, row, col)
        {
            this.InitializeComponent();
            _current_run = 1;

            this.vScrollBar1.ValueChanged += new System.EventHandler(this.vScrollBar1_ValueChanged);

            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Export button.gif");
            base.AddButton(new Bitmap(s), "Export");
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Data.gif");
            _runImage = new Bitmap(s);
        }

        private void vScrollBar1_ValueChanged(object sender, System.EventArgs e)
        {
            // The scroll bar's range runs from 1 to the run count, so its value serves directly as
            // the run number.
            _current_run = vScrollBar1.Value;
            this.Refresh();
        }

        protected override bool isButtonEnabled(string ID)
        {
            // Export is enabled only when there is data with at least one run; the base view's
            // conditions are not consulted for it.
            if (ID.Equals("Export"))
            {
                if ((TheCub as Cub).Data != null && (TheCub as Cub).Data.Runs.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return base.isButtonEnabled(ID);
            }
        }

        private void DrawRunButton(Graphics g, int run, Rectangle rb, bool pressed)
        {
            // With a single run the button carries no number; otherwise it is labelled with the
            // run number. It is drawn disabled while a progress operation runs.
            if ((TheCub as Cub).Data.Runs.Count == 1)
            {
                base.DrawButton(g, string.Empty, _runImage, rb, pressed, !_progressing);
            }
            else
            {
                base.DrawButton(g, run.ToString(), _runImage, rb, pressed, !_progressing);
            }
        }

        protected override void OnExpanded()
        {
            ConfigureScrollBar();
            base.OnExpanded();
        }

        protected override void DrawExpanded(System.Drawing.Graphics g, Rectangle r, Color c)
        {
            base.DrawExpanded(g, r, c);

            if (!_progressing)
            {
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Near;
                sf.Trimming = StringTrimming.None;
                sf.FormatFlags = StringFormatFlags.NoWrap;

                // Text starts one line plus 4 pixels below the top. Every row is indented by the
                // width of the first button plus 8 pixels.
                RectangleF rf = new RectangleF(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
                SizeF s = g.MeasureString("CC", Font);
                s.Width = base._buttons[0].ClientRectangle.Width + 8;
                rf.Y += s.Height + 4;

                // With no data, the run button rectangle is emptied so the mouse handlers' hit
                // tests fail, and nothing more is drawn.
                if ((TheCub as Cub).Data == null || (TheCub as Cub).Data.Runs.Count == 0)
                {
                    _rect_run_button = new Rectangle(0,0,0,0);
                    sf.Dispose();
                    return;
                }

                // The run number can outlast a shrinking run list; falling back to run 1 keeps the
                // list access below in range.
                if (_current_run > (TheCub as Cub).Data.Runs.Count)
                {
                    _current_run = 1;
                }

                Rectangle r1;
                // The run button is as wide as the run image and as tall as the larger of the
                // image and a line of text. Its rectangle is kept for the mouse handlers' hit
                // tests.
                SizeF s2 = g.MeasureString("888", Font);
                s2.Width = _runImage.Width;
                if (s2.Height < _runImage.Height)
                {
                    s2.Height = _runImage.Height;
                }
                r1 = new Rectangle((int)(rf.X + s.Width), (int)rf.Y, (int)s2.Width, (int)s2.Height);
                _rect_run_button = r1;

                DrawRunButton(g, _current_run, r1, false);
                rf.Y += r1.Height;

                // Converts the 1-based run number to the list index.
                DatalogRun run = (TheCub as Cub).Data.Runs[_current_run - 1];

                string line;
                RectangleF rf2 = rf;
                rf2.X += s.Width;
                rf2.Width -= s.Width;

                g.DrawString(StringUtils.FormatDateTime(run.StartTime), Font, Brushes.Black, rf2, sf);
                rf2.Y += s.Height;
                rf.Y += s.Height;


                // Each summary line moves both rectangles down one text line: rf tracks the left
                // column and rf2 the indented text.
                line = Language.Language.Min + " " + StringUtils.FormatReading(run.Minimum.Value, (TheCub as Cub).PPBResolution);
                g.DrawString(line, Font, Brushes.Black, rf2, sf);
                rf2.Y += s.Height;
                rf.Y += s.Height;

                line = Language.Language.Max + " " + StringUtils.FormatReading(run.Maximum.Value, (TheCub as Cub).PPBResolution);
                g.DrawString(line, Font, Brushes.Black, rf2, sf);
                rf2.Y += s.Height;
                rf.Y += s.Height;

                line = Language.Language.STEL + " " + StringUtils.FormatReading(run.Stel, (TheCub as Cub).PPBResolution);
                g.DrawString(line, Font, Brushes.Black, rf2, sf);
                rf2.Y += s.Height;
                rf.Y += s.Height;

                line = Language.Language.TWA + " " + StringUtils.FormatReading(run.Twa, (TheCub as Cub).PPBResolution);
                g.DrawString(line, Font, Brushes.Black, rf2, sf);
                sf.Dispose();
                rf2.Y += s.Height;
                rf.Y += s.Height;
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            this.ConfigureScrollBar();
            base.OnResize(e);
        }

        protected override void OnCubChanged()
        {
            // A new cub may hold a different number of runs, so the selection goes back to run 1
            // before the base handling and the scroll bar update run.
            this._current_run = 1;
            base.OnCubChanged();
            ConfigureScrollBar();
        }

        private void ConfigureScrollBar()
        {
            // Buttons are shown only when there is at least one run.
            if ((TheCub as Cub).Data == null || (TheCub as Cub).Data.Runs.Count == 0)
            {
                ShowButtons(false);
            }
            else
            {
                ShowButtons(true);
            }

            // vScrollBar1 is null until InitializeComponent creates it, so earlier calls only
            // update the buttons.
            if (vScrollBar1 == null)
            {
                return;
            }

            if (Expanded && !_progressing)
            {
                if ((TheCub as Cub).Data != null && (TheCub as Cub).Data.Runs.Count > 1)
                {
                    vScrollBar1.Visible = true;

                    Graphics g = this.CreateGraphics();
                    SizeF s = g.MeasureString(this.Text, Font);
                    // The scroll bar sits at the right edge, starts below one line of Text, and
                    // stretches to the bottom.
                    vScrollBar1.Location = new Point(this.ClientRectangle.Right - vScrollBar1.Size.Width, this.ClientRectangle.Y + (int)s.Height);
                    vScrollBar1.Size = new Size(vScrollBar1.Size.Width, this.ClientRectangle.Height - (int)s.Height);
                    g.Dispose();
                    // With LargeChange 1 and a range from 1 to the run count, the user can reach
                    // every run; for 3 runs the values are 1, 2 and 3. The run number is clamped
                    // into that range first, because assigning a Value outside Minimum to Maximum
                    // throws.
                    vScrollBar1.LargeChange = 1;
                    vScrollBar1.Maximum = (TheCub as Cub).Data.Runs.Count;
                    vScrollBar1.Minimum = 1;
                    if (_current_run > (TheCub as Cub).Data.Runs.Count)
                    {
                        _current_run = (TheCub as Cub).Data.Runs.Count;
                    }
                    if (_current_run < 1)
                    {
                        _current_run = 1;
                    }
                    vScrollBar1.Value = _current_run;
                }
                else
                {
                    // With zero or one run, the selection is pinned to run 1, the range collapses
                    // to 1 and the bar is hidden.
                    _current_run = 1;
                    vScrollBar1.Maximum = 1;
                    vScrollBar1.Minimum = 1;
                    vScrollBar1.Value = 1;
                    vScrollBar1.Visible = false;
                }
            }
            else
            {
                vScrollBar1.Visible = false;
            }
        }

        public override SizeF Measure(Graphics g)
        {
            if (Expanded)
            {
                SizeF si = base.Measure(g);
                SizeF s = g.MeasureString(this.Text, Font);
                // While progressing, only the base size is used.
                if (_progressing)
                {
                    return base.Measure(g);
                }

                if ((TheCub as Cub).Data != null)
                {
                    // Expanded height adds 3.5 text lines plus the run image height to the base
                    // height: a 13-pixel line and a 16-pixel image add 45.5 + 16 = 61.5. With more
                    // than one run, the scroll bar's width is reserved and the bar is shown and
                    // placed, so measuring also positions it.
                    float linesize = 3.5F;

                    if ((TheCub as Cub).Data.Runs.Count > 1)
                    {
                        vScrollBar1.Visible = true;
                        vScrollBar1.Location = new Point(this.ClientRectangle.Right - vScrollBar1.Size.Width, this.ClientRectangle.Y + (int)s.Height);
                        s.Width = s.Width + vScrollBar1.Size.Width;
                    }
                    s.Height *= linesize;
                    s.Height += (float)(this._runImage.Height);
                }
                else
                {
                    vScrollBar1.Visible = false;
                }
                // Width also includes the row indent used by DrawExpanded: the first button's
                // width plus 8.
                s.Width = s.Width + base._buttons[0].ClientRectangle.Width + 8;
                s.Height = s.Height + si.Height;
                return (s);
            }
            else
            {
                return base.Measure(g);
            }
        }

        private Rectangle _rect_run_button;
        private Rectangle _rect_export_button;
        private bool _buttonExportDown = false;
        private bool _buttonRunDown = false;
        private Bitmap _runImage;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // A left press reacts only on the run button, and not while progressing. The
                // button is redrawn pressed at once rather than waiting for a repaint.
                if (!_progressing && _rect_run_button.Contains(e.Location))
                {
                    _buttonRunDown = true;
                    using (Graphics g = CreateGraphics())
                        DrawRunButton(g, _current_run, _rect_run_button, true);
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // Ctrl held during a right click reports a Write Datalog press to the base view.
                if ((Control.ModifierKeys & Keys.Control) != 0)
                {
                    base.OnButtonPressed("Write Datalog");
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (!_progressing && _rect_run_button.Contains(e.Location))
                {
                    _buttonRunDown = false;
                    using (Graphics g = CreateGraphics())
                        DrawRunButton(g, _current_run, _rect_run_button, false);
                    // Reports the press with the run number appended, for example Run2 when the
                    // second run is shown.
                    base.OnButtonPressed("Run" + _current_run);
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control while the run button was pressed redraws it unpressed.
            if (_buttonRunDown)
            {
                using (Graphics g = CreateGraphics())
                    DrawRunButton(g, _current_run, _rect_run_button, false);
            }
        }

        public override void Progress(string reason, int offset, int total)
        {
            base.Progress(reason, offset, total);
            // Once the base reports a progress operation, the run selection and the scroll bar are
            // reset and the bar is hidden.
            if (_progressing)
            {
                _current_run = 1;
                vScrollBar1.Maximum = 1;
                vScrollBar1.Minimum = 1;
                vScrollBar1.Value = 1;
                vScrollBar1.Visible = false;
            }
        }
    }
}
