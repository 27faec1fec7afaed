// Stands in for the SourceGrid library's selection; written from this project's calls.
using System.Collections.Generic;
using System.Drawing;
using DevAge.Drawing;

namespace SourceGrid.Selection
{
    /// <summary>
    /// The selected cells of a grid and how they are painted. In GridSelectionMode.Row, selecting
    /// a cell selects its whole row.
    /// </summary>
    public class SelectionBase
    {
        private readonly Grid _grid;
        private readonly HashSet<Position> _cells = new HashSet<Position>();
        private RectangleBorder _border = new RectangleBorder(SystemColors.Highlight, 1);
        private Color _backColor = Color.FromArgb(60, SystemColors.Highlight);

        internal SelectionBase(Grid grid)
        {
            _grid = grid;
            ActivePosition = Position.Empty;
        }

        /// <summary>The cell last selected, Position.Empty after a reset that drops the focus.</summary>
        public Position ActivePosition { get; private set; }

        public RectangleBorder Border
        {
            get { return _border; }
            set { _border = value; _grid.Invalidate(); }
        }

        /// <summary>Painted over the selected cells, so it is best partly transparent.</summary>
        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; _grid.Invalidate(); }
        }

        public void SelectCell(Position p, bool select)
        {
            if (_grid.SelectionMode == GridSelectionMode.Row) SelectRow(p.Row, select);
            else Set(p, select);
            if (select) ActivePosition = p;
        }

        public void SelectRow(int row, bool select)
        {
            for (int c = 0; c < _grid.ColumnsCount; c++) Set(new Position(row, c), select);
        }

        public void ResetSelection(bool maintainFocus)
        {
            _cells.Clear();
            if (!maintainFocus) ActivePosition = Position.Empty;
            _grid.Invalidate();
        }

        public bool IsSelectedCell(Position p)
        {
            return _cells.Contains(p);
        }

        private void Set(Position p, bool select)
        {
            if (select) _cells.Add(p);
            else _cells.Remove(p);
            _grid.InvalidateCell(p);
        }

        internal void Draw(Graphics g, Rectangle r)
        {
            using (Brush b = new SolidBrush(_backColor))
                g.FillRectangle(b, r);
            _border.Draw(g, r);
        }
    }
}
