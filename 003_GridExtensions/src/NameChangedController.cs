/*
 * Controller for a grid cell that holds a Cub's name. Each edit looks up the Cub by the serial
 * number string in column 0 of the edited row. Editing starts only if that Cub is present. When
 * editing ends, a changed, non-empty name is stored and written to the Cub's configuration. The
 * cell then shows the stored name and the grid redraws. Row and Col are overwritten from the
 * edited cell on each event, so the constructor values only hold until the first edit.
 */
using System;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using System.ComponentModel;
using TigerCub;

namespace GridExtensions
{
    public class NameChangedController : ControllerBase
    {
        protected Grid _grid;
        private Cub _cub;
        public int Row { get; set; }
        public int Col { get; set; }

        public NameChangedController(Grid grid, int row, int col)
        {
            _grid = grid;
            Row = row;
            Col = col;
        }

        private Cub GetCub()
        {
            // Column 0 of the row must hold the serial number as a string; any other value type
            // fails this cast.
            string serialNo = (string)_grid[Row, 0].Value;
            return Cubs.Get().GetCub(serialNo);
        }

        public override void OnValueChanged(CellContext sender, EventArgs e)
        {
            base.OnValueChanged(sender, e);
        }

        public override void OnEditEnded(CellContext sender, EventArgs e)
        {
            base.OnEditEnded(sender, e);
            // The position comes from the cell that raised the event, so one controller can serve
            // every row.
            Row = sender.Position.Row;
            Col = sender.Position.Column;
            _cub = GetCub();

            if (_cub != null)
            {
                // The name is written only when the Cub is present, the text differs from the
                // stored name, and it is not null or empty.
                if (_cub.Present)
                    if (_cub.Name != (string)sender.Value)
                        if (!string.IsNullOrEmpty(sender.Value as string))
                        {
                            _cub.Name = (string)sender.Value;
                            _cub.WriteConfig();
                        }
                // The cell takes the stored name back even when nothing was written, so a
                // rejected edit is redrawn with the stored name.
                sender.Value = _cub.Name;
                _grid.Refresh();
            }
        }

        public override void OnEditStarting(CellContext sender, CancelEventArgs e)
        {
            base.OnEditStarting(sender, e);
            Row = sender.Position.Row;
            Col = sender.Position.Column;
            _cub = GetCub();
            // When no Cub matches the serial, e.Cancel is left as it was, so this check neither
            // allows nor blocks the edit.
            if (_cub != null)
                if (_cub.Present)
                    e.Cancel = false;
                else
                    e.Cancel = true;
        }

    }

}
