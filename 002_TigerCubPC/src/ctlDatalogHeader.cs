/*
 * Shows the header above a datalog run and passes its menu commands on to the host. SetCub fills
 * the labels with the device name, logging interval, peak reading and its time, the alarm or
 * bump-test limits, and either the run start or a T90 pass/fail result. Each menu click goes
 * through OnMenu, which raises MenuEvent with a fixed command string: "Export", "ExportJPG",
 * "ZoomToFit", "ZoomCentre" or "ZoomArea". The host reports the active zoom mode back through
 * SetZoom, which leaves at most one zoom item checked.
 */
namespace TigerCubPC
{
    using Configuration;
    using Language;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using TigerCub;
    using Utilities;

    public class ctlDatalogHeader : UserControl
    {
        /// <summary>
        /// Backing delegate for MenuEvent; it stays null until a handler subscribes, so OnMenu
        /// checks it before calling.
        /// </summary>
        private MenuEventDelegate menuEvent;
        private IContainer components;
        private Label lblCubName;
        private Label lblMaxReading;
        private Label lblLogStart;
        private Label lblLowAlarm;
        private Label lblHighAlarm;
        private PictureBox pbLowerAlarm;
        private PictureBox pbHighAlarm;
        private Label lblInterval;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuToolStripMenuItem;
        private ToolStripMenuItem zoomToFitToolStripMenuItem;
        private ToolStripMenuItem zoomAreaToolStripMenuItem;
        private ToolStripMenuItem zoomCentreToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem exportToJPGToolStripMenuItem;

        /// <summary>
        /// The menu texts are overwritten with localized strings here, after InitializeComponent
        /// has created the items and given them English defaults.
        /// </summary>
        public ctlDatalogHeader()
        {
            this.InitializeComponent();
            this.zoomAreaToolStripMenuItem.Text = Language.ZoomArea;
            this.zoomCentreToolStripMenuItem.Text = Language.ZoomCentre;
            this.zoomToFitToolStripMenuItem.Text = Language.ZoomToFit;
            this.exportToolStripMenuItem.Text = Language.ExportToCSV;
            this.menuToolStripMenuItem.Text = Language.Menu;
            this.exportToJPGToolStripMenuItem.Text = Language.ExportToJPG;
        }

        /// <summary>
        /// Draws an orange horizontal line at the vertical middle. With the 17-pixel height set in
        /// InitializeComponent, 17 / 2 is 8 in integer division, so the line is at Top + 8.
        /// </summary>
        private void pbLowerAlarm_Paint(object sender, PaintEventArgs e)
        {
            Rectangle clientRectangle = this.pbLowerAlarm.ClientRectangle;
            e.Graphics.DrawLine(Pens.Orange, new Point(clientRectangle.Left, clientRectangle.Top + (clientRectangle.Height / 2)), new Point(clientRectangle.Right, clientRectangle.Top + (clientRectangle.Height / 2)));
        }

        /// <summary>
        /// Same as the low-alarm swatch but in red, on the high-alarm row (y = 26).
        /// </summary>
        private void pbHighAlarm_Paint(object sender, PaintEventArgs e)
        {
            Rectangle clientRectangle = this.pbHighAlarm.ClientRectangle;
            e.Graphics.DrawLine(Pens.Red, new Point(clientRectangle.Left, clientRectangle.Top + (clientRectangle.Height / 2)), new Point(clientRectangle.Right, clientRectangle.Top + (clientRectangle.Height / 2)));
        }

