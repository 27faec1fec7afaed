// Stands in for the SourceGrid library's grid control; written from this project's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevAge.Drawing;
using SourceGrid.Cells;

namespace SourceGrid
{
    public enum GridSelectionMode { Cell, Row }

    public enum CellOptimizeMode { Both, ForRows }

    public struct Position
    {
        public static readonly Position Empty = new Position(-1, -1);

        public Position(int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
    }

    public struct Range
    {
        public Range(int startRow, int startCol, int endRow, int endCol)
        {
            Start = new Position(startRow, startCol);
            End = new Position(endRow, endCol);
        }

        public Position Start { get; }
        public Position End { get; }
    }

    /// <summary>A child control that the grid keeps placed over a cell.</summary>
    public class LinkedControlValue
    {
        public LinkedControlValue(Control control, Position position)
        {
            Control = control;
            Position = position;
        }

        public Control Control { get; set; }
        public Position Position { get; set; }
    }

    public class LinkedControlsList : Collection<LinkedControlValue>
    {
        private readonly Grid _grid;

        internal LinkedControlsList(Grid grid) { _grid = grid; }

        protected override void InsertItem(int index, LinkedControlValue item)
        {
            base.InsertItem(index, item);
            _grid.Controls.Add(item.Control);
            _grid.RecalcCustomScrollBars();
        }

        protected override void ClearItems()
        {
            foreach (LinkedControlValue v in this) _grid.Controls.Remove(v.Control);
            base.ClearItems();
        }
    }

    public class SortRangeRowsEventArgs : EventArgs
    {
        public SortRangeRowsEventArgs(Range range, int keyColumn, bool ascending)
        {
            Range = range;
            KeyColumn = keyColumn;
            Ascending = ascending;
        }

        public Range Range { get; }
        public int KeyColumn { get; }
        public bool Ascending { get; }
    }

    public delegate void SortRangeRowsEventHandler(object sender, SortRangeRowsEventArgs e);

    public class ColumnInfo
    {
        public int Width { get; set; } = 80;
        public bool Visible { get; set; } = true;
    }

    public class ColumnInfoCollection
    {
        private readonly Grid _grid;
        internal readonly List<ColumnInfo> List = new List<ColumnInfo>();

        internal ColumnInfoCollection(Grid grid) { _grid = grid; }

        public ColumnInfo this[int column] { get { return List[column]; } }
        public int Count { get { return List.Count; } }

        public void HideColumn(int column)
        {
            List[column].Visible = false;
            _grid.RecalcCustomScrollBars();
        }
    }

    public class RowInfo
    {
        public int Height { get; set; }
    }

    public class RowInfoCollection
    {
        private readonly Grid _grid;
        internal readonly List<RowInfo> List = new List<RowInfo>();

        internal RowInfoCollection(Grid grid) { _grid = grid; }

        public RowInfo this[int row] { get { return List[row]; } }
        public int Count { get { return List.Count; } }

        public void AutoSizeRow(int row)
        {
            AutoSizeRow(row, false, 0, _grid.ColumnsCount - 1);
        }

        /// <summary>The row takes the height of the tallest cell from startCol to endCol.</summary>
        public void AutoSizeRow(int row, bool useColumnWidth, int startCol, int endCol)
        {
            using (Graphics g = _grid.CreateGraphics())
                List[row].Height = _grid.MeasureRow(new MeasureHelper(g), row, useColumnWidth, startCol, endCol);
            _grid.RecalcCustomScrollBars();
        }
    }

    /// <summary>
    /// A control that paints a table of cells. The first FixedRows rows stay at the top; the
    /// others scroll by whole rows, VScrollBar.Value being the number of them scrolled away.
    /// Linked controls are placed over their cells and hidden while their row is scrolled away.
    /// A click on a column header sorts the rows below the fixed rows by that column.
    /// </summary>
    public class Grid : UserControl
    {
        private readonly List<Cell[]> _cells = new List<Cell[]>();
        private readonly ToolTip _toolTip = new ToolTip();
        private int _cols;
        private int _fixedRows;
        private bool _autoStretch;
        private int[] _colX = new int[1];
        private int[] _rowY = new int[0];
        private Cells.Editors.TextBox _editor;

