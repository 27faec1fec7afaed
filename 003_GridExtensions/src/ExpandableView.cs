/*
 * Owner-drawn grid cell control that shows one field of a device as text and can show a progress
 * bar with a reason line beneath it. Setting TheCub fills Text from TheField through SetText.
 * OnPaint picks the expanded or shrunk drawing and records the " + " prefix area as the toggle
 * zone. Clicking that zone flips Expanded and raises ExpandButtonEvent, but only when a handler is
 * attached. Progress updates the bar state and repaints only when the percentage or the on/off
 * state changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid;
using TigerCub;
using Utilities;

namespace GridExtensions
{
	public partial class ExpandableView : UserControl
	{
		private BaseDevice _cub;		
		/// <summary>
		/// Hit area of the expand/collapse prefix, recalculated on every paint; it is empty until
		/// the first paint.
		/// </summary>
		private Rectangle _rectControl = new Rectangle();
		
		protected Grid _grid;
		protected bool _progressing;
		protected int _progress;
		protected string _progress_reason;
		
		public ExpandableView()
		{			
			_progressing = false;
		}	
		
		/// <summary>
		/// TheField is assigned before TheCub because the TheCub setter calls SetText, which
		/// switches on TheField.
		/// </summary>
		public ExpandableView(Grid grid, BaseDevice cub, TigerCub.BaseDevice.Fields field, int row, int col)
		{
			_grid = grid;
			TheField = field;
			TheCub = cub;
			Row = row;
			Col = col;
			_progressing = false;
			InitializeComponent();
			this.BackColor = System.Drawing.Color.White;
			this.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 10);
		}
				
		public delegate void ExpandButtonEventHandler(BaseDevice cub, bool expand);
		public event ExpandButtonEventHandler ExpandButtonEvent;		
		
		#region properties
		
		public BaseDevice TheCub
		{
			get { return _cub; }
			set 
			{ 
				_cub = value;
				OnCubChanged();
				SetText();
			}
		}
		
		public BaseDevice.Fields TheField { get; set; }
		public int Row { get; set; }
		public int Col { get; set; }
		
		public bool Expanded { get; set; }

		#endregion
							
		#region searchable/displayable numeric data
		
		private int _last_progress = -1;		
		#endregion
		
		#region set text
				
		public void SetText(string text)
		{
			Text = text;
			Invalidate();
		}
		
		/// <summary>
		/// Fields not listed leave Text unchanged. The date, calibration, log and bump cases cast
		/// TheCub to Cub, which throws InvalidCastException for any other device type. A NaN bump
		/// result shows the no-result text instead of a date.
		/// </summary>
		public void SetText()
		{			
			switch (TheField) {
				case BaseDevice.Fields.CubHistoryDate:
					Text = StringUtils.FormatDateTime(((Cub) TheCub).HistoryDate);
				break;
				
				case BaseDevice.Fields.CubPurge:
					Text = Language.Language.Purge;
				break;
				
				case BaseDevice.Fields.Version:
					Text = TheCub.FirmwareVersion.ToString();
				break;
				
				case BaseDevice.Fields.Serial:
				case BaseDevice.Fields.TankSerial:
					Text = TheCub.SerialNo;
				break;
				
				case BaseDevice.Fields.LogDate:
					Text = ((Cub) TheCub).LogDate;
				break;
				
				case BaseDevice.Fields.CalibDate:
					Text = ((Cub) TheCub).CalibrationDate;
				break;
				
				case BaseDevice.Fields.BumpDate:
					if (Double.IsNaN(((Cub) TheCub).BumpResult)) {
						Text = Language.Language.NoBumpResult;
					} else {
						Text = StringUtils.FormatDateTime(((Cub) TheCub).BumpDate);					
					}
				break;
			}
			Invalidate();
		}
		#endregion		

		#region drawing methods
		
		/// <summary>
		/// Clears r and outlines it, then fills a share of the width inset by one pixel. With a
		/// width of 200 and progress 25 the fill is 50 wide, then 49 after the inset, starting one
		/// pixel in.
		/// </summary>
		protected void DrawProgress(Graphics g, Rectangle r, int progress)
		{
			// get rid of the current underlying text
			g.FillRectangle(Brushes.White, r);
			g.DrawRectangle(Pens.Black, r);
			r.Width = (progress * r.Width) / 100;
			r.X += 1;
			r.Y += 1;
			r.Height -= 1;
			r.Width -= 1;
			g.FillRectangle(Brushes.PaleGreen, r);
		}
		
		/// <summary>
		/// The " - " marker appears only when an expand handler is attached. The bar sits one "CC"
		/// width in from each side, one text line down, a third of a line tall, and the reason text
		/// is drawn 1.5 lines below the top.
		/// </summary>
		protected virtual void DrawExpanded(Graphics g, Rectangle r, Color c)
		{
            SizeF sf;
            Rectangle rc;
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
     		format.LineAlignment = StringAlignment.Near;
     		format.Trimming = StringTrimming.None;
     		format.FormatFlags =  StringFormatFlags.NoWrap;
			RectangleF rf = new RectangleF(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);

			SolidBrush brush = new SolidBrush(c);
			if (ExpandButtonEvent != null) {
				g.DrawString(" - " + Text, Font, brush, rf, format);
			} else {
				g.DrawString(" " + Text, Font, brush, rf, format);
			}
			brush.Dispose();
			
			if (_progressing) {
				sf = g.MeasureString("CC", Font);																           		
				rc = new Rectangle((int) (r.X + sf.Width), (int) (r.Y + sf.Height), (int) (r.Width - sf.Width*2), (int) (sf.Height / 3));
				DrawProgress(g, rc, _progress);
				rf.X = r.X;
				rf.Y += 1.5f * sf.Height;
				g.DrawString(_progress_reason, Font, Brushes.Black, rf, format);	
			}
			format.Dispose();
		}		
		
		/// <summary>
		/// Same layout as DrawExpanded, with " + " as the collapsed marker.
		/// </summary>
		protected virtual void DrawShrunk(Graphics g, Rectangle r, Color c)
		{
            SizeF sf;
            Rectangle rc;
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
     		format.LineAlignment = StringAlignment.Near;
     		format.Trimming = StringTrimming.None;
     		format.FormatFlags =  StringFormatFlags.NoWrap;

            RectangleF rf = new RectangleF(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);

			SolidBrush brush = new SolidBrush(c);
			if (ExpandButtonEvent != null) {
				g.DrawString(" + " + Text, Font, brush, rf, format);
			} else {
				g.DrawString(" " + Text, Font, brush, rf, format);
			}
			brush.Dispose();

			if (_progressing) {
				sf = g.MeasureString("CC", Font);																           	
				rc = new Rectangle((int) (r.X + sf.Width), (int) (r.Y + sf.Height), (int) (r.Width - sf.Width*2), (int) (sf.Height / 3));
				DrawProgress(g, rc, _progress);
				rf.X = r.X;
				rf.Y += 1.5f * sf.Height;
				g.DrawString(_progress_reason, Font, Brushes.Black, rf, format);		
			}
			format.Dispose();
		}
		#endregion
				
		protected override void OnResize(EventArgs e)
		{
			Refresh();
			base.OnResize(e);
		}
		
		/// <summary>
		/// Fills with BackColor instead of calling the base, so every paint starts from a plain
		/// background.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Rectangle r = ClientRectangle;
			
			using (SolidBrush b = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(b, r);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			if (Expanded) {
				DrawExpanded(e.Graphics, ClientRectangle, Color.Black);
			} else {
				DrawShrunk(e.Graphics, ClientRectangle, Color.Black);
			}
            SizeF sf = e.Graphics.MeasureString(" + ", Font);
            _rectControl = new Rectangle(ClientRectangle.X, ClientRectangle.Y, (int)(sf.Width), (int)(sf.Height));
		}
		
		protected virtual void OnExpanded()
		{			
		}
				
		protected virtual void OnCubChanged()
		{
		}
	
		#region measurement
		
		/// <summary>
		/// Expanded height reserves five text lines for the text plus progress area.
		/// </summary>
		public virtual SizeF Measure(Graphics g)
		{
			SizeF sfNeeded;
			if (Expanded) {
				sfNeeded = g.MeasureString(" - " + Text, Font);
				sfNeeded.Height *= 5;	
				return sfNeeded;
			} else {
				return g.MeasureString(" + " + Text, Font);
			}
		}
		#endregion	
		#region mouse events

		/// <summary>
		/// Nothing is invalidated here; a redraw depends on the handler or OnExpanded.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{	
			base.OnMouseDown(e);
			if ((e.Button == MouseButtons.Left) && (_rectControl.Contains(e.Location))) {
				if (ExpandButtonEvent != null) {
					Expanded = !Expanded;
					ExpandButtonEvent(TheCub, Expanded);
					OnExpanded();
				}
			}
		}

		#endregion

		/// <summary>
		/// Unpressed draws white top and left edges with black bottom and right edges; pressed
		/// reverses them and shifts the content one pixel for a sunken look. Text is right-aligned,
		/// vertically centered, and grey when disabled.
		/// </summary>
		protected void DrawButton(Graphics g, String text, Bitmap image, Rectangle rf, bool pressed, bool enabled)
		{
			g.FillRectangle(Brushes.LightGray, rf);		
			
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Far;
     		format.LineAlignment = StringAlignment.Center;
     		format.Trimming = StringTrimming.None;
     		format.FormatFlags =  StringFormatFlags.NoWrap;

			if (pressed) {
				g.DrawLine(Pens.Black, rf.X, rf.Y, rf.X + rf.Width, rf.Y);
				g.DrawLine(Pens.Black, rf.X, rf.Y + rf.Height, rf.X, rf.Y);
				g.DrawLine(Pens.White, rf.X + rf.Width, rf.Y, rf.X + rf.Width, rf.Y + rf.Height);
				g.DrawLine(Pens.White, rf.X, rf.Y + rf.Height, rf.X + rf.Width, rf.Y + rf.Height);
				rf.X += 1;
				rf.Y += 1;
			} else {
				g.DrawLine(Pens.White, rf.X, rf.Y, rf.X + rf.Width, rf.Y);
				g.DrawLine(Pens.White, rf.X, rf.Y + rf.Height, rf.X, rf.Y);
				g.DrawLine(Pens.Black, rf.X + rf.Width, rf.Y, rf.X + rf.Width, rf.Y + rf.Height);
				g.DrawLine(Pens.Black, rf.X, rf.Y + rf.Height, rf.X + rf.Width, rf.Y + rf.Height);
			}
		
			if (image != null) {
				g.DrawImage(image, new Point(rf.X, rf.Y));
			}
			
			if (!String.IsNullOrEmpty(text)) {
				if (enabled) {
					g.DrawString(text, Font, Brushes.Black, rf, format);
				} else {
					g.DrawString(text, Font, Brushes.DarkGray, rf, format);
				}
			}
			format.Dispose();
		}
		
		/// <summary>
		/// Percentage is 100*offset/total and is capped at 100, and a total of 0 gives 0. For
		/// example, offset 50 of 200 gives 25. The bar is turned off only when offset and total are
		/// both exactly 100; any other call keeps it showing.
		/// </summary>
		public virtual void Progress(String reason, int offset, int total)
		{
			_progress_reason = reason;
			if (total == 0) 
			{
				_progress = 0;
			} else {
				_progress = (100 * offset) / total;
			}
			if (_progress > 100) _progress = 100;
		    if ((offset == total) && (offset == 100)) {
		        _progressing = false;
			} else {		      
				_progressing = true;
		    }
			if ((_last_progress != _progress) || (_last_progress_state != _progressing))
			{				
				_last_progress_state = _progressing;
				_last_progress = _progress;
	        	Refresh();
			}
		}
		
		/// <summary>
		/// Together with _last_progress starting at -1, this makes the first Progress call always
		/// repaint.
		/// </summary>
		private bool _last_progress_state = false;
	}
}
