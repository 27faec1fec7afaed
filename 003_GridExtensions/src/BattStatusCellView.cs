/*
 * Grid cell view whose content size is whatever the held BattStatus control measures with the
 * grid's Graphics; SetControl swaps which control is measured.
 */
using System.Drawing;
using DevAge.Drawing;

namespace GridExtensions
{
    public class BattStatusCellView:SourceGrid.Cells.Views.Cell
    {
        private BattStatus TheControl;

        public BattStatusCellView(BattStatus control, Font f)
        {
                TheControl = control;
                Font = f;
        }

        public void SetControl(BattStatus control)
        {
            TheControl = control;
        }

        protected override SizeF OnMeasureContent(MeasureHelper measure, SizeF maxSize)
        {

            return TheControl.Measure(measure.Graphics);
        }
    }
}
