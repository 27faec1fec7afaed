/*
 * Lets grid cells host expandable device views. CreateExpandableControl picks a view type from the
 * field, registers it as a linked control at the given position, and fills that position with a
 * dummy cell. That cell uses an ExpandableCellView, so the grid sizes it by asking the view. It
 * also wires the view's Enter event so focus on the view moves the grid selection to its cell.
 * GetLinkedControl later finds the registered view by position.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TigerCub;

namespace GridExtensions
{
    public class BaseGrid : SourceGrid.Grid
    {

        /// <summary>
        /// Set true only while the Enter handler below resets and reselects the grid selection, and
        /// false again right after.
        /// </summary>
        protected bool IsRechangingSelection { get; set; }


        /// <summary>
        /// This method searches for a linked control in the grid passing the row and column position of the cell
        /// </summary>
        public SourceGrid.LinkedControlValue GetLinkedControl(int row, int col)
        {
            // Linear scan of every linked control; the first one whose row and column both match
            // is returned, and null comes back when none match.
            foreach (SourceGrid.LinkedControlValue v in this.LinkedControls)
            {
                SourceGrid.Position p = v.Position;
                if (p.Row == row)
                    if (v.Position.Column == col)
                        return v;
            }
            return null;
        }

        public ExpandableView CreateExpandableControl(BaseDevice cub, BaseDevice.Fields field, int row, int col)
        {
            ExpandableView v;
            // For Calibrate, BumpTestGas, Serial and DataLog the device is passed through "as
            // Cub", which gives null when it is not a Cub; ConfigSerialNo, FirmwareVersion and
            // Purge take the device as it is; any other field gets a plain ExpandableView.
            switch (field)
            {
                case BaseDevice.Fields.Calibrate:
                    v = new CalibrateView(this, cub as Cub, row, col);
                    break;
                case BaseDevice.Fields.BumpTestGas:
                    v = new BumpView(this, cub as Cub, row, col);
                    break;
                case BaseDevice.Fields.ConfigSerialNo:
                    v = new DockSerialNoView(this, cub, row, col);
                    break;
                case BaseDevice.Fields.Serial:
                    v = new SerialNoView(this, cub as Cub, row, col);
                    break;
                case BaseDevice.Fields.FirmwareVersion:
                    v = new FirmwareView(this, cub, row, col);
                    break;
                case BaseDevice.Fields.DataLog:
                    v = new DatalogView(this, cub as Cub, row, col);
                    break;
                case BaseDevice.Fields.Purge:
                    v = new PurgeView(this, cub, row, col);
                    break;
                default:
                    v = new ExpandableView(this, cub, field, row, col);
                    break;
            }
            // Registering the view is what lets GetLinkedControl find it by the same row and
            // column.
            this.LinkedControls.Add(new SourceGrid.LinkedControlValue(v, new SourceGrid.Position(row, col)));

            this[row, col] = new SourceGrid.Cells.Cell(v.Text);//create a dummy cell (so it uses the grid's selection properties)
            this[row, col].View = new ExpandableCellView(v, this.Font);

            v.Enter += delegate(Object sender, EventArgs e)//install an event handler to forward focus to the new cell
            {

                this.IsRechangingSelection = true;
                ExpandableView c = (ExpandableView)sender;
                // The selection is cleared before the view's own cell is selected, so only that
                // one cell stays selected.
                this.Selection.ResetSelection(false);
                this.Selection.SelectCell(new SourceGrid.Position(c.Row, c.Col), true);
                this.IsRechangingSelection = false;
            };

            return v;

        }


    }

}
