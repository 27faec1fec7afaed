namespace TigerCubPC
{
    partial class CtlHelp
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            Upgrade.UpgradeChecker.GetChecker().NewVersionDownloadedEvent -= chk_NewVersionDownloadedEvent;
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlHelp));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "Sensitivity",
            "Enabled"}, -1);
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
            "Data Logging",
            "Enabled"}, -1);
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new string[] {
            "Health & Safety",
            "Disabled"}, -1);
            this.buttonManual = new System.Windows.Forms.Button();
            this.labelManual = new System.Windows.Forms.Label();
            this.buttonWebSupport = new System.Windows.Forms.Button();
            this.labelWebSupport = new System.Windows.Forms.Label();
            this.buttonAdobe = new System.Windows.Forms.Button();
            this.labelAdobe = new System.Windows.Forms.Label();
            this.listViewFeatures = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.btnUpgrade = new System.Windows.Forms.Button();
            this.tbUpgradeDetail = new System.Windows.Forms.TextBox();
            this.btnReleaseNotes = new System.Windows.Forms.Button();
            this.btnSupport = new System.Windows.Forms.Button();
            this.panel0 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPoll = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbAuto = new System.Windows.Forms.CheckBox();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelRegisteredTo = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelApplicationVersion = new System.Windows.Forms.Label();
            this.labelApplicationName = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ctlSupport1 = new TechSupport.ctlSupport();
            this.panel0.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonManual
            // 
            this.buttonManual.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonManual.BackgroundImage")));
            this.buttonManual.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonManual.Location = new System.Drawing.Point(26, 285);
            this.buttonManual.Name = "buttonManual";
            this.buttonManual.Size = new System.Drawing.Size(78, 78);
            this.buttonManual.TabIndex = 33;
            this.buttonManual.UseVisualStyleBackColor = true;
            this.buttonManual.Click += new System.EventHandler(this.buttonManual_Click);
            // 
            // labelManual
            // 
            this.labelManual.AutoSize = true;
            this.labelManual.Location = new System.Drawing.Point(31, 377);
            this.labelManual.Name = "labelManual";
            this.labelManual.Size = new System.Drawing.Size(68, 13);
            this.labelManual.TabIndex = 34;
            this.labelManual.Text = "View Manual";
            // 
            // buttonWebSupport
            // 
            this.buttonWebSupport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonWebSupport.BackgroundImage")));
            this.buttonWebSupport.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonWebSupport.Location = new System.Drawing.Point(246, 285);
            this.buttonWebSupport.Name = "buttonWebSupport";
            this.buttonWebSupport.Size = new System.Drawing.Size(78, 78);
            this.buttonWebSupport.TabIndex = 35;
            this.buttonWebSupport.UseVisualStyleBackColor = true;
            this.buttonWebSupport.Click += new System.EventHandler(this.buttonWebSupport_Click);
            // 
            // labelWebSupport
            // 
            this.labelWebSupport.AutoSize = true;
            this.labelWebSupport.Location = new System.Drawing.Point(251, 377);
            this.labelWebSupport.Name = "labelWebSupport";
            this.labelWebSupport.Size = new System.Drawing.Size(70, 13);
            this.labelWebSupport.TabIndex = 36;
            this.labelWebSupport.Text = "Web Support";
            // 
            // buttonAdobe
            // 
            this.buttonAdobe.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAdobe.BackgroundImage")));
            this.buttonAdobe.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAdobe.Location = new System.Drawing.Point(451, 285);
            this.buttonAdobe.Name = "buttonAdobe";
            this.buttonAdobe.Size = new System.Drawing.Size(78, 78);
            this.buttonAdobe.TabIndex = 37;
            this.buttonAdobe.UseVisualStyleBackColor = true;
            this.buttonAdobe.Click += new System.EventHandler(this.buttonAdobe_Click);
            // 
            // labelAdobe
            // 
            this.labelAdobe.AutoSize = true;
            this.labelAdobe.Location = new System.Drawing.Point(448, 377);
            this.labelAdobe.Name = "labelAdobe";
            this.labelAdobe.Size = new System.Drawing.Size(44, 13);
            this.labelAdobe.TabIndex = 38;
            this.labelAdobe.Text = "Adobe网站";
            // 
            // listViewFeatures
            // 
            this.listViewFeatures.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader3,
            this.columnHeader2});
            this.listViewFeatures.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3});
            this.listViewFeatures.Location = new System.Drawing.Point(23, 126);
            this.listViewFeatures.Name = "listViewFeatures";
            this.listViewFeatures.Size = new System.Drawing.Size(571, 130);
            this.listViewFeatures.TabIndex = 48;
            this.listViewFeatures.UseCompatibleStateImageBehavior = false;
            this.listViewFeatures.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Feature Name";
            this.columnHeader1.Width = 169;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Status";
            this.columnHeader3.Width = 100;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Valid Until";
            this.columnHeader2.Width = 200;
            // 
            // btnUpgrade
            // 
            this.btnUpgrade.Location = new System.Drawing.Point(451, 462);
            this.btnUpgrade.Name = "btnUpgrade";
            this.btnUpgrade.Size = new System.Drawing.Size(134, 26);
            this.btnUpgrade.TabIndex = 55;
            this.btnUpgrade.Text = "Install Upgrade";
            this.btnUpgrade.UseVisualStyleBackColor = true;
            this.btnUpgrade.Click += new System.EventHandler(this.btnUpgrade_Click);
            // 
            // tbUpgradeDetail
            // 
            this.tbUpgradeDetail.Location = new System.Drawing.Point(23, 423);
            this.tbUpgradeDetail.Multiline = true;
            this.tbUpgradeDetail.Name = "tbUpgradeDetail";
            this.tbUpgradeDetail.ReadOnly = true;
            this.tbUpgradeDetail.Size = new System.Drawing.Size(368, 65);
            this.tbUpgradeDetail.TabIndex = 56;
            // 
            // btnReleaseNotes
            // 
            this.btnReleaseNotes.Location = new System.Drawing.Point(451, 423);
            this.btnReleaseNotes.Name = "btnReleaseNotes";
            this.btnReleaseNotes.Size = new System.Drawing.Size(134, 26);
            this.btnReleaseNotes.TabIndex = 57;
            this.btnReleaseNotes.Text = "View Release Notes";
            this.btnReleaseNotes.UseVisualStyleBackColor = true;
            this.btnReleaseNotes.Click += new System.EventHandler(this.btnReleaseNotes_Click);
            // 
            // btnSupport
            // 
            this.btnSupport.Location = new System.Drawing.Point(319, 28);
            this.btnSupport.Name = "btnSupport";
            this.btnSupport.Size = new System.Drawing.Size(134, 38);
            this.btnSupport.TabIndex = 58;
            this.btnSupport.Text = "Contact Technical Support";
            this.btnSupport.UseVisualStyleBackColor = true;
            this.btnSupport.Click += new System.EventHandler(this.btnSupport_Click);
            // 
            // panel0
            // 
            this.panel0.AutoSize = true;
            this.panel0.Controls.Add(this.panel1);
            this.panel0.Controls.Add(this.panel2);
            this.panel0.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel0.Location = new System.Drawing.Point(0, 0);
            this.panel0.Name = "panel0";
            this.panel0.Size = new System.Drawing.Size(837, 697);
            this.panel0.TabIndex = 59;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.btnPoll);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.tbUpgradeDetail);
            this.panel1.Controls.Add(this.btnReleaseNotes);
            this.panel1.Controls.Add(this.btnUpgrade);
            this.panel1.Controls.Add(this.btnSupport);
            this.panel1.Controls.Add(this.labelRegisteredTo);
            this.panel1.Controls.Add(this.labelCopyright);
            this.panel1.Controls.Add(this.labelApplicationVersion);
            this.panel1.Controls.Add(this.listViewFeatures);
            this.panel1.Controls.Add(this.labelAdobe);
            this.panel1.Controls.Add(this.labelApplicationName);
            this.panel1.Controls.Add(this.buttonAdobe);
            this.panel1.Controls.Add(this.buttonManual);
            this.panel1.Controls.Add(this.labelWebSupport);
            this.panel1.Controls.Add(this.labelManual);
            this.panel1.Controls.Add(this.buttonWebSupport);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(763, 697);
            this.panel1.TabIndex = 59;
            // 
            // btnPoll
            // 
            this.btnPoll.Location = new System.Drawing.Point(451, 504);
            this.btnPoll.Name = "btnPoll";
            this.btnPoll.Size = new System.Drawing.Size(134, 26);
            this.btnPoll.TabIndex = 61;
            this.btnPoll.Text = "Poll Website now";
            this.btnPoll.UseVisualStyleBackColor = true;
            this.btnPoll.Click += new System.EventHandler(this.btnPoll_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbAuto);
            this.groupBox1.Controls.Add(this.cbLanguage);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(604, 285);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(156, 263);
            this.groupBox1.TabIndex = 59;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Override language";
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // cbAuto
            // 
            this.cbAuto.AutoSize = true;
            this.cbAuto.Location = new System.Drawing.Point(24, 88);
            this.cbAuto.Name = "cbAuto";
            this.cbAuto.Size = new System.Drawing.Size(48, 17);
            this.cbAuto.TabIndex = 7;
            this.cbAuto.Text = "Auto";
            this.cbAuto.UseVisualStyleBackColor = true;
            this.cbAuto.CheckedChanged += new System.EventHandler(this.cbAuto_CheckedChanged);
            // 
            // cbLanguage
            // 
            this.cbLanguage.FormattingEnabled = true;
            this.cbLanguage.Location = new System.Drawing.Point(24, 47);
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.Size = new System.Drawing.Size(121, 21);
            this.cbLanguage.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 219);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(144, 41);
            this.label2.TabIndex = 5;
            this.label2.Text = "Restart CubPC for selection to take effect";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 91);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 58;
            this.label1.Text = "Registered to:";
            // 
            // labelRegisteredTo
            // 
            this.labelRegisteredTo.AutoSize = true;
            this.labelRegisteredTo.Location = new System.Drawing.Point(177, 91);
            this.labelRegisteredTo.Name = "labelRegisteredTo";
            this.labelRegisteredTo.Size = new System.Drawing.Size(93, 13);
            this.labelRegisteredTo.TabIndex = 57;
            this.labelRegisteredTo.Text = "labelRegisteredTo";
            // 
            // labelCopyright
            // 
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.Location = new System.Drawing.Point(21, 68);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(73, 13);
            this.labelCopyright.TabIndex = 56;
            this.labelCopyright.Text = "labelCopyright";
            // 
            // labelApplicationVersion
            // 
            this.labelApplicationVersion.AutoSize = true;
            this.labelApplicationVersion.Location = new System.Drawing.Point(21, 41);
            this.labelApplicationVersion.Name = "labelApplicationVersion";
            this.labelApplicationVersion.Size = new System.Drawing.Size(116, 13);
            this.labelApplicationVersion.TabIndex = 55;
            this.labelApplicationVersion.Text = "labelApplicationVersion";
            // 
            // labelApplicationName
            // 
            this.labelApplicationName.AutoSize = true;
            this.labelApplicationName.Location = new System.Drawing.Point(21, 16);
            this.labelApplicationName.Name = "labelApplicationName";
            this.labelApplicationName.Size = new System.Drawing.Size(109, 13);
            this.labelApplicationName.TabIndex = 54;
            this.labelApplicationName.Text = "labelApplicationName";
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.Controls.Add(this.ctlSupport1);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(834, 697);
            this.panel2.TabIndex = 59;
            // 
            // ctlSupport1
            // 
            this.ctlSupport1.AutoSize = true;
            this.ctlSupport1.Dock = System.Windows.Forms.DockStyle.Left;
            this.ctlSupport1.Location = new System.Drawing.Point(0, 0);
            this.ctlSupport1.Name = "ctlSupport1";
            this.ctlSupport1.SendTo = null;
            this.ctlSupport1.Size = new System.Drawing.Size(754, 697);
            this.ctlSupport1.TabIndex = 0;
            // 
            // CtlHelp
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.panel0);
            this.Name = "CtlHelp";
            this.Size = new System.Drawing.Size(837, 697);
            this.Load += new System.EventHandler(this.CtlHelp_Load);
            this.panel0.ResumeLayout(false);
            this.panel0.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonManual;
        private System.Windows.Forms.Label labelManual;
        private System.Windows.Forms.Button buttonWebSupport;
        private System.Windows.Forms.Label labelWebSupport;
        private System.Windows.Forms.Button buttonAdobe;
        private System.Windows.Forms.Label labelAdobe;
        private System.Windows.Forms.ListView listViewFeatures;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Button btnUpgrade;
        private System.Windows.Forms.TextBox tbUpgradeDetail;
        private System.Windows.Forms.Button btnReleaseNotes;
        private System.Windows.Forms.Button btnSupport;
        private System.Windows.Forms.Panel panel0;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelRegisteredTo;
        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.Label labelApplicationVersion;
        private System.Windows.Forms.Label labelApplicationName;
        private System.Windows.Forms.Panel panel2;
        private TechSupport.ctlSupport ctlSupport1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnPoll;
        private System.Windows.Forms.ComboBox cbLanguage;
        private System.Windows.Forms.CheckBox cbAuto;
    }
}
