namespace TigerCubPC {
    partial class MainForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ctlSupport1 = new TechSupport.ctlSupport();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonTable = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPreferences = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDock = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonHistory = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonExit = new System.Windows.Forms.ToolStripButton();
            this.ctlHelp1 = new TigerCubPC.CtlHelp();
            this.ctlCubConfig1 = new TigerCubPC.CtlCubConfig();
            this.cubGrid1 = new TigerCubPC.CubGrid();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctlSupport1
            // 
            this.ctlSupport1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlSupport1.Location = new System.Drawing.Point(0, 66);
            this.ctlSupport1.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.ctlSupport1.Name = "ctlSupport1";
            this.ctlSupport1.SendTo = null;
            this.ctlSupport1.Size = new System.Drawing.Size(902, 715);
            this.ctlSupport1.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.toolStrip1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(902, 66);
            this.panel1.TabIndex = 5;
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(50, 50);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonTable,
            this.toolStripButtonHelp,
            this.toolStripButtonPreferences,
            this.toolStripButtonDock,
            this.toolStripButtonHistory,
            this.toolStripButtonForward,
            this.toolStripButtonExit});
            this.toolStrip1.ShowItemToolTips = false;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(902, 57);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonTable
            // 
            this.toolStripButtonTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonTable.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonTable.Image")));
            this.toolStripButtonTable.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonTable.Name = "toolStripButtonTable";
            this.toolStripButtonTable.Size = new System.Drawing.Size(54, 54);
            this.toolStripButtonTable.Text = "Cub Grid";
            this.toolStripButtonTable.ToolTipText = "Cub Grid";
            this.toolStripButtonTable.Click += new System.EventHandler(this.toolStripButtonTable_Click);
            // 
            // toolStripButtonHelp
            // 
            this.toolStripButtonHelp.AutoSize = false;
            this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHelp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonHelp.Image")));
            this.toolStripButtonHelp.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Size = new System.Drawing.Size(54, 54);
            this.toolStripButtonHelp.Text = "Help";
            this.toolStripButtonHelp.ToolTipText = "Help";
            this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
            // 
            // toolStripButtonPreferences
            // 
            this.toolStripButtonPreferences.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPreferences.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonPreferences.Image")));
            this.toolStripButtonPreferences.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButtonPreferences.Name = "toolStripButtonPreferences";
            this.toolStripButtonPreferences.Size = new System.Drawing.Size(54, 54);
            this.toolStripButtonPreferences.Text = "Preferences";
            this.toolStripButtonPreferences.Click += new System.EventHandler(this.toolStripButtonPreferences_Click);
            // 
            // toolStripButtonDock
            // 
            this.toolStripButtonDock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDock.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonDock.Image")));
            this.toolStripButtonDock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDock.Name = "toolStripButtonDock";
            this.toolStripButtonDock.Size = new System.Drawing.Size(54, 54);
            this.toolStripButtonDock.Text = "Dock";
            this.toolStripButtonDock.ToolTipText = "Dock";
            this.toolStripButtonDock.Click += new System.EventHandler(this.toolStripButtonDock_Click);
            // 
            // toolStripButtonHistory
            // 
            this.toolStripButtonHistory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHistory.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonHistory.Image")));
            this.toolStripButtonHistory.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButtonHistory.Name = "toolStripButtonHistory";
            this.toolStripButtonHistory.Size = new System.Drawing.Size(54, 54);
            this.toolStripButtonHistory.Text = "toolStripButton1";
            this.toolStripButtonHistory.ToolTipText = "Back";
            this.toolStripButtonHistory.Click += new System.EventHandler(this.toolStripButtonHistory_Click);
            // 
            // toolStripButtonForward
            // 
            this.toolStripButtonForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonForward.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonForward.Image")));
            this.toolStripButtonForward.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonForward.Name = "toolStripButtonForward";
            this.toolStripButtonForward.Size = new System.Drawing.Size(54, 54);
            this.toolStripButtonForward.Text = "toolStripButton1";
            this.toolStripButtonForward.ToolTipText = "Forward";
            this.toolStripButtonForward.Click += new System.EventHandler(this.toolStripButtonForward_Click);
            // 
            // toolStripButtonExit
            // 
            this.toolStripButtonExit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonExit.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonExit.Image")));
            this.toolStripButtonExit.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButtonExit.Name = "toolStripButtonExit";
            this.toolStripButtonExit.Size = new System.Drawing.Size(54, 54);
            this.toolStripButtonExit.Text = "Exit";
            this.toolStripButtonExit.ToolTipText = "Exit";
            this.toolStripButtonExit.Click += new System.EventHandler(this.toolStripButtonExit_Click);
            // 
            // ctlHelp1
            // 
            this.ctlHelp1.AutoScroll = true;
            this.ctlHelp1.AutoSize = true;
            this.ctlHelp1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlHelp1.Location = new System.Drawing.Point(0, 66);
            this.ctlHelp1.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.ctlHelp1.Name = "ctlHelp1";
            this.ctlHelp1.Size = new System.Drawing.Size(902, 715);
            this.ctlHelp1.TabIndex = 4;
            // 
            // ctlCubConfig1
            // 
            this.ctlCubConfig1.AutoScroll = true;
            this.ctlCubConfig1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlCubConfig1.Location = new System.Drawing.Point(0, 66);
            this.ctlCubConfig1.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.ctlCubConfig1.Name = "ctlCubConfig1";
            this.ctlCubConfig1.Size = new System.Drawing.Size(902, 715);
            this.ctlCubConfig1.TabIndex = 2;
            // 
            // cubGrid1
            // 
            this.cubGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cubGrid1.Location = new System.Drawing.Point(0, 66);
            this.cubGrid1.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.cubGrid1.Name = "cubGrid1";
            this.cubGrid1.Size = new System.Drawing.Size(902, 715);
            this.cubGrid1.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(902, 781);
            this.Controls.Add(this.ctlHelp1);
            this.Controls.Add(this.ctlSupport1);
            this.Controls.Add(this.ctlCubConfig1);
            this.Controls.Add(this.cubGrid1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
            this.Name = "MainForm";
            this.Text = "CubPC";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CubGrid cubGrid1;
        private CtlCubConfig ctlCubConfig1;
        private TechSupport.ctlSupport ctlSupport1;
        private CtlHelp ctlHelp1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonHelp;
        private System.Windows.Forms.ToolStripButton toolStripButtonTable;
        private System.Windows.Forms.ToolStripButton toolStripButtonExit;
        private System.Windows.Forms.ToolStripButton toolStripButtonPreferences;
        private System.Windows.Forms.ToolStripButton toolStripButtonDock;
        private System.Windows.Forms.ToolStripButton toolStripButtonHistory;
        private System.Windows.Forms.ToolStripButton toolStripButtonForward;
    }
}
