/*
 * Grid cell view that hands measuring to an ExpandableView, so the cell's size follows the view's
 * own Measure, which changes with its expanded state. BaseGrid installs one on each dummy cell it
 * creates; SetControl points it at another view.
 */
using System.Drawing;
using DevAge.Drawing;

namespace GridExtensions
{
    /// <summary>
    /// CellView that draws an ExpandableView
    /// </summary>
    public class ExpandableCellView : SourceGrid.Cells.Views.Cell
    {
        private ExpandableView TheControl;

        public ExpandableCellView(ExpandableView control, Font f)
        {
                TheControl = control;
                Font = f;
        }

        public void SetControl(ExpandableView control)
        {
            TheControl = control;
        }

        protected override SizeF OnMeasureContent(MeasureHelper measure, SizeF maxSize)
        {

            // Uses the grid's Graphics from the measure helper, so text sizes match the grid's
            // rendering.
            return TheControl.Measure(measure.Graphics);
        }
    }
}
