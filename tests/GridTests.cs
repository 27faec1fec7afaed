/*
 * Builds GridExtensions cells and views on a real BaseGrid in a shown form and checks their text,
 * sizes, painting and mouse handling. Each test starts from a temp cubs root and a DockingStation
 * whose connector writes into SentComm, which keeps every frame and never answers, so Sent shows
 * whether a present cub was sent anything. Cubs made by NewCub join the shared Cubs list and leave
 * it in Dispose. Mouse input is raised by calling protected handlers through reflection, and
 * painting is checked by counting pixels of one colour in a bitmap of the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Configuration;
using GridExtensions;
using SourceGrid;
using TigerCub;
using Xunit;

namespace TigerCubPC.Tests
{
    /// <summary>The grid cells and views of GridExtensions, on the grid as the program's grids build it.</summary>
    public class GridTests : IDisposable
    {
        /// <summary>A dock link that keeps what is sent to it.</summary>
        class SentComm : IComm
        {
            public readonly List<byte[]> Sent = new List<byte[]>();
            public event CommByteReceivedHandler CommByteReceived;
            /// <summary>
            /// Never raises CommByteReceived, so no frame sent here ever gets a reply.
            /// </summary>
            public bool Send(byte[] b) { Sent.Add(b); return true; }
            public void Close() { }
        }

        /// <summary>The grid, clicked where a cell is.</summary>
        class ClickGrid : BaseGrid
        {
            public void Click(int row, int col, bool twice = false)
            {
                // The point lands 2 px inside the cell's top-left corner: x adds the widths of the
                // visible columns before col, hidden ones adding nothing, and y the heights of the
                // rows before row. With columns of 50 and 80 px, Click(r, 2) uses x = 132.
                int x = 2, y = 2;
                for (int c = 0; c < col; c++) x += Columns[c].Visible ? Columns[c].Width : 0;
                for (int r = 0; r < row; r++) y += Rows[r].Height;
                // Only mouse-down is raised, plus a double-click when twice is set; no mouse-up
                // follows.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                if (twice) OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, x, y, 0));
            }
        }

        readonly string _dir = Path.Combine(Path.GetTempPath(), "gridtest" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// TigerCubsRoot is static; it is saved here and restored in Dispose.
        /// </summary>
        readonly string _savedRoot = Folders.TigerCubsRoot;
        readonly List<Cub> _cubs = new List<Cub>();
        readonly SentComm _comm = new SentComm();
        readonly DockingStation _station;
        readonly Form _form = new Form { Size = new Size(900, 500) };
        readonly ClickGrid _grid = new ClickGrid { Dock = DockStyle.Fill };

        public GridTests()
        {
            Folders.TigerCubsRoot = Path.Combine(_dir, "Cubs");
            Directory.CreateDirectory(Folders.TigerCubsRoot);
            // The station shows this connector name in its serial number view, as the first test
            // checks.
            _station = new DockingStation(new CubConnector(_comm, "dock1"));
            _form.Controls.Add(_grid);
            // Shown so the grid is created and laid out in the form before cells are sized and
            // painted.
            _form.Show();
        }

        public void Dispose()
        {
            // Takes the test's cubs back out of the shared list and drops their connections, so
            // later tests do not find them.
            foreach (Cub c in _cubs)
            {
                Cubs.Get().TheCubs.Remove(c);
                c.Connection = null;
            }
            _station.Remove();
            _form.Dispose();
            Folders.TigerCubsRoot = _savedRoot;
            Directory.Delete(_dir, true);
        }

        /// <summary>A known cub; a present one sits in the test's dock.</summary>
        Cub NewCub(string serial, bool present)
        {
            Cub cub = new Cub(serial) { Name = serial + " name" };
            Cubs.Get().TheCubs.Add(cub);
            _cubs.Add(cub);
            // A present cub uses the station's cub link, so anything it sends ends up in
            // _comm.Sent.
            if (present) cub.Connection = _station.Cub;
            cub.Present = present;
            return cub;
        }

        internal static Bitmap Draw(Control c)
        {
            Bitmap b = new Bitmap(c.Width, c.Height);
            // Draws the whole control into a bitmap of its own size.
            c.DrawToBitmap(b, new Rectangle(Point.Empty, c.Size));
            return b;
        }

        internal static int CountPixels(Bitmap b, Color colour)
        {
            int n = 0;
            for (int x = 0; x < b.Width; x++)
                for (int y = 0; y < b.Height; y++)
                    if (b.GetPixel(x, y).ToArgb() == colour.ToArgb()) n++;
            return n;
        }

        internal static void Call(object target, Type owner, string method, params object[] args)
        {
            // Raises protected handlers such as OnMouseDown; the method is found by name among the
            // non-public instance methods of owner.
            owner.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        internal static List<GridButton> Buttons(ButtonExpandableView v)
        {
            // Reads the view's private button list so the tests can find where each button is
            // drawn.
            return (List<GridButton>)typeof(ButtonExpandableView).GetField("_buttons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(v);
        }

        [Fact]
        public void EachFieldGetsItsViewAndTextOverItsCell()
        {
            Cub cub = NewCub("C0A1", false);
            cub.FirmwareVersion = "0.0.42";
            cub.HistoryDate = new DateTime(2024, 3, 1, 8, 0, 0);
            cub.BumpResult = double.NaN;
            // Two rows and nine columns: row 1, columns 1 to 8, gets one view per field.
            _grid.Redim(2, 9);

            // Each entry pairs a created view with the type and text expected for its field; a NaN
            // bump result shows the no-result text and a cub without runs the no-data text.
            var made = new[]
            {
                Tuple.Create(_grid.CreateExpandableControl(cub, BaseDevice.Fields.All, 1, 1), typeof(SerialNoView), "C0A1"),
                Tuple.Create(_grid.CreateExpandableControl(cub, BaseDevice.Fields.Calibration, 1, 2), typeof(CalibrateView), cub.CalibrationDate),
                Tuple.Create(_grid.CreateExpandableControl(cub, BaseDevice.Fields.Bump, 1, 3), typeof(BumpView), Language.Language.NoBumpResult),
                Tuple.Create(_grid.CreateExpandableControl(cub, BaseDevice.Fields.Datalog, 1, 4), typeof(DatalogView), Language.Language.NoData),
                Tuple.Create(_grid.CreateExpandableControl(cub, BaseDevice.Fields.Firmware, 1, 5), typeof(FirmwareView), "0.0.42"),
                Tuple.Create(_grid.CreateExpandableControl(cub, BaseDevice.Fields.HistoryDate, 1, 6), typeof(ExpandableView), Utilities.StringUtils.FormatDateTime(cub.HistoryDate)),
                Tuple.Create(_grid.CreateExpandableControl(_station, BaseDevice.Fields.DockSerialNo, 1, 7), typeof(DockSerialNoView), "dock1"),
                Tuple.Create(_grid.CreateExpandableControl(_station, BaseDevice.Fields.Purge, 1, 8), typeof(PurgeView), Language.Language.Purge),
            };
            _grid.AutoSizeCells();

            int col = 1;
            foreach (var m in made)
            {
                Assert.IsType(m.Item2, m.Item1);
                Assert.Equal(m.Item3, m.Item1.Text);
                // Each view must be the control linked to its own cell, sized to its column's
                // width.
                Assert.Same(m.Item1, _grid.GetLinkedControl(1, col).Control);
                Assert.Equal(_grid.Columns[col].Width, m.Item1.Width);
                col++;
            }
            // The row is as tall as its tallest view, the serial number view with its buttons.
            using (Graphics g = _grid.CreateGraphics())
                Assert.Equal((int)Math.Ceiling(made[0].Item1.Measure(g).Height) + 4, _grid.Rows[1].Height);
            Assert.All(made, m => Assert.Equal(_grid.Rows[1].Height, m.Item1.Height));
        }
        [Fact]
        public void BatteryCellShowsThePresentCubsLevel()
        {
            Cub cub = NewCub("C0B1", true);
            _grid.Redim(2, 2);
            // Wires the cell by hand: a blank cell, the BattStatus control linked at its position,
            // and a cell view that draws through that control.
            _grid[1, 1] = new SourceGrid.Cells.Cell("");
            BattStatus batt = new BattStatus(_grid, cub, 1, 1);
            _grid.LinkedControls.Add(new LinkedControlValue(batt, new Position(1, 1)));
            _grid[1, 1].View = new BattStatusCellView(batt, _grid.Font);
            _grid.AutoSizeCells();
            using (Graphics g = _grid.CreateGraphics())
                Assert.Equal((int)Math.Ceiling(batt.Measure(g).Height) + 4, _grid.Rows[1].Height);
            Assert.Equal(new Size(_grid.Columns[1].Width, _grid.Rows[1].Height), batt.Size);

            cub.BatteryState = 80;
            int full = CountPixels(Draw(batt), Color.PaleGreen);
            cub.BatteryState = 40;
            int half = CountPixels(Draw(batt), Color.PaleGreen);
            // The fill at 40 must be about half the fill at 80: with 1000 green pixels at 80,
            // twice the count at 40 must lie between 800 and 1200.
            Assert.InRange(half * 2, full * 8 / 10, full * 12 / 10);
            cub.BatteryState = 20;
            // At 20 some orange is drawn.
            Assert.True(CountPixels(Draw(batt), Color.Orange) > 0);

            // For an absent cub the level is drawn in neither colour.
            cub.Present = false;
            Bitmap away = Draw(batt);
            Assert.Equal(0, CountPixels(away, Color.Orange) + CountPixels(away, Color.PaleGreen));
        }

        [Fact]
        public void DockPictureClickSelectsItsCellAndAlertsOnlyADockedCub()
        {
            _grid.Redim(3, 4);
            // In row mode a selected cell selects its whole row, which the checks on column 0 rely
            // on.
            _grid.SelectionMode = GridSelectionMode.Row;
            var pictures = new List<PictureBox>();
            foreach (Cub cub in new[] { NewCub("C0C1", true), NewCub("C0C2", false) })
            {
                int row = pictures.Count + 1;
                _grid[row, 3] = new SourceGrid.Cells.Cell("");
                CubStatus status = new CubStatus(_grid, cub, row, 3);
                _grid.LinkedControls.Add(new LinkedControlValue(status, new Position(row, 3)));
                _grid[row, 3].View = new CubStatusCellView(status, _grid.Font);
                // The status control's first child is the picture that takes the click.
                pictures.Add((PictureBox)status.Controls[0]);
            }
            _grid.AutoSizeCells();
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);

            // Raises the click on the absent cub's picture directly, with the point relative to
            // the picture.
            Call(pictures[1], typeof(Control), "OnMouseClick", click);
            Assert.Equal(new Position(2, 3), _grid.Selection.ActivePosition);
            // Row mode selects column 0 of that row as well, and the absent cub is sent nothing.
            Assert.True(_grid.Selection.IsSelectedCell(new Position(2, 0)));
            Assert.Empty(_comm.Sent);

            // Clicking the docked cub's picture moves the selection, clears row 2's, and sends
            // exactly one frame through the station.
            Call(pictures[0], typeof(Control), "OnMouseClick", click);
            Assert.Equal(new Position(1, 3), _grid.Selection.ActivePosition);
            Assert.False(_grid.Selection.IsSelectedCell(new Position(2, 3)));
            Assert.Single(_comm.Sent);
        }

        [Fact]
        public void NameEditIsRefusedForAnAbsentCubAndWrittenToAPresentOne()
        {
            Cub here = NewCub("C0D1", true), away = NewCub("C0D2", false);
            _grid.Redim(3, 3);
            // Row 0 is fixed, leaving rows 1 and 2 for the two cubs.
            _grid.FixedRows = 1;
            foreach (Cub cub in new[] { here, away })
            {
                int row = cub == here ? 1 : 2;
                _grid[row, 0] = new SourceGrid.Cells.Cell(cub.SerialNo);
                // The name cell is typed as string and carries the controller that handles edits
                // on that row.
                _grid[row, 2] = new SourceGrid.Cells.Cell(cub.Name, typeof(string));
                _grid[row, 2].AddController(new NameChangedController(_grid, row, 2));
            }

            _grid.Click(2, 2, true);
            // A double-click on the absent cub's name opens no editor.
            Assert.Empty(_grid.Controls.OfType<TextBox>());

            _grid.Click(1, 2, true);
            // An empty name is typed, then a click on another cell ends the edit.
            _grid.Controls.OfType<TextBox>().Single().Text = "";
            _grid.Click(1, 1);
            // The empty name is rejected: the cub and the cell keep the old name and nothing is
            // sent.
            Assert.Equal("C0D1 name", here.Name);
            Assert.Equal("C0D1 name", _grid[1, 2].Value);
            Assert.Empty(_comm.Sent);

            _grid.Click(1, 2, true);
            _grid.Controls.OfType<TextBox>().Single().Text = "Renamed";
            _grid.Click(1, 1);
            // The editor closes and the new name is in the cell and on the cub, which is marked
            // Busy and has sent frames to the dock.
            Assert.Empty(_grid.Controls.OfType<TextBox>());
            Assert.Equal("Renamed", _grid[1, 2].Value);
            Assert.Equal("Renamed", here.Name);
            Assert.True(here.Busy);
            Assert.NotEmpty(_comm.Sent);
        }

        [Fact]
        public void HeaderClickSortsTheRowsUnderTheViewsAndRaisesSortedRangeRows()
        {
            _grid.Redim(4, 2);
            _grid.FixedRows = 1;
            _grid.EnableSort = true;
            _grid[0, 0] = new SourceGrid.Cells.ColumnHeader("Serial");
            _grid[0, 1] = new SourceGrid.Cells.ColumnHeader("View");
            // Rows start out of order, so an ascending sort has to move them.
            string[] serials = { "C0E3", "C0E1", "C0E2" };
            for (int row = 1; row <= 3; row++)
            {
                _grid[row, 0] = new SourceGrid.Cells.Cell(serials[row - 1]);
                // Each row also gets a view in column 1 for the same cub.
                _grid.CreateExpandableControl(NewCub(serials[row - 1], false), BaseDevice.Fields.All, row, 1);
            }
            var sorts = new List<SortRangeRowsEventArgs>();
            _grid.SortedRangeRows += (sender, e) => sorts.Add(e);

            // A click on the header cell sorts the rows below the fixed one by column 0.
            _grid.Click(0, 0);
            Assert.Equal(new[] { "C0E1", "C0E2", "C0E3" }, Enumerable.Range(1, 3).Select(r => _grid[r, 0].Value));
            // The views stay on their rows, for the handler to give them the row's cub again.
            Assert.Equal("C0E3", ((ExpandableView)_grid.GetLinkedControl(1, 1).Control).TheCub.SerialNo);
            Assert.Equal("C0E1", _grid[1, 1].Value);
            Assert.Single(sorts);
            Assert.Equal(0, sorts[0].KeyColumn);
            Assert.True(sorts[0].Ascending);
            // The range covers rows 1 to 3 only, leaving out the fixed header row.
            Assert.Equal(1, sorts[0].Range.Start.Row);
            Assert.Equal(3, sorts[0].Range.End.Row);

            // A second click on the same header reverses the order.
            _grid.Click(0, 0);
            Assert.Equal(new[] { "C0E3", "C0E2", "C0E1" }, Enumerable.Range(1, 3).Select(r => _grid[r, 0].Value));
            Assert.False(sorts[1].Ascending);
        }

        [Fact]
        public void MarkerClickExpandsTheViewAndItsRowGrows()
        {
            _grid.Redim(2, 2);
            ExpandableView v = _grid.CreateExpandableControl(NewCub("C0F1", false), BaseDevice.Fields.HistoryDate, 1, 1);
            bool? expanded = null;
            v.ExpandButtonEvent += (cub, e) => expanded = e;
            _grid.AutoSizeCells();
            // Height of the row with the view collapsed, for comparison after expanding.
            int shrunk = _grid.Rows[1].Height;

            Draw(v);
            // A mouse-down at (3, 3) in the view's corner toggles expansion and raises
            // ExpandButtonEvent with true.
            Call(v, typeof(ExpandableView), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 3, 3, 0));
            Assert.True(v.Expanded);
            Assert.True(expanded);
            _grid.Rows.AutoSizeRow(1, true, 1, 1);
            // Sized again after expanding, the row is more than three times its collapsed height,
            // and the view follows it.
            Assert.True(_grid.Rows[1].Height > 3 * shrunk);
            Assert.Equal(_grid.Rows[1].Height, v.Height);
        }

        [Fact]
        public void ViewButtonsRaiseButtonEventOnlyWhenEnabled()
        {
            Cub cub = NewCub("C0G1", false);
            _grid.Redim(2, 2);
            // The All field gives the serial number view, which carries buttons.
            ButtonExpandableView v = (ButtonExpandableView)_grid.CreateExpandableControl(cub, BaseDevice.Fields.All, 1, 1);
            var pressed = new List<string>();
            v.ButtonEvent += (c, id) => pressed.Add(id);
            _grid.AutoSizeCells();
            var buttons = Buttons(v);
            Action pressAll = () =>
            {
                foreach (GridButton b in buttons)
                {
                    // Presses each button at the centre of its rectangle, with a down and then an
                    // up at the same point.
                    Point p = new Point(b.ClientRectangle.X + b.ClientRectangle.Width / 2, b.ClientRectangle.Y + b.ClientRectangle.Height / 2);
                    Call(v, typeof(ButtonExpandableView), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                    Call(v, typeof(ButtonExpandableView), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                }
            };

            pressAll();
            // With the cub absent only Config and History fire; ClearLog does not.
            Assert.Equal(new[] { "Config", "History" }, pressed);

            pressed.Clear();
            cub.Connection = _station.Cub;
            // Once the cub has a connection and is present, ClearLog fires too, ahead of the
            // others.
            cub.Present = true;
            pressAll();
            Assert.Equal(new[] { "ClearLog", "Config", "History" }, pressed);
        }

        [Fact]
        public void ProgressShowsABarUntilItIsDone()
        {
            _grid.Redim(2, 2);
            ExpandableView v = _grid.CreateExpandableControl(NewCub("C0H1", false), BaseDevice.Fields.HistoryDate, 1, 1);
            // The row is set to 60 px before the view is painted.
            _grid.Rows[1].Height = 60;
            _grid.RecalcCustomScrollBars();

            v.Progress("Reading", 25, 100);
            int quarter = CountPixels(Draw(v), Color.PaleGreen);
            v.Progress("Reading", 75, 100);
            int most = CountPixels(Draw(v), Color.PaleGreen);
            // 75 of 100 must paint about three times the green of 25 of 100: three times the first
            // count must lie within 20 % of the second.
            Assert.InRange(quarter * 3, most * 8 / 10, most * 12 / 10);

            // A finished progress with empty text paints no bar at all.
            v.Progress("", 100, 100);
            Assert.Equal(0, CountPixels(Draw(v), Color.PaleGreen));
        }

        /// <summary>A run of one reading, as read from the instrument's log.</summary>
        static DatalogRun Run(DateTime start)
        {
            byte[] head = new byte[64], data = new byte[64];
            // The header block begins with DatalogRun.RunStart and holds, from byte 4, the start
            // as whole seconds since the base time in the code.
            BitConverter.GetBytes(DatalogRun.RunStart).CopyTo(head, 0);
            BitConverter.GetBytes((uint)(start - new DateTime(2010, 1, 1)).TotalSeconds).CopyTo(head, 4);
            // Both blocks are 64 bytes and zero apart from these values.
            BitConverter.GetBytes((ushort)1).CopyTo(data, 0);
            DatalogRun run = DatalogRun.Start(head, 60, false);
            run.AddData(data, false);
            return run;
        }

        [Fact]
        public void RunButtonOpensTheRunTheScrollBarShows()
        {
            Cub cub = NewCub("C0J1", false);
            cub.Data.Runs.Add(Run(new DateTime(2024, 3, 2)));
            // Two runs are added, the later start first.
            cub.Data.Runs.Add(Run(new DateTime(2024, 3, 1)));
            _grid.Redim(2, 2);
            DatalogView v = (DatalogView)_grid.CreateExpandableControl(cub, BaseDevice.Fields.Datalog, 1, 1);
            var pressed = new List<string>();
            v.ButtonEvent += (c, id) => pressed.Add(id);
            // Expanded and sized so the run scroll bar and the run button are laid out.
            v.Expanded = true;
            _grid.Rows.AutoSizeRow(1, true, 1, 1);
            // The view's only vertical scroll bar selects the run.
            VScrollBar runs = v.Controls.OfType<VScrollBar>().Single();
            Action pressRun = () =>
            {
                Draw(v);
                // The button's rectangle is read from a private field after painting, and its
                // centre is pressed.
                Rectangle r = (Rectangle)typeof(DatalogView).GetField("_rect_run_button", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(v);
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
                Call(v, typeof(DatalogView), "OnMouseDown", e);
                Call(v, typeof(DatalogView), "OnMouseUp", e);
            };

            Assert.True(runs.Visible);
            pressRun();
            runs.Value = 2;
            pressRun();
            // The button reports the run the scroll bar shows: Run1 at first, Run2 after the value
            // is set to 2.
            Assert.Equal(new[] { "Run1", "Run2" }, pressed);
        }
    }
}
