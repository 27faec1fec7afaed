/*
 * Cell view for a docking station's configured serial number. It draws the base content in both
 * the shrunk and the expanded state. Then, only when the VirtualDockingStationCAL licence feature
 * is on and a Cub is docked, it adds a charge current line in milliamps. TheCub is cast to
 * DockingStation, so the device must be one when that feature is enabled. The grid constructor
 * does not call InitializeComponent, so components stays null for views made that way.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TigerCub;
using Language;
using Upgrade;
using Utilities;
using Configuration;

namespace GridExtensions
{
    public class DockSerialNoView : ExpandableView
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Only this parameterless constructor runs InitializeComponent; the grid constructor below
        /// leaves components null.
        /// </summary>
        public DockSerialNoView()
        {
            InitializeComponent();
        }

        public DockSerialNoView(SourceGrid.Grid grid, BaseDevice cub, int row, int col)
            : base(grid, cub, BaseDevice.Fields.ConfigSerialNo, row, col)
        {

        }

        protected override void DrawExpanded(System.Drawing.Graphics g, System.Drawing.Rectangle r, Color c)
        {
            base.DrawExpanded(g, r, c);
            DrawChargeCurrent(g, r);
        }

        protected override void DrawShrunk(System.Drawing.Graphics g, System.Drawing.Rectangle r, Color c)
        {
            base.DrawShrunk(g, r, c);
            DrawChargeCurrent(g, r);
        }

        private void DrawChargeCurrent(System.Drawing.Graphics g, System.Drawing.Rectangle r)
        {
            // Both conditions must hold: the licence feature check comes first, and only then is
            // the station asked whether a Cub is docked.
            if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.VirtualDockingStationCAL))
                if ((TheCub as DockingStation).IsCubDocked)
                {
                    SizeF s = g.MeasureString("CC", this.Font);
                    // The line sits one text-line height below the cell's top, so it is drawn
                    // under the first line of the base content rather than over it.
                    RectangleF txtRectTemp = new RectangleF(this.ClientRectangle.X, r.Top + s.Height, r.Width, s.Height);
                    StringFormat fmt = new StringFormat();
                    fmt.Alignment = StringAlignment.Near; fmt.LineAlignment = StringAlignment.Near; fmt.Trimming = StringTrimming.None;
                    fmt.FormatFlags = StringFormatFlags.NoWrap;
                    // The "#0" format prints at least one digit and no decimal places before the "
                    // mA" suffix.
                    g.DrawString("Charge current: " + (TheCub as DockingStation).ChargeCurrent.ToString("#0") + " mA", this.Font, Brushes.Black, txtRectTemp, fmt);
                    fmt.Dispose();
                }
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

        #region IDisposable Support
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check matters because views made through the grid constructor never
                // create components.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

    }
}
