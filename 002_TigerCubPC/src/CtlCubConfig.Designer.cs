namespace TigerCubPC
{
    partial class CtlCubConfig
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlCubConfig));
            this.gbSpeaker = new System.Windows.Forms.GroupBox();
            this.cbAlarmLatch = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.cbSoundOnThreshold = new System.Windows.Forms.CheckBox();
            this.cbSoundOnAlarm = new System.Windows.Forms.CheckBox();
            this.cbSoundOnKey = new System.Windows.Forms.CheckBox();
            this.lblSpeakerThresholdMax = new System.Windows.Forms.Label();
            this.lblSpeakerThresholdMin = new System.Windows.Forms.Label();
            this.trackBarSoundVolume = new System.Windows.Forms.TrackBar();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.gbUOM = new System.Windows.Forms.GroupBox();
            this.cbUnits = new System.Windows.Forms.ComboBox();
            this.pbUOM = new System.Windows.Forms.PictureBox();
            this.gbClock = new System.Windows.Forms.GroupBox();
            this.pictureBox39 = new System.Windows.Forms.PictureBox();
            this.cbClockSyncUser = new System.Windows.Forms.CheckBox();
            this.cbClockSync = new System.Windows.Forms.CheckBox();
            this.pictureBox17 = new System.Windows.Forms.PictureBox();
            this.dtpTime = new System.Windows.Forms.DateTimePicker();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.pictureBox14 = new System.Windows.Forms.PictureBox();
            this.gbDatalog = new System.Windows.Forms.GroupBox();
            this.udReadingIntervalSeconds = new System.Windows.Forms.NumericUpDown();
            this.udReadingIntervalMinutes = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox18 = new System.Windows.Forms.PictureBox();
            this.gbCalibration = new System.Windows.Forms.GroupBox();
            this.label15 = new System.Windows.Forms.Label();
            this.labelCalibrationGasId = new System.Windows.Forms.Label();
            this.udCalibrationSPAN1 = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox22 = new System.Windows.Forms.PictureBox();
            this.cbCalibrationGasId = new System.Windows.Forms.ComboBox();
            this.pictureBox21 = new System.Windows.Forms.PictureBox();
            this.gbStartupText = new System.Windows.Forms.GroupBox();
            this.lblSerialNo = new System.Windows.Forms.Label();
            this.pictureBox38 = new System.Windows.Forms.PictureBox();
            this.tbStartupText = new System.Windows.Forms.TextBox();
            this.gbVibrate = new System.Windows.Forms.GroupBox();
            this.rbVibrateOn = new System.Windows.Forms.RadioButton();
            this.rbVibrateOff = new System.Windows.Forms.RadioButton();
            this.pictureBox37 = new System.Windows.Forms.PictureBox();
            this.pictureBox36 = new System.Windows.Forms.PictureBox();
            this.pictureBox35 = new System.Windows.Forms.PictureBox();
            this.gbSendButton = new System.Windows.Forms.GroupBox();
            this.btnErase = new System.Windows.Forms.Button();
            this.buttonSend = new System.Windows.Forms.Button();
            this.gbTWASTEL = new System.Windows.Forms.GroupBox();
            this.rbAGW = new System.Windows.Forms.RadioButton();
            this.rbVME = new System.Windows.Forms.RadioButton();
            this.lblHSGas2 = new System.Windows.Forms.Label();
            this.lbHSGas1 = new System.Windows.Forms.Label();
            this.udTWAAlarm2 = new System.Windows.Forms.NumericUpDown();
            this.udSTELAlarm2 = new System.Windows.Forms.NumericUpDown();
            this.udTWAAlarm = new System.Windows.Forms.NumericUpDown();
            this.rbNIOSH = new System.Windows.Forms.RadioButton();
            this.udSTELAlarm = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.rbOSHA = new System.Windows.Forms.RadioButton();
            this.label8 = new System.Windows.Forms.Label();
            this.rbEH40 = new System.Windows.Forms.RadioButton();
            this.pictureBox44 = new System.Windows.Forms.PictureBox();
            this.grpSensorType = new System.Windows.Forms.GroupBox();
            this.pictureBox41 = new System.Windows.Forms.PictureBox();
            this.cbSensor = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbStealthMode = new System.Windows.Forms.CheckBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.cbPIDGas = new System.Windows.Forms.ComboBox();
            this.gbLamp = new System.Windows.Forms.GroupBox();
            this.rbLamp10p6 = new System.Windows.Forms.RadioButton();
            this.rbLamp10p2 = new System.Windows.Forms.RadioButton();
            this.pictureBox30 = new System.Windows.Forms.PictureBox();
            this.pictureBox29 = new System.Windows.Forms.PictureBox();
            this.pictureBox27 = new System.Windows.Forms.PictureBox();
            this.grpAlarm = new System.Windows.Forms.GroupBox();
            this.lblAlarmGas2 = new System.Windows.Forms.Label();
            this.lblAlarmGas1 = new System.Windows.Forms.Label();
            this.udHighAlarm2 = new System.Windows.Forms.NumericUpDown();
            this.udLowAlarm2 = new System.Windows.Forms.NumericUpDown();
            this.udHighAlarm1 = new System.Windows.Forms.NumericUpDown();
            this.udLowAlarm1 = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbScreen13 = new System.Windows.Forms.CheckBox();
            this.pictureBox10 = new System.Windows.Forms.PictureBox();
            this.cbScreen12 = new System.Windows.Forms.CheckBox();
            this.cbScreen8 = new System.Windows.Forms.CheckBox();
            this.cbScreen7 = new System.Windows.Forms.CheckBox();
            this.cbScreen4 = new System.Windows.Forms.CheckBox();
            this.cbScreen3 = new System.Windows.Forms.CheckBox();
            this.cbScreen2 = new System.Windows.Forms.CheckBox();
            this.cbScreen1 = new System.Windows.Forms.CheckBox();
            this.pictureBox23 = new System.Windows.Forms.PictureBox();
            this.pictureBox13 = new System.Windows.Forms.PictureBox();
            this.pictureBox12 = new System.Windows.Forms.PictureBox();
            this.pictureBox9 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox26 = new System.Windows.Forms.PictureBox();
            this.pictureBox32 = new System.Windows.Forms.PictureBox();
            this.pictureBox33 = new System.Windows.Forms.PictureBox();
            this.pictureBox34 = new System.Windows.Forms.PictureBox();
            this.pictureBox43 = new System.Windows.Forms.PictureBox();
            this.pictureBox45 = new System.Windows.Forms.PictureBox();
            this.pictureBox49 = new System.Windows.Forms.PictureBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnManage = new System.Windows.Forms.Button();
            this.cbHS = new System.Windows.Forms.CheckBox();
            this.cbDatalog = new System.Windows.Forms.CheckBox();
            this.cbSensitivity = new System.Windows.Forms.CheckBox();
            this.pictureBox11 = new System.Windows.Forms.PictureBox();
            this.grpAutoStart = new System.Windows.Forms.GroupBox();
            this.pictureBox16 = new System.Windows.Forms.PictureBox();
            this.cbAutoStart = new System.Windows.Forms.CheckBox();
            this.pictureBox15 = new System.Windows.Forms.PictureBox();
            this.gbSpeaker.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSoundVolume)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.gbUOM.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbUOM)).BeginInit();
            this.gbClock.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox39)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox14)).BeginInit();
            this.gbDatalog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udReadingIntervalSeconds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udReadingIntervalMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox18)).BeginInit();
            this.gbCalibration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udCalibrationSPAN1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox21)).BeginInit();
            this.gbStartupText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox38)).BeginInit();
            this.gbVibrate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox37)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox36)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox35)).BeginInit();
            this.gbSendButton.SuspendLayout();
            this.gbTWASTEL.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udTWAAlarm2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udSTELAlarm2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udTWAAlarm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udSTELAlarm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox44)).BeginInit();
            this.grpSensorType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox41)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.gbLamp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox30)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox29)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox27)).BeginInit();
            this.grpAlarm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udHighAlarm2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udLowAlarm2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udHighAlarm1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udLowAlarm1)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox23)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox26)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox32)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox33)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox34)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox43)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox45)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox49)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).BeginInit();
            this.grpAutoStart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).BeginInit();
            this.SuspendLayout();
            // 
            // gbSpeaker
            // 
            this.gbSpeaker.Controls.Add(this.cbAlarmLatch);
            this.gbSpeaker.Controls.Add(this.label14);
            this.gbSpeaker.Controls.Add(this.cbSoundOnThreshold);
            this.gbSpeaker.Controls.Add(this.cbSoundOnAlarm);
            this.gbSpeaker.Controls.Add(this.cbSoundOnKey);
            this.gbSpeaker.Controls.Add(this.lblSpeakerThresholdMax);
            this.gbSpeaker.Controls.Add(this.lblSpeakerThresholdMin);
            this.gbSpeaker.Controls.Add(this.trackBarSoundVolume);
            this.gbSpeaker.Controls.Add(this.pictureBox8);
            this.gbSpeaker.Controls.Add(this.pictureBox7);
            this.gbSpeaker.Controls.Add(this.pictureBox6);
            this.gbSpeaker.Controls.Add(this.pictureBox1);
            this.gbSpeaker.Location = new System.Drawing.Point(448, 149);
            this.gbSpeaker.Name = "gbSpeaker";
            this.gbSpeaker.Size = new System.Drawing.Size(447, 85);
            this.gbSpeaker.TabIndex = 34;
            this.gbSpeaker.TabStop = false;
            this.gbSpeaker.Text = "Sound";
            // 
            // cbAlarmLatch
            // 
            this.cbAlarmLatch.CheckAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.cbAlarmLatch.Location = new System.Drawing.Point(318, 19);
            this.cbAlarmLatch.Name = "cbAlarmLatch";
            this.cbAlarmLatch.Size = new System.Drawing.Size(51, 52);
            this.cbAlarmLatch.TabIndex = 23;
            this.cbAlarmLatch.Text = "Alarm Latch";
            this.cbAlarmLatch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cbAlarmLatch.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(223, 49);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(41, 13);
            this.label14.TabIndex = 22;
            this.label14.Text = "volume";
            // 
            // cbSoundOnThreshold
            // 
            this.cbSoundOnThreshold.AutoSize = true;
            this.cbSoundOnThreshold.Location = new System.Drawing.Point(133, 57);
            this.cbSoundOnThreshold.Name = "cbSoundOnThreshold";
            this.cbSoundOnThreshold.Size = new System.Drawing.Size(15, 14);
            this.cbSoundOnThreshold.TabIndex = 21;
            this.cbSoundOnThreshold.UseVisualStyleBackColor = true;
            // 
            // cbSoundOnAlarm
            // 
            this.cbSoundOnAlarm.AutoSize = true;
            this.cbSoundOnAlarm.Location = new System.Drawing.Point(95, 57);
            this.cbSoundOnAlarm.Name = "cbSoundOnAlarm";
            this.cbSoundOnAlarm.Size = new System.Drawing.Size(15, 14);
            this.cbSoundOnAlarm.TabIndex = 20;
            this.cbSoundOnAlarm.UseVisualStyleBackColor = true;
            // 
            // cbSoundOnKey
            // 
            this.cbSoundOnKey.AutoSize = true;
            this.cbSoundOnKey.Location = new System.Drawing.Point(56, 57);
            this.cbSoundOnKey.Name = "cbSoundOnKey";
            this.cbSoundOnKey.Size = new System.Drawing.Size(15, 14);
            this.cbSoundOnKey.TabIndex = 19;
            this.cbSoundOnKey.UseVisualStyleBackColor = true;
            // 
            // lblSpeakerThresholdMax
            // 
            this.lblSpeakerThresholdMax.AutoSize = true;
            this.lblSpeakerThresholdMax.Location = new System.Drawing.Point(273, 24);
            this.lblSpeakerThresholdMax.Name = "lblSpeakerThresholdMax";
            this.lblSpeakerThresholdMax.Size = new System.Drawing.Size(27, 13);
            this.lblSpeakerThresholdMax.TabIndex = 18;
            this.lblSpeakerThresholdMax.Text = "Max";
            // 
            // lblSpeakerThresholdMin
            // 
            this.lblSpeakerThresholdMin.AutoSize = true;
            this.lblSpeakerThresholdMin.Location = new System.Drawing.Point(184, 24);
            this.lblSpeakerThresholdMin.Name = "lblSpeakerThresholdMin";
            this.lblSpeakerThresholdMin.Size = new System.Drawing.Size(24, 13);
            this.lblSpeakerThresholdMin.TabIndex = 17;
            this.lblSpeakerThresholdMin.Text = "Min";
            // 
            // trackBarSoundVolume
            // 
            this.trackBarSoundVolume.LargeChange = 1;
            this.trackBarSoundVolume.Location = new System.Drawing.Point(209, 20);
            this.trackBarSoundVolume.Maximum = 3;
            this.trackBarSoundVolume.Name = "trackBarSoundVolume";
            this.trackBarSoundVolume.Size = new System.Drawing.Size(65, 45);
            this.trackBarSoundVolume.TabIndex = 16;
            this.trackBarSoundVolume.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // pictureBox8
            // 
            this.pictureBox8.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox8.Image")));
            this.pictureBox8.Location = new System.Drawing.Point(124, 19);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new System.Drawing.Size(32, 32);
            this.pictureBox8.TabIndex = 15;
            this.pictureBox8.TabStop = false;
            // 
            // pictureBox7
            // 
            this.pictureBox7.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox7.Image")));
            this.pictureBox7.Location = new System.Drawing.Point(86, 19);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(32, 32);
            this.pictureBox7.TabIndex = 14;
            this.pictureBox7.TabStop = false;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox6.Image")));
            this.pictureBox6.Location = new System.Drawing.Point(48, 19);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(32, 32);
            this.pictureBox6.TabIndex = 13;
            this.pictureBox6.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(10, 19);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // gbUOM
            // 
            this.gbUOM.Controls.Add(this.cbUnits);
            this.gbUOM.Controls.Add(this.pbUOM);
            this.gbUOM.Location = new System.Drawing.Point(14, 175);
            this.gbUOM.Name = "gbUOM";
            this.gbUOM.Size = new System.Drawing.Size(175, 80);
            this.gbUOM.TabIndex = 35;
            this.gbUOM.TabStop = false;
            this.gbUOM.Text = "Units";
            // 
            // cbUnits
            // 
            this.cbUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUnits.FormattingEnabled = true;
            this.cbUnits.Location = new System.Drawing.Point(59, 29);
            this.cbUnits.Name = "cbUnits";
            this.cbUnits.Size = new System.Drawing.Size(99, 21);
            this.cbUnits.TabIndex = 22;
            // 
            // pbUOM
            // 
            this.pbUOM.Image = ((System.Drawing.Image)(resources.GetObject("pbUOM.Image")));
            this.pbUOM.Location = new System.Drawing.Point(10, 19);
            this.pbUOM.Name = "pbUOM";
            this.pbUOM.Size = new System.Drawing.Size(32, 32);
            this.pbUOM.TabIndex = 12;
            this.pbUOM.TabStop = false;
            // 
            // gbClock
            // 
            this.gbClock.Controls.Add(this.pictureBox39);
            this.gbClock.Controls.Add(this.cbClockSyncUser);
            this.gbClock.Controls.Add(this.cbClockSync);
            this.gbClock.Controls.Add(this.pictureBox17);
            this.gbClock.Controls.Add(this.dtpTime);
            this.gbClock.Controls.Add(this.dtpDate);
            this.gbClock.Controls.Add(this.pictureBox14);
            this.gbClock.Location = new System.Drawing.Point(13, 261);
            this.gbClock.Name = "gbClock";
            this.gbClock.Size = new System.Drawing.Size(418, 82);
            this.gbClock.TabIndex = 36;
            this.gbClock.TabStop = false;
            this.gbClock.Text = "Clock";
            // 
            // pictureBox39
            // 
            this.pictureBox39.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox39.Image")));
            this.pictureBox39.Location = new System.Drawing.Point(371, 11);
            this.pictureBox39.Name = "pictureBox39";
            this.pictureBox39.Size = new System.Drawing.Size(40, 32);
            this.pictureBox39.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox39.TabIndex = 30;
            this.pictureBox39.TabStop = false;
            // 
            // cbClockSyncUser
            // 
            this.cbClockSyncUser.AutoSize = true;
            this.cbClockSyncUser.Location = new System.Drawing.Point(358, 23);
            this.cbClockSyncUser.Name = "cbClockSyncUser";
            this.cbClockSyncUser.Size = new System.Drawing.Size(15, 14);
            this.cbClockSyncUser.TabIndex = 29;
            this.cbClockSyncUser.UseVisualStyleBackColor = true;
            this.cbClockSyncUser.CheckedChanged += new System.EventHandler(this.cbClockSyncUser_CheckedChanged);
            // 
            // cbClockSync
            // 
            this.cbClockSync.AutoSize = true;
            this.cbClockSync.Location = new System.Drawing.Point(358, 56);
            this.cbClockSync.Name = "cbClockSync";
            this.cbClockSync.Size = new System.Drawing.Size(15, 14);
            this.cbClockSync.TabIndex = 28;
            this.cbClockSync.UseVisualStyleBackColor = true;
            this.cbClockSync.CheckedChanged += new System.EventHandler(this.cbClockSync_CheckedChanged);
            // 
            // pictureBox17
            // 
            this.pictureBox17.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox17.Image")));
            this.pictureBox17.Location = new System.Drawing.Point(371, 44);
            this.pictureBox17.Name = "pictureBox17";
            this.pictureBox17.Size = new System.Drawing.Size(40, 32);
            this.pictureBox17.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox17.TabIndex = 27;
            this.pictureBox17.TabStop = false;
            // 
            // dtpTime
            // 
            this.dtpTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtpTime.Location = new System.Drawing.Point(122, 19);
            this.dtpTime.Name = "dtpTime";
            this.dtpTime.ShowUpDown = true;
            this.dtpTime.Size = new System.Drawing.Size(85, 20);
            this.dtpTime.TabIndex = 26;
            // 
            // dtpDate
            // 
            this.dtpDate.Location = new System.Drawing.Point(213, 19);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(141, 20);
            this.dtpDate.TabIndex = 25;
            // 
            // pictureBox14
            // 
            this.pictureBox14.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox14.Image")));
            this.pictureBox14.Location = new System.Drawing.Point(9, 19);
            this.pictureBox14.Name = "pictureBox14";
            this.pictureBox14.Size = new System.Drawing.Size(32, 32);
            this.pictureBox14.TabIndex = 14;
            this.pictureBox14.TabStop = false;
            // 
            // gbDatalog
            // 
            this.gbDatalog.Controls.Add(this.udReadingIntervalSeconds);
            this.gbDatalog.Controls.Add(this.udReadingIntervalMinutes);
            this.gbDatalog.Controls.Add(this.label2);
            this.gbDatalog.Controls.Add(this.label1);
            this.gbDatalog.Controls.Add(this.pictureBox18);
            this.gbDatalog.Location = new System.Drawing.Point(14, 349);
            this.gbDatalog.Name = "gbDatalog";
            this.gbDatalog.Size = new System.Drawing.Size(417, 76);
            this.gbDatalog.TabIndex = 37;
            this.gbDatalog.TabStop = false;
            this.gbDatalog.Text = "Datalog";
            // 
            // udReadingIntervalSeconds
            // 
            this.udReadingIntervalSeconds.Location = new System.Drawing.Point(208, 19);
            this.udReadingIntervalSeconds.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.udReadingIntervalSeconds.Name = "udReadingIntervalSeconds";
            this.udReadingIntervalSeconds.Size = new System.Drawing.Size(73, 20);
            this.udReadingIntervalSeconds.TabIndex = 24;
            // 
            // udReadingIntervalMinutes
            // 
            this.udReadingIntervalMinutes.Location = new System.Drawing.Point(85, 19);
            this.udReadingIntervalMinutes.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.udReadingIntervalMinutes.Name = "udReadingIntervalMinutes";
            this.udReadingIntervalMinutes.Size = new System.Drawing.Size(73, 20);
            this.udReadingIntervalMinutes.TabIndex = 23;
            this.udReadingIntervalMinutes.ValueChanged += new System.EventHandler(this.udReadingIntervalMinutes_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(282, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(24, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "sec";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(165, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(23, 13);
            this.label1.TabIndex = 17;
            this.label1.Text = "min";
            // 
            // pictureBox18
            // 
            this.pictureBox18.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox18.Image")));
            this.pictureBox18.Location = new System.Drawing.Point(10, 19);
            this.pictureBox18.Name = "pictureBox18";
            this.pictureBox18.Size = new System.Drawing.Size(32, 32);
            this.pictureBox18.TabIndex = 15;
            this.pictureBox18.TabStop = false;
            // 
            // gbCalibration
            // 
            this.gbCalibration.Controls.Add(this.label15);
            this.gbCalibration.Controls.Add(this.labelCalibrationGasId);
            this.gbCalibration.Controls.Add(this.udCalibrationSPAN1);
            this.gbCalibration.Controls.Add(this.label5);
            this.gbCalibration.Controls.Add(this.label3);
            this.gbCalibration.Controls.Add(this.pictureBox22);
            this.gbCalibration.Controls.Add(this.cbCalibrationGasId);
            this.gbCalibration.Controls.Add(this.pictureBox21);
            this.gbCalibration.Location = new System.Drawing.Point(14, 431);
            this.gbCalibration.Name = "gbCalibration";
            this.gbCalibration.Size = new System.Drawing.Size(417, 125);
            this.gbCalibration.TabIndex = 38;
            this.gbCalibration.TabStop = false;
            this.gbCalibration.Text = "Calibration";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(60, 19);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(84, 13);
            this.label15.TabIndex = 43;
            this.label15.Text = "Calibrated for ... ";
            // 
            // labelCalibrationGasId
            // 
            this.labelCalibrationGasId.AutoSize = true;
            this.labelCalibrationGasId.Location = new System.Drawing.Point(168, 19);
            this.labelCalibrationGasId.Name = "labelCalibrationGasId";
            this.labelCalibrationGasId.Size = new System.Drawing.Size(114, 13);
            this.labelCalibrationGasId.TabIndex = 42;
            this.labelCalibrationGasId.Text = "{labelCalibrationGasId}";
            // 
            // udCalibrationSPAN1
            // 
            this.udCalibrationSPAN1.Location = new System.Drawing.Point(275, 78);
            this.udCalibrationSPAN1.Maximum = new decimal(new int[] {
            1100,
            0,
            0,
            0});
            this.udCalibrationSPAN1.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.udCalibrationSPAN1.Name = "udCalibrationSPAN1";
            this.udCalibrationSPAN1.Size = new System.Drawing.Size(73, 20);
            this.udCalibrationSPAN1.TabIndex = 35;
            this.udCalibrationSPAN1.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(354, 81);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(27, 13);
            this.label5.TabIndex = 25;
            this.label5.Text = "ppm";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(218, 81);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 13);
            this.label3.TabIndex = 22;
            this.label3.Text = "SPAN";
            // 
            // pictureBox22
            // 
            this.pictureBox22.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox22.Image")));
            this.pictureBox22.Location = new System.Drawing.Point(65, 47);
            this.pictureBox22.Name = "pictureBox22";
            this.pictureBox22.Size = new System.Drawing.Size(16, 18);
            this.pictureBox22.TabIndex = 20;
            this.pictureBox22.TabStop = false;
            // 
            // cbCalibrationGasId
            // 
            this.cbCalibrationGasId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCalibrationGasId.FormattingEnabled = true;
            this.cbCalibrationGasId.Location = new System.Drawing.Point(84, 47);
            this.cbCalibrationGasId.Name = "cbCalibrationGasId";
            this.cbCalibrationGasId.Size = new System.Drawing.Size(189, 21);
            this.cbCalibrationGasId.TabIndex = 19;
            // 
            // pictureBox21
            // 
            this.pictureBox21.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox21.Image")));
            this.pictureBox21.Location = new System.Drawing.Point(9, 19);
            this.pictureBox21.Name = "pictureBox21";
            this.pictureBox21.Size = new System.Drawing.Size(32, 32);
            this.pictureBox21.TabIndex = 17;
            this.pictureBox21.TabStop = false;
            // 
            // gbStartupText
            // 
            this.gbStartupText.Controls.Add(this.lblSerialNo);
            this.gbStartupText.Controls.Add(this.pictureBox38);
            this.gbStartupText.Controls.Add(this.tbStartupText);
            this.gbStartupText.Location = new System.Drawing.Point(14, 18);
            this.gbStartupText.Name = "gbStartupText";
            this.gbStartupText.Size = new System.Drawing.Size(417, 65);
            this.gbStartupText.TabIndex = 39;
            this.gbStartupText.TabStop = false;
            this.gbStartupText.Text = "Name";
            // 
            // lblSerialNo
            // 
            this.lblSerialNo.AutoSize = true;
            this.lblSerialNo.Location = new System.Drawing.Point(60, 49);
            this.lblSerialNo.Name = "lblSerialNo";
            this.lblSerialNo.Size = new System.Drawing.Size(41, 13);
            this.lblSerialNo.TabIndex = 19;
            this.lblSerialNo.Text = "label10";
            // 
            // pictureBox38
            // 
            this.pictureBox38.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox38.Image")));
            this.pictureBox38.Location = new System.Drawing.Point(10, 20);
            this.pictureBox38.Name = "pictureBox38";
            this.pictureBox38.Size = new System.Drawing.Size(32, 32);
            this.pictureBox38.TabIndex = 18;
            this.pictureBox38.TabStop = false;
            // 
            // tbStartupText
            // 
            this.tbStartupText.Location = new System.Drawing.Point(59, 25);
            this.tbStartupText.MaxLength = 20;
            this.tbStartupText.Name = "tbStartupText";
            this.tbStartupText.Size = new System.Drawing.Size(289, 20);
            this.tbStartupText.TabIndex = 0;
            // 
            // gbVibrate
            // 
            this.gbVibrate.Controls.Add(this.rbVibrateOn);
            this.gbVibrate.Controls.Add(this.rbVibrateOff);
            this.gbVibrate.Controls.Add(this.pictureBox37);
            this.gbVibrate.Controls.Add(this.pictureBox36);
            this.gbVibrate.Controls.Add(this.pictureBox35);
            this.gbVibrate.Location = new System.Drawing.Point(448, 240);
            this.gbVibrate.Name = "gbVibrate";
            this.gbVibrate.Size = new System.Drawing.Size(209, 76);
            this.gbVibrate.TabIndex = 40;
            this.gbVibrate.TabStop = false;
            this.gbVibrate.Text = "Vibrate";
            // 
            // rbVibrateOn
            // 
            this.rbVibrateOn.AutoSize = true;
            this.rbVibrateOn.Location = new System.Drawing.Point(95, 57);
            this.rbVibrateOn.Name = "rbVibrateOn";
            this.rbVibrateOn.Size = new System.Drawing.Size(14, 13);
            this.rbVibrateOn.TabIndex = 23;
            this.rbVibrateOn.TabStop = true;
            this.rbVibrateOn.UseVisualStyleBackColor = true;
            // 
            // rbVibrateOff
            // 
            this.rbVibrateOff.AutoSize = true;
            this.rbVibrateOff.Location = new System.Drawing.Point(57, 57);
            this.rbVibrateOff.Name = "rbVibrateOff";
            this.rbVibrateOff.Size = new System.Drawing.Size(14, 13);
            this.rbVibrateOff.TabIndex = 22;
            this.rbVibrateOff.TabStop = true;
            this.rbVibrateOff.UseVisualStyleBackColor = true;
            // 
            // pictureBox37
            // 
            this.pictureBox37.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox37.Image")));
            this.pictureBox37.Location = new System.Drawing.Point(86, 19);
            this.pictureBox37.Name = "pictureBox37";
            this.pictureBox37.Size = new System.Drawing.Size(32, 32);
            this.pictureBox37.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox37.TabIndex = 19;
            this.pictureBox37.TabStop = false;
            // 
            // pictureBox36
            // 
            this.pictureBox36.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox36.Image")));
            this.pictureBox36.Location = new System.Drawing.Point(48, 19);
            this.pictureBox36.Name = "pictureBox36";
            this.pictureBox36.Size = new System.Drawing.Size(32, 32);
            this.pictureBox36.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox36.TabIndex = 18;
            this.pictureBox36.TabStop = false;
            // 
            // pictureBox35
            // 
            this.pictureBox35.BackColor = System.Drawing.Color.White;
            this.pictureBox35.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox35.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox35.Image")));
            this.pictureBox35.Location = new System.Drawing.Point(10, 19);
            this.pictureBox35.Name = "pictureBox35";
            this.pictureBox35.Size = new System.Drawing.Size(32, 32);
            this.pictureBox35.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox35.TabIndex = 17;
            this.pictureBox35.TabStop = false;
            // 
            // gbSendButton
            // 
            this.gbSendButton.Controls.Add(this.btnErase);
            this.gbSendButton.Controls.Add(this.buttonSend);
            this.gbSendButton.Location = new System.Drawing.Point(448, 545);
            this.gbSendButton.Name = "gbSendButton";
            this.gbSendButton.Size = new System.Drawing.Size(447, 47);
            this.gbSendButton.TabIndex = 41;
            this.gbSendButton.TabStop = false;
            // 
            // btnErase
            // 
            this.btnErase.Location = new System.Drawing.Point(187, 18);
            this.btnErase.Name = "btnErase";
            this.btnErase.Size = new System.Drawing.Size(138, 23);
            this.btnErase.TabIndex = 38;
            this.btnErase.Text = "Erase Config";
            this.btnErase.UseVisualStyleBackColor = true;
            this.btnErase.Click += new System.EventHandler(this.btnErase_Click);
            // 
            // buttonSend
            // 
            this.buttonSend.Location = new System.Drawing.Point(10, 18);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(138, 23);
            this.buttonSend.TabIndex = 37;
            this.buttonSend.Text = "Send to Instrument";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // gbTWASTEL
            // 
            this.gbTWASTEL.Controls.Add(this.rbAGW);
            this.gbTWASTEL.Controls.Add(this.rbVME);
            this.gbTWASTEL.Controls.Add(this.lblHSGas2);
            this.gbTWASTEL.Controls.Add(this.lbHSGas1);
            this.gbTWASTEL.Controls.Add(this.udTWAAlarm2);
            this.gbTWASTEL.Controls.Add(this.udSTELAlarm2);
            this.gbTWASTEL.Controls.Add(this.udTWAAlarm);
            this.gbTWASTEL.Controls.Add(this.rbNIOSH);
            this.gbTWASTEL.Controls.Add(this.udSTELAlarm);
            this.gbTWASTEL.Controls.Add(this.label7);
            this.gbTWASTEL.Controls.Add(this.rbOSHA);
            this.gbTWASTEL.Controls.Add(this.label8);
            this.gbTWASTEL.Controls.Add(this.rbEH40);
            this.gbTWASTEL.Controls.Add(this.pictureBox44);
            this.gbTWASTEL.Location = new System.Drawing.Point(448, 54);
            this.gbTWASTEL.Name = "gbTWASTEL";
            this.gbTWASTEL.Size = new System.Drawing.Size(447, 88);
            this.gbTWASTEL.TabIndex = 42;
            this.gbTWASTEL.TabStop = false;
            this.gbTWASTEL.Text = "TWA & STEL";
            // 
            // rbAGW
            // 
            this.rbAGW.AutoSize = true;
            this.rbAGW.Location = new System.Drawing.Point(140, 61);
            this.rbAGW.Name = "rbAGW";
            this.rbAGW.Size = new System.Drawing.Size(51, 17);
            this.rbAGW.TabIndex = 34;
            this.rbAGW.TabStop = true;
            this.rbAGW.Text = "AGW";
            this.rbAGW.UseVisualStyleBackColor = true;
            this.rbAGW.CheckedChanged += new System.EventHandler(this.rbAGW_CheckedChanged);
            // 
            // rbVME
            // 
            this.rbVME.AutoSize = true;
            this.rbVME.Location = new System.Drawing.Point(140, 39);
            this.rbVME.Name = "rbVME";
            this.rbVME.Size = new System.Drawing.Size(48, 17);
            this.rbVME.TabIndex = 33;
            this.rbVME.TabStop = true;
            this.rbVME.Text = "VME";
            this.rbVME.UseVisualStyleBackColor = true;
            this.rbVME.CheckedChanged += new System.EventHandler(this.rbVME_CheckedChanged);
            // 
            // lblHSGas2
            // 
            this.lblHSGas2.AutoSize = true;
            this.lblHSGas2.Location = new System.Drawing.Point(375, 16);
            this.lblHSGas2.Name = "lblHSGas2";
            this.lblHSGas2.Size = new System.Drawing.Size(35, 13);
            this.lblHSGas2.TabIndex = 8;
            this.lblHSGas2.Text = "label7";
            // 
            // lbHSGas1
            // 
            this.lbHSGas1.AutoSize = true;
            this.lbHSGas1.Location = new System.Drawing.Point(281, 16);
            this.lbHSGas1.Name = "lbHSGas1";
            this.lbHSGas1.Size = new System.Drawing.Size(35, 13);
            this.lbHSGas1.TabIndex = 8;
            this.lbHSGas1.Text = "label7";
            // 
            // udTWAAlarm2
            // 
            this.udTWAAlarm2.BackColor = System.Drawing.SystemColors.Window;
            this.udTWAAlarm2.DecimalPlaces = 1;
            this.udTWAAlarm2.Location = new System.Drawing.Point(378, 61);
            this.udTWAAlarm2.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.udTWAAlarm2.Name = "udTWAAlarm2";
            this.udTWAAlarm2.Size = new System.Drawing.Size(63, 20);
            this.udTWAAlarm2.TabIndex = 32;
            this.udTWAAlarm2.ValueChanged += new System.EventHandler(this.udTWAAlarm2_ValueChanged);
            // 
            // udSTELAlarm2
            // 
            this.udSTELAlarm2.BackColor = System.Drawing.SystemColors.Window;
            this.udSTELAlarm2.DecimalPlaces = 1;
            this.udSTELAlarm2.Location = new System.Drawing.Point(378, 32);
            this.udSTELAlarm2.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.udSTELAlarm2.Name = "udSTELAlarm2";
            this.udSTELAlarm2.Size = new System.Drawing.Size(63, 20);
            this.udSTELAlarm2.TabIndex = 31;
            this.udSTELAlarm2.ValueChanged += new System.EventHandler(this.udSTELAlarm2_ValueChanged);
            // 
            // udTWAAlarm
            // 
            this.udTWAAlarm.BackColor = System.Drawing.SystemColors.Window;
            this.udTWAAlarm.DecimalPlaces = 1;
            this.udTWAAlarm.Location = new System.Drawing.Point(284, 61);
            this.udTWAAlarm.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.udTWAAlarm.Name = "udTWAAlarm";
            this.udTWAAlarm.Size = new System.Drawing.Size(63, 20);
            this.udTWAAlarm.TabIndex = 11;
            this.udTWAAlarm.ValueChanged += new System.EventHandler(this.udTWAAlarm_ValueChanged);
            // 
            // rbNIOSH
            // 
            this.rbNIOSH.AutoSize = true;
            this.rbNIOSH.Location = new System.Drawing.Point(81, 61);
            this.rbNIOSH.Name = "rbNIOSH";
            this.rbNIOSH.Size = new System.Drawing.Size(59, 17);
            this.rbNIOSH.TabIndex = 30;
            this.rbNIOSH.TabStop = true;
            this.rbNIOSH.Text = "NIOSH";
            this.rbNIOSH.UseVisualStyleBackColor = true;
            this.rbNIOSH.CheckedChanged += new System.EventHandler(this.rbNIOSH_CheckedChanged);
            // 
            // udSTELAlarm
            // 
            this.udSTELAlarm.BackColor = System.Drawing.SystemColors.Window;
            this.udSTELAlarm.DecimalPlaces = 1;
            this.udSTELAlarm.Location = new System.Drawing.Point(284, 32);
            this.udSTELAlarm.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.udSTELAlarm.Name = "udSTELAlarm";
            this.udSTELAlarm.Size = new System.Drawing.Size(63, 20);
            this.udSTELAlarm.TabIndex = 10;
            this.udSTELAlarm.ValueChanged += new System.EventHandler(this.udSTELAlarm_ValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(205, 63);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(61, 13);
            this.label7.TabIndex = 9;
            this.label7.Text = "TWA Alarm";
            // 
            // rbOSHA
            // 
            this.rbOSHA.AutoSize = true;
            this.rbOSHA.Location = new System.Drawing.Point(81, 39);
            this.rbOSHA.Name = "rbOSHA";
            this.rbOSHA.Size = new System.Drawing.Size(55, 17);
            this.rbOSHA.TabIndex = 29;
            this.rbOSHA.TabStop = true;
            this.rbOSHA.Text = "OSHA";
            this.rbOSHA.UseVisualStyleBackColor = true;
            this.rbOSHA.CheckedChanged += new System.EventHandler(this.rbOSHA_CheckedChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(205, 34);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(63, 13);
            this.label8.TabIndex = 8;
            this.label8.Text = "STEL Alarm";
            // 
            // rbEH40
            // 
            this.rbEH40.AutoSize = true;
            this.rbEH40.Location = new System.Drawing.Point(81, 19);
            this.rbEH40.Name = "rbEH40";
            this.rbEH40.Size = new System.Drawing.Size(52, 17);
            this.rbEH40.TabIndex = 28;
            this.rbEH40.TabStop = true;
            this.rbEH40.Text = "EH40";
            this.rbEH40.UseVisualStyleBackColor = true;
            this.rbEH40.CheckedChanged += new System.EventHandler(this.rbEH40_CheckedChanged);
            // 
            // pictureBox44
            // 
            this.pictureBox44.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox44.Image")));
            this.pictureBox44.Location = new System.Drawing.Point(10, 20);
            this.pictureBox44.Name = "pictureBox44";
            this.pictureBox44.Size = new System.Drawing.Size(32, 32);
            this.pictureBox44.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox44.TabIndex = 18;
            this.pictureBox44.TabStop = false;
            // 
            // grpSensorType
            // 
            this.grpSensorType.Controls.Add(this.pictureBox41);
            this.grpSensorType.Controls.Add(this.cbSensor);
            this.grpSensorType.Location = new System.Drawing.Point(14, 89);
            this.grpSensorType.Name = "grpSensorType";
            this.grpSensorType.Size = new System.Drawing.Size(417, 75);
            this.grpSensorType.TabIndex = 43;
            this.grpSensorType.TabStop = false;
            this.grpSensorType.Text = "Sensor Type";
            // 
            // pictureBox41
            // 
            this.pictureBox41.Location = new System.Drawing.Point(11, 24);
            this.pictureBox41.Name = "pictureBox41";
            this.pictureBox41.Size = new System.Drawing.Size(32, 32);
            this.pictureBox41.TabIndex = 39;
            this.pictureBox41.TabStop = false;
            // 
            // cbSensor
            // 
            this.cbSensor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSensor.FormattingEnabled = true;
            this.cbSensor.Location = new System.Drawing.Point(59, 32);
            this.cbSensor.Name = "cbSensor";
            this.cbSensor.Size = new System.Drawing.Size(289, 21);
            this.cbSensor.TabIndex = 21;
            this.cbSensor.SelectedIndexChanged += new System.EventHandler(this.cbSensor_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbStealthMode);
            this.groupBox1.Location = new System.Drawing.Point(738, 240);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(157, 76);
            this.groupBox1.TabIndex = 41;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Stealth";
            // 
            // cbStealthMode
            // 
            this.cbStealthMode.CheckAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.cbStealthMode.Location = new System.Drawing.Point(53, 12);
            this.cbStealthMode.Name = "cbStealthMode";
            this.cbStealthMode.Size = new System.Drawing.Size(51, 52);
            this.cbStealthMode.TabIndex = 24;
            this.cbStealthMode.Text = "Stealth Mode";
            this.cbStealthMode.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cbStealthMode.UseVisualStyleBackColor = true;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(27, 79);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 18);
            this.pictureBox2.TabIndex = 48;
            this.pictureBox2.TabStop = false;
            // 
            // cbPIDGas
            // 
            this.cbPIDGas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPIDGas.FormattingEnabled = true;
            this.cbPIDGas.Location = new System.Drawing.Point(46, 79);
            this.cbPIDGas.Name = "cbPIDGas";
            this.cbPIDGas.Size = new System.Drawing.Size(289, 21);
            this.cbPIDGas.TabIndex = 47;
            this.cbPIDGas.SelectedIndexChanged += new System.EventHandler(this.cbPIDGas_SelectedIndexChanged);
            // 
            // gbLamp
            // 
            this.gbLamp.Controls.Add(this.pictureBox2);
            this.gbLamp.Controls.Add(this.cbPIDGas);
            this.gbLamp.Controls.Add(this.rbLamp10p6);
            this.gbLamp.Controls.Add(this.rbLamp10p2);
            this.gbLamp.Controls.Add(this.pictureBox30);
            this.gbLamp.Controls.Add(this.pictureBox29);
            this.gbLamp.Controls.Add(this.pictureBox27);
            this.gbLamp.Location = new System.Drawing.Point(448, 322);
            this.gbLamp.Name = "gbLamp";
            this.gbLamp.Size = new System.Drawing.Size(447, 114);
            this.gbLamp.TabIndex = 44;
            this.gbLamp.TabStop = false;
            this.gbLamp.Text = "PID";
            // 
            // rbLamp10p6
            // 
            this.rbLamp10p6.AutoSize = true;
            this.rbLamp10p6.Location = new System.Drawing.Point(134, 56);
            this.rbLamp10p6.Name = "rbLamp10p6";
            this.rbLamp10p6.Size = new System.Drawing.Size(14, 13);
            this.rbLamp10p6.TabIndex = 22;
            this.rbLamp10p6.TabStop = true;
            this.rbLamp10p6.UseVisualStyleBackColor = true;
            this.rbLamp10p6.CheckedChanged += new System.EventHandler(this.rbLamp10p6_CheckedChanged);
            // 
            // rbLamp10p2
            // 
            this.rbLamp10p2.AutoSize = true;
            this.rbLamp10p2.Location = new System.Drawing.Point(96, 56);
            this.rbLamp10p2.Name = "rbLamp10p2";
            this.rbLamp10p2.Size = new System.Drawing.Size(14, 13);
            this.rbLamp10p2.TabIndex = 21;
            this.rbLamp10p2.TabStop = true;
            this.rbLamp10p2.UseVisualStyleBackColor = true;
            this.rbLamp10p2.CheckedChanged += new System.EventHandler(this.rbLamp10p2_CheckedChanged);
            // 
            // pictureBox30
            // 
            this.pictureBox30.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox30.Image")));
            this.pictureBox30.Location = new System.Drawing.Point(125, 18);
            this.pictureBox30.Name = "pictureBox30";
            this.pictureBox30.Size = new System.Drawing.Size(32, 32);
            this.pictureBox30.TabIndex = 18;
            this.pictureBox30.TabStop = false;
            // 
            // pictureBox29
            // 
            this.pictureBox29.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox29.Image")));
            this.pictureBox29.Location = new System.Drawing.Point(87, 18);
            this.pictureBox29.Name = "pictureBox29";
            this.pictureBox29.Size = new System.Drawing.Size(32, 32);
            this.pictureBox29.TabIndex = 17;
            this.pictureBox29.TabStop = false;
            // 
            // pictureBox27
            // 
            this.pictureBox27.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox27.Image")));
            this.pictureBox27.Location = new System.Drawing.Point(11, 18);
            this.pictureBox27.Name = "pictureBox27";
            this.pictureBox27.Size = new System.Drawing.Size(32, 32);
            this.pictureBox27.TabIndex = 15;
            this.pictureBox27.TabStop = false;
            // 
            // grpAlarm
            // 
            this.grpAlarm.Controls.Add(this.lblAlarmGas2);
            this.grpAlarm.Controls.Add(this.lblAlarmGas1);
            this.grpAlarm.Controls.Add(this.udHighAlarm2);
            this.grpAlarm.Controls.Add(this.udLowAlarm2);
            this.grpAlarm.Controls.Add(this.udHighAlarm1);
            this.grpAlarm.Controls.Add(this.udLowAlarm1);
            this.grpAlarm.Controls.Add(this.label6);
            this.grpAlarm.Controls.Add(this.label4);
            this.grpAlarm.Location = new System.Drawing.Point(448, 442);
            this.grpAlarm.Name = "grpAlarm";
            this.grpAlarm.Size = new System.Drawing.Size(447, 97);
            this.grpAlarm.TabIndex = 45;
            this.grpAlarm.TabStop = false;
            this.grpAlarm.Text = "Alarms";
            // 
            // lblAlarmGas2
            // 
            this.lblAlarmGas2.AutoSize = true;
            this.lblAlarmGas2.Location = new System.Drawing.Point(221, 16);
            this.lblAlarmGas2.Name = "lblAlarmGas2";
            this.lblAlarmGas2.Size = new System.Drawing.Size(35, 13);
            this.lblAlarmGas2.TabIndex = 7;
            this.lblAlarmGas2.Text = "label7";
            // 
            // lblAlarmGas1
            // 
            this.lblAlarmGas1.AutoSize = true;
            this.lblAlarmGas1.Location = new System.Drawing.Point(62, 16);
            this.lblAlarmGas1.Name = "lblAlarmGas1";
            this.lblAlarmGas1.Size = new System.Drawing.Size(35, 13);
            this.lblAlarmGas1.TabIndex = 6;
            this.lblAlarmGas1.Text = "label7";
            // 
            // udHighAlarm2
            // 
            this.udHighAlarm2.DecimalPlaces = 3;
            this.udHighAlarm2.Location = new System.Drawing.Point(224, 41);
            this.udHighAlarm2.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.udHighAlarm2.Name = "udHighAlarm2";
            this.udHighAlarm2.Size = new System.Drawing.Size(120, 20);
            this.udHighAlarm2.TabIndex = 5;
            this.udHighAlarm2.ValueChanged += new System.EventHandler(this.udHighAlarm2_ValueChanged);
            // 
            // udLowAlarm2
            // 
            this.udLowAlarm2.DecimalPlaces = 3;
            this.udLowAlarm2.Location = new System.Drawing.Point(224, 67);
            this.udLowAlarm2.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.udLowAlarm2.Name = "udLowAlarm2";
            this.udLowAlarm2.Size = new System.Drawing.Size(120, 20);
            this.udLowAlarm2.TabIndex = 4;
            this.udLowAlarm2.ValueChanged += new System.EventHandler(this.udLowAlarm2_ValueChanged);
            // 
            // udHighAlarm1
            // 
            this.udHighAlarm1.DecimalPlaces = 3;
            this.udHighAlarm1.Location = new System.Drawing.Point(65, 41);
            this.udHighAlarm1.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.udHighAlarm1.Name = "udHighAlarm1";
            this.udHighAlarm1.Size = new System.Drawing.Size(120, 20);
            this.udHighAlarm1.TabIndex = 3;
            this.udHighAlarm1.ValueChanged += new System.EventHandler(this.udHighAlarm1_ValueChanged);
            // 
            // udLowAlarm1
            // 
            this.udLowAlarm1.DecimalPlaces = 3;
            this.udLowAlarm1.Location = new System.Drawing.Point(65, 67);
            this.udLowAlarm1.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.udLowAlarm1.Name = "udLowAlarm1";
            this.udLowAlarm1.Size = new System.Drawing.Size(120, 20);
            this.udLowAlarm1.TabIndex = 2;
            this.udLowAlarm1.ValueChanged += new System.EventHandler(this.udLowAlarm1_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 43);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 13);
            this.label6.TabIndex = 1;
            this.label6.Text = "High";
            this.label6.Click += new System.EventHandler(this.label6_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 69);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(27, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Low";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbScreen13);
            this.groupBox2.Controls.Add(this.pictureBox10);
            this.groupBox2.Controls.Add(this.cbScreen12);
            this.groupBox2.Controls.Add(this.cbScreen8);
            this.groupBox2.Controls.Add(this.cbScreen7);
            this.groupBox2.Controls.Add(this.cbScreen4);
            this.groupBox2.Controls.Add(this.cbScreen3);
            this.groupBox2.Controls.Add(this.cbScreen2);
            this.groupBox2.Controls.Add(this.cbScreen1);
            this.groupBox2.Controls.Add(this.pictureBox23);
            this.groupBox2.Controls.Add(this.pictureBox13);
            this.groupBox2.Controls.Add(this.pictureBox12);
            this.groupBox2.Controls.Add(this.pictureBox9);
            this.groupBox2.Controls.Add(this.pictureBox5);
            this.groupBox2.Controls.Add(this.pictureBox4);
            this.groupBox2.Controls.Add(this.pictureBox3);
            this.groupBox2.Location = new System.Drawing.Point(901, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(132, 610);
            this.groupBox2.TabIndex = 47;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Screens";
            // 
            // cbScreen13
            // 
            this.cbScreen13.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbScreen13.Location = new System.Drawing.Point(58, 314);
            this.cbScreen13.Name = "cbScreen13";
            this.cbScreen13.Size = new System.Drawing.Size(60, 39);
            this.cbScreen13.TabIndex = 27;
            this.cbScreen13.UseVisualStyleBackColor = true;
            this.cbScreen13.MouseLeave += new System.EventHandler(this.cbScreen13_MouseLeave);
            this.cbScreen13.CheckedChanged += new System.EventHandler(this.cbScreen13_CheckedChanged);
            this.cbScreen13.MouseHover += new System.EventHandler(this.cbScreen13_MouseHover);
            // 
            // pictureBox10
            // 
            this.pictureBox10.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox10.Image")));
            this.pictureBox10.Location = new System.Drawing.Point(6, 314);
            this.pictureBox10.Name = "pictureBox10";
            this.pictureBox10.Size = new System.Drawing.Size(46, 39);
            this.pictureBox10.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox10.TabIndex = 26;
            this.pictureBox10.TabStop = false;
            this.pictureBox10.MouseLeave += new System.EventHandler(this.pictureBox10_MouseLeave);
            this.pictureBox10.MouseHover += new System.EventHandler(this.pictureBox10_MouseHover);
            // 
            // cbScreen12
            // 
            this.cbScreen12.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbScreen12.Location = new System.Drawing.Point(58, 272);
            this.cbScreen12.Name = "cbScreen12";
            this.cbScreen12.Size = new System.Drawing.Size(60, 39);
            this.cbScreen12.TabIndex = 25;
            this.cbScreen12.UseVisualStyleBackColor = true;
            this.cbScreen12.MouseLeave += new System.EventHandler(this.cbScreen12_MouseLeave);
            this.cbScreen12.MouseHover += new System.EventHandler(this.cbScreen12_MouseHover);
            // 
            // cbScreen8
            // 
            this.cbScreen8.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbScreen8.Location = new System.Drawing.Point(58, 231);
            this.cbScreen8.Name = "cbScreen8";
            this.cbScreen8.Size = new System.Drawing.Size(60, 39);
            this.cbScreen8.TabIndex = 21;
            this.cbScreen8.UseVisualStyleBackColor = true;
            this.cbScreen8.MouseLeave += new System.EventHandler(this.cbScreen8_MouseLeave);
            this.cbScreen8.CheckedChanged += new System.EventHandler(this.cbScreen8_CheckedChanged);
            this.cbScreen8.MouseHover += new System.EventHandler(this.cbScreen8_MouseHover);
            // 
            // cbScreen7
            // 
            this.cbScreen7.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbScreen7.Location = new System.Drawing.Point(58, 190);
            this.cbScreen7.Name = "cbScreen7";
            this.cbScreen7.Size = new System.Drawing.Size(60, 39);
            this.cbScreen7.TabIndex = 20;
            this.cbScreen7.UseVisualStyleBackColor = true;
            this.cbScreen7.MouseLeave += new System.EventHandler(this.cbScreen7_MouseLeave);
            this.cbScreen7.MouseHover += new System.EventHandler(this.cbScreen7_MouseHover);
            // 
            // cbScreen4
            // 
            this.cbScreen4.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbScreen4.Location = new System.Drawing.Point(58, 149);
            this.cbScreen4.Name = "cbScreen4";
            this.cbScreen4.Size = new System.Drawing.Size(60, 39);
            this.cbScreen4.TabIndex = 17;
            this.cbScreen4.UseVisualStyleBackColor = true;
            this.cbScreen4.MouseLeave += new System.EventHandler(this.cbScreen4_MouseLeave);
            this.cbScreen4.CheckedChanged += new System.EventHandler(this.cbScreen4_CheckedChanged);
            this.cbScreen4.MouseHover += new System.EventHandler(this.cbScreen4_MouseHover);
            // 
            // cbScreen3
            // 
            this.cbScreen3.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbScreen3.Location = new System.Drawing.Point(58, 108);
            this.cbScreen3.Name = "cbScreen3";
            this.cbScreen3.Size = new System.Drawing.Size(60, 39);
            this.cbScreen3.TabIndex = 16;
            this.cbScreen3.UseVisualStyleBackColor = true;
            this.cbScreen3.MouseLeave += new System.EventHandler(this.cbScreen3_MouseLeave);
            this.cbScreen3.CheckedChanged += new System.EventHandler(this.cbScreen3_CheckedChanged);
            this.cbScreen3.MouseHover += new System.EventHandler(this.cbScreen3_MouseHover);
            // 
            // cbScreen2
            // 
            this.cbScreen2.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbScreen2.Location = new System.Drawing.Point(58, 67);
            this.cbScreen2.Name = "cbScreen2";
            this.cbScreen2.Size = new System.Drawing.Size(60, 39);
            this.cbScreen2.TabIndex = 15;
            this.cbScreen2.UseVisualStyleBackColor = true;
            this.cbScreen2.MouseLeave += new System.EventHandler(this.cbScreen2_MouseLeave);
            this.cbScreen2.CheckedChanged += new System.EventHandler(this.cbScreen2_CheckedChanged);
            this.cbScreen2.MouseHover += new System.EventHandler(this.cbScreen2_MouseHover);
            // 
            // cbScreen1
            // 
            this.cbScreen1.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbScreen1.Checked = true;
            this.cbScreen1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbScreen1.Enabled = false;
            this.cbScreen1.Location = new System.Drawing.Point(58, 26);
            this.cbScreen1.Name = "cbScreen1";
            this.cbScreen1.Size = new System.Drawing.Size(60, 39);
            this.cbScreen1.TabIndex = 14;
            this.cbScreen1.UseVisualStyleBackColor = true;
            this.cbScreen1.MouseLeave += new System.EventHandler(this.cbScreen1_MouseLeave);
            this.cbScreen1.CheckedChanged += new System.EventHandler(this.cbScreen1_CheckedChanged);
            this.cbScreen1.MouseHover += new System.EventHandler(this.cbScreen1_MouseHover);
            // 
            // pictureBox23
            // 
            this.pictureBox23.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox23.Image")));
            this.pictureBox23.Location = new System.Drawing.Point(6, 272);
            this.pictureBox23.Name = "pictureBox23";
            this.pictureBox23.Size = new System.Drawing.Size(46, 39);
            this.pictureBox23.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox23.TabIndex = 11;
            this.pictureBox23.TabStop = false;
            this.pictureBox23.MouseLeave += new System.EventHandler(this.pictureBox23_MouseLeave);
            this.pictureBox23.MouseHover += new System.EventHandler(this.pictureBox23_MouseHover);
            // 
            // pictureBox13
            // 
            this.pictureBox13.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox13.Image")));
            this.pictureBox13.Location = new System.Drawing.Point(6, 231);
            this.pictureBox13.Name = "pictureBox13";
            this.pictureBox13.Size = new System.Drawing.Size(46, 39);
            this.pictureBox13.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox13.TabIndex = 7;
            this.pictureBox13.TabStop = false;
            this.pictureBox13.MouseLeave += new System.EventHandler(this.pictureBox13_MouseLeave);
            this.pictureBox13.MouseHover += new System.EventHandler(this.pictureBox13_MouseHover);
            // 
            // pictureBox12
            // 
            this.pictureBox12.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox12.Image")));
            this.pictureBox12.Location = new System.Drawing.Point(6, 190);
            this.pictureBox12.Name = "pictureBox12";
            this.pictureBox12.Size = new System.Drawing.Size(46, 39);
            this.pictureBox12.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox12.TabIndex = 6;
            this.pictureBox12.TabStop = false;
            this.pictureBox12.MouseLeave += new System.EventHandler(this.pictureBox12_MouseLeave);
            this.pictureBox12.MouseHover += new System.EventHandler(this.pictureBox12_MouseHover);
            // 
            // pictureBox9
            // 
            this.pictureBox9.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox9.Image")));
            this.pictureBox9.Location = new System.Drawing.Point(6, 149);
            this.pictureBox9.Name = "pictureBox9";
            this.pictureBox9.Size = new System.Drawing.Size(46, 39);
            this.pictureBox9.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox9.TabIndex = 3;
            this.pictureBox9.TabStop = false;
            this.pictureBox9.MouseLeave += new System.EventHandler(this.pictureBox9_MouseLeave);
            this.pictureBox9.Click += new System.EventHandler(this.pictureBox9_Click);
            this.pictureBox9.MouseHover += new System.EventHandler(this.pictureBox9_MouseHover);
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
            this.pictureBox5.Location = new System.Drawing.Point(6, 108);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(46, 39);
            this.pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox5.TabIndex = 2;
            this.pictureBox5.TabStop = false;
            this.pictureBox5.MouseLeave += new System.EventHandler(this.pictureBox5_MouseLeave);
            this.pictureBox5.MouseHover += new System.EventHandler(this.pictureBox5_MouseHover);
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(6, 67);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(46, 39);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox4.TabIndex = 1;
            this.pictureBox4.TabStop = false;
            this.pictureBox4.MouseLeave += new System.EventHandler(this.pictureBox4_MouseLeave);
            this.pictureBox4.MouseHover += new System.EventHandler(this.pictureBox4_MouseHover);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(6, 26);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(46, 39);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox3.TabIndex = 0;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.MouseLeave += new System.EventHandler(this.pictureBox3_MouseLeave);
            this.pictureBox3.MouseHover += new System.EventHandler(this.pictureBox3_MouseHover);
            // 
            // pictureBox26
            // 
            this.pictureBox26.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox26.Image")));
            this.pictureBox26.Location = new System.Drawing.Point(686, 3);
            this.pictureBox26.Name = "pictureBox26";
            this.pictureBox26.Size = new System.Drawing.Size(215, 116);
            this.pictureBox26.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox26.TabIndex = 48;
            this.pictureBox26.TabStop = false;
            this.pictureBox26.Visible = false;
            // 
            // pictureBox32
            // 
            this.pictureBox32.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox32.Image")));
            this.pictureBox32.Location = new System.Drawing.Point(686, 34);
            this.pictureBox32.Name = "pictureBox32";
            this.pictureBox32.Size = new System.Drawing.Size(215, 116);
            this.pictureBox32.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox32.TabIndex = 49;
            this.pictureBox32.TabStop = false;
            this.pictureBox32.Visible = false;
            // 
            // pictureBox33
            // 
            this.pictureBox33.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox33.Image")));
            this.pictureBox33.Location = new System.Drawing.Point(686, 75);
            this.pictureBox33.Name = "pictureBox33";
            this.pictureBox33.Size = new System.Drawing.Size(215, 116);
            this.pictureBox33.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox33.TabIndex = 50;
            this.pictureBox33.TabStop = false;
            this.pictureBox33.Visible = false;
            // 
            // pictureBox34
            // 
            this.pictureBox34.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox34.Image")));
            this.pictureBox34.Location = new System.Drawing.Point(686, 116);
            this.pictureBox34.Name = "pictureBox34";
            this.pictureBox34.Size = new System.Drawing.Size(215, 116);
            this.pictureBox34.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox34.TabIndex = 51;
            this.pictureBox34.TabStop = false;
            this.pictureBox34.Visible = false;
            // 
            // pictureBox43
            // 
            this.pictureBox43.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox43.Image")));
            this.pictureBox43.Location = new System.Drawing.Point(686, 157);
            this.pictureBox43.Name = "pictureBox43";
            this.pictureBox43.Size = new System.Drawing.Size(215, 116);
            this.pictureBox43.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox43.TabIndex = 54;
            this.pictureBox43.TabStop = false;
            this.pictureBox43.Visible = false;
            // 
            // pictureBox45
            // 
            this.pictureBox45.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox45.Image")));
            this.pictureBox45.Location = new System.Drawing.Point(686, 198);
            this.pictureBox45.Name = "pictureBox45";
            this.pictureBox45.Size = new System.Drawing.Size(215, 116);
            this.pictureBox45.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox45.TabIndex = 55;
            this.pictureBox45.TabStop = false;
            this.pictureBox45.Visible = false;
            // 
            // pictureBox49
            // 
            this.pictureBox49.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox49.Image")));
            this.pictureBox49.Location = new System.Drawing.Point(686, 239);
            this.pictureBox49.Name = "pictureBox49";
            this.pictureBox49.Size = new System.Drawing.Size(215, 116);
            this.pictureBox49.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox49.TabIndex = 59;
            this.pictureBox49.TabStop = false;
            this.pictureBox49.Visible = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnManage);
            this.groupBox3.Controls.Add(this.cbHS);
            this.groupBox3.Controls.Add(this.cbDatalog);
            this.groupBox3.Controls.Add(this.cbSensitivity);
            this.groupBox3.Location = new System.Drawing.Point(14, 563);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(417, 73);
            this.groupBox3.TabIndex = 62;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Features";
            // 
            // btnManage
            // 
            this.btnManage.Location = new System.Drawing.Point(304, 30);
            this.btnManage.Name = "btnManage";
            this.btnManage.Size = new System.Drawing.Size(75, 23);
            this.btnManage.TabIndex = 3;
            this.btnManage.Text = "Manage";
            this.btnManage.UseVisualStyleBackColor = true;
            this.btnManage.Click += new System.EventHandler(this.btnManage_Click);
            // 
            // cbHS
            // 
            this.cbHS.AutoSize = true;
            this.cbHS.Enabled = false;
            this.cbHS.Location = new System.Drawing.Point(183, 33);
            this.cbHS.Name = "cbHS";
            this.cbHS.Size = new System.Drawing.Size(99, 17);
            this.cbHS.TabIndex = 2;
            this.cbHS.Text = "Health && Safety";
            this.cbHS.UseVisualStyleBackColor = true;
            // 
            // cbDatalog
            // 
            this.cbDatalog.AutoSize = true;
            this.cbDatalog.Enabled = false;
            this.cbDatalog.Location = new System.Drawing.Point(112, 33);
            this.cbDatalog.Name = "cbDatalog";
            this.cbDatalog.Size = new System.Drawing.Size(63, 17);
            this.cbDatalog.TabIndex = 1;
            this.cbDatalog.Text = "Datalog";
            this.cbDatalog.UseVisualStyleBackColor = true;
            // 
            // cbSensitivity
            // 
            this.cbSensitivity.AutoSize = true;
            this.cbSensitivity.Enabled = false;
            this.cbSensitivity.Location = new System.Drawing.Point(33, 33);
            this.cbSensitivity.Name = "cbSensitivity";
            this.cbSensitivity.Size = new System.Drawing.Size(73, 17);
            this.cbSensitivity.TabIndex = 0;
            this.cbSensitivity.Text = "Sensivitity";
            this.cbSensitivity.UseVisualStyleBackColor = true;
            // 
            // pictureBox11
            // 
            this.pictureBox11.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox11.Image")));
            this.pictureBox11.Location = new System.Drawing.Point(686, 270);
            this.pictureBox11.Name = "pictureBox11";
            this.pictureBox11.Size = new System.Drawing.Size(215, 116);
            this.pictureBox11.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox11.TabIndex = 63;
            this.pictureBox11.TabStop = false;
            this.pictureBox11.Visible = false;
            // 
            // grpAutoStart
            // 
            this.grpAutoStart.Controls.Add(this.pictureBox16);
            this.grpAutoStart.Controls.Add(this.cbAutoStart);
            this.grpAutoStart.Controls.Add(this.pictureBox15);
            this.grpAutoStart.Location = new System.Drawing.Point(197, 175);
            this.grpAutoStart.Name = "grpAutoStart";
            this.grpAutoStart.Size = new System.Drawing.Size(234, 80);
            this.grpAutoStart.TabIndex = 36;
            this.grpAutoStart.TabStop = false;
            this.grpAutoStart.Text = "AutoStart";
            // 
            // pictureBox16
            // 
            this.pictureBox16.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox16.Image")));
            this.pictureBox16.Location = new System.Drawing.Point(15, 19);
            this.pictureBox16.Name = "pictureBox16";
            this.pictureBox16.Size = new System.Drawing.Size(40, 40);
            this.pictureBox16.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox16.TabIndex = 32;
            this.pictureBox16.TabStop = false;
            // 
            // cbAutoStart
            // 
            this.cbAutoStart.AutoSize = true;
            this.cbAutoStart.Location = new System.Drawing.Point(81, 31);
            this.cbAutoStart.Name = "cbAutoStart";
            this.cbAutoStart.Size = new System.Drawing.Size(15, 14);
            this.cbAutoStart.TabIndex = 31;
            this.cbAutoStart.UseVisualStyleBackColor = true;
            // 
            // pictureBox15
            // 
            this.pictureBox15.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox15.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox15.Image")));
            this.pictureBox15.Location = new System.Drawing.Point(111, 23);
            this.pictureBox15.Name = "pictureBox15";
            this.pictureBox15.Size = new System.Drawing.Size(32, 32);
            this.pictureBox15.TabIndex = 12;
            this.pictureBox15.TabStop = false;
            // 
            // CtlCubConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.grpAutoStart);
            this.Controls.Add(this.pictureBox11);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.pictureBox33);
            this.Controls.Add(this.pictureBox34);
            this.Controls.Add(this.pictureBox45);
            this.Controls.Add(this.pictureBox49);
            this.Controls.Add(this.pictureBox43);
            this.Controls.Add(this.pictureBox32);
            this.Controls.Add(this.pictureBox26);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.grpAlarm);
            this.Controls.Add(this.gbLamp);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grpSensorType);
            this.Controls.Add(this.gbTWASTEL);
            this.Controls.Add(this.gbSendButton);
            this.Controls.Add(this.gbVibrate);
            this.Controls.Add(this.gbStartupText);
            this.Controls.Add(this.gbCalibration);
            this.Controls.Add(this.gbDatalog);
            this.Controls.Add(this.gbClock);
            this.Controls.Add(this.gbUOM);
            this.Controls.Add(this.gbSpeaker);
            this.Name = "CtlCubConfig";
            this.Size = new System.Drawing.Size(1118, 650);
            this.Load += new System.EventHandler(this.CtlCubConfig_Load);
            this.gbSpeaker.ResumeLayout(false);
            this.gbSpeaker.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSoundVolume)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.gbUOM.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbUOM)).EndInit();
            this.gbClock.ResumeLayout(false);
            this.gbClock.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox39)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox14)).EndInit();
            this.gbDatalog.ResumeLayout(false);
            this.gbDatalog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udReadingIntervalSeconds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udReadingIntervalMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox18)).EndInit();
            this.gbCalibration.ResumeLayout(false);
            this.gbCalibration.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udCalibrationSPAN1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox21)).EndInit();
            this.gbStartupText.ResumeLayout(false);
            this.gbStartupText.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox38)).EndInit();
            this.gbVibrate.ResumeLayout(false);
            this.gbVibrate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox37)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox36)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox35)).EndInit();
            this.gbSendButton.ResumeLayout(false);
            this.gbTWASTEL.ResumeLayout(false);
            this.gbTWASTEL.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udTWAAlarm2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udSTELAlarm2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udTWAAlarm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udSTELAlarm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox44)).EndInit();
            this.grpSensorType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox41)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.gbLamp.ResumeLayout(false);
            this.gbLamp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox30)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox29)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox27)).EndInit();
            this.grpAlarm.ResumeLayout(false);
            this.grpAlarm.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udHighAlarm2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udLowAlarm2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udHighAlarm1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udLowAlarm1)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox23)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox26)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox32)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox33)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox34)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox43)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox45)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox49)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).EndInit();
            this.grpAutoStart.ResumeLayout(false);
            this.grpAutoStart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbSpeaker;
        private System.Windows.Forms.CheckBox cbAlarmLatch;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.CheckBox cbSoundOnThreshold;
        private System.Windows.Forms.CheckBox cbSoundOnAlarm;
        private System.Windows.Forms.CheckBox cbSoundOnKey;
        private System.Windows.Forms.Label lblSpeakerThresholdMax;
        private System.Windows.Forms.Label lblSpeakerThresholdMin;
        private System.Windows.Forms.TrackBar trackBarSoundVolume;
        private System.Windows.Forms.PictureBox pictureBox8;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox gbUOM;
        private System.Windows.Forms.PictureBox pbUOM;
        private System.Windows.Forms.GroupBox gbClock;
        private System.Windows.Forms.PictureBox pictureBox39;
        private System.Windows.Forms.CheckBox cbClockSyncUser;
        private System.Windows.Forms.CheckBox cbClockSync;
        private System.Windows.Forms.PictureBox pictureBox17;
        private System.Windows.Forms.DateTimePicker dtpTime;
        private System.Windows.Forms.DateTimePicker dtpDate;
        private System.Windows.Forms.PictureBox pictureBox14;
        private System.Windows.Forms.GroupBox gbDatalog;
        private System.Windows.Forms.NumericUpDown udReadingIntervalSeconds;
        private System.Windows.Forms.NumericUpDown udReadingIntervalMinutes;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox18;
        private System.Windows.Forms.GroupBox gbCalibration;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label labelCalibrationGasId;
        private System.Windows.Forms.NumericUpDown udCalibrationSPAN1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox pictureBox22;
        private System.Windows.Forms.ComboBox cbCalibrationGasId;
        private System.Windows.Forms.PictureBox pictureBox21;
        private System.Windows.Forms.GroupBox gbStartupText;
        private System.Windows.Forms.PictureBox pictureBox38;
        private System.Windows.Forms.TextBox tbStartupText;
        private System.Windows.Forms.GroupBox gbVibrate;
        private System.Windows.Forms.RadioButton rbVibrateOn;
        private System.Windows.Forms.RadioButton rbVibrateOff;
        private System.Windows.Forms.PictureBox pictureBox37;
        private System.Windows.Forms.PictureBox pictureBox36;
        private System.Windows.Forms.PictureBox pictureBox35;
        private System.Windows.Forms.GroupBox gbSendButton;
        private System.Windows.Forms.Button buttonSend;
        private System.Windows.Forms.GroupBox gbTWASTEL;
        private System.Windows.Forms.RadioButton rbNIOSH;
        private System.Windows.Forms.RadioButton rbOSHA;
        private System.Windows.Forms.RadioButton rbEH40;
        private System.Windows.Forms.PictureBox pictureBox44;
        private System.Windows.Forms.GroupBox grpSensorType;
        private System.Windows.Forms.PictureBox pictureBox41;
        private System.Windows.Forms.ComboBox cbSensor;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbStealthMode;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.ComboBox cbPIDGas;
        private System.Windows.Forms.GroupBox gbLamp;
        private System.Windows.Forms.RadioButton rbLamp10p6;
        private System.Windows.Forms.RadioButton rbLamp10p2;
        private System.Windows.Forms.PictureBox pictureBox30;
        private System.Windows.Forms.PictureBox pictureBox29;
        private System.Windows.Forms.PictureBox pictureBox27;
        private System.Windows.Forms.GroupBox grpAlarm;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown udHighAlarm1;
        private System.Windows.Forms.NumericUpDown udLowAlarm1;
        private System.Windows.Forms.NumericUpDown udHighAlarm2;
        private System.Windows.Forms.NumericUpDown udLowAlarm2;
        private System.Windows.Forms.Label lblAlarmGas2;
        private System.Windows.Forms.Label lblAlarmGas1;
        private System.Windows.Forms.NumericUpDown udTWAAlarm;
        private System.Windows.Forms.NumericUpDown udSTELAlarm;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblHSGas2;
        private System.Windows.Forms.Label lbHSGas1;
        private System.Windows.Forms.NumericUpDown udTWAAlarm2;
        private System.Windows.Forms.NumericUpDown udSTELAlarm2;
        private System.Windows.Forms.ComboBox cbUnits;
        private System.Windows.Forms.RadioButton rbVME;
        private System.Windows.Forms.RadioButton rbAGW;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.PictureBox pictureBox23;
        private System.Windows.Forms.PictureBox pictureBox13;
        private System.Windows.Forms.PictureBox pictureBox12;
        private System.Windows.Forms.PictureBox pictureBox9;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox26;
        private System.Windows.Forms.PictureBox pictureBox32;
        private System.Windows.Forms.PictureBox pictureBox33;
        private System.Windows.Forms.PictureBox pictureBox34;
        private System.Windows.Forms.PictureBox pictureBox43;
        private System.Windows.Forms.PictureBox pictureBox45;
        private System.Windows.Forms.PictureBox pictureBox49;
        private System.Windows.Forms.CheckBox cbScreen1;
        private System.Windows.Forms.CheckBox cbScreen12;
        private System.Windows.Forms.CheckBox cbScreen8;
        private System.Windows.Forms.CheckBox cbScreen7;
        private System.Windows.Forms.CheckBox cbScreen4;
        private System.Windows.Forms.CheckBox cbScreen3;
        private System.Windows.Forms.CheckBox cbScreen2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox cbSensitivity;
        private System.Windows.Forms.Label lblSerialNo;
        private System.Windows.Forms.CheckBox cbScreen13;
        private System.Windows.Forms.PictureBox pictureBox10;
        private System.Windows.Forms.CheckBox cbHS;
        private System.Windows.Forms.CheckBox cbDatalog;
        private System.Windows.Forms.Button btnErase;
        private System.Windows.Forms.Button btnManage;
        private System.Windows.Forms.PictureBox pictureBox11;
        private System.Windows.Forms.GroupBox grpAutoStart;
        private System.Windows.Forms.PictureBox pictureBox15;
        private System.Windows.Forms.PictureBox pictureBox16;
        private System.Windows.Forms.CheckBox cbAutoStart;
    }
}
