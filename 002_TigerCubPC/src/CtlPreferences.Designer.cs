namespace TigerCubPC
{
    partial class CtlPreferences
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
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxActions = new System.Windows.Forms.GroupBox();
            this.cbExportCSV = new System.Windows.Forms.CheckBox();
            this.labelExportFolder = new System.Windows.Forms.Label();
            this.tbExportFolder = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.cbDeleteData = new System.Windows.Forms.CheckBox();
            this.cbUpgrade = new System.Windows.Forms.CheckBox();
            this.cbSyncClock = new System.Windows.Forms.CheckBox();
            this.cbBumpTest = new System.Windows.Forms.CheckBox();
            this.cbRecalibrateAfterBump = new System.Windows.Forms.CheckBox();
            this.cbRecalibrate = new System.Windows.Forms.CheckBox();
            this.groupBoxBump = new System.Windows.Forms.GroupBox();
            this.labelBumpMin = new System.Windows.Forms.Label();
            this.udBumpMin = new System.Windows.Forms.NumericUpDown();
            this.labelBumpMax = new System.Windows.Forms.Label();
            this.udBumpMax = new System.Windows.Forms.NumericUpDown();
            this.labelBumpTime = new System.Windows.Forms.Label();
            this.udBumpTime = new System.Windows.Forms.NumericUpDown();
            this.groupBoxGas = new System.Windows.Forms.GroupBox();
            this.labelZeroGas = new System.Windows.Forms.Label();
            this.cbZeroGas = new System.Windows.Forms.ComboBox();
            this.labelSpanGas = new System.Windows.Forms.Label();
            this.cbSpanGas = new System.Windows.Forms.ComboBox();
            this.groupBoxPurge = new System.Windows.Forms.GroupBox();
            this.labelZeroPurge = new System.Windows.Forms.Label();
            this.udZeroPurge = new System.Windows.Forms.NumericUpDown();
            this.labelSpanPurge = new System.Windows.Forms.Label();
            this.udSpanPurge = new System.Windows.Forms.NumericUpDown();
            this.labelBumpPurge = new System.Windows.Forms.Label();
            this.udBumpPurge = new System.Windows.Forms.NumericUpDown();
            this.labelBumpDelay = new System.Windows.Forms.Label();
            this.udBumpDelay = new System.Windows.Forms.NumericUpDown();
            this.groupBoxHistory = new System.Windows.Forms.GroupBox();
            this.cbHistoryAge = new System.Windows.Forms.CheckBox();
            this.udHistoryAge = new System.Windows.Forms.NumericUpDown();
            this.groupBoxCalibration = new System.Windows.Forms.GroupBox();
            this.labelCalibrationAge = new System.Windows.Forms.Label();
            this.udCalibrationAge = new System.Windows.Forms.NumericUpDown();
            this.groupBoxT90 = new System.Windows.Forms.GroupBox();
            this.cbDoT90Test = new System.Windows.Forms.CheckBox();
            this.labelT90Min = new System.Windows.Forms.Label();
            this.udT90Min = new System.Windows.Forms.NumericUpDown();
            this.labelT90Max = new System.Windows.Forms.Label();
            this.udT90Max = new System.Windows.Forms.NumericUpDown();
            this.groupBoxActions.SuspendLayout();
            this.groupBoxBump.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udBumpMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBumpMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBumpTime)).BeginInit();
            this.groupBoxGas.SuspendLayout();
            this.groupBoxPurge.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udZeroPurge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udSpanPurge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBumpPurge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBumpDelay)).BeginInit();
            this.groupBoxHistory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udHistoryAge)).BeginInit();
            this.groupBoxCalibration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udCalibrationAge)).BeginInit();
            this.groupBoxT90.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udT90Min)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udT90Max)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxActions
            // 
            this.groupBoxActions.Controls.Add(this.cbExportCSV);
            this.groupBoxActions.Controls.Add(this.labelExportFolder);
            this.groupBoxActions.Controls.Add(this.tbExportFolder);
            this.groupBoxActions.Controls.Add(this.btnBrowse);
            this.groupBoxActions.Controls.Add(this.cbDeleteData);
            this.groupBoxActions.Controls.Add(this.cbUpgrade);
            this.groupBoxActions.Controls.Add(this.cbSyncClock);
            this.groupBoxActions.Controls.Add(this.cbBumpTest);
            this.groupBoxActions.Controls.Add(this.cbRecalibrateAfterBump);
            this.groupBoxActions.Controls.Add(this.cbRecalibrate);
            this.groupBoxActions.Location = new System.Drawing.Point(12, 12);
            this.groupBoxActions.Name = "groupBoxActions";
            this.groupBoxActions.Size = new System.Drawing.Size(430, 245);
            this.groupBoxActions.TabStop = false;
            this.groupBoxActions.Text = "Actions on Dock";
            // 
            // groupBoxBump
            // 
            this.groupBoxBump.Controls.Add(this.labelBumpMin);
            this.groupBoxBump.Controls.Add(this.udBumpMin);
            this.groupBoxBump.Controls.Add(this.labelBumpMax);
            this.groupBoxBump.Controls.Add(this.udBumpMax);
            this.groupBoxBump.Controls.Add(this.labelBumpTime);
            this.groupBoxBump.Controls.Add(this.udBumpTime);
            this.groupBoxBump.Location = new System.Drawing.Point(460, 12);
            this.groupBoxBump.Name = "groupBoxBump";
            this.groupBoxBump.Size = new System.Drawing.Size(300, 110);
            this.groupBoxBump.TabStop = false;
            this.groupBoxBump.Text = "Bump Test";
            // 
            // groupBoxGas
            // 
            this.groupBoxGas.Controls.Add(this.labelZeroGas);
            this.groupBoxGas.Controls.Add(this.cbZeroGas);
            this.groupBoxGas.Controls.Add(this.labelSpanGas);
            this.groupBoxGas.Controls.Add(this.cbSpanGas);
            this.groupBoxGas.Location = new System.Drawing.Point(460, 130);
            this.groupBoxGas.Name = "groupBoxGas";
            this.groupBoxGas.Size = new System.Drawing.Size(300, 85);
            this.groupBoxGas.TabStop = false;
            this.groupBoxGas.Text = "Gas Connection";
            // 
            // groupBoxPurge
            // 
            this.groupBoxPurge.Controls.Add(this.labelZeroPurge);
            this.groupBoxPurge.Controls.Add(this.udZeroPurge);
            this.groupBoxPurge.Controls.Add(this.labelSpanPurge);
            this.groupBoxPurge.Controls.Add(this.udSpanPurge);
            this.groupBoxPurge.Controls.Add(this.labelBumpPurge);
            this.groupBoxPurge.Controls.Add(this.udBumpPurge);
            this.groupBoxPurge.Controls.Add(this.labelBumpDelay);
            this.groupBoxPurge.Controls.Add(this.udBumpDelay);
            this.groupBoxPurge.Location = new System.Drawing.Point(460, 223);
            this.groupBoxPurge.Name = "groupBoxPurge";
            this.groupBoxPurge.Size = new System.Drawing.Size(300, 135);
            this.groupBoxPurge.TabStop = false;
            this.groupBoxPurge.Text = "Purge (seconds)";
            // 
            // groupBoxHistory
            // 
            this.groupBoxHistory.Controls.Add(this.cbHistoryAge);
            this.groupBoxHistory.Controls.Add(this.udHistoryAge);
            this.groupBoxHistory.Location = new System.Drawing.Point(12, 265);
            this.groupBoxHistory.Name = "groupBoxHistory";
            this.groupBoxHistory.Size = new System.Drawing.Size(430, 60);
            this.groupBoxHistory.TabStop = false;
            this.groupBoxHistory.Text = "History";
            // 
            // groupBoxCalibration
            // 
            this.groupBoxCalibration.Controls.Add(this.labelCalibrationAge);
            this.groupBoxCalibration.Controls.Add(this.udCalibrationAge);
            this.groupBoxCalibration.Location = new System.Drawing.Point(12, 333);
            this.groupBoxCalibration.Name = "groupBoxCalibration";
            this.groupBoxCalibration.Size = new System.Drawing.Size(430, 60);
            this.groupBoxCalibration.TabStop = false;
            this.groupBoxCalibration.Text = "Calibration";
            // 
            // groupBoxT90
            // 
            this.groupBoxT90.Controls.Add(this.cbDoT90Test);
            this.groupBoxT90.Controls.Add(this.labelT90Min);
            this.groupBoxT90.Controls.Add(this.udT90Min);
            this.groupBoxT90.Controls.Add(this.labelT90Max);
            this.groupBoxT90.Controls.Add(this.udT90Max);
            this.groupBoxT90.Location = new System.Drawing.Point(460, 366);
            this.groupBoxT90.Name = "groupBoxT90";
            this.groupBoxT90.Size = new System.Drawing.Size(300, 110);
            this.groupBoxT90.TabStop = false;
            this.groupBoxT90.Text = "T90 Test";
            // 
            // cbExportCSV
            // 
            this.cbExportCSV.AutoSize = true;
            this.cbExportCSV.Tag = "ExportCSV";
            this.cbExportCSV.UseVisualStyleBackColor = true;
            this.cbExportCSV.Location = new System.Drawing.Point(15, 24);
            this.cbExportCSV.Name = "cbExportCSV";
            this.cbExportCSV.TabIndex = 0;
            this.cbExportCSV.Text = "Excel CSV";
            this.cbExportCSV.CheckedChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelExportFolder
            // 
            this.labelExportFolder.AutoSize = true;
            this.labelExportFolder.Location = new System.Drawing.Point(32, 53);
            this.labelExportFolder.Name = "labelExportFolder";
            this.labelExportFolder.TabIndex = 1;
            this.labelExportFolder.Text = "Export Folder";
            // 
            // tbExportFolder
            // 
            this.tbExportFolder.Tag = "ExportCSVFolder";
            this.tbExportFolder.Location = new System.Drawing.Point(120, 50);
            this.tbExportFolder.Name = "tbExportFolder";
            this.tbExportFolder.Size = new System.Drawing.Size(200, 20);
            this.tbExportFolder.TabIndex = 2;
            this.tbExportFolder.TextChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // btnBrowse
            // 
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Location = new System.Drawing.Point(326, 48);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(85, 23);
            this.btnBrowse.TabIndex = 3;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // cbDeleteData
            // 
            this.cbDeleteData.AutoSize = true;
            this.cbDeleteData.Tag = "DeleteData";
            this.cbDeleteData.UseVisualStyleBackColor = true;
            this.cbDeleteData.Location = new System.Drawing.Point(15, 80);
            this.cbDeleteData.Name = "cbDeleteData";
            this.cbDeleteData.TabIndex = 4;
            this.cbDeleteData.Text = "Clear Store";
            this.cbDeleteData.CheckedChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // cbUpgrade
            // 
            this.cbUpgrade.AutoSize = true;
            this.cbUpgrade.Tag = "Upgrade";
            this.cbUpgrade.UseVisualStyleBackColor = true;
            this.cbUpgrade.Location = new System.Drawing.Point(15, 106);
            this.cbUpgrade.Name = "cbUpgrade";
            this.cbUpgrade.TabIndex = 5;
            this.cbUpgrade.Text = "Upgrade";
            this.cbUpgrade.CheckedChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // cbSyncClock
            // 
            this.cbSyncClock.AutoSize = true;
            this.cbSyncClock.Tag = "SyncClock";
            this.cbSyncClock.UseVisualStyleBackColor = true;
            this.cbSyncClock.Location = new System.Drawing.Point(15, 132);
            this.cbSyncClock.Name = "cbSyncClock";
            this.cbSyncClock.TabIndex = 6;
            this.cbSyncClock.Text = "Synchronise Clock";
            this.cbSyncClock.CheckedChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // cbBumpTest
            // 
            this.cbBumpTest.AutoSize = true;
            this.cbBumpTest.Tag = "BumpTest";
            this.cbBumpTest.UseVisualStyleBackColor = true;
            this.cbBumpTest.Location = new System.Drawing.Point(15, 158);
            this.cbBumpTest.Name = "cbBumpTest";
            this.cbBumpTest.TabIndex = 7;
            this.cbBumpTest.Text = "Bump Test";
            this.cbBumpTest.CheckedChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // cbRecalibrateAfterBump
            // 
            this.cbRecalibrateAfterBump.AutoSize = true;
            this.cbRecalibrateAfterBump.Tag = "RecalibrateAfterBump";
            this.cbRecalibrateAfterBump.UseVisualStyleBackColor = true;
            this.cbRecalibrateAfterBump.Location = new System.Drawing.Point(15, 184);
            this.cbRecalibrateAfterBump.Name = "cbRecalibrateAfterBump";
            this.cbRecalibrateAfterBump.TabIndex = 8;
            this.cbRecalibrateAfterBump.Text = "Recalibrate after a failed Bump Test";
            this.cbRecalibrateAfterBump.CheckedChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // cbRecalibrate
            // 
            this.cbRecalibrate.AutoSize = true;
            this.cbRecalibrate.Tag = "Recalibrate";
            this.cbRecalibrate.UseVisualStyleBackColor = true;
            this.cbRecalibrate.Location = new System.Drawing.Point(15, 210);
            this.cbRecalibrate.Name = "cbRecalibrate";
            this.cbRecalibrate.TabIndex = 9;
            this.cbRecalibrate.Text = "Recalibrate";
            this.cbRecalibrate.CheckedChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelBumpMin
            // 
            this.labelBumpMin.AutoSize = true;
            this.labelBumpMin.Location = new System.Drawing.Point(15, 26);
            this.labelBumpMin.Name = "labelBumpMin";
            this.labelBumpMin.TabIndex = 10;
            this.labelBumpMin.Text = "Minimum %";
            // 
            // udBumpMin
            // 
            this.udBumpMin.DecimalPlaces = 1;
            this.udBumpMin.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.udBumpMin.Tag = "BumpTestMin";
            this.udBumpMin.Location = new System.Drawing.Point(200, 24);
            this.udBumpMin.Name = "udBumpMin";
            this.udBumpMin.Size = new System.Drawing.Size(80, 20);
            this.udBumpMin.TabIndex = 11;
            this.udBumpMin.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelBumpMax
            // 
            this.labelBumpMax.AutoSize = true;
            this.labelBumpMax.Location = new System.Drawing.Point(15, 52);
            this.labelBumpMax.Name = "labelBumpMax";
            this.labelBumpMax.TabIndex = 12;
            this.labelBumpMax.Text = "Maximum %";
            // 
            // udBumpMax
            // 
            this.udBumpMax.DecimalPlaces = 1;
            this.udBumpMax.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.udBumpMax.Tag = "BumpTestMax";
            this.udBumpMax.Location = new System.Drawing.Point(200, 50);
            this.udBumpMax.Name = "udBumpMax";
            this.udBumpMax.Size = new System.Drawing.Size(80, 20);
            this.udBumpMax.TabIndex = 13;
            this.udBumpMax.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelBumpTime
            // 
            this.labelBumpTime.AutoSize = true;
            this.labelBumpTime.Location = new System.Drawing.Point(15, 78);
            this.labelBumpTime.Name = "labelBumpTime";
            this.labelBumpTime.TabIndex = 14;
            this.labelBumpTime.Text = "Time (seconds)";
            // 
            // udBumpTime
            // 
            this.udBumpTime.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.udBumpTime.Tag = "BumpTestTime";
            this.udBumpTime.Location = new System.Drawing.Point(200, 76);
            this.udBumpTime.Name = "udBumpTime";
            this.udBumpTime.Size = new System.Drawing.Size(80, 20);
            this.udBumpTime.TabIndex = 15;
            this.udBumpTime.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelZeroGas
            // 
            this.labelZeroGas.AutoSize = true;
            this.labelZeroGas.Location = new System.Drawing.Point(15, 26);
            this.labelZeroGas.Name = "labelZeroGas";
            this.labelZeroGas.TabIndex = 16;
            this.labelZeroGas.Text = "Zero Gas";
            // 
            // cbZeroGas
            // 
            this.cbZeroGas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbZeroGas.FormattingEnabled = true;
            this.cbZeroGas.Tag = "ZeroGasConnection";
            this.cbZeroGas.Location = new System.Drawing.Point(200, 23);
            this.cbZeroGas.Name = "cbZeroGas";
            this.cbZeroGas.Size = new System.Drawing.Size(80, 21);
            this.cbZeroGas.TabIndex = 17;
            this.cbZeroGas.SelectedIndexChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelSpanGas
            // 
            this.labelSpanGas.AutoSize = true;
            this.labelSpanGas.Location = new System.Drawing.Point(15, 54);
            this.labelSpanGas.Name = "labelSpanGas";
            this.labelSpanGas.TabIndex = 18;
            this.labelSpanGas.Text = "Span Gas";
            // 
            // cbSpanGas
            // 
            this.cbSpanGas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSpanGas.FormattingEnabled = true;
            this.cbSpanGas.Tag = "SpanGasConnection";
            this.cbSpanGas.Location = new System.Drawing.Point(200, 51);
            this.cbSpanGas.Name = "cbSpanGas";
            this.cbSpanGas.Size = new System.Drawing.Size(80, 21);
            this.cbSpanGas.TabIndex = 19;
            this.cbSpanGas.SelectedIndexChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelZeroPurge
            // 
            this.labelZeroPurge.AutoSize = true;
            this.labelZeroPurge.Location = new System.Drawing.Point(15, 26);
            this.labelZeroPurge.Name = "labelZeroPurge";
            this.labelZeroPurge.TabIndex = 20;
            this.labelZeroPurge.Text = "Zero";
            // 
            // udZeroPurge
            // 
            this.udZeroPurge.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.udZeroPurge.Tag = "ZeroPurgeTime";
            this.udZeroPurge.Location = new System.Drawing.Point(200, 24);
            this.udZeroPurge.Name = "udZeroPurge";
            this.udZeroPurge.Size = new System.Drawing.Size(80, 20);
            this.udZeroPurge.TabIndex = 21;
            this.udZeroPurge.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelSpanPurge
            // 
            this.labelSpanPurge.AutoSize = true;
            this.labelSpanPurge.Location = new System.Drawing.Point(15, 52);
            this.labelSpanPurge.Name = "labelSpanPurge";
            this.labelSpanPurge.TabIndex = 22;
            this.labelSpanPurge.Text = "Span";
            // 
            // udSpanPurge
            // 
            this.udSpanPurge.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.udSpanPurge.Tag = "SpanPurgeTime";
            this.udSpanPurge.Location = new System.Drawing.Point(200, 50);
            this.udSpanPurge.Name = "udSpanPurge";
            this.udSpanPurge.Size = new System.Drawing.Size(80, 20);
            this.udSpanPurge.TabIndex = 23;
            this.udSpanPurge.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelBumpPurge
            // 
            this.labelBumpPurge.AutoSize = true;
            this.labelBumpPurge.Location = new System.Drawing.Point(15, 78);
            this.labelBumpPurge.Name = "labelBumpPurge";
            this.labelBumpPurge.TabIndex = 24;
            this.labelBumpPurge.Text = "Bump Test";
            // 
            // udBumpPurge
            // 
            this.udBumpPurge.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.udBumpPurge.Tag = "BumpPurgeTime";
            this.udBumpPurge.Location = new System.Drawing.Point(200, 76);
            this.udBumpPurge.Name = "udBumpPurge";
            this.udBumpPurge.Size = new System.Drawing.Size(80, 20);
            this.udBumpPurge.TabIndex = 25;
            this.udBumpPurge.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelBumpDelay
            // 
            this.labelBumpDelay.AutoSize = true;
            this.labelBumpDelay.Location = new System.Drawing.Point(15, 104);
            this.labelBumpDelay.Name = "labelBumpDelay";
            this.labelBumpDelay.TabIndex = 26;
            this.labelBumpDelay.Text = "Bump Delay";
            // 
            // udBumpDelay
            // 
            this.udBumpDelay.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.udBumpDelay.Tag = "BumpDelayTime";
            this.udBumpDelay.Location = new System.Drawing.Point(200, 102);
            this.udBumpDelay.Name = "udBumpDelay";
            this.udBumpDelay.Size = new System.Drawing.Size(80, 20);
            this.udBumpDelay.TabIndex = 27;
            this.udBumpDelay.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // cbHistoryAge
            // 
            this.cbHistoryAge.AutoSize = true;
            this.cbHistoryAge.Tag = "HistoryAgeEnable";
            this.cbHistoryAge.UseVisualStyleBackColor = true;
            this.cbHistoryAge.Location = new System.Drawing.Point(15, 26);
            this.cbHistoryAge.Name = "cbHistoryAge";
            this.cbHistoryAge.TabIndex = 28;
            this.cbHistoryAge.Text = "Delete history older than (days)";
            this.cbHistoryAge.CheckedChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // udHistoryAge
            // 
            this.udHistoryAge.Maximum = new decimal(new int[] {
            3650,
            0,
            0,
            0});
            this.udHistoryAge.Tag = "HistoryAge";
            this.udHistoryAge.Location = new System.Drawing.Point(330, 24);
            this.udHistoryAge.Name = "udHistoryAge";
            this.udHistoryAge.Size = new System.Drawing.Size(80, 20);
            this.udHistoryAge.TabIndex = 29;
            this.udHistoryAge.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelCalibrationAge
            // 
            this.labelCalibrationAge.AutoSize = true;
            this.labelCalibrationAge.Location = new System.Drawing.Point(15, 28);
            this.labelCalibrationAge.Name = "labelCalibrationAge";
            this.labelCalibrationAge.TabIndex = 30;
            this.labelCalibrationAge.Text = "Calibration is current for (hours)";
            // 
            // udCalibrationAge
            // 
            this.udCalibrationAge.Maximum = new decimal(new int[] {
            8760,
            0,
            0,
            0});
            this.udCalibrationAge.Tag = "CalibrationAgeHours";
            this.udCalibrationAge.Location = new System.Drawing.Point(330, 24);
            this.udCalibrationAge.Name = "udCalibrationAge";
            this.udCalibrationAge.Size = new System.Drawing.Size(80, 20);
            this.udCalibrationAge.TabIndex = 31;
            this.udCalibrationAge.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // cbDoT90Test
            // 
            this.cbDoT90Test.AutoSize = true;
            this.cbDoT90Test.Tag = "DoT90Test";
            this.cbDoT90Test.UseVisualStyleBackColor = true;
            this.cbDoT90Test.Location = new System.Drawing.Point(15, 24);
            this.cbDoT90Test.Name = "cbDoT90Test";
            this.cbDoT90Test.TabIndex = 32;
            this.cbDoT90Test.Text = "Do T90 Test";
            this.cbDoT90Test.CheckedChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelT90Min
            // 
            this.labelT90Min.AutoSize = true;
            this.labelT90Min.Location = new System.Drawing.Point(15, 52);
            this.labelT90Min.Name = "labelT90Min";
            this.labelT90Min.TabIndex = 33;
            this.labelT90Min.Text = "Minimum time (seconds)";
            // 
            // udT90Min
            // 
            this.udT90Min.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.udT90Min.Tag = "T90TestMinTime";
            this.udT90Min.Location = new System.Drawing.Point(200, 50);
            this.udT90Min.Name = "udT90Min";
            this.udT90Min.Size = new System.Drawing.Size(80, 20);
            this.udT90Min.TabIndex = 34;
            this.udT90Min.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // labelT90Max
            // 
            this.labelT90Max.AutoSize = true;
            this.labelT90Max.Location = new System.Drawing.Point(15, 78);
            this.labelT90Max.Name = "labelT90Max";
            this.labelT90Max.TabIndex = 35;
            this.labelT90Max.Text = "Maximum time (seconds)";
            // 
            // udT90Max
            // 
            this.udT90Max.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.udT90Max.Tag = "T90TestMaxTime";
            this.udT90Max.Location = new System.Drawing.Point(200, 76);
            this.udT90Max.Name = "udT90Max";
            this.udT90Max.Size = new System.Drawing.Size(80, 20);
            this.udT90Max.TabIndex = 36;
            this.udT90Max.ValueChanged += new System.EventHandler(this.Preference_Changed);
            // 
            // CtlPreferences
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBoxActions);
            this.Controls.Add(this.groupBoxBump);
            this.Controls.Add(this.groupBoxGas);
            this.Controls.Add(this.groupBoxPurge);
            this.Controls.Add(this.groupBoxHistory);
            this.Controls.Add(this.groupBoxCalibration);
            this.Controls.Add(this.groupBoxT90);
            this.Name = "CtlPreferences";
            this.Size = new System.Drawing.Size(902, 592);
            this.groupBoxActions.ResumeLayout(false);
            this.groupBoxActions.PerformLayout();
            this.groupBoxBump.ResumeLayout(false);
            this.groupBoxBump.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udBumpMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBumpMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBumpTime)).EndInit();
            this.groupBoxGas.ResumeLayout(false);
            this.groupBoxGas.PerformLayout();
            this.groupBoxPurge.ResumeLayout(false);
            this.groupBoxPurge.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udZeroPurge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udSpanPurge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBumpPurge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udBumpDelay)).EndInit();
            this.groupBoxHistory.ResumeLayout(false);
            this.groupBoxHistory.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udHistoryAge)).EndInit();
            this.groupBoxCalibration.ResumeLayout(false);
            this.groupBoxCalibration.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udCalibrationAge)).EndInit();
            this.groupBoxT90.ResumeLayout(false);
            this.groupBoxT90.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udT90Min)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udT90Max)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxActions;
        private System.Windows.Forms.CheckBox cbExportCSV;
        private System.Windows.Forms.Label labelExportFolder;
        private System.Windows.Forms.TextBox tbExportFolder;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.CheckBox cbDeleteData;
        private System.Windows.Forms.CheckBox cbUpgrade;
        private System.Windows.Forms.CheckBox cbSyncClock;
        private System.Windows.Forms.CheckBox cbBumpTest;
        private System.Windows.Forms.CheckBox cbRecalibrateAfterBump;
        private System.Windows.Forms.CheckBox cbRecalibrate;
        private System.Windows.Forms.GroupBox groupBoxBump;
        private System.Windows.Forms.Label labelBumpMin;
        private System.Windows.Forms.NumericUpDown udBumpMin;
        private System.Windows.Forms.Label labelBumpMax;
        private System.Windows.Forms.NumericUpDown udBumpMax;
        private System.Windows.Forms.Label labelBumpTime;
        private System.Windows.Forms.NumericUpDown udBumpTime;
        private System.Windows.Forms.GroupBox groupBoxGas;
        private System.Windows.Forms.Label labelZeroGas;
        private System.Windows.Forms.ComboBox cbZeroGas;
        private System.Windows.Forms.Label labelSpanGas;
        private System.Windows.Forms.ComboBox cbSpanGas;
        private System.Windows.Forms.GroupBox groupBoxPurge;
        private System.Windows.Forms.Label labelZeroPurge;
        private System.Windows.Forms.NumericUpDown udZeroPurge;
        private System.Windows.Forms.Label labelSpanPurge;
        private System.Windows.Forms.NumericUpDown udSpanPurge;
        private System.Windows.Forms.Label labelBumpPurge;
        private System.Windows.Forms.NumericUpDown udBumpPurge;
        private System.Windows.Forms.Label labelBumpDelay;
        private System.Windows.Forms.NumericUpDown udBumpDelay;
        private System.Windows.Forms.GroupBox groupBoxHistory;
        private System.Windows.Forms.CheckBox cbHistoryAge;
        private System.Windows.Forms.NumericUpDown udHistoryAge;
        private System.Windows.Forms.GroupBox groupBoxCalibration;
        private System.Windows.Forms.Label labelCalibrationAge;
        private System.Windows.Forms.NumericUpDown udCalibrationAge;
        private System.Windows.Forms.GroupBox groupBoxT90;
        private System.Windows.Forms.CheckBox cbDoT90Test;
        private System.Windows.Forms.Label labelT90Min;
        private System.Windows.Forms.NumericUpDown udT90Min;
        private System.Windows.Forms.Label labelT90Max;
        private System.Windows.Forms.NumericUpDown udT90Max;
    }
}
