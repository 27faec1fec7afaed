/*
 * SourceGrid cell type that only passes its text to the base Cell constructor and adds nothing
 * else.
 */
using SourceGrid.Cells;
using SourceGrid;
using System.Windows.Forms;

namespace GridExtensions
{
    public class ExpandableCell:SourceGrid.Cells.Cell
    {
        public ExpandableCell(string text)
            : base(text)
        {

        }
    }
}