        /// <summary>
        /// Expects cub and run to be non-null; run.Maximum is read on every path. Both zoom checks
        /// are cleared, and the menu strip gets the control's font.
        /// </summary>
        public void SetCub(Cub cub, DatalogRun run)
        {
            this.menuStrip1.Font = this.Font;
            this.zoomCentreToolStripMenuItem.Checked = false;
            this.zoomAreaToolStripMenuItem.Checked = false;
            this.lblCubName.Text = cub.Name;
            this.lblInterval.Text = Language.Interval + " " + StringUtils.FormatInterval(run.Interval);
            // The T90 branch needs all three conditions. The preference defaults to false, and &&
            // stops at the first false test, so the licence is not checked while the preference is
            // off.
            if (Preferences.GetBool(Preferences.DoT90Test, false) && SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.T90Test) && run.IsBumpTest)
            {
                bool flag = cub.T90TestResult();
                if (flag)
                {
                    this.lblLogStart.ForeColor = Color.Green;
                    // "#0.0" gives one decimal and at least one integer digit: 12.345 shows as
                    // "12.3" and 0.5 as "0.5".
                    this.lblLogStart.Text = "T90 PASS: " + cub.T90TimeSeconds.ToString("#0.0") + " seconds";
                }
                else
                {
                    this.lblLogStart.ForeColor = Color.Red;
                    this.lblLogStart.Text = "T90 FAIL: " + cub.T90TimeSeconds.ToString("#0.0") + " seconds";
                }
                // In the T90 branch the alarm labels show the bump-test limits instead of the
                // cub's own alarms. The preferences are read with 110.0 and 90.0 passed as
                // defaults, and the limits use the same resolution and units as the readings.
                double num = Preferences.GetDouble(Preferences.BumpTestMax, 110.0);
                this.lblHighAlarm.Text = "Bump Max " + StringUtils.FormatReading(num, cub.PPBResolution) + " " + StringUtils.GetDescription((Enum)cub.Units);
                num = Preferences.GetDouble(Preferences.BumpTestMin, 90.0);
                this.lblLowAlarm.Text = "Bump Min " + StringUtils.FormatReading(num, cub.PPBResolution) + " " + StringUtils.GetDescription((Enum)cub.Units);
            }
            else
            {
                this.lblHighAlarm.Text = Language.HighAlarm + " " + StringUtils.FormatReading((double)cub.HighAlarmAsDouble, cub.PPBResolution) + " " + StringUtils.GetDescription((Enum)cub.Units);
                this.lblLowAlarm.Text = Language.LowAlarm + " " + StringUtils.FormatReading((double)cub.LowAlarmAsDouble, cub.PPBResolution) + " " + StringUtils.GetDescription((Enum)cub.Units);
                // Outside the T90 branch, the start-time prefix depends only on whether the run is
                // a bump test.
                if (run.IsBumpTest)
                {
                    this.lblLogStart.Text = Language.BumpTest + " " + StringUtils.FormatDate(run.StartTime);
                }
                else
                {
                    this.lblLogStart.Text = Language.LogStart + " " + StringUtils.FormatDate(run.StartTime);
                }
            }
            // The peak value and its time are shown on both paths.
            this.lblMaxReading.Text = Language.MaxReading + " " + StringUtils.FormatReading(run.Maximum.Value, cub.PPBResolution) + " " + Language.At + " " + StringUtils.FormatDateTime(run.Maximum.Time);
        }

