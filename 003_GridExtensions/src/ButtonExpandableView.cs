/*
 * Adds a row of clickable buttons below the text of an expandable grid view and reports button
 * clicks to subscribers. Measure calls SizeButtons, which lays the buttons out and stores each
 * one's rectangle. Painting redraws every button, taking its enabled state from the device's
 * present and busy flags. Mouse down and up hit-test those stored rectangles to draw the pressed
 * look and raise ButtonEvent with the button's ID. While a progress bar is showing, buttons are
 * neither drawn nor clickable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SourceGrid;
using TigerCub;
using Language;

namespace GridExtensions
{
	/// <summary>
	/// The base constructor runs the TheCub setter, so any override of OnCubChanged runs before
	/// _buttons is created and sees it as null.
	/// </summary>
	public class ButtonExpandableView : ExpandableView
	{
		protected List<GridButton> _buttons;
		/// <summary>
		/// Set by SizeButtons to the top of the button row plus its tallest button plus a 4 pixel
		/// margin.
		/// </summary>
		protected int buttonBottom = 0;		
		
		public ButtonExpandableView(Grid grid, BaseDevice cub, BaseDevice.Fields type, int row, int col)
		: base(grid, cub, type, row, col)
		{
			InitializeComponent();
			_buttons = new List<GridButton>();
		}
		#region buttons
		public void AddButton(String text, String id)
		{
			GridButton b = new GridButton();
			b.Text = text;
			b.ID = id;
			b.Font = Font;
			_buttons.Add(b);
		}		
		
		public void AddButton(Bitmap image, String id)
		{
			GridButton b = new GridButton();
			b.Image = image;
			b.ID = id;
			b.Font = Font;
			_buttons.Add(b);
		}
		
		/// <summary>
		/// Places buttons left to right starting 4 pixels inside r, with 4 pixels between them.
		/// Here x holds the vertical position and y the horizontal one. With r at (0,20) and
		/// buttons of 30x16 and 40x18, they land at (4,24) and (38,24), y ends at 82, buttonBottom
		/// becomes 46 and the result is (82,18).
		/// </summary>
		protected virtual SizeF SizeButtons(Graphics g, Rectangle r)
		{			
			int x = r.Y + 4;
			int y = r.X + 4;	
			int maxHeight = 0;
			
			foreach (GridButton b in _buttons) {
				SizeF sf = b.SizeButton(g);
				maxHeight = maxHeight > sf.Height ? maxHeight : (int) sf.Height;
				Rectangle rb = new Rectangle(y, x, (int) sf.Width, (int) sf.Height);
				b.ClientRectangle = rb;
				y += (int) sf.Width;
				y += 4;				
			}		
			buttonBottom = x + maxHeight + 4;
			return new SizeF(y - r.X, maxHeight);
		}
		#endregion
		#region measure
		
		/// <summary>
		/// The button row starts one text line below the top, and the height adds 8 pixels of
		/// padding. Button rectangles are only set here, so hit tests and drawing use the layout
		/// from the last Measure.
		/// </summary>
		public override SizeF Measure(Graphics g)
		{			
			SizeF sfNeeded = g.MeasureString(" - " + Text, Font);
			Rectangle r = ClientRectangle;
			r.Y += (int) sfNeeded.Height;
			SizeF buttonSF = SizeButtons(g, r);
			sfNeeded.Height = sfNeeded.Height + buttonSF.Height + 8;
			if (buttonSF.Width > sfNeeded.Width) {
				sfNeeded.Width = buttonSF.Width;
			}
			return sfNeeded;
		}
			
		#endregion
					
		#region Button drawing functions
		
		/// <summary>
		/// The ID is ignored here, so all buttons share one state: enabled only while the device is
		/// present and not busy.
		/// </summary>
		protected virtual bool isButtonEnabled(String ID)
		{
			if (!TheCub.Present) return false;
			if (!TheCub.Busy) return true;
			return false;
		}			
		
		/// <summary>
		/// The next paint goes through DrawButton, which sets Enabled again from isButtonEnabled.
		/// </summary>
		public void EnableButtons(bool enable)
		{			
			Graphics g = CreateGraphics();
			foreach (GridButton b in _buttons) {
				b.Enabled = enable;
				b.Draw(g);
			}
			g.Dispose();
		}
		
		/// <summary>
		/// Hidden buttons are not erased here; only visible ones are redrawn.
		/// </summary>
		public void ShowButtons(bool show)
		{
			if (_buttons == null) return;
			Graphics g = CreateGraphics();
			foreach (GridButton b in _buttons) {
				b.Visible = show;
				if (b.Visible) {
					b.Draw(g);
				}
			}
			g.Dispose();
		}
		
		/// <summary>
		/// Every call recomputes Enabled, which is what OnMouseUp relies on before raising the
		/// event.
		/// </summary>
		protected virtual void DrawButton(Graphics g, GridButton button, bool pressed)
		{
			button.Pressed = pressed;
			button.Enabled = isButtonEnabled(button.ID);
			button.Draw(g);
		}
		
		protected virtual void DrawButtons(Graphics g)
		{
			foreach (GridButton b in _buttons) {		
				DrawButton(g, b, false);
			}
		}

		#endregion

		#region drawing functions
		protected override void DrawShrunk(Graphics g, Rectangle r, Color c)
		{
			base.DrawShrunk(g, r, c);
			if (!_progressing)
				DrawButtons(g);
		}
		
		protected override void DrawExpanded(Graphics g, Rectangle r, Color c)
		{
			base.DrawExpanded(g, r, c);
			if (!_progressing)
				DrawButtons(g);
		}		
		
		#endregion
		#region mouse events
		
		private GridButton IsButtonHit(Point p)
		{
			foreach (GridButton b in _buttons) {
				if (b.ClientRectangle.Contains(p)) {
					return b;
				}
			}
			return null;
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{			
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && (!_progressing)) {
				GridButton b = IsButtonHit(e.Location);
				if (b != null) {
					using (Graphics g = CreateGraphics())
						DrawButton(g, b, true);
				}
			}
		}
		
		/// <summary>
		/// The click fires for whichever button is under the pointer at release. Enabled was just
		/// refreshed by DrawButton, so the check reflects the device's current state.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left && (!_progressing)) {
				GridButton b = IsButtonHit(e.Location);
				if (b != null) {
					using (Graphics g = CreateGraphics())
						DrawButton(g, b, false);
					if (b.Enabled) {
						OnButtonPressed(b.ID);
					}
				}
			}
		}
		
		/// <summary>
		/// Without this, a button pressed and then dragged off the control would stay drawn
		/// pressed.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);			
			foreach (GridButton b in _buttons) {
				if (b.Pressed) {
					using (Graphics g = this.CreateGraphics())
						DrawButton(g, b, false);
				}
			}
		}		
		
		#endregion
		#region custom button API		
		
		public delegate void ButtonEventHandler(BaseDevice cub, String text);
		public event ButtonEventHandler ButtonEvent;
		
		/// <summary>
		/// Subscribers receive the button ID, not its caption, in the second argument.
		/// </summary>
		protected void OnButtonPressed(String id)
		{
			if (ButtonEvent != null) {
				ButtonEvent(TheCub, id);
			}
		}
		#endregion


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        private IContainer components = null;
    }
}
