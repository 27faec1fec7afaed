/*
 * Shows one datalog run, with the header and its menu at the top, the chart filling the middle and
 * the last chosen reading at the bottom. SetLog passes the same cub and run to both the header and
 * the chart, and keeps them for the CSV export. The header reports menu choices as strings to
 * header_MenuEvent, which acts on the chart or the run. A point picked on the chart is written out
 * in the bottom label.
 */
namespace TigerCubPC
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using TigerCub;
    using Utilities;

    /// <summary>
    /// Datalog screen: the run's header with its menu above the chart of its readings, and the
    /// reading last chosen on the chart below.
    /// </summary>
    public class ctlDatalog : UserControl
    {
        private IContainer components;
        private ctlDatalogHeader header;
        private Chart.ctlChart chart;
        private Label lblReading;
        private Cub _cub;
        private DatalogRun _run;

        public ctlDatalog()
        {
            this.InitializeComponent();
            this.header.MenuEvent += new ctlDatalogHeader.MenuEventDelegate(this.header_MenuEvent);
            this.chart.DataPointSelectedEvent += new Chart.ctlChart.DataPointSelectedEventHandler(this.chart_DataPointSelectedEvent);
        }

        /// <summary>
        /// Call this before the menu is used, because Export needs _cub and _run. It also clears
        /// the reading left over from the previous run.
        /// </summary>
        public void SetLog(Cub cub, DatalogRun run)
        {
            this._cub = cub;
            this._run = run;
            this.lblReading.Text = "";
            this.header.Font = this.Font;
            this.header.SetCub(cub, run);
            this.chart.SetCub(cub, run);
        }

        private void header_MenuEvent(string item)
        {
            // Items are matched by exact name, and any name not listed here is ignored.
            switch (item)
            {
                case "Export":
                    SaveFileDialog d = new SaveFileDialog();
                    d.DefaultExt = ".csv";
                    d.Title = Language.Language.ExportToCSV;
                    if (DialogResult.OK == d.ShowDialog())
                    {
                        // The cub writes out the whole run, not just the part the chart is
                        // currently zoomed to.
                        this._cub.ExportCSV(d.FileName, this._run);
                    }
                    break;
                case "ExportJPG":
                    SaveFileDialog j = new SaveFileDialog();
                    j.DefaultExt = ".jpg";
                    j.Title = Language.Language.ExportToJPG;
                    if (DialogResult.OK == j.ShowDialog())
                    {
                        this.chart.ExportJPG(j.FileName);
                    }
                    break;
                case "ZoomToFit":
                    this.chart.ZoomToFit();
                    break;
                case "ZoomArea":
                    // Both zoom modes hand their item name and the chart's return value to the
                    // header.
                    this.header.SetZoom(item, this.chart.ZoomArea());
                    break;
                case "ZoomCentre":
                    this.header.SetZoom(item, this.chart.ZoomCentre());
                    break;
            }
        }

        private void chart_DataPointSelectedEvent(object sender, Chart.ctlChart.DataPointSelectedEventArgs e)
        {
            // Row indexes into e.Run.Values. The gas, resolution and units come from the event's
            // cub, not from _cub.
            this.lblReading.Text = StringUtils.FormatDateTime(e.Run.Values[e.Row].Time) + "   " + e.Cub.Gas + ": " +
                StringUtils.FormatReading(e.Run.Values[e.Row].Value, e.Cub.PPBResolution) + " " + StringUtils.GetDescription((Enum)e.Cub.Units);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.header = new ctlDatalogHeader();
            this.chart = new Chart.ctlChart();
            this.lblReading = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // The Fill control is added first: docking goes in reverse order, so the header and
            // the reading line take their strips before the chart fills the rest.
            this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart.Name = "chart";
            this.chart.TabIndex = 1;
            this.header.Dock = System.Windows.Forms.DockStyle.Top;
            this.header.Name = "header";
            this.header.TabIndex = 0;
            this.lblReading.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblReading.Name = "lblReading";
            this.lblReading.Size = new System.Drawing.Size(902, 20);
            this.lblReading.TabIndex = 2;
            this.lblReading.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.chart);
            base.Controls.Add(this.lblReading);
            base.Controls.Add(this.header);
            base.Name = "ctlDatalog";
            base.Size = new System.Drawing.Size(902, 592);
            this.ResumeLayout(false);
        }
    }
}
