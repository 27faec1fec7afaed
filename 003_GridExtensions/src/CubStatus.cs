/*
 * Shows whether a cub sits in its dock by switching a picture box between an empty-dock image and
 * a dock-with-cub image at each paint, based on the cub's Present flag. Clicking the picture
 * selects this control's grid cell, takes focus and asks the station to alert the cub. Clicking
 * the control outside the picture only sends the alert. The alert goes out only while the cub is
 * present.
 */
using System;
using System.Windows.Forms;
using SourceGrid;
using Language;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.IO;
using Configuration;
using Utilities;
using System.ComponentModel;

namespace GridExtensions
{
    public class CubStatus : UserControl
    {
        #region ControlDesigner
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing)
            {
                // The two bitmaps are loaded by the constructor and owned by this control, so they
                // are released here together with the designer components.
                _bitmapDock.Dispose();
                _bitmapCub.Dispose();
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(2, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(35, 37);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // CubStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Name = "CubStatus";
            this.Size = new System.Drawing.Size(42, 44);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

        private Bitmap _bitmapDock;
        private Bitmap _bitmapCub;
        protected SourceGrid.Grid _grid;

        public TigerCub.Cub TheCub { get; set; }

        public int Row { get; set; }

        public int Col { get; set; }

        private bool _flash = false;

        public CubStatus(SourceGrid.Grid grid, TigerCub.Cub cub, int row, int col)
        {
            this._grid = grid;
            this.TheCub = cub;
            this.Row = row;
            this.Col = col;
            this.InitializeComponent();
            BackColor = Color.White;
            this.pictureBox1.BackColor = Color.White;

            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Dock.gif");
            this._bitmapDock = new Bitmap(s);
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Dock and Cub.gif");
            this._bitmapCub = new Bitmap(s);
            pictureBox1.MouseClick += new MouseEventHandler(pictureBox1_MouseClick);
        }

        void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            // Clears the grid's selection and selects this control's own cell, so a click on the
            // picture acts like selecting the cell.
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

        protected override void OnPaint(PaintEventArgs e)
        {
            // set the picture boxes image
            if (TheCub.Present)
            {
                // The image is chosen during paint, so any refresh picks up a change in presence.
                pictureBox1.Image = _bitmapCub;
            }
            else
            {
                pictureBox1.Image = _bitmapDock;
            }
            base.OnPaint(e);
        }

        protected override void OnResize(System.EventArgs e)
        {
            this.Refresh();
            base.OnResize(e);
        }

        public virtual SizeF Measure(Graphics g)
        {
            // Preferred size is the dock-with-cub image plus a 2-pixel margin on each side,
            // matching the picture box position of (2, 2). A 35 by 37 image gives 39 by 41.
            Size s = this._bitmapCub.Size;
            return (new SizeF(s.Width + 4, this._bitmapCub.Size.Height + 4));
        }

        private void PostAlertCub()
        {
            if (TheCub.Present)
            {
                TheCub.Connection.Station.AlertCub();
            }
        }

        public delegate void ButtonEventHandler(TigerCub.Cub cub, string text);

        public event ButtonEventHandler ButtonEvent;

        private PictureBox pictureBox1;

    }
}