        public Grid()
        {
            Columns = new ColumnInfoCollection(this);
            Rows = new RowInfoCollection(this);
            Selection = new global::SourceGrid.Selection.SelectionBase(this);
            LinkedControls = new LinkedControlsList(this);
            VScrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false, SmallChange = 1, LargeChange = 1, Maximum = 0 };
            VScrollBar.ValueChanged += (s, e) => { EndEdit(false); RecalcCustomScrollBars(); };
            Controls.Add(VScrollBar);
            DoubleBuffered = true;
        }

        public event SortRangeRowsEventHandler SortedRangeRows;

        public ColumnInfoCollection Columns { get; }
        public RowInfoCollection Rows { get; }
        public global::SourceGrid.Selection.SelectionBase Selection { get; }
        public LinkedControlsList LinkedControls { get; }
        public VScrollBar VScrollBar { get; }
        public GridSelectionMode SelectionMode { get; set; }
        public CellOptimizeMode OptimizeMode { get; set; }
        public bool EnableSort { get; set; }
        public int ColumnsCount { get { return _cols; } }

        /// <summary>The column the rows were last sorted by, -1 before any sort.</summary>
        internal int SortColumn { get; private set; } = -1;
        internal bool SortAscending { get; private set; }

        public int FixedRows
        {
            get { return _fixedRows; }
            set { _fixedRows = value; RecalcCustomScrollBars(); }
        }

        public bool AutoStretchColumnsToFitWidth
        {
            get { return _autoStretch; }
            set { _autoStretch = value; RecalcCustomScrollBars(); }
        }

        public string ToolTipText
        {
            get { return _toolTip.GetToolTip(this); }
            set { _toolTip.SetToolTip(this, value); }
        }

        public ICell this[int row, int col]
        {
            get { return _cells[row][col]; }
            set
            {
                Cell cell = (Cell)value;
                if (cell != null)
                {
                    cell.Grid = this;
                    cell.Position = new Position(row, col);
                }
                _cells[row][col] = cell;
                InvalidateCell(new Position(row, col));
            }
        }

        /// <summary>Sets the number of rows and columns; the cells inside both keep their place.</summary>
        public void Redim(int rows, int cols)
        {
            EndEdit(false);
            if (_cells.Count > rows) _cells.RemoveRange(rows, _cells.Count - rows);
            for (int r = 0; r < _cells.Count; r++)
            {
                Cell[] row = _cells[r];
                Array.Resize(ref row, cols);
                _cells[r] = row;
            }
            while (_cells.Count < rows) _cells.Add(new Cell[cols]);
            _cols = cols;
            Resize(Rows.List, rows, () => new RowInfo { Height = Font.Height + 6 });
            Resize(Columns.List, cols, () => new ColumnInfo());
            RecalcCustomScrollBars();
        }

        private static void Resize<T>(List<T> list, int count, Func<T> make)
        {
            if (list.Count > count) list.RemoveRange(count, list.Count - count);
            while (list.Count < count) list.Add(make());
        }

        /// <summary>Each column takes the width of its widest cell, each row the height of its tallest.</summary>
        public void AutoSizeCells()
        {
            using (Graphics g = CreateGraphics())
            {
                MeasureHelper m = new MeasureHelper(g);
                for (int c = 0; c < _cols; c++)
                {
                    int width = 0;
                    for (int r = 0; r < _cells.Count; r++)
                        width = Math.Max(width, (int)Math.Ceiling(Measure(m, r, c, new SizeF(10000, 10000)).Width));
                    if (width > 0) Columns[c].Width = width;
                }
                for (int r = 0; r < _cells.Count; r++)
                    Rows[r].Height = MeasureRow(m, r, false, 0, _cols - 1);
            }
            RecalcCustomScrollBars();
        }

