/*
 * Grid cell view whose content size is whatever the held CubStatus control measures with the
 * grid's Graphics; SetControl swaps which control is measured.
 */
using System.Drawing;
using DevAge.Drawing;

namespace GridExtensions
{
    public class CubStatusCellView: SourceGrid.Cells.Views.Cell
    {
        private CubStatus TheControl;

        public CubStatusCellView(CubStatus control, Font f)
        {
                TheControl = control;
                Font = f;
        }

        public void SetControl(CubStatus control)
        {
            TheControl = control;
        }

        protected override SizeF OnMeasureContent(MeasureHelper measure, SizeF maxSize)
        {

            return TheControl.Measure(measure.Graphics);
        }
    }
}
