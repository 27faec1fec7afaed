/*
 * Shows one grid row per docking station held by DockingStationManager and keeps the rows current.
 * The manager's events and each station's progress, code-info and status events are marshalled to
 * the UI thread with Invoke and handled under _SyncLock. A manager event rebuilds every row, while
 * a station event redraws only that station's views. Each station's row number is kept in its
 * GridRow, which the handlers use to find its linked controls after checking that the control
 * still belongs to that station. Rows appear and events are hooked only when Initialise runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using TigerCub;
using GridExtensions;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Selection;
using DevAge.Drawing;
using Configuration;

namespace TigerCubPC
{
    /// <summary>
    /// Lists the docking stations, one row each: serial number (with charge current), dock and
    /// instrument picture, firmware with its Update button, and the purge buttons.
    /// </summary>
    public partial class DockGrid : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DockGrid));

        /// <summary>
        /// Taken around every read and change of grid1; the event handlers take it only after
        /// moving to the UI thread.
        /// </summary>
        private object _SyncLock;

        public DockGrid()
        {
            InitializeComponent();

            log.Debug( "Loading DockGrid control" );

            _SyncLock = new object();

            lock ( _SyncLock )
            {
                // One header row over four columns; FixedRows keeps it in place when the grid
                // scrolls.
                this.grid1.Redim( 1, 4 );
                this.grid1[0, 0] = new SourceGrid.Cells.ColumnHeader(Language.Language.SerialNumber);
                this.grid1[0, 1] = new SourceGrid.Cells.ColumnHeader(Language.Language.Status);
                this.grid1[0, 2] = new SourceGrid.Cells.ColumnHeader(Language.Language.Firmware);
                this.grid1[0, 3] = new SourceGrid.Cells.ColumnHeader(Language.Language.Purge);
                this.grid1.FixedRows = 1;
            }
        }

        public void Initialise()
        {
            lock ( _SyncLock )
            {
                this.grid1.SelectionMode = GridSelectionMode.Row;
                this.grid1.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.grid1.BackColor = Color.White;
                // Selected rows look no different from unselected ones, as in the instrument grid.
                RectangleBorder newBorder = (this.grid1.Selection as SelectionBase).Border;
                newBorder.SetWidth(0);
                (this.grid1.Selection as SelectionBase).Border = newBorder;
                (this.grid1.Selection as SelectionBase).BackColor = Color.FromArgb(0,Color.Black);

                // Linked controls are hidden once their row scrolls under the header.
                this.grid1.VScrollBar.ValueChanged += ( sender, valueChangedEventArgs ) =>
                {
                    foreach( LinkedControlValue v in grid1.LinkedControls )
                    {
                        // With a scroll value of 2, controls on rows 1 and 2 are hidden and those
                        // from row 3 onward are shown.
                        v.Control.Visible = (v.Position.Row > grid1.VScrollBar.Value);
                    }
                };

                // Stations already found when the manager started are listed now; later ones
                // arrive through the event.
                foreach( DockingStation station in DockingStationManager.Instance.Stations )
                {
                    WatchStation( station );
                }
                FillGrid();

                // Every later arrival or other manager event reaches HandleDockingStationEvent
                // through this handler.
                DockingStationManager.Instance.DockingStationEvent += new DockingStationManager.HandleDockingStationEvent( Instance_DockingStationEvent );
            }
        }

        private void Instance_DockingStationEvent( DockingStationEventArgs args )
        {
            HandleDockingStationEvent( args );
        }

        private delegate void HandleDockingStationEventDelegate( DockingStationEventArgs args );
        private void HandleDockingStationEvent( DockingStationEventArgs args )
        {
            // The manager may raise this off the UI thread. Invoke reruns the method on the UI
            // thread and waits for it, and then this call returns.
            if( this.InvokeRequired )
            {
                this.Invoke(new HandleDockingStationEventDelegate(HandleDockingStationEvent), new object[] { args });
                return;
            }
            log.Debug( "DockingStationEvent " + args.Event + " " + args.Station.Name );
            lock ( _SyncLock )
            {
                // Only arrivals hook the station's events, but every event type rebuilds the grid.
                if( args.Event == DockingStationEventArgs.DockingStationEventType.arrived )
                {
                    WatchStation( args.Station );
                }
                // The manager's list already holds the change, so the rows are rebuilt from it.
                FillGrid();
            }
        }

        private void WatchStation( DockingStation station )
        {
            station.ProgessEvent += new DockingStation.ProgressEventHandler( station_ProgessEvent );
            // The same station_Update serves both code-info and status updates.
            station.CodeInfoUpdate += new DockingStation.CodeInfoUpdateHandler( station_Update );
            station.StatusUpdate += new DockingStation.StatusUpdateHandler( station_Update );
        }

        private void FillGrid()
        {
            // Controls from the previous fill are disposed and the list is cleared, so each
            // rebuild starts empty; the loop walks a copy of the list.
            foreach( LinkedControlValue v in new List<LinkedControlValue>( grid1.LinkedControls ) )
            {
                v.Control.Dispose();
            }
            grid1.LinkedControls.Clear();

            List<DockingStation> stations = DockingStationManager.Instance.Stations;
            // There is one row per station plus the header: three stations give four rows, with
            // the stations on rows 1 to 3.
            this.grid1.Redim( stations.Count + 1, 4 );
            int row = 1;
            foreach( DockingStation station in stations )
            {
                AddStation( station, row );
                row++;
            }

            this.grid1.AutoStretchColumnsToFitWidth = true;
            this.grid1.AutoSizeCells();
            this.Refresh();
        }

        private void AddStation( DockingStation station, int row )
        {
            log.Debug("Adding DockingStation " + station.Name + " on row " + row);
            // Handlers later find this station's controls through GridRow; each rebuild renumbers
            // it.
            station.GridRow = row;

            ExpandableView serialCtrl = grid1.CreateExpandableControl( station, BaseDevice.Fields.DockSerialNo, row, 0 );
            serialCtrl.ExpandButtonEvent += new ExpandableView.ExpandButtonEventHandler( sctrl_ExpandButtonEvent );

            // An empty cell sits under the linked StationStatus control, and its view is drawn
            // from that control.
            this.grid1[row, 1] = new Cell("");
            StationStatus status = new StationStatus( this.grid1, station, row, 1 );
            grid1.LinkedControls.Add( new LinkedControlValue( status, new Position( row, 1 ) ) );
            this.grid1[row, 1].View = new StationStatusCellView( status, grid1.Font );

            (grid1.CreateExpandableControl( station, BaseDevice.Fields.Firmware, row, 2 ) as ButtonExpandableView).ButtonEvent += new ButtonExpandableView.ButtonEventHandler( DockGrid_ButtonEvent );
            (grid1.CreateExpandableControl( station, BaseDevice.Fields.Purge, row, 3 ) as ButtonExpandableView).ButtonEvent += new ButtonExpandableView.ButtonEventHandler( DockGrid_ButtonEvent );
        }

        private delegate void StationUpdateDelegate( DockingStation station );
        /// <summary>
        /// Code info brings the dock's serial number and firmware version, status its charge
        /// current; both views are redrawn.
        /// </summary>
        private void station_Update( DockingStation station )
        {
            if( this.InvokeRequired )
            {
                this.Invoke(new StationUpdateDelegate(station_Update), new object[] { station });
                return;
            }
            lock ( _SyncLock )
            {
                // Columns 0 and 2 hold the serial and firmware views, whose texts these updates
                // change.
                foreach( int col in new int[] { 0, 2 } )
                {
                    LinkedControlValue v = grid1.GetLinkedControl( station.GridRow, col );
                    // A station no longer listed keeps its old GridRow, which a rebuild may have
                    // given to another station, so the view's own station is compared first.
                    if( v != null && (v.Control as ExpandableView).TheCub == station )
                    {
                        (v.Control as ExpandableView).SetText();
                    }
                }
                // New text can change the needed width, so the cells are resized.
                this.grid1.AutoSizeCells();
            }
        }

        private void station_ProgessEvent( ProgressEventArgs args )
        {
            if( this.InvokeRequired )
            {
                this.Invoke(new DockingStation.ProgressEventHandler(station_ProgessEvent), new object[] { args });
                return;
            }
            lock ( _SyncLock )
            {
                DockingStation station = args.TheCub as DockingStation;
                LinkedControlValue v = grid1.GetLinkedControl( station.GridRow, 2 );
                // Ignored when the row's firmware view is missing or belongs to another station.
                if( v == null || (v.Control as ExpandableView).TheCub != station )
                {
                    return;
                }
                ExpandableView firmware = v.Control as ExpandableView;
                // The three writing stages show progress as Offset of Total. A failed write fills
                // the bar and shows the failure text, and any other stage fills the bar with no
                // caption.
                switch( args.Stage )
                {
                    case CommsStage.WritingUpgrade1:
                    case CommsStage.WritingUpgrade2:
                    case CommsStage.WritingUpgrade3:
                        firmware.Progress( Language.Language.Writing, args.Offset, args.Total );
                        break;
                    case CommsStage.WritingUpgradeFailed:
                        firmware.Progress( "", 100, 100 );
                        firmware.SetText( Language.Language.UpgradeFailed );
                        break;
                    default:
                        firmware.Progress( "", 100, 100 );
                        break;
                }
                // Repaints the station's whole row, columns 0 to ColumnsCount - 1.
                this.grid1.InvalidateRange(new Range(station.GridRow, 0, station.GridRow, this.grid1.ColumnsCount - 1));
            }
        }

        private void sctrl_ExpandButtonEvent( BaseDevice station, bool expand )
        {
            int row = station.GridRow;
            // Row 0 is the header, so no station row is touched there.
            if( row > 0 )
            {
                // The whole row opens or closes together; the purge buttons show when expanded.
                foreach( int col in new int[] { 0, 2, 3 } )
                {
                    // Columns 0, 2 and 3 hold expandable views; column 1 is the status control.
                    LinkedControlValue v = grid1.GetLinkedControl( row, col );
                    if( v != null )
                    {
                        (v.Control as ExpandableView).Expanded = expand;
                    }
                }
                this.grid1.AutoStretchColumnsToFitWidth = true;
                // Resizes only this row for the new view heights, then recalculates the scroll
                // bars.
                this.grid1.Rows.AutoSizeRow( row, true, 0, 3 );
                this.grid1.RecalcCustomScrollBars();
            }
            this.Refresh();
        }

        private void DockGrid_ButtonEvent( BaseDevice device, string text )
        {
            DockingStation station = device as DockingStation;
            // The button text itself selects the action: Update upgrades firmware, G1 to G3 set
            // valves, and anything else does nothing.
            if( text == "Update" )
            {
                // With the InstallFirmware feature licensed, the user picks the dock firmware
                // file; otherwise the downloaded package is used.
                if( SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.InstallFirmware) )
                {
                    OpenFileDialog d = new OpenFileDialog();
                    d.Title = Language.Language.Selectdockupgradefile;
                    // A name typed without an extension gets .bin.
                    d.DefaultExt = "bin";
                    if( DialogResult.OK == d.ShowDialog() )
                    {
                        // The chosen path is split into folder and file name for SendUpgrade; when
                        // it returns false, the station's UpgradeFailReason is shown.
                        if( !station.SendUpgrade(System.IO.Path.GetDirectoryName(d.FileName), System.IO.Path.GetFileName(d.FileName), false) )
                        {
                            CubMessageBox.Show(station.UpgradeFailReason);
                        }
                    }
                }
                else if( !station.StartUpgrade(false) )
                {
                    // The same failure message is shown when starting from the downloaded package
                    // fails.
                    CubMessageBox.Show(station.UpgradeFailReason);
                }
            }
            else if( text == "G1" || text == "G2" || text == "G3" )
            {
                // The text is parsed as a ValveConfiguration name; only G1, G2 and G3 reach this
                // line.
                station.SetValves( (DockingStation.ValveConfiguration)Enum.Parse(typeof(DockingStation.ValveConfiguration), text) );
            }
        }
    }
}