        internal int MeasureRow(MeasureHelper m, int row, bool useColumnWidth, int startCol, int endCol)
        {
            int height = 0;
            for (int c = startCol; c <= endCol && c < _cols; c++)
            {
                SizeF max = new SizeF(useColumnWidth ? Columns[c].Width : 10000, 10000);
                height = Math.Max(height, (int)Math.Ceiling(Measure(m, row, c, max).Height));
            }
            return height > 0 ? height : Rows[row].Height;
        }

        private SizeF Measure(MeasureHelper m, int row, int col, SizeF max)
        {
            Cell cell = _cells[row][col];
            if (cell == null) return SizeF.Empty;
            return cell.View.Measure(m, new CellContext(this, new Position(row, col), cell), max);
        }

        private int RowsHeight(int from, int to)
        {
            int h = 0;
            for (int r = from; r < to; r++) h += Rows[r].Height;
            return h;
        }

        /// <summary>
        /// Lays the grid out again: the scroll range, the stretched column widths, where each
        /// shown row starts, and the linked controls over their cells.
        /// </summary>
        public void RecalcCustomScrollBars()
        {
            if (LinkedControls == null) return;
            int fixedRows = Math.Min(_fixedRows, _cells.Count);
            int avail = ClientSize.Height - RowsHeight(0, fixedRows);
            int max = Math.Max(0, _cells.Count - 1 - fixedRows);
            for (int r = _cells.Count - 1, sum = 0; r >= fixedRows; r--)
            {
                sum += Rows[r].Height;
                if (sum > avail) break;
                max = r - fixedRows;
            }
            if (VScrollBar.Value > max) VScrollBar.Value = max;
            VScrollBar.Maximum = max;
            VScrollBar.Visible = max > 0;

            int[] widths = Columns.List.Select(col => col.Visible ? col.Width : 0).ToArray();
            int visible = Columns.List.Count(col => col.Visible);
            int extra = ClientSize.Width - (VScrollBar.Visible ? VScrollBar.Width : 0) - widths.Sum();
            if (_autoStretch && visible > 0 && extra > 0)
                for (int c = 0, n = 0; c < _cols; c++)
                    if (Columns[c].Visible) widths[c] += extra / visible + (++n == visible ? extra % visible : 0);
            _colX = new int[_cols + 1];
            for (int c = 0; c < _cols; c++) _colX[c + 1] = _colX[c] + widths[c];

            _rowY = new int[_cells.Count];
            for (int r = 0, y = 0; r < _cells.Count; r++)
            {
                bool shown = r < fixedRows || r >= fixedRows + VScrollBar.Value;
                _rowY[r] = shown ? y : -1;
                if (shown) y += Rows[r].Height;
            }

            foreach (LinkedControlValue v in LinkedControls)
            {
                Rectangle rect = GetCellRectangle(v.Position);
                if (!rect.IsEmpty) v.Control.Bounds = rect;
                v.Control.Visible = !rect.IsEmpty;
            }
            Invalidate();
        }

        /// <summary>Empty while the cell's row is scrolled away or its column hidden.</summary>
        internal Rectangle GetCellRectangle(Position p)
        {
            if (p.Row < 0 || p.Row >= _rowY.Length || _rowY[p.Row] < 0 || p.Column < 0 || p.Column >= _cols)
                return Rectangle.Empty;
            return new Rectangle(_colX[p.Column], _rowY[p.Row], _colX[p.Column + 1] - _colX[p.Column], Rows[p.Row].Height);
        }

        private Position PositionAt(Point pt)
        {
            for (int r = 0; r < _rowY.Length; r++)
                for (int c = 0; c < _cols; c++)
                    if (GetCellRectangle(new Position(r, c)).Contains(pt)) return new Position(r, c);
            return Position.Empty;
        }

