/*
 * Shows a cub's serial number as an expandable grid view with ClearLog, Config and History
 * buttons. While the cub is present but its configuration is invalid, the background alternates
 * red and white: a half-second timer forces repaints, and each background paint flips _flash.
 * Otherwise the background is white and the timer is switched off.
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

namespace GridExtensions
{
    public class SerialNoView : ButtonExpandableView
    {
        public System.Windows.Forms.Timer _timer;
        private bool _flash;
        private System.ComponentModel.IContainer components = null;
        public SerialNoView(SourceGrid.Grid grid, TigerCub.Cub cub, int row, int col): base(grid, cub, TigerCub.BaseDevice.Fields.serial_no, row, col)
        {
            this.InitializeComponent();
            
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Delete data.gif");
            base.AddButton(new Bitmap(s), "ClearLog");
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Small cog.gif");
            base.AddButton(new Bitmap(s), "Config");
            s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.History.gif");
            base.AddButton(new Bitmap(s), "History");
        }

        protected override bool isButtonEnabled(string ID)
        {
            // History and Config are always enabled; ClearLog and any other ID follow the base
            // view's rules.
            switch (ID)
            {
                case "History":
                    return true;
                case "Config":
                    return true;
                case "ClearLog":
                    return base.isButtonEnabled(ID);
            }
            return base.isButtonEnabled(ID);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Rectangle r = this.ClientRectangle;
            if (TheCub.Present)
            {
                if (!((TigerCub.Cub)TheCub).IsValidConfig)
                {
                    // The timer is created on demand and replaced only when it is missing or
                    // stopped. A stopped timer is disposed before its replacement is made, so the
                    // field never leaves an old timer behind.
                    if (this._timer == null || !this._timer.Enabled)
                    {
                        if (this._timer != null)
                        {
                            this._timer.Dispose();
                        }
                        this._timer = new System.Windows.Forms.Timer();
                        this._timer.Interval = 500;
                        this._timer.Tick += new EventHandler(_timer_Tick);
                        this._timer.Enabled = true;
                    }
                    // Every background paint flips the colour, not just the timer ticks. The first
                    // paint in this state is red and the next is white, and any other repaint also
                    // advances the blink.
                    if (this._flash)
                    {
                        this._flash = false;
                        e.Graphics.FillRectangle(Brushes.White, r);
                    }
                    else
                    {
                        this._flash = true;
                        e.Graphics.FillRectangle(Brushes.Red, r);
                    }
                }
                else
                {
                    // With the cub present and its configuration valid, blinking stops and the
                    // background is plain white.
                    if (this._timer != null)
                    {
                        this._timer.Enabled = false;
                    }
                    e.Graphics.FillRectangle(Brushes.White, r);
                }
            }
            else
            {
                // With the cub absent, the same applies: the blink stops and the background is
                // white.
                if (this._timer != null)
                {
                    this._timer.Enabled = false;
                }
                e.Graphics.FillRectangle(Brushes.White, r);
            }
        }

        void _timer_Tick(object sender, EventArgs e)
        {
            // The tick only asks for a repaint; the colour change happens in OnPaintBackground.
            this.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The timer created in OnPaintBackground is owned by this control and released here.
            if (disposing && (this._timer != null))
            {
                this._timer.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SerialNoView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SerialNoView";
            this.Size = new System.Drawing.Size(318, 58);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