        /// <summary>
        /// Zoom to fit unchecks both zoom modes right away. The other zoom items leave their check
        /// state to the host, which sets it through SetZoom.
        /// </summary>
        private void zoomToFitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnMenu("ZoomToFit");
            this.zoomCentreToolStripMenuItem.Checked = false;
            this.zoomAreaToolStripMenuItem.Checked = false;
        }

        private void zoomCentreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnMenu("ZoomCentre");
        }

        private void zoomAreaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnMenu("ZoomArea");
        }

        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnMenu("Export");
        }

        /// <summary>
        /// Clears both checks, then applies set only to the named mode. "ZoomToFit", null or any
        /// other string leave both unchecked. For example, SetZoom("ZoomArea", true) checks only
        /// zoom area.
        /// </summary>
        public void SetZoom(string item, bool set)
        {
            this.zoomCentreToolStripMenuItem.Checked = false;
            this.zoomAreaToolStripMenuItem.Checked = false;
            string str = item;
            if (str != null)
            {
                if (str == "ZoomToFit")
                {
                    return;
                }
                if (str == "ZoomCentre")
                {
                    this.zoomCentreToolStripMenuItem.Checked = set;
                    return;
                }
                if (str != "ZoomArea")
                {
                    return;
                }
                this.zoomAreaToolStripMenuItem.Checked = set;
            }
        }

        private void OnMenu(string item)
        {
            // Reads the delegate into a local first, so an unsubscribe between the null check and
            // the call cannot leave a null to call.
            MenuEventDelegate delegate2 = this.menuEvent;
            if (delegate2 != null)
            {
                delegate2(item);
            }
        }

        public event MenuEventDelegate MenuEvent
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // do not lose updates to menuEvent.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.menuEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.menuEvent -= value;
            }
        }

        private void exportToJPGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnMenu("ExportJPG");
        }

        /// <summary>
        /// The components container is disposed only on an explicit dispose, not during
        /// finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every child control, places it and wires its handlers. The labels must exist
        /// before the constructor localizes the menu and before SetCub is called.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCubName = new System.Windows.Forms.Label();
            this.lblMaxReading = new System.Windows.Forms.Label();
            this.lblLogStart = new System.Windows.Forms.Label();
            this.lblLowAlarm = new System.Windows.Forms.Label();
            this.lblHighAlarm = new System.Windows.Forms.Label();
            this.pbLowerAlarm = new System.Windows.Forms.PictureBox();
            this.pbHighAlarm = new System.Windows.Forms.PictureBox();
            this.lblInterval = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.zoomToFitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomAreaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomCentreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToJPGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.pbLowerAlarm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHighAlarm)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            this.lblCubName.Location = new System.Drawing.Point(3, 9);
            this.lblCubName.Name = "lblCubName";
            this.lblCubName.Size = new System.Drawing.Size(264, 17);
            this.lblCubName.TabIndex = 0;
            this.lblCubName.Text = "label1";
            this.lblMaxReading.Location = new System.Drawing.Point(3, 26);
            this.lblMaxReading.Name = "lblMaxReading";
            this.lblMaxReading.Size = new System.Drawing.Size(352, 18);
            this.lblMaxReading.TabIndex = 1;
            this.lblMaxReading.Text = "label1";
            this.lblLogStart.Location = new System.Drawing.Point(3, 44);
            this.lblLogStart.Name = "lblLogStart";
            this.lblLogStart.Size = new System.Drawing.Size(352, 18);
            this.lblLogStart.TabIndex = 2;
            this.lblLogStart.Text = "label1";
            this.lblLowAlarm.Location = new System.Drawing.Point(472, 9);
            this.lblLowAlarm.Name = "lblLowAlarm";
            this.lblLowAlarm.Size = new System.Drawing.Size(234, 17);
            this.lblLowAlarm.TabIndex = 3;
            this.lblLowAlarm.Text = "label1";
            this.lblHighAlarm.Location = new System.Drawing.Point(472, 26);
            this.lblHighAlarm.Name = "lblHighAlarm";
            this.lblHighAlarm.Size = new System.Drawing.Size(234, 17);
            this.lblHighAlarm.TabIndex = 4;
            this.lblHighAlarm.Text = "label1";
            this.pbLowerAlarm.Location = new System.Drawing.Point(415, 9);
            this.pbLowerAlarm.Name = "pbLowerAlarm";
            this.pbLowerAlarm.Size = new System.Drawing.Size(51, 17);
            this.pbLowerAlarm.TabIndex = 5;
            this.pbLowerAlarm.TabStop = false;
            this.pbLowerAlarm.Paint += new System.Windows.Forms.PaintEventHandler(this.pbLowerAlarm_Paint);
            this.pbHighAlarm.Location = new System.Drawing.Point(415, 26);
            this.pbHighAlarm.Name = "pbHighAlarm";
            this.pbHighAlarm.Size = new System.Drawing.Size(51, 17);
            this.pbHighAlarm.TabIndex = 6;
            this.pbHighAlarm.TabStop = false;
            this.pbHighAlarm.Paint += new System.Windows.Forms.PaintEventHandler(this.pbHighAlarm_Paint);
            this.lblInterval.Location = new System.Drawing.Point(472, 44);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.Size = new System.Drawing.Size(234, 17);
            this.lblInterval.TabIndex = 7;
            this.lblInterval.Text = "label1";
            this.menuStrip1.Anchor = AnchorStyles.None;
            this.menuStrip1.BackColor = System.Drawing.Color.Orange;
            this.menuStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.menuToolStripMenuItem });
            this.menuStrip1.Location = new System.Drawing.Point(744, 9);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(150, 24);
            this.menuStrip1.TabIndex = 8;
            this.menuStrip1.Text = "menuStrip1";
            this.menuToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.exportToolStripMenuItem, this.exportToJPGToolStripMenuItem, this.toolStripSeparator1, this.zoomToFitToolStripMenuItem, this.zoomAreaToolStripMenuItem, this.zoomCentreToolStripMenuItem });
            this.menuToolStripMenuItem.Name = "menuToolStripMenuItem";
            this.menuToolStripMenuItem.Size = new System.Drawing.Size(50, 20);
            this.menuToolStripMenuItem.Text = "Menu";
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exportToolStripMenuItem.Text = "Export";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            this.zoomToFitToolStripMenuItem.Name = "zoomToFitToolStripMenuItem";
            this.zoomToFitToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.zoomToFitToolStripMenuItem.Text = "Zoom to fit";
            this.zoomToFitToolStripMenuItem.Click += new System.EventHandler(this.zoomToFitToolStripMenuItem_Click);
            this.zoomAreaToolStripMenuItem.Name = "zoomAreaToolStripMenuItem";
            this.zoomAreaToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.zoomAreaToolStripMenuItem.Text = "Zoom area";
            this.zoomAreaToolStripMenuItem.Click += new System.EventHandler(this.zoomAreaToolStripMenuItem_Click);
            this.zoomCentreToolStripMenuItem.Name = "zoomCentreToolStripMenuItem";
            this.zoomCentreToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.zoomCentreToolStripMenuItem.Text = "Zoom centre";
            this.zoomCentreToolStripMenuItem.Click += new System.EventHandler(this.zoomCentreToolStripMenuItem_Click);
            this.exportToJPGToolStripMenuItem.Name = "exportToJPGToolStripMenuItem";
            this.exportToJPGToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exportToJPGToolStripMenuItem.Text = "Export to JPG";
            this.exportToJPGToolStripMenuItem.Click += new System.EventHandler(this.exportToJPGToolStripMenuItem_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.lblInterval);
            base.Controls.Add(this.pbHighAlarm);
            base.Controls.Add(this.pbLowerAlarm);
            base.Controls.Add(this.lblHighAlarm);
            base.Controls.Add(this.lblLowAlarm);
            base.Controls.Add(this.lblLogStart);
            base.Controls.Add(this.lblMaxReading);
            base.Controls.Add(this.lblCubName);
            base.Controls.Add(this.menuStrip1);
            base.Name = "ctlDatalogHeader";
            base.Size = new System.Drawing.Size(0x369, 0x4d);
            ((System.ComponentModel.ISupportInitialize)(this.pbLowerAlarm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHighAlarm)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Receives one of the fixed command strings raised by OnMenu.
        /// </summary>
        public delegate void MenuEventDelegate(string item);
    }
}
