/*
 * Purge cell view for a docking station with three buttons, G1, G2 and G3, labelled from the
 * language resources. Each Measure call first sets the button visibility. Buttons show when the
 * VirtualDockingStationCAL licence feature is on, or otherwise only while the view is expanded.
 * These buttons are enabled only when the station can calibrate and the base class allows them.
 */
using System.Windows.Forms;
using System.Drawing;
using TigerCub;
using Language;
using Configuration;

namespace GridExtensions
{
    public class PurgeView : ButtonExpandableView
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
        public PurgeView(SourceGrid.Grid grid, BaseDevice cub, int row, int col)
            : base(grid, cub, BaseDevice.Fields.Purge, row, col)
        {
            InitializeComponent();
            AddButton(Language.Language.G1, "G1");
            AddButton(Language.Language.G2, "G2");
            AddButton(Language.Language.G3, "G3");
            
        }

        /// <summary>
        /// hides or shows buttons depending on the licence and the expanded state
        /// </summary>
        private void ShowButtons()
        {
            // With the licence feature the buttons stay visible even when shrunk; without it they
            // appear only when expanded.
            if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.VirtualDockingStationCAL) || this.Expanded)
                ShowButtons(true);
            else
                ShowButtons(false);
        }

        public override SizeF Measure(Graphics g)
        {
            // Visibility is set before measuring so the size reported to the grid includes only
            // the buttons that will be shown.
            ShowButtons();
            return base.Measure(g);
        }

        protected override bool isButtonEnabled(string ID)
        {
            // TheCub is cast to DockingStation only for these three IDs; any other ID goes
            // straight to the base check.
            if (ID == "G2" || ID == "G3" || ID == "G1")
                return ((TheCub as DockingStation).CanCalibrate && base.isButtonEnabled(ID));
            else
                return base.isButtonEnabled(ID);
        }


    }
}