        /// <summary>Scrolls as little as needed for the cell's row to be fully shown.</summary>
        public void ShowCell(Position p, bool ignorePartial)
        {
            if (p.Row < _fixedRows || p.Row >= _cells.Count) return;
            int v = Math.Min(VScrollBar.Value, p.Row - _fixedRows);
            while (v < VScrollBar.Maximum && RowsHeight(0, _fixedRows) + RowsHeight(_fixedRows + v, p.Row + 1) > ClientSize.Height) v++;
            VScrollBar.Value = v;
        }

        /// <summary>Repaints the cells of the range and the linked controls over them.</summary>
        public void InvalidateRange(Range range)
        {
            for (int r = range.Start.Row; r <= range.End.Row; r++)
                for (int c = range.Start.Column; c <= range.End.Column; c++)
                    Invalidate(GetCellRectangle(new Position(r, c)), true);
        }

        internal void InvalidateCell(Position p)
        {
            Invalidate(GetCellRectangle(p), true);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RecalcCustomScrollBars();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int r = 0; r < _rowY.Length; r++)
                for (int c = 0; c < _cols; c++)
                {
                    Position p = new Position(r, c);
                    Rectangle rect = GetCellRectangle(p);
                    Cell cell = _cells[r][c];
                    if (cell == null || rect.Width == 0 || !rect.IntersectsWith(e.ClipRectangle)) continue;
                    cell.View.Draw(e.Graphics, rect, new CellContext(this, p, cell));
                    if (Selection.IsSelectedCell(p)) Selection.Draw(e.Graphics, rect);
                }
        }

        /// <summary>A click ends any edit; on a header it sorts, elsewhere it selects the cell (or its row).</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            EndEdit(false);
            Focus();
            Position p = PositionAt(e.Location);
            if (p.Row < 0 || e.Button != MouseButtons.Left) return;
            if (p.Row >= _fixedRows)
            {
                Selection.ResetSelection(false);
                Selection.SelectCell(p, true);
            }
            else if (EnableSort && _cells[p.Row][p.Column] is Cells.ColumnHeader)
                Sort(p.Column, SortColumn != p.Column || !SortAscending);
        }

        /// <summary>A double click on a cell that has an editor starts editing it.</summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Position p = PositionAt(e.Location);
            Cell cell = p.Row < _fixedRows ? null : _cells[p.Row][p.Column];
            if (cell != null && cell.Editor != null && cell.Editor.BeginEdit(this, cell, GetCellRectangle(p)))
                _editor = cell.Editor;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            VScrollBar.Value = Math.Max(0, Math.Min(VScrollBar.Maximum, VScrollBar.Value - e.Delta / 120));
        }

        internal void EndEdit(bool cancel)
        {
            Cells.Editors.TextBox editor = _editor;
            _editor = null;
            if (editor != null) editor.EndEdit(cancel);
        }

        /// <summary>
        /// Sorts the rows below the fixed rows by the values in one column (rows with equal
        /// values keep their order), then raises SortedRangeRows. Linked controls stay where they are.
        /// </summary>
        private void Sort(int col, bool ascending)
        {
            EndEdit(false);
            Func<Cell[], object> key = row => row[col] == null ? null : row[col].Value;
            List<Cell[]> rows = _cells.Skip(_fixedRows).ToList();
            rows = (ascending ? rows.OrderBy(key, new ValueComparer()) : rows.OrderByDescending(key, new ValueComparer())).ToList();
            for (int r = 0; r < rows.Count; r++)
            {
                _cells[_fixedRows + r] = rows[r];
                for (int c = 0; c < _cols; c++)
                    if (rows[r][c] != null) rows[r][c].Position = new Position(_fixedRows + r, c);
            }
            SortColumn = col;
            SortAscending = ascending;
            Invalidate(true);
            if (SortedRangeRows != null)
                SortedRangeRows(this, new SortRangeRowsEventArgs(new Range(_fixedRows, 0, _cells.Count - 1, _cols - 1), col, ascending));
        }

        /// <summary>Values of one type compare as that type, others by their text; empty cells come first.</summary>
        private class ValueComparer : IComparer<object>
        {
            public int Compare(object a, object b)
            {
                if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
                if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
                return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
            }
        }
    }
}
