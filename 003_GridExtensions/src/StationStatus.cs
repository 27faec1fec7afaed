/*
 * Shows a docking station as one of two embedded images, dock alone or dock with device, chosen on
 * each paint from IsCubDocked. The station's CubDocked event triggers a repaint, marshalled onto
 * the UI thread when needed. A click on the picture selects this control's grid cell and alerts
 * the device, while a click elsewhere on the control only alerts it. StationStatusCellView sizes
 * its grid cell from the control's Measure.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using TigerCub;
using SourceGrid;

namespace GridExtensions
{
	/// <summary>
	/// Delegates content measurement to the hosted control so the cell fits the station image.
	/// </summary>
	public class StationStatusCellView : SourceGrid.Cells.Views.Cell
	{
		private StationStatus TheControl;
		
		public StationStatusCellView(StationStatus control, Font f)
		{			
			TheControl = control;
			Font = f;
		}
		
		protected override SizeF OnMeasureContent(DevAge.Drawing.MeasureHelper measure, SizeF maxSize)
		{
			return TheControl.Measure(measure.Graphics);
		}
	}
	
	public partial class StationStatus : UserControl
	{
		private Bitmap _bitmapDock;
		private Bitmap _bitmapCub;
		protected Grid _grid;
		
		/// <summary>
		/// Both bitmaps are loaded from manifest resources once per instance. Subscribing to
		/// CubDocked keeps a reference from the station to this control.
		/// </summary>
		public StationStatus(Grid grid, DockingStation station, int row, int col)
		{
            _grid = grid;
			TheStation = station;
			Row = row;
			Col = col;
			InitializeComponent(); 		
			BackColor = Color.White;
			pictureBox1.BackColor = Color.White;
			
			Stream fileHandle = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Dock.gif");
			_bitmapDock = new Bitmap(fileHandle);
			fileHandle = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Dock and Cub.gif");
			_bitmapCub = new Bitmap(fileHandle);		
			 
			station.CubDocked += new DockingStation.CubStatusUpdateHandler(station_CubDocked);
			pictureBox1.MouseClick += new MouseEventHandler(pictureBox1_MouseClick);
		}
				
		public DockingStation TheStation { get; set; }
		public int Row { get; set; }
		public int Col { get; set; }
		
		delegate void HandleCubEventDelegate(Boolean status);
		void station_CubDocked(DockingStation sender, bool status)
		{
			HandleCubEvent(status);
		}		
		
		/// <summary>
		/// Invoke re-runs this method on the UI thread and blocks the calling thread until the
		/// refresh finishes.
		/// </summary>
		void HandleCubEvent(Boolean status)
		{
			if (InvokeRequired) {
				HandleCubEventDelegate del = new HandleCubEventDelegate(HandleCubEvent);
				Invoke(del, new object[] { status });
				return;
			}
			Refresh();
		}		
		
		void pictureBox1_MouseClick(object sender, MouseEventArgs e)
		{
			_grid.Selection.ResetSelection(false);
			_grid.Selection.SelectCell(new Position(Row, Col), true);
			this.Focus();
			PostAlertCub();
		}
		
		protected override void OnMouseClick(MouseEventArgs e)
		{
			PostAlertCub();
			base.OnMouseClick(e);
		}
		
		/// <summary>
		/// The image is swapped at paint time, so any Refresh picks up the current dock state.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{			
			if (TheStation.IsCubDocked) {
				pictureBox1.Image = _bitmapCub;
			} else {
				pictureBox1.Image = _bitmapDock;
			}
			base.OnPaint(e);
		}
		
		protected override void OnResize(EventArgs e)
		{
			Refresh();
			base.OnResize(e);
		}
		
		/// <summary>
		/// Uses the dock-and-device image size plus 4 pixels in each direction, regardless of which
		/// image is showing.
		/// </summary>
		public virtual SizeF Measure(Graphics g)
		{
			Size s = _bitmapCub.Size;
			return new SizeF(s.Width + 4, _bitmapCub.Size.Height + 4);
		}
		
		void PostAlertCub()
		{
			TheStation.AlertCub();
		}
	}
}
