using System.Collections.Generic;
using TigerCub;
using GridExtensions;
using SourceGrid;

namespace TigerCubPC
{
    public partial class HistoryGrid
    {
        /// <summary>
        /// Lists the instrument's saved snapshots, one row each, in place of what was shown before.
        /// </summary>
        public void SetCub(Cub cub)
        {
            _cubs = cub.LoadHistory();

            foreach (LinkedControlValue v in new List<LinkedControlValue>(grid1.LinkedControls))
                v.Control.Dispose();
            grid1.LinkedControls.Clear();

            grid1.Redim(_cubs.Count + 1, 6);
            int row = 1;
            foreach (Cub snapshot in _cubs)
            {
                AddCub(snapshot, row);
                row++;
            }

            grid1.AutoStretchColumnsToFitWidth = true;
            grid1.AutoSizeCells();
        }

        /// <summary>
        /// The snapshot's date view opens and closes the row; the calibration, bump and datalog
        /// views send their buttons to HistoryGrid_ButtonEvent.
        /// </summary>
        private void AddCub(Cub cub, int row)
        {
            cub.GridRow = row;

            grid1[row, 0] = new SourceGrid.Cells.Cell(cub.SerialNo);

            ExpandableView date = grid1.CreateExpandableControl(cub, BaseDevice.Fields.HistoryDate, row, 1);
            date.ExpandButtonEvent += new ExpandableView.ExpandButtonEventHandler(sctrl_ExpandButtonEvent);

            AddButtonView(cub, BaseDevice.Fields.Calibration, row, 2);
            AddButtonView(cub, BaseDevice.Fields.BumpTest, row, 3);
            AddButtonView(cub, BaseDevice.Fields.Log, row, 4);

            grid1[row, 5] = new SourceGrid.Cells.Cell(cub.FirmwareVersion);
        }

        private void AddButtonView(Cub cub, BaseDevice.Fields field, int row, int col)
        {
            (grid1.CreateExpandableControl(cub, field, row, col) as ButtonExpandableView).ButtonEvent += new ButtonExpandableView.ButtonEventHandler(HistoryGrid_ButtonEvent);
        }
    }
}
