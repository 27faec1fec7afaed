// Stands in for the SourceGrid library's cells, views, controllers and editors; written from this project's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevAge.ComponentModel.Validator;
using DevAge.Drawing;

namespace SourceGrid
{
    /// <summary>A cell seen from a controller: where it is and what it holds.</summary>
    public class CellContext
    {
        public CellContext(Grid grid, Position position, Cells.ICell cell)
        {
            Grid = grid;
            Position = position;
            Cell = cell;
        }

        public Grid Grid { get; private set; }
        public Position Position { get; private set; }
        public Cells.ICell Cell { get; private set; }
        public object Value { get { return Cell.Value; } set { Cell.Value = value; } }
    }
}

namespace SourceGrid.Cells
{
    public interface ICell
    {
        object Value { get; set; }
        Views.Cell View { get; set; }
        void AddController(Controllers.ControllerBase controller);
    }

    /// <summary>
    /// A cell holding a value. Given a value type, the cell is edited in place with a text box
    /// and its controllers are told when the edit starts, when the value changes and when it ends.
    /// </summary>
    public class Cell : ICell
    {
        private object _value;
        internal Grid Grid;
        internal Position Position;
        internal readonly List<Controllers.ControllerBase> Controllers = new List<Controllers.ControllerBase>();

        public Cell(object value)
        {
            _value = value;
            View = new Views.Cell();
        }

        public Cell(object value, Type valueType) : this(value)
        {
            Editor = new Editors.TextBox(valueType);
        }

        public Editors.TextBox Editor { get; set; }
        public Views.Cell View { get; set; }

        public object Value
        {
            get { return _value; }
            set
            {
                if (Equals(_value, value)) return;
                _value = value;
                if (Grid == null) return;
                CellContext c = new CellContext(Grid, Position, this);
                foreach (Controllers.ControllerBase controller in Controllers.ToArray())
                    controller.OnValueChanged(c, EventArgs.Empty);
                Grid.InvalidateCell(Position);
            }
        }

        public void AddController(Controllers.ControllerBase controller)
        {
            Controllers.Add(controller);
        }
    }

    /// <summary>A header cell; a click on it sorts the grid by its column when the grid's EnableSort is on.</summary>
    public class ColumnHeader : Cell
    {
        public ColumnHeader(object value) : base(value)
        {
            View = new Views.ColumnHeader();
        }
    }
}

namespace SourceGrid.Cells.Controllers
{
    /// <summary>Receives a cell's edit and value events; override what is needed.</summary>
    public class ControllerBase
    {
        public virtual void OnEditStarting(CellContext sender, CancelEventArgs e) { }
        public virtual void OnEditEnded(CellContext sender, EventArgs e) { }
        public virtual void OnValueChanged(CellContext sender, EventArgs e) { }
    }
}

namespace SourceGrid.Cells.Views
{
    /// <summary>Measures and paints a cell: its value as text on a white ground with light grid lines.</summary>
    public class Cell
    {
        private const int Padding = 2;
        private object _value;

        public Font Font { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.White;
        public DevAge.Drawing.ContentAlignment TextAlignment { get; set; } = DevAge.Drawing.ContentAlignment.MiddleLeft;

        /// <summary>The space the cell needs, content plus padding on each side.</summary>
        internal SizeF Measure(MeasureHelper measure, CellContext context, SizeF maxSize)
        {
            _value = context.Value;
            SizeF s = OnMeasureContent(measure, new SizeF(maxSize.Width - 2 * Padding, maxSize.Height - 2 * Padding));
            return new SizeF(s.Width + 2 * Padding, s.Height + 2 * Padding);
        }

        protected virtual SizeF OnMeasureContent(MeasureHelper measure, SizeF maxSize)
        {
            return measure.Graphics.MeasureString(Text(_value), GetFont(null));
        }

        protected internal virtual void Draw(Graphics g, Rectangle r, CellContext context)
        {
            using (Brush b = new SolidBrush(BackColor))
                g.FillRectangle(b, r);
            g.DrawLine(Pens.LightGray, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            g.DrawLine(Pens.LightGray, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
            DrawText(g, r, context);
        }

        protected void DrawText(Graphics g, Rectangle r, CellContext context)
        {
            int a = (int)TextAlignment;
            using (StringFormat f = new StringFormat(StringFormatFlags.NoWrap))
            using (Brush b = new SolidBrush(ForeColor))
            {
                f.LineAlignment = (StringAlignment)(a / 3);
                f.Alignment = (StringAlignment)(a % 3);
                f.Trimming = StringTrimming.EllipsisCharacter;
                r.Inflate(-Padding, -Padding);
                g.DrawString(Text(context.Value), GetFont(context.Grid), b, r, f);
            }
        }

        private Font GetFont(Grid grid)
        {
            return Font ?? (grid != null ? grid.Font : Control.DefaultFont);
        }

        private static string Text(object value)
        {
            return value == null ? "" : value.ToString();
        }
    }

    /// <summary>A header view: a raised ground, centred text and the sort triangle.</summary>
    public class ColumnHeader : Cell
    {
        public ColumnHeader()
        {
            TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        }

        protected internal override void Draw(Graphics g, Rectangle r, CellContext context)
        {
            bool? sort = null;
            if (context.Grid.SortColumn == context.Position.Column) sort = context.Grid.SortAscending;
            DevAge.Drawing.VisualElements.ColumnHeader.Draw(g, r, sort);
            DrawText(g, r, context);
        }
    }
}

namespace SourceGrid.Cells.Editors
{
    /// <summary>
    /// Edits a cell in place: a text box over the cell, committed when the grid is clicked or
    /// Enter is pressed, dropped on Escape. The typed text is turned into the cell's value type.
    /// </summary>
    public class TextBox
    {
        private System.Windows.Forms.TextBox _box;
        private Grid _grid;
        private Cell _cell;

        public TextBox(Type valueType)
        {
            Validator = new ValidatorTypeConverter(valueType);
        }

        public ValidatorTypeConverter Validator { get; set; }

        /// <summary>Asks the cell's controllers first; any of them can cancel the edit.</summary>
        internal bool BeginEdit(Grid grid, Cell cell, Rectangle r)
        {
            CancelEventArgs e = new CancelEventArgs();
            foreach (Controllers.ControllerBase c in cell.Controllers.ToArray())
                c.OnEditStarting(new CellContext(grid, cell.Position, cell), e);
            if (e.Cancel) return false;
            _grid = grid;
            _cell = cell;
            _box = new System.Windows.Forms.TextBox { Bounds = r, Text = Validator.ValueToDisplayString(cell.Value), Font = cell.View.Font ?? grid.Font };
            _box.KeyDown += (s, k) => { if (k.KeyCode == Keys.Enter || k.KeyCode == Keys.Escape) grid.EndEdit(k.KeyCode == Keys.Escape); };
            grid.Controls.Add(_box);
            _box.Focus();
            return true;
        }

        /// <summary>Text that is not a valid value leaves the cell as it was.</summary>
        internal void EndEdit(bool cancel)
        {
            string text = _box.Text;
            _grid.Controls.Remove(_box);
            _box.Dispose();
            _box = null;
            if (!cancel)
            {
                try { _cell.Value = Validator.ValueToObject(text); }
                catch (Exception) { }
            }
            foreach (Controllers.ControllerBase c in _cell.Controllers.ToArray())
                c.OnEditEnded(new CellContext(_grid, _cell.Position, _cell), EventArgs.Empty);
            _grid.Focus();
        }
    }
}
