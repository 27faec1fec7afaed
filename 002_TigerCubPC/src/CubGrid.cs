/*
 * Shows each docked cub as one row of a nine-column grid and keeps that row current as the cub
 * arrives, departs and reports communication progress. Each cub stores its row number as GridRow,
 * which is set when the row is added and rewritten after every sort, and every row lookup reads it
 * back. Cub and progress events are re-entered on the UI thread through Invoke before they touch
 * the grid, and grid changes share one lock. Initialise must run after construction and before any
 * cub events, since it fills the rows, attaches the handlers, starts the refresh timer and enables
 * docking. Button presses inside a row become cub actions or are raised again as this control's
 * events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using TigerCub;
using GridExtensions;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Selection;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using DevAge.ComponentModel.Validator;
using Configuration;

namespace TigerCubPC
{
    public partial class CubGrid : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CubGrid));

        public delegate void ConfigButtonEventHandler( Cub cub );
        /// <summary>
        /// Raised with the cub whose Config button was pressed; HistoryButtonEvent is raised the
        /// same way for the History button, and both are skipped when no handler is attached.
        /// </summary>
        public event ConfigButtonEventHandler ConfigButtonEvent;
        public event ConfigButtonEventHandler HistoryButtonEvent;
        /// <summary>
        /// Carries a cub and one of its datalog runs: a RunN button gives run N, and the
        /// ReadBumpDatalog stage can raise it with the cub's BumpRun.
        /// </summary>
        public delegate void LogButtonEventHandler( Cub cub, DatalogRun run );
        public event LogButtonEventHandler   LogButtonEvent;

        /// <summary>
        /// Set true while a status or battery control selects its own cell, and toggled around the
        /// re-selection in the scroll handler.
        /// </summary>
        private bool IsRechangingSelection { get; set; }

        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread; its period is normally 30 s and is
        /// cut to 4 s after an upgrade is written.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Guards the grid rows and linked controls during construction, initialisation, arrival,
        /// departure, progress and sorting; the timer tick and the expand handler do not take it.
        /// </summary>
        private object _SyncLock;
        /// <summary>
        /// The last stage that caused a row repaint. It is one field shared by all cubs, so
        /// progress from two cubs alternating between different stages repaints the row on every
        /// event.
        /// </summary>
        private CommsStage _previous_stage = CommsStage.None;

        /// <summary>
        /// Builds only the header row; data rows are added by Initialise or when a cub arrives.
        /// </summary>
        public CubGrid()
        {
            InitializeComponent();

            log.Debug( "Loading CubGrid control" );

            _SyncLock = new object();

            lock ( _SyncLock )
            {
                // One header row and nine columns: 0 hidden serial key, 1 serial, 2 name, 3
                // status, 4 calibration, 5 bump test, 6 datalog, 7 battery, 8 firmware. Every
                // column index below refers to this layout.
                this.grid1.Redim( 1, 9 );
                // Column 0 holds the raw serial number, so after a sort each row's cub can be
                // found again by value.
                this.grid1[0, 0] = new SourceGrid.Cells.ColumnHeader("HiddenSerial");
                this.grid1[0, 1] = new SourceGrid.Cells.ColumnHeader(Language.Language.SerialNumber);
                this.grid1[0, 2] = new SourceGrid.Cells.ColumnHeader(Language.Language.Name);
                this.grid1[0, 3] = new SourceGrid.Cells.ColumnHeader(Language.Language.Status);
                this.grid1[0, 4] = new SourceGrid.Cells.ColumnHeader(Language.Language.Calibration);
                this.grid1[0, 5] = new SourceGrid.Cells.ColumnHeader(Language.Language.BumpTest);
                this.grid1[0, 6] = new SourceGrid.Cells.ColumnHeader(Language.Language.Datalog);
                this.grid1[0, 7] = new SourceGrid.Cells.ColumnHeader(Language.Language.Battery);
                this.grid1[0, 8] = new SourceGrid.Cells.ColumnHeader(Language.Language.Firmware);
            }
        }

        /// <summary>
        /// Fills the grid from the current cub list and wires up sorting, scrolling, the refresh
        /// timer and cub events; each call attaches these handlers again.
        /// </summary>
        public void Initialise()
        {
            lock ( _SyncLock )
            {
                Cubs cubs = Cubs.Get();
                // Adds one extra row for the header. With three cubs the grid becomes four rows
                // and the cubs take rows 1 to 3, which is the number each cub keeps as GridRow.
                this.grid1.Redim(cubs.TheCubs.Count + 1, 9);
                int row = 1;
                foreach( Cub cub in cubs.TheCubs )
                {
                    AddCub( cub, row );
                    row++;
                }

                // Keeps row 0 as a header that does not scroll with the data.
                this.grid1.FixedRows = 1;
                // The key column is set to zero width and also hidden, so its serial numbers never
                // show.
                this.grid1.Columns[0].Width = 0;
                this.grid1.Columns.HideColumn(0);
                this.grid1.SelectionMode = GridSelectionMode.Row;

                // After a sort, the linked controls must be pointed again at the cubs now in their
                // rows; see grid1_SortedRangeRows.
                grid1.SortedRangeRows += new SortRangeRowsEventHandler(grid1_SortedRangeRows);

                // Sizing runs after every row has been added, so the column widths take all cubs
                // into account.
                this.grid1.AutoStretchColumnsToFitWidth = true;
                this.grid1.AutoSizeCells();

                this.grid1.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.grid1.BackColor = Color.White;
                // Sets the selection border to zero width and its fill to black with alpha 0, so
                // selecting a row paints no visible highlight.
                RectangleBorder newBorder = (this.grid1.Selection as SelectionBase).Border;
                newBorder.SetWidth(0);
                (this.grid1.Selection as SelectionBase).Border = newBorder;
                (this.grid1.Selection as SelectionBase).BackColor = Color.FromArgb(0,Color.Black);

                // Hides the linked controls of rows at or above the scroll value and shows the
                // rest. At a scroll value of 2, the controls on rows 1 and 2 are hidden and those
                // from row 3 on are shown.
                this.grid1.VScrollBar.ValueChanged += ( sender, valueChangedEventArgs ) =>
                {
                    foreach( LinkedControlValue v in grid1.LinkedControls )
                    {
                        v.Control.Visible = (v.Position.Row > grid1.VScrollBar.Value);
                    }

                    // Make sure that the top row isn't selected
                    if( grid1.Selection.ActivePosition.Row <= grid1.VScrollBar.Value )
                    {
                        // When the active row has scrolled out of view, every row holding a linked
                        // control is deselected and the first row below the scroll position is
                        // selected instead; at a scroll value of 2 that is row 3.
                        IsRechangingSelection = false;
                        foreach( LinkedControlValue v in grid1.LinkedControls )
                        {
                            grid1.Selection.SelectRow(v.Position.Row, false);
                        }
                        IsRechangingSelection = true;

                        grid1.Selection.SelectRow(grid1.VScrollBar.Value + 1, true);
                    }
                };

                // Every 30 000 ms (30 s), each cub is asked to refresh itself.
                _timer = new Timer();
                _timer.Interval = 30000;
                _timer.Tick += new EventHandler(_timer_Tick);
                _timer.Enabled = true;

                // Arrivals and departures come in here, possibly off the UI thread; HandleCubEvent
                // moves them onto it.
                cubs.CubEvent += new Cubs.CubEventHandler( cubs_CubEvent );

                // Called last, after the grid and the CubEvent handler are in place.
                DockingStationManager.Instance.EnableDock();
            }
        }

        /// <summary>
        /// Runs on the UI thread without taking the lock and asks every cub in the list to refresh.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
        {
            Cubs cubs = Cubs.Get();
            foreach (Cub c in cubs.TheCubs)
            {
                c.Refresh();
            }
            // Restores the normal period. After a written upgrade sets 4000 ms, the next refresh
            // comes 4 s later and the ones after it every 30 s.
            _timer.Interval = 30000;
        }

        private void cubs_CubEvent(CubEventArgs args)
        {
            log.Debug( "Cub Event" );
            HandleCubEvent( args );
        }

        private delegate void HandleCubEventDelegate( CubEventArgs args );
        /// <summary>
        /// Invoke blocks the calling thread until the call has finished on the UI thread; the early
        /// return stops the same event from being handled twice.
        /// </summary>
        private void HandleCubEvent( CubEventArgs args )
        {
            if( this.InvokeRequired )
            {
                this.Invoke(new HandleCubEventDelegate(HandleCubEvent), new object[] { args });
                return;
            }
            log.Debug( "HandleCubEvent" );
            // Only arrival and departure are acted on; any other action is ignored.
            switch (args.TheAction)
            {
                case CubEventArgs.Action.CubArrived:
                    HandleCubArrived(args.TheCub);
                    break;
                case CubEventArgs.Action.CubDeparted:
                    HandleCubDeparted(args.TheCub);
                    break;
            }
        }

        /// <summary>
        /// A cub that already holds a positive GridRow keeps its row and only has its status
        /// redrawn; otherwise it is added as a new last row. In both cases the grid scrolls so that
        /// the row's serial cell is visible.
        /// </summary>
        private void HandleCubArrived( Cub cub )
        {
            lock( _SyncLock )
            {
                int row = FindCubRow(cub);
                // Row 0 is the header, so a GridRow of zero or less means the cub has no row yet.
                if (row > 0 )
                {
                    log.Debug( "CubArrived on row " + row );

                    LinkedControlValue v = grid1.GetLinkedControl(row,3);
                    if( v != null )
                    {
                        (v.Control as CubStatus).Refresh();
                    }
                }
                else
                {
                    // Rows.Count is the index of the next row. With a header and two cubs it is 3,
                    // the grid grows to 4 rows and the cub goes on row 3.
                    row = this.grid1.Rows.Count;
                    this.grid1.Redim(row + 1, 9);
                    AddCub(cub, row);

                    // Cells are sized again so the new row's content is measured.
                    this.grid1.AutoStretchColumnsToFitWidth = true;
                    this.grid1.AutoSizeCells();
                }

                this.grid1.ShowCell(new Position(row, 1), true);
            }
        }

        /// <summary>
        /// Subscribed once per cub in AddCub; the handler may be called off the UI thread, so it
        /// hands off to HandleCubProgress, which moves the call onto it.
        /// </summary>
        private void cub_ProgessEvent( ProgressEventArgs args )
        {
            HandleCubProgress( args );
        }


        private delegate void HandleCubProgressDelegate(ProgressEventArgs args);
        /// <summary>
        /// Maps each communication stage to the column it belongs to. The column then shows
        /// progress with a label, offset and total, redraws its text, or ends its progress with an
        /// empty label at 100 of 100, the pattern used throughout to finish a display. Stages not
        /// listed leave the row alone apart from the repaint check at the end.
        /// </summary>
        private void HandleCubProgress(ProgressEventArgs args)
        {
            if( this.InvokeRequired )
            {
                HandleCubProgressDelegate d = new HandleCubProgressDelegate( HandleCubProgress );
                this.Invoke(d, new object[ ]{ args });
                return;
            }

            lock ( _SyncLock )
            {
                log.Debug("Progress: " +args.TheCub.SerialNo+" "+args.Stage+" "+args.Offset+"/"+args.Total);

                // A progress event for a cub without a row (GridRow zero or less) is ignored.
                int row = FindCubRow(args.TheCub as Cub);
                if (row > 0)
                {
                    switch (args.Stage)
                    {

                        // Going to and from Datalog
                        case CommsStage.ReadDatalog:
                            // Datalog reads report in the serial column with the clearing-store
                            // label.
                            LinkedControlValue v = grid1.GetLinkedControl(row, 1);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress( Language.Language.ClearingStore, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.WritingConfig:
                        case CommsStage.EraseConfig:
                            v = grid1.GetLinkedControl(row, 1);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress( Language.Language.Writing, args.Offset, args.Total);
                            }
                            break;

                        // Reading From Datalog Store
                        case CommsStage.ReadingConfig:
                        case CommsStage.ReadingConfigPostCalibrate:
                        case CommsStage.ReadingConfigPostAutoCalibrate:
                            v = grid1.GetLinkedControl(row, 1);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress(Language.Language.Reading, args.Offset, args.Total);
                            }
                            break;

                        // Once the config has been read or written, whether or not it succeeded,
                        // the name cell takes the cub's current name, the serial progress ends,
                        // and the firmware and calibration columns redraw their text.
                        case CommsStage.ReadConfig:
                        case CommsStage.WroteConfig:
                        case CommsStage.WroteConfigFailed:
                            grid1[row, 2].Value = args.TheCub.Name;
                            v = grid1.GetLinkedControl(row, 1);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress("", 100, 100);
                            }
                            v = grid1.GetLinkedControl(row, 8);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                            }
                            v = grid1.GetLinkedControl(row, 4);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                            }
                            break;

                        // Uploading to Station
                        case CommsStage.ClearingStorePostDownload:
                            // The datalog transfer stages (clear, write, read) all report in
                            // column 6 and redraw its text before each progress update.
                            v = grid1.GetLinkedControl(row, 6);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).Progress(Language.Language.ClearingStore, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.WriteDatalog:
                            v = grid1.GetLinkedControl(row, 6);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).Progress( Language.Language.Writing, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.WroteDatalog:
                        case CommsStage.WroteDatalogFailed:
                            // Clear down the progress
                            v = grid1.GetLinkedControl(row, 6);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress("", 100, 100);
                                (v.Control as ExpandableView).SetText();
                            }
                            break;
                        case CommsStage.ReadingDatalog:
                            v = grid1.GetLinkedControl(row, 6);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).Progress( Language.Language.Reading, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.PostDownloadDone:
                            v = grid1.GetLinkedControl(row, 6);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress("", 100, 100);
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).TheCub = args.TheCub;
                            }
                            // The Export button shows once runs exist: the row is measured again
                            // to lay it out.
                            this.grid1.Rows.AutoSizeRow(row, true, 1, 8);
                            // Recalculated so the scroll range follows the row's new height; the
                            // bump column then redraws its text too.
                            this.grid1.RecalcCustomScrollBars();
                            v = grid1.GetLinkedControl(row, 5);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                            }
                            break;

                        // Upgrade
                        case CommsStage.WritingUpgradeFailed:
                            // Upgrade stages report in the firmware column; a failed write also
                            // replaces the text with the failure label.
                            v = grid1.GetLinkedControl(row, 8);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText(Language.Language.UpgradeFailed);
                                (v.Control as ExpandableView).Progress(Language.Language.Writing, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.ClearForWritingUpgrade1:
                        case CommsStage.ClearForAutoWritingUpgrade1:
                            v = grid1.GetLinkedControl(row, 8);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress(Language.Language.ClearingStore, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.WritingUpgrade1:
                        case CommsStage.WritingUpgrade2:
                        case CommsStage.WritingUpgrade3:
                        case CommsStage.AutoWritingUpgrade1:
                        case CommsStage.AutoWritingUpgrade2:
                        case CommsStage.AutoWritingUpgrade3:
                            v = grid1.GetLinkedControl(row, 8);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress(Language.Language.Writing, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.WrittenUpgrade:
                        case CommsStage.AutoWrittenUpgrade:
                            v = grid1.GetLinkedControl(row, 8);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress("", 100, 100);
                            }
                            // A finished upgrade brings the next timer refresh forward to 4 s; the
                            // tick handler restores 30 s afterwards.
                            _timer.Interval = 4000;
                            break;


                        // Calibration
                        case CommsStage.CalibratedSpan:
                        case CommsStage.CalibratedSpanAuto:
                        case CommsStage.CalibrationFailed:
                            // Calibration stages report in column 4; some of them also redraw its
                            // text before showing progress.
                            v = grid1.GetLinkedControl(row, 4);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).Progress(Language.Language.Calibrating, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.ClearingStorePreCalibrate:
                        case CommsStage.ClearingStorePreCalibrateAuto:
                            v = grid1.GetLinkedControl(row, 4);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).Progress(Language.Language.ClearingStore, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.CalibratePurge:
                            v = grid1.GetLinkedControl(row, 4);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).Progress(Language.Language.Purge, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.CalibratingZero:
                        case CommsStage.CalibratingZeroAuto:
                        case CommsStage.CalibratedZero:
                        case CommsStage.CalibratedZeroAuto:
                        case CommsStage.CalibratingSpan:
                        case CommsStage.CalibratingSpanAuto:
                            v = grid1.GetLinkedControl(row, 4);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress(Language.Language.Calibrating, args.Offset, args.Total);
                            }
                            break;

                        // Bump Test
                        case CommsStage.BumpFailed:
                            // Bump-test stages report in column 5.
                            v = grid1.GetLinkedControl(row, 5);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).Progress( Language.Language.Bumping, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.ClearingStorePreBumpTest:
                            v = grid1.GetLinkedControl(row, 5);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).Progress( Language.Language.ClearingStore, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.BumpPrePurge:
                        case CommsStage.BumpPurge:
                            v = grid1.GetLinkedControl(row, 5);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress( Language.Language.Purge, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.DoBumpTest:
                        case CommsStage.DoBumpTestAuto:
                        case CommsStage.BumpTestDone:
                        case CommsStage.BumpTestDoneAuto:
                            v = grid1.GetLinkedControl(row, 5);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).Progress(Language.Language.Bumping, args.Offset, args.Total);
                            }
                            break;

                        case CommsStage.ReadBumpDatalog:
                        case CommsStage.ReadBumpDatalogAuto:
                            v = grid1.GetLinkedControl(row, 5);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).Progress(Language.Language.Reading, args.Offset, args.Total);
                            }
                            // With the T90 test preference on (it defaults to off) and the
                            // ExportT90 licence feature enabled, the ReadBumpDatalog stage also
                            // raises LogButtonEvent with the cub's bump run.
                            if (Configuration.Preferences.GetBool(Configuration.Preferences.DoT90Test, false)
                                && SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.ExportT90))
                            {
                                Cub cub = args.TheCub as Cub;
                                LogButtonEvent(cub, cub.BumpRun);
                            }
                            break;
                        case CommsStage.ReadingBumpDatalog:
                        case CommsStage.ReadingBumpDatalogAuto:
                            v = grid1.GetLinkedControl(row, 5);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress(Language.Language.Reading, args.Offset, args.Total);
                            }
                            break;

                        // General store clearing reports in the serial column.
                        case CommsStage.ClearingStore:
                        case CommsStage.ClearForWritingDatalog:
                        case CommsStage.ClearForWritingConfig:
                        case CommsStage.ClearForEraseConfig:
                            v = grid1.GetLinkedControl(row, 1);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress(Language.Language.ClearingStore, args.Offset, args.Total);
                            }
                            break;
                        case CommsStage.ClearingStoreDone:
                        case CommsStage.ClearingStoreFailed:
                            v = grid1.GetLinkedControl(row, 1);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).Progress("", 100, 100);
                            }
                            // When clearing ends, whether it succeeded or failed, the datalog view
                            // is bound to the event's cub again and redraws its text.
                            v = grid1.GetLinkedControl(row, 6);
                            if (v != null)
                            {
                                (v.Control as ExpandableView).SetText();
                                (v.Control as ExpandableView).TheCub = args.TheCub;
                            }
                            break;
                    }
                    // The whole row, from column 0 to ColumnsCount - 1, is invalidated only when
                    // the stage differs from the last one seen, so repeated updates within one
                    // stage do not repaint the row again.
                    if (args.Stage != _previous_stage)
                    {
                        _previous_stage = args.Stage;
                        this.grid1.InvalidateRange(new Range(row, 0, row, this.grid1.ColumnsCount - 1));
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the status and ends any progress in columns 1, 4, 5, 6 and 8, redrawing the text
        /// in all of them but column 1; the row stays in the grid. The whole control repaints even
        /// when the cub has no row.
        /// </summary>
        private void HandleCubDeparted(Cub cub)
        {
            lock ( _SyncLock )
            {
                int row = FindCubRow(cub);
                if (row > 0)
                {
                    LinkedControlValue v = grid1.GetLinkedControl(row, 3);
                    if (v != null)
                    {
                        (v.Control as CubStatus).Refresh();
                    }

                    v = grid1.GetLinkedControl(row, 6);
                    if (v != null)
                    {
                        (v.Control as ExpandableView).Progress("", 100, 100);
                        (v.Control as ExpandableView).SetText();
                    }
                    v = grid1.GetLinkedControl(row, 1);
                    if (v != null)
                    {
                        (v.Control as ExpandableView).Progress("", 100, 100);
                    }
                    v = grid1.GetLinkedControl(row, 8);
                    if (v != null)
                    {
                        (v.Control as ExpandableView).SetText();
                        (v.Control as ExpandableView).Progress("", 100, 100);
                    }
                    v = grid1.GetLinkedControl(row, 4);
                    if (v != null)
                    {
                        (v.Control as ExpandableView).SetText();
                        (v.Control as ExpandableView).Progress("", 100, 100);
                    }
                    v = grid1.GetLinkedControl(row, 5);
                    if (v != null)
                    {
                        (v.Control as ExpandableView).SetText();
                        (v.Control as ExpandableView).Progress("", 100, 100);
                    }
                }

                this.Refresh();
            }
        }

        /// <summary>
        /// The row is read from the cub itself, not searched for. It is correct only while AddCub
        /// and the sort handler keep GridRow in step with the grid.
        /// </summary>
        private int FindCubRow( Cub cub )
        {
            return cub.GridRow;
        }

        /// <summary>
        /// Fills a row that already exists with the cub's cells and linked controls, and records
        /// the row on the cub. The caller must Redim the grid to include the row first, as
        /// Initialise and HandleCubArrived do.
        /// </summary>
        private void AddCub( Cub cub, int row )
        {
            this.grid1.FixedRows = 1;

            log.Debug("Adding Cub " + cub.SerialNo + " on row " + row);
            // Every later lookup for this cub uses this stored row.
            cub.GridRow = row;

            // A plain value cell in the hidden key column; the sort handler reads it back as a
            // string.
            this.grid1[row, 0] = new Cell(cub.SerialNo);

            // Create serial no control
            SerialNoView serialCtrl = (SerialNoView)grid1.CreateExpandableControl(cub, BaseDevice.Fields.All, row, 1);
            // Button presses from the serial view go to ctrl_ConfigButtonEvent, which handles
            // Config, History and ClearLog; its expand button expands or collapses the whole row.
            serialCtrl.ButtonEvent += new ButtonExpandableView.ButtonEventHandler(ctrl_ConfigButtonEvent);
            serialCtrl.ExpandButtonEvent += new ExpandableView.ExpandButtonEventHandler(sctrl_ExpandButtonEvent);

            // Create Name column
            this.grid1[row, 2] = new Cell(cub.Name, typeof(string));
            // An editable string cell; the controller is given its own grid position.
            this.grid1[row, 2].AddController(new NameChangedController(grid1, row, 2));
            this.grid1[row, 2].View.TextAlignment = DevAge.Drawing.ContentAlignment.TopLeft;
            this.grid1[row, 2].View.Font = grid1.Font;
            
            // Create station status control
            this.grid1[row, 3] = new Cell("");
            // The status control sits over an empty cell and is tied to it through
            // CubStatusCellView.
            CubStatus status = new CubStatus(this.grid1, cub, row, 3);
            grid1.LinkedControls.Add(new LinkedControlValue(status, new Position(row, 3)));
            // Entering the status control replaces the selection with its own cell alone, with
            // IsRechangingSelection true for the whole change.
            status.Enter += (sender,e) => 
                {
                    IsRechangingSelection = true;

                    CubStatus ctrl = (CubStatus)sender;
                    grid1.Selection.ResetSelection(false);
                    grid1.Selection.SelectCell(new Position(ctrl.Row, ctrl.Col), true);

                    IsRechangingSelection = false;
                };
            this.grid1[row, 3].View = new CubStatusCellView(status, grid1.Font );

            // Create calibration control
            grid1.CreateExpandableControl(cub, BaseDevice.Fields.Calibration, row, 4 );
            // The calibration, bump, datalog and firmware views all send their buttons to
            // CubGrid_ButtonEvent; the null check skips the hook when no control is linked at that
            // position.
            LinkedControlValue v = grid1.GetLinkedControl(row,4);
            if( v != null )
            {
                (v.Control as ButtonExpandableView).ButtonEvent += new ButtonExpandableView.ButtonEventHandler(CubGrid_ButtonEvent);
            }

            // Create bump control
            grid1.CreateExpandableControl(cub, BaseDevice.Fields.Bump, row, 5);
            v = grid1.GetLinkedControl(row, 5);
            if (v != null)
            {
                (v.Control as ButtonExpandableView).ButtonEvent += new ButtonExpandableView.ButtonEventHandler(CubGrid_ButtonEvent);
            }

            // Create datalog control
            grid1.CreateExpandableControl(cub, BaseDevice.Fields.Datalog, row, 6);
            v = grid1.GetLinkedControl(row, 6);
            if (v != null)
            {
                (v.Control as ButtonExpandableView).ButtonEvent += new ButtonExpandableView.ButtonEventHandler(CubGrid_ButtonEvent);
            }

            // Create battery status control
            this.grid1[row, 7] = new Cell(cub.BatteryState.ToString());
            // The battery cell starts with the state as text and carries a BattStatus control that
            // is wired like the status column.
            BattStatus batt = new BattStatus(this.grid1, cub, row, 7);
            grid1.LinkedControls.Add(new LinkedControlValue(batt, new Position(row, 7)));
            batt.Enter += (sender,e) => 
                {
                    IsRechangingSelection = true;

                    BattStatus ctrl = (BattStatus)sender;
                    grid1.Selection.ResetSelection(false);
                    grid1.Selection.SelectCell(new Position(ctrl.Row, ctrl.Col), true);

                    IsRechangingSelection = false;
                };
            this.grid1[row, 7].View = new BattStatusCellView(batt, grid1.Font );

            // Create firmware control
            grid1.CreateExpandableControl(cub, BaseDevice.Fields.Firmware, row, 8);
            v = grid1.GetLinkedControl(row, 8);
            if (v != null)
            {
                (v.Control as ButtonExpandableView).ButtonEvent += new ButtonExpandableView.ButtonEventHandler(CubGrid_ButtonEvent);
            }

            // From here on, this cub's progress events reach HandleCubProgress.
            cub.ProgessEvent += new Cub.ProgressEventHandler( cub_ProgessEvent );
        }

        /// <summary>
        /// Expanding or collapsing the serial view expands or collapses the row's other expandable
        /// views too (columns 1, 4, 5, 6 and 8). The row is then measured again over columns 1 to
        /// 8, and the scroll bars are updated for its new height.
        /// </summary>
        private void sctrl_ExpandButtonEvent(BaseDevice cub, bool expand)
        {
            int row = FindCubRow(cub as Cub);
            if (row > 0)
            {
                LinkedControlValue v = grid1.GetLinkedControl(row, 6);
                if (v != null)
                {
                    (v.Control as ExpandableView).Expanded = expand;
                }
                v = grid1.GetLinkedControl(row, 1);
                if (v != null)
                {
                    (v.Control as ExpandableView).Expanded = expand;
                }
                v = grid1.GetLinkedControl(row, 8);
                if (v != null)
                {
                    (v.Control as ExpandableView).Expanded = expand;
                }
                v = grid1.GetLinkedControl(row, 4);
                if (v != null)
                {
                    (v.Control as ExpandableView).Expanded = expand;
                }
                v = grid1.GetLinkedControl(row, 5);
                if (v != null)
                {
                    (v.Control as ExpandableView).Expanded = expand;
                }

                this.grid1.AutoStretchColumnsToFitWidth = true;
                this.grid1.Rows.AutoSizeRow(row, true, 1, 8);
                this.grid1.RecalcCustomScrollBars();
            }
            this.Refresh();
        }

        /// <summary>
        /// Dispatches on the exact button text, and any other text does nothing. ClearLog clears
        /// the cub's store only after the user answers Yes to the warning.
        /// </summary>
        private void ctrl_ConfigButtonEvent(BaseDevice cub, string text)
        {
            // Configure button
            if (text == "Config")
            {
                if (ConfigButtonEvent != null)
                {
                    ConfigButtonEvent(cub as Cub);
                }
            }
            // History button
            else if (text == "History")
            {
                if (HistoryButtonEvent != null)
                {
                    HistoryButtonEvent(cub as Cub);
                }
            }
            // Clear log
            else if (text == "ClearLog")
            {
                // Check they do really want to delete the whole log store
                if (!ConfirmDeleteStore(Language.Language.ClearStore))
                {
                    return;
                }
                (cub as Cub).ClearStore();
            }
        }

        /// <summary>
        /// Points the control linked at this position at the given cub, attaches it again to the
        /// cell's view and ends any progress it was showing.
        /// </summary>
        private void SetGridControl(int row, int col, Cub cub)
        {
            LinkedControlValue ctrl = grid1.GetLinkedControl(row, col);
            if (ctrl != null)
            {
                (ctrl.Control as ExpandableView).TheCub = cub;
                (grid1[row, col].View as ExpandableCellView).SetControl(ctrl.Control as ExpandableView);
                (ctrl.Control as ExpandableView).Progress("", 100, 100);
            }
        }

        /// <summary>
        /// A sort moves cell values between rows, so each data row's hidden serial is used to find
        /// its cub, and the controls linked at that row are pointed at it. GridRow is rewritten
        /// too, so later events reach the cub's new row. A serial with no matching cub leaves that
        /// row unchanged.
        /// </summary>
        private void grid1_SortedRangeRows(object sender, SortRangeRowsEventArgs e)
        {
            lock ( _SyncLock )
            {
                // Starts at 1 to skip the header; with four rows, rows 1 to 3 are bound again.
                for (int ix = 1; ix < grid1.Rows.Count; ix++)
                {
                    string serialNo = (string)grid1[ix, 0].Value;
                    Cub cub = Cubs.Get().GetCub(serialNo);

                    if (cub != null)
                    {
                        SetGridControl(ix, 1, cub);
                        SetGridControl(ix, 4, cub);
                        SetGridControl(ix, 5, cub);
                        SetGridControl(ix, 8, cub);
                        SetGridControl(ix, 6, cub);
                        cub.GridRow = ix;

                        LinkedControlValue ctrl = grid1.GetLinkedControl(ix, 3);
                        if (ctrl != null)
                        {
                            (ctrl.Control as CubStatus).TheCub = cub;
                            (grid1[ix, 3].View as CubStatusCellView).SetControl(ctrl.Control as CubStatus);
                        }
                        ctrl = grid1.GetLinkedControl(ix, 7);
                        if (ctrl != null)
                        {
                            (ctrl.Control as BattStatus).TheCub = cub;
                            (grid1[ix, 7].View as BattStatusCellView).SetControl(ctrl.Control as BattStatus);
                        }
                        // Each row is measured again for the content its controls now show.
                        grid1.Rows.AutoSizeRow(ix);
                    }
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Check they do really want to delete the whole log store
        /// </summary>
        /// <returns>TRUE to continue.</returns>
        private bool ConfirmDeleteStore(string why)
        {

            // Returns true only when Yes is chosen; any other result returns false.
            return DialogResult.Yes == CubMessageBox.Show(Language.Language.WarnDelete + System.Environment.NewLine +
                                                  Language.Language.ConfirmContinue, why, MessageBoxButtons.YesNo);
        }

        /// <summary>
        /// Used after a failed StartUpgrade to redraw the firmware column's text, on the row taken
        /// straight from GridRow.
        /// </summary>
        private void UpdateStation(BaseDevice cub)
        {
            int row = FindCubRow(cub as Cub);
            LinkedControlValue firmwareCtrl = grid1.GetLinkedControl(row, 8);
            if (firmwareCtrl != null)
            {
                (firmwareCtrl.Control as ExpandableView).SetText();
            }
        }

        /// <summary>
        /// Handles buttons from the calibration, bump, datalog and firmware views by exact text,
        /// except run buttons, which match any text starting with Run.
        /// </summary>
        private void CubGrid_ButtonEvent(BaseDevice cub, string text)
        {
            if (text == "Export")
            {
                // Initialise and configure the export dialog box
                SaveFileDialog d = new SaveFileDialog();
                // The export runs only when the dialog returns OK; the dialog is disposed in
                // either case.
                d.DefaultExt = ".csv";
                d.Title = Language.Language.ExportToCSV;
                // Bring up the export dialog.
                if (DialogResult.OK == d.ShowDialog())
                {
                    // Start the export process
                    (cub as Cub).ExportCSV(d.FileName, null);
                }
                d.Dispose();
            }
            else if (text.StartsWith("Run"))
            {
                // Datalog run button
                if (LogButtonEvent != null)
                {
                    // Nothing is parsed when no handler is attached.
                    try
                    {
                        // The digits after Run form a 1-based run number: Run3 gives runNo 3 and
                        // selects Runs[2]. The text Run on its own leaves an empty string, which
                        // Int32.Parse rejects with FormatException, and the error is logged.
                        int runNo = Int32.Parse(text.Substring(3));
                        LogButtonEvent(cub as Cub, (cub as Cub).Data.Runs[runNo - 1]);
                    }
                    catch (FormatException)
                    {
                        log.Error("Run number error in " + text);
                    }
                    catch (IndexOutOfRangeException)
                    {
                        log.Error("Run number error in " + text);
                    }
                }
            }
            else if (text == "Update")
            {
                // Firmware update button
                if (!ConfirmDeleteStore(Language.Language.Upgrade))
                {
                    return;
                }

                // The warning is confirmed before either path. With the InstallFirmware licence
                // feature, the user picks a file, which is split into folder and file name for
                // SendUpgrade. Without it, StartUpgrade runs with no file choice, and a failure
                // also redraws the firmware text.
                if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.InstallFirmware))
                {
                    OpenFileDialog d = new OpenFileDialog();
                    d.Title = Language.Language.Selectupgradefile;
                    d.DefaultExt = "bin";
                    if (DialogResult.OK == d.ShowDialog())
                    {
                        string fullFilename = d.FileName;
                        string path = System.IO.Path.GetDirectoryName(fullFilename);
                        string filename = System.IO.Path.GetFileName(fullFilename);

                        if (!cub.SendUpgrade(path, filename, false))
                        {
                            CubMessageBox.Show((cub as Cub).UpgradeFailReason);
                        }
                    }
                    d.Dispose();
                }
                else
                {
                    if (!cub.StartUpgrade(false))
                    {
                        CubMessageBox.Show((cub as Cub).UpgradeFailReason);
                        UpdateStation(cub);
                    }
                }
            }
            else if (text == "Bump Test")
            {
                (cub as Cub).StartBumpTest(false);
            }
            else if (text == "Calibrate")
            {
                // Calibration button
                if (!ConfirmDeleteStore(Language.Language.Calibration))
                {
                    // Declining the store warning cancels calibration before it starts; a bump
                    // test, by contrast, starts with no confirmation.
                    return;
                }
                (cub as Cub).StartCalibration(false);
            }
        }
    }
}
