/*
 * A WinForms panel that shows one Cub's stored settings, lets the user edit them and writes them
 * back to it. SetCub binds the instrument and calls ApplyConfigToGUI, which copies the Cub's
 * properties into the controls; buttonSend_Click reverses the mapping, scaling values to the Cub's
 * integer units, and ends with a single WriteConfig. Sensor lines from SensorTable and rows of the
 * English Gastable decide what the controls offer. Choosing a sensor, PID gas or exposure standard
 * reruns SetAlarmConfig, SetHSAlarms and SetUnitsList, which relabel the alarm controls and load
 * per-gas limits into the fields STEL1Limit to TWA2Limit. ValueChanged handlers then keep each
 * exposure alarm within its limit and each High alarm at or above its Low. Setting a control
 * inside ApplyConfigToGUI fires these same handlers, so the order of its steps decides which
 * values survive.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Windows.Forms;

using TigerCub;
using Utilities;

namespace TigerCubPC
{
    public partial class CtlCubConfig : UserControl
    {
        /// <summary>
        /// Raised by btnClose_Click with no arguments; the null check there means having no
        /// subscriber is allowed.
        /// </summary>
        public delegate void CloseButtonEventHandler();
        public event CloseButtonEventHandler CloseButtonEvent;

        /// <summary>
        /// The instrument being edited; it stays null until SetCub runs, and every method that
        /// reads it assumes SetCub has been called.
        /// </summary>
        private Cub _cub;
        /// <summary>
        /// Lets HandleFeatureUpdate call itself again through Control.Invoke when it is reached off
        /// the UI thread.
        /// </summary>
        private delegate void HandleFeatureUpdateDelegate();

        /// <summary>
        /// Gas rows used for gas names, molecular weights, lamp factors and exposure limits;
        /// LoadGastable, SetHSAlarms, GetGasMW and GetGasFactor all read its DataTable.
        /// </summary>
        private Gastable _Gastable;
        /// <summary>
        /// Exposure limits for gas 1 and gas 2, taken from the gas table for the checked standard.
        /// SetHSAlarms(int, DataRow) writes them, and the STEL and TWA ValueChanged handlers clamp
        /// against them, treating zero as no limit.
        /// </summary>
        private decimal STEL1Limit;
        private decimal STEL2Limit;
        private decimal TWA1Limit;
        private decimal TWA2Limit;


        
        /// <summary>
        /// Builds the controls, fills the gas and sensor lists, applies language text and hides the
        /// controls this panel does not use; _cub stays null until SetCub.
        /// </summary>
        public CtlCubConfig()
        {
            InitializeComponent();
            // _Gastable must be set before LoadGastable runs, because LoadGastable reads its
            // DataTable.
            _Gastable = Gastable.English;
            LoadGastable();
            LoadSensors();

            // Erase stays hidden, so btnErase_Click runs only if something else shows the button.
            btnErase.Visible = false;
            // Manage is shown only when the licence enables LocalConfig; btnManage_Click checks
            // the same feature again before acting.
            if (Configuration.SoftwareLicence.Instance.FeatureEnabled(Configuration.SoftwareLicence.FeatureId.LocalConfig))
            {
                btnManage.Visible = true;
            }
            else
            {
                btnManage.Visible = false;
            }

            // All group and label captions come from Language.Language, so the designer text is
            // replaced here.
            gbStartupText.Text = Language.Language.Name;
            grpSensorType.Text = Language.Language.Sensor;
            grpAlarm.Text = Language.Language.Alarms;
            gbUOM.Text = Language.Language.Units;
            gbClock.Text = Language.Language.Clock;
            gbDatalog.Text = Language.Language.Datalog;
            gbCalibration.Text = Language.Language.Calibration;
            label15.Text = Language.Language.CalibratedFor;
            label3.Text = Language.Language.Span;
            groupBox3.Text = Language.Language.Features;
            cbSensitivity.Text = Language.Language.Sensitivity;
            gbSpeaker.Text = Language.Language.Sound;
            label14.Text = Language.Language.Volume;
            gbVibrate.Text = Language.Language.Vibrate;
            label4.Text = Language.Language.Low;
            label6.Text = Language.Language.High;
            buttonSend.Text = Language.Language.SendToInstrument;
            cbAlarmLatch.Text = Language.Language.AlarmLatch;
            lblSpeakerThresholdMax.Text = Language.Language.Max;
            lblSpeakerThresholdMin.Text = Language.Language.Min;
            label2.Text = Language.Language.seconds;
            label1.Text = Language.Language.minutes;
            label7.Text = Language.Language.TWAAlarm;
            label8.Text = Language.Language.STELAlarm;
            groupBox1.Visible = false; //stealth
            cbStealthMode.Visible = false;
            groupBox2.Text = Language.Language.Screens;
            grpAutoStart.Text = Language.Language.AutoStart;

            pictureBox8.Visible = false; //thresholdtone
            cbSoundOnThreshold.Visible = false;

            // The Datalog and Health and Safety boxes in Features stay hidden; only the
            // sensitivity box, set by HandleFeatureUpdate, remains visible.
            cbDatalog.Visible = false;
            cbHS.Visible = false;
        }
        
        /// <summary>
        /// Adds every gas name to both the calibration-gas list and the PID-gas list, so the two
        /// combos hold the same names in table order.
        /// </summary>
        void LoadGastable()
        {
            DataTable dt = _Gastable.DataTable;
            foreach (DataRow dr in dt.Rows)
            {
                cbCalibrationGasId.Items.Add(dr[Gastable.GT_COL_Gas_name].ToString());
                cbPIDGas.Items.Add(dr[Gastable.GT_COL_Gas_name].ToString());
            }
        }

        /// <summary>
        /// Clears and refills cbSensor with the SensorTableLine objects whose Gas is exactly "PID".
        /// The combo holds the objects themselves, and later code casts SelectedItem back to
        /// SensorTableLine.
        /// </summary>
        void LoadSensors()
        {
            cbSensor.Items.Clear();
            cbSensor.Items.AddRange
                (
                    SensorTable.Instance.Table.FindAll
                    (
                        delegate(SensorTableLine line)
                        {
                            return line.Gas == "PID";
                        }
                    ).ToArray()
                );
        }

        #region Cub

        /// <summary>
        /// Binds the instrument, subscribes to its feature events and loads its settings into the
        /// controls. Send is enabled only while the Cub reports Present.
        /// </summary>
        public void SetCub(Cub cub)
        {
            _cub = cub;
            _cub.FeatureEvent += new Cub.FeatureEventDelegate(_cub_FeatureEvent);
            ApplyConfigToGUI();
            buttonSend.Enabled = _cub.Present;
        }


        /// <summary>
        /// Ignores events from any Cub other than the bound one.
        /// </summary>
        void _cub_FeatureEvent(Cub source)
        {
            if (source == _cub)
            {
                HandleFeatureUpdate();
            }
        }

        /// <summary>
        /// Copies PPBResolution into the sensitivity box and enables the datalog and exposure
        /// groups. When called from a non-UI thread it marshals itself with Invoke, which blocks
        /// the caller until the UI thread has run it.
        /// </summary>
        void HandleFeatureUpdate()
        {
            if (this.InvokeRequired)
            {
                HandleFeatureUpdateDelegate dlg = new HandleFeatureUpdateDelegate(HandleFeatureUpdate);
                this.Invoke(dlg);
                return;
            }

            cbSensitivity.Checked = _cub.PPBResolution;

            gbDatalog.Enabled = true;
            gbTWASTEL.Enabled = true;
        }

        void ApplyConfigToGUI()
        {
            Version version = new Version(_cub.FirmwareVersion);
            if (version > new Version(0, 0, 47))
            {
                grpAutoStart.Enabled = true;
            }
            else if (version < new Version(0, 0, 39) && version > new Version(0, 0, 25))
            {
                grpAutoStart.Enabled = true;
            }
            else
            {
                grpAutoStart.Enabled = false;
            }

            tbStartupText.Text = _cub.Name;

            try
            {
                // DateTimePicker throws when given a date outside its range; the empty catch then
                // leaves the pickers at their previous values.
                dtpDate.Value = _cub.Clock.Date;
                dtpTime.Value = _cub.Clock;
            }
            catch (Exception)
            {
            }

            lblSerialNo.Text = Language.Language.SerialNumber + " " + _cub.SerialNo;

            // Each screen box is checked when its flag bit is set in the 16-bit mask.
            // buttonSend_Click rebuilds the mask from the same boxes.
            ushort screenEnables = _cub.ScreenEnables;

            cbScreen1.Checked = (screenEnables & (UInt16)ScreenEnable.Instant) != 0;
            cbScreen2.Checked = (screenEnables & (UInt16)ScreenEnable.StatsMinMax) != 0;
            cbScreen3.Checked = (screenEnables & (UInt16)ScreenEnable.StatsStel) != 0;
            cbScreen4.Checked = (screenEnables & (UInt16)ScreenEnable.StatsTwa) != 0;
            cbScreen7.Checked = (screenEnables & (UInt16)ScreenEnable.ProxFlamImg) != 0;
            cbScreen8.Checked = (screenEnables & (UInt16)ScreenEnable.ProxPidImg) != 0;
            cbScreen12.Checked = (screenEnables & (UInt16)ScreenEnable.Oxygen) != 0;
            cbScreen13.Checked = (screenEnables & (UInt16)ScreenEnable.OxygenImg) != 0;

            // Called directly here; on the UI thread it skips the Invoke branch.
            HandleFeatureUpdate();

            // Selecting the sensor fires cbSensor_SelectedIndexChanged when the selection changes,
            // which relabels the alarm controls, loads table limits and refills the units list.
            // SetUnitsList is also called explicitly, so the list is filled even when the
            // selection did not change.
            SensorTableLine sensorTableLine = _cub.FindSensorTabledata();
            if (sensorTableLine != null)
            {
                cbSensor.SelectedItem = sensorTableLine;
                SetUnitsList();
            }

            // The sensor type can be changed only with the LocalConfig licence feature; otherwise
            // the combo just shows the Cub's sensor.
            if (Configuration.SoftwareLicence.Instance.FeatureEnabled(Configuration.SoftwareLicence.FeatureId.LocalConfig))
            {
                cbSensor.Enabled = true;
            }
            else
            {
                cbSensor.Enabled = false;
            }

            // Splits the interval in seconds across the two spinners, e.g. 135 becomes 2 minutes
            // and 15 seconds. Zero or negative intervals leave the spinners as they were.
            if (_cub.LogInterval > 0)
            {
                udReadingIntervalMinutes.Value = _cub.LogInterval / 60;
                udReadingIntervalSeconds.Value = _cub.LogInterval % 60;
            }

            // PID
            labelCalibrationGasId.Text = _cub.PIDCalGas;

            // The spinner shows CalSpanValue1 divided by 1000. NumericUpDown rejects an
            // out-of-range Value with an exception, so these two checks reset any stored value
            // outside the 2 to 1100 range to 100000 before assigning. For example, 1500000 would
            // show as 1500, above the maximum, so it is reset. The reset changes the Cub's own
            // value, not only the display.
            if (_cub.CalSpanValue1 / 1000M < udCalibrationSPAN1.Minimum)
            {
                _cub.CalSpanValue1 = 100000; // 100ppm
            }

            if (_cub.CalSpanValue1 / 1000M > udCalibrationSPAN1.Maximum)
            {
                _cub.CalSpanValue1 = 100000; // 100ppm
            }
            udCalibrationSPAN1.Value = _cub.CalSpanValue1 / 1000M;

            // First tries an exact match on the stored calibration gas name. Failing that, it
            // compares each list name after LimitLength(32), and on a match it also replaces the
            // label with the full list name. With no match the selection is cleared.
            int indx = cbCalibrationGasId.Items.IndexOf(labelCalibrationGasId.Text);
            if (indx >= 0)
            {
                cbCalibrationGasId.SelectedIndex = indx;
            }
            else
            {
                indx = 0;
                bool selected = false;
                foreach (string item in cbCalibrationGasId.Items)
                {
                    if (item.LimitLength(32).Equals(_cub.PIDCalGas))
                    {
                        cbCalibrationGasId.SelectedIndex = indx;
                        labelCalibrationGasId.Text = item;
                        selected = true;
                        break;
                    }
                    indx++;
                }
                if (!selected)
                {
                    cbCalibrationGasId.SelectedIndex = -1;
                }
            }

            // Relies on cbUnits having been filled for the selected sensor above; a unit whose
            // description is not listed clears the selection.
            indx = cbUnits.Items.IndexOf(_cub.Units.GetDescription());
            if (indx >= 0)
            {
                cbUnits.SelectedIndex = indx;
            }
            else
            {
                cbUnits.SelectedIndex = -1;
            }

            // Uses the same two-step lookup as the calibration gas, but leaves the label alone.
            // Changing the index fires cbPIDGas_SelectedIndexChanged, which relabels gas 1 and
            // reloads its table limits.
            indx = cbPIDGas.Items.IndexOf(_cub.PIDGas);
            if (indx >= 0)
            {
                cbPIDGas.SelectedIndex = indx;
            }
            else
            {
                indx = 0;
                bool selected = false;
                foreach (string item in cbPIDGas.Items)
                {
                    if (item.LimitLength(32).Equals(_cub.PIDGas))
                    {
                        cbPIDGas.SelectedIndex = indx;
                        selected = true;
                        break;
                    }
                    indx++;
                }
                if (!selected)
                {
                    cbPIDGas.SelectedIndex = -1;
                }
            }

            // Only the 10.2 and 10.6 settings have radio buttons; any other lamp setting leaves
            // both radios as they were.
            switch (_cub.PIDLamp)
            {
                case Cub.LampSetting.Lamp10_2:
                    {
                        rbLamp10p2.Checked = true;
                        break;
                    }
                case Cub.LampSetting.Lamp10_6:
                    {
                        rbLamp10p6.Checked = true;
                        break;
                    }
                // No PID
                case Cub.LampSetting.Lamp8_4:
                case Cub.LampSetting.Lamp11_7:
                default:
                    {
                        break;
                    }
            }

            // Checking a standard fires its CheckedChanged handler, which reloads the table limits
            // and overwrites the STEL and TWA spinners. The Cub's stored alarm values are applied
            // further down and replace them. OFF or an unknown value leaves the radios unchanged.
            switch (_cub.STELTable)
            {
                case Cub.TWASTELSetting.EH40:
                    {
                        rbEH40.Checked = true;
                        break;
                    }
                case Cub.TWASTELSetting.OSHA:
                    {
                        rbOSHA.Checked = true;
                        break;
                    }
                case Cub.TWASTELSetting.NIOSH:
                    {
                        rbNIOSH.Checked = true;
                        break;
                    }
                case Cub.TWASTELSetting.AGW:
                    {
                        rbAGW.Checked = true;
                        break;
                    }
                case Cub.TWASTELSetting.VME:
                    {
                        rbVME.Checked = true;
                        break;
                    }
                    // No TWA STEL
                case Cub.TWASTELSetting.OFF:
                default:
                    {
                        break;
                    }
            }

            cbAutoStart.Checked = _cub.AutoStart;

            // High is set before Low for each gas because the ValueChanged handlers keep High at
            // or above Low. With Low at 0 beforehand, a stored high of 5 and low of 8 load as 5
            // and 5.
            udHighAlarm1.Value = (decimal)_cub.HighAlarmAsDouble;
            udHighAlarm2.Value = (decimal)_cub.HighAlarm2AsDouble;
            udLowAlarm1.Value = (decimal)_cub.LowAlarmAsDouble;
            udLowAlarm2.Value = (decimal)_cub.LowAlarm2AsDouble;

            // Each assignment passes through the STEL or TWA ValueChanged handler. A stored value
            // above a nonzero table limit is cut to that limit, and a stored zero becomes 0.1.
            udSTELAlarm.Value = (decimal)_cub.STELAlarmAsDouble;
            udSTELAlarm2.Value = (decimal)_cub.STELAlarm2AsDouble;
            udTWAAlarm.Value = (decimal)_cub.TWAAlarmAsDouble;
            udTWAAlarm2.Value = (decimal)_cub.TWAAlarm2AsDouble;



            cbAlarmLatch.Checked = _cub.AlarmLatch;

            if (_cub.Vibrate == false)
            {
                rbVibrateOff.Checked = true;
                rbVibrateOn.Checked = false;
            }
            else
            {
                rbVibrateOff.Checked = false;
                rbVibrateOn.Checked = true;
            }

            // Each sound box shows whether its flag bit is set in the AudioConfig byte.
            cbSoundOnAlarm.Checked = (_cub.AudioConfig & (Byte)AudioConfig.Alarm) == (Byte)AudioConfig.Alarm;
            cbSoundOnKey.Checked = (_cub.AudioConfig & (Byte)AudioConfig.Key) == (Byte)AudioConfig.Key;
            cbSoundOnThreshold.Checked = (_cub.AudioConfig & (Byte)AudioConfig.Threshold) == (Byte)AudioConfig.Threshold;

            // The slider runs from 0 to 3. TrackBar rejects values over Maximum, so a larger
            // stored volume is first lowered to 3 on the Cub itself.
            if (_cub.AudioVolume > trackBarSoundVolume.Maximum)
            {
                _cub.AudioVolume = (Byte) trackBarSoundVolume.Maximum;
            }
            trackBarSoundVolume.Value = _cub.AudioVolume;

            // Runs last so the alarm labels match the sensor and PID gas now selected.
            SetAlarmConfig();
        }

        /// <summary>
        /// Shows the delete warning with the given text as the second argument and returns true
        /// only for Yes.
        /// </summary>
        bool ConfirmDeleteStore(string why)
        {
            return DialogResult.Yes == CubMessageBox.Show
            (
                Language.Language.WarnDelete + Environment.NewLine + Language.Language.ConfirmContinue,
                why,
                MessageBoxButtons.YesNo
            );
        }

        /// <summary>
        /// After a Yes on the warning, copies the controls back into the Cub and writes the whole
        /// configuration with one WriteConfig at the end. When requested, the clock is sent earlier
        /// through SetClock.
        /// </summary>
        private void buttonSend_Click(object sender, EventArgs e)
        {
            if (!ConfirmDeleteStore("Send configuration"))
            {
                return;
            }

            _cub.Name = tbStartupText.Text;



            ushort screenEnables = 1; // logger screen always enabled, ignore check box setting;

            // ORs each checked box's flag into the mask. The mask starts from 1 rather than from
            // the Cub's old value, so an unchecked box leaves its bit clear.
            if (cbScreen1.Checked)
            {
                screenEnables |= (UInt16)ScreenEnable.Instant;
            }
            if (cbScreen2.Checked)
            {
                screenEnables |= (UInt16)ScreenEnable.StatsMinMax;
            }
            if (cbScreen3.Checked)
            {
                screenEnables |= (UInt16)ScreenEnable.StatsStel;
            }
            if (cbScreen4.Checked)
            {
                screenEnables |= (UInt16)ScreenEnable.StatsTwa;
            }
            if (cbScreen7.Checked)
            {
                screenEnables |= (UInt16)ScreenEnable.ProxFlamImg;
            }
            if (cbScreen8.Checked)
            {
                screenEnables |= (UInt16)ScreenEnable.ProxPidImg;
            }
            if (cbScreen12.Checked)
            {
                screenEnables |= (UInt16)ScreenEnable.Oxygen;
            }
            if (cbScreen13.Checked)
            {
                screenEnables |= (UInt16)ScreenEnable.OxygenImg;
            }

            _cub.ScreenEnables = screenEnables;

            // The two clock boxes are kept exclusive by their CheckedChanged handlers, so at most
            // one branch runs. With neither checked, the Cub's clock is not sent.
            if (cbClockSync.Checked)
            {
                DateTime dt = DateTime.Now;
                _cub.Clock = dt;
                _cub.SetClock(dt);
            }
            if (cbClockSyncUser.Checked)
            {
                DateTime user = dtpDate.Value;
                // Combines the year, month and day of dtpDate with the hour, minute and second of
                // dtpTime; milliseconds are dropped.
                DateTime dt = new DateTime(user.Year, dtpDate.Value.Month, dtpDate.Value.Day, dtpTime.Value.Hour, dtpTime.Value.Minute, dtpTime.Value.Second);
                _cub.Clock = dt;
                _cub.SetClock(dt);
            }


            // If no sensor is selected, the units and SensorConfig are left as they were. If no
            // unit is selected or no listed unit matches it, _cub.Units is unchanged.
            SensorTableLine line = (SensorTableLine)cbSensor.SelectedItem;
            
            // Units
            if (line != null)
            {
                // Matches the selected unit text against each unit's description. On a match it
                // sets the Cub's units and both unit slots of line, which is the same object held
                // in cbSensor's items.
                foreach (SensorTableLine.UNITS unit in line.AvailableUnits)
                {
                    if (unit.GetDescription().Equals(cbUnits.SelectedItem))
                    {
                        _cub.Units = unit;
                        line.SelectedUnits1 = unit;
                        line.SelectedUnits2 = unit;
                        break;
                    }
                }

                // Runs after the units are stored on line, so GetConfig is called on a line that
                // already carries this send's units.
                _cub.SensorConfig = line.GetConfig();
            }


            // Log Interval
            int logInterval = (int)udReadingIntervalMinutes.Value * 60;
            // Minutes and seconds combine into seconds, e.g. 2 and 15 give 135. A total of 0 is
            // raised to 1, so the interval is never zero.
            logInterval += (int)udReadingIntervalSeconds.Value;
            if (logInterval < 1)
            {
                logInterval = 1;
            }

            // Gas 2 is GasName2 only for a dual sensor; otherwise GetGas returns the gas-1 name
            // again.
            String gas = GetGas(line,0);

            String gas2 = GetGas(line, 1);

            // Stores the molecular weight in tenths, rounded, e.g. 78.11 becomes 781; a gas not
            // found in the table gives 0.
            _cub.Gas1_MolecularWeight = (ushort) Math.Round(10*GetGasMW(gas));
            _cub.Gas2_MolecularWeight = (ushort) Math.Round(10*GetGasMW(gas2));

            // Exceptions from assigning the two gas names are swallowed, and the send continues.
            try
            {
                _cub.PIDCalGas = this.cbCalibrationGasId.Text; 
                
            }
            catch(Exception)
            {
                
            }
         
            try
            {
                _cub.PIDGas = this.cbPIDGas.Text;
            }
            catch (Exception)
            {

            }


            // The factors are looked up after both names are assigned, using the lamp column for
            // the radio checked now. GetGasFactor returns 0 when the gas is not found or the
            // lookup throws.
            _cub.PIDCalFactor = GetGasFactor(_cub.PIDCalGas);
            _cub.PIDFactor = GetGasFactor(_cub.PIDGas);

            // With neither lamp radio checked, the Cub gets Lamp10_6_NOMINAL.
            if (rbLamp10p2.Checked)
            {
                _cub.PIDLamp = Cub.LampSetting.Lamp10_2;
            }
            else if (rbLamp10p6.Checked)
            {
                _cub.PIDLamp = Cub.LampSetting.Lamp10_6;
            }
            else
            {
                _cub.PIDLamp = Cub.LampSetting.Lamp10_6_NOMINAL;
            }
            // Sends the checked standard, or OFF when none is checked.
            if (rbEH40.Checked)
            {
                _cub.STELTable = Cub.TWASTELSetting.EH40;
            }
            else if (rbOSHA.Checked)
            {
                _cub.STELTable = Cub.TWASTELSetting.OSHA;
            }
            else if (rbNIOSH.Checked)
            {
                _cub.STELTable = Cub.TWASTELSetting.NIOSH;
            }
            else if (rbVME.Checked)
            {
                _cub.STELTable = Cub.TWASTELSetting.VME;
            }
            else if (rbAGW.Checked)
            {
                _cub.STELTable = Cub.TWASTELSetting.AGW;
            }
            else
            {
                _cub.STELTable = Cub.TWASTELSetting.OFF;
            }

            _cub.AutoStart = cbAutoStart.Checked;
       
            // Spinner values are sent as integers in thousandths, e.g. 12.345 becomes 12345; the
            // cast truncates any further digits.
            _cub.LowAlarm1 = (int)(udLowAlarm1.Value * 1000);
            _cub.LowAlarm2 = (int)(udLowAlarm2.Value * 1000);
            _cub.HighAlarm1 = (int)(udHighAlarm1.Value * 1000);
            _cub.HighAlarm2 = (int)(udHighAlarm2.Value * 1000);

            _cub.STELAlarm1 = (int)(udSTELAlarm.Value * 1000);
            _cub.TWAAlarm1 = (int)(udTWAAlarm.Value * 1000);
            _cub.STELAlarm2 = (int)(udSTELAlarm2.Value * 1000);
            _cub.TWAAlarm2 = (int)(udTWAAlarm2.Value * 1000);  

            _cub.LogInterval = logInterval;

            // Both span values come from the one spinner, so 100 ppm is sent as 100000 for each.
            _cub.CalSpanValue1 = (int) (udCalibrationSPAN1.Value * 1000);
            _cub.CalSpanValue2 = (int) (udCalibrationSPAN1.Value * 1000);


            // The slider's 0 to 3 range fits in a byte, so the cast keeps the value as is.
            _cub.AudioVolume = (Byte)trackBarSoundVolume.Value;
            _cub.AlarmLatch = cbAlarmLatch.Checked;

            _cub.Vibrate = rbVibrateOn.Checked;
            // AudioConfig is cleared and rebuilt from the three boxes, so each unchecked sound
            // ends up with its bit clear.
            _cub.AudioConfig = 0;
            if (cbSoundOnAlarm.Checked)
            {
                _cub.AudioConfig |= (Byte)AudioConfig.Alarm;
            }
            if (cbSoundOnKey.Checked)
            {
                _cub.AudioConfig |= (Byte)AudioConfig.Key;
            }
            if (cbSoundOnThreshold.Checked)
            {
                _cub.AudioConfig |= (Byte)AudioConfig.Threshold;
            }

            _cub.WriteConfig();
        }

        /// <summary>
        /// Checking either clock box unchecks the other. Unchecking leaves the other box alone, so
        /// both can be off.
        /// </summary>
        private void cbClockSyncUser_CheckedChanged(object sender, EventArgs e)
        {
            if (cbClockSyncUser.Checked)
            {
                cbClockSync.Checked = false;
            }
        }

        private void cbClockSync_CheckedChanged(object sender, EventArgs e)
        {
            if (cbClockSync.Checked)
            {
                cbClockSyncUser.Checked = false;
            }

        }

        private void udReadingIntervalMinutes_ValueChanged(object sender, EventArgs e)
        {
            
        }

        private void CtlCubConfig_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Refreshes the alarm labels, table limits and units list for the new sensor. The PID gas,
        /// calibration gas and lamp controls are then enabled only when the sensor uses the gas
        /// table. A null selection changes none of the enables.
        /// </summary>
        private void cbSensor_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetAlarmConfig();
            SetHSAlarms();
            SetUnitsList();

            SensorTableLine line = (SensorTableLine)cbSensor.SelectedItem;
            if (line != null)
            {
                if (line.isUseGasTable())
                {
                    cbPIDGas.Enabled = true;
                    cbCalibrationGasId.Enabled = true;
                    rbLamp10p2.Enabled = true;
                    rbLamp10p6.Enabled = true;
                }
                else
                {
                    cbPIDGas.Enabled = false;
                    cbCalibrationGasId.Enabled = false;
                    rbLamp10p2.Enabled = false;
                    rbLamp10p6.Enabled = false;
                }
            }
        }

        /// <summary>
        /// The handler fires for both the radio being checked and the one being unchecked, so
        /// switching standards runs SetHSAlarms twice.
        /// </summary>
        private void rbEH40_CheckedChanged(object sender, EventArgs e)
        {
            SetHSAlarms();
        }

        private void rbOSHA_CheckedChanged(object sender, EventArgs e)
        {
            SetHSAlarms();
        }

        private void rbNIOSH_CheckedChanged(object sender, EventArgs e)
        {
            SetHSAlarms();
        }

        /// <summary>
        /// A new PID gas renames gas 1 and reloads its limits.
        /// </summary>
        private void cbPIDGas_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetAlarmConfig();
            SetHSAlarms();
        }

        private void rbLamp8p4_CheckedChanged(object sender, EventArgs e)
        {
            SetHSAlarms();
        }

        private void rbLamp10p2_CheckedChanged(object sender, EventArgs e)
        {
            SetHSAlarms();
        }

        private void rbLamp10p6_CheckedChanged(object sender, EventArgs e)
        {
            SetHSAlarms();
        }

        private void rbLamp11p7_CheckedChanged(object sender, EventArgs e)
        {
            SetHSAlarms();
        }


        #endregion

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (CloseButtonEvent != null) CloseButtonEvent();
        }

        /// <summary>
        /// Refills cbUnits with the descriptions of the sensor's available units and selects the
        /// first. With no sensor the list is left as it was.
        /// </summary>
        private void SetUnitsList()
        {
            SensorTableLine line = (SensorTableLine)cbSensor.SelectedItem;
            if (line != null)
            {
                cbUnits.Items.Clear();
                foreach (SensorTableLine.UNITS unit in line.AvailableUnits)
                {
                    String desc = unit.GetDescription();
                    cbUnits.Items.Add(desc);
                }
                cbUnits.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Picks the gas-1 name the same way GetGas does and loads its limits into slot 0. For a
        /// dual sensor it then loads GasName2 into slot 1.
        /// </summary>
        private void SetHSAlarms()
        {
            SensorTableLine line = (SensorTableLine)cbSensor.SelectedItem;
            if (line != null)
            {
                string gas = "";
                if (line.isUseGasTable())
                {
                    gas = cbPIDGas.Text;
                }
                else
                {
                    gas = line.GasName1;
                }

         

                SetHSAlarms(gas, 0);

                if (line.isDual())
                {
                    SetHSAlarms(line.GasName2, 1);
                }
            }
        }
        /// <summary>
        /// Finds the first gas-table row whose name matches after LimitLength(32) on both sides and
        /// applies its limits. No match changes nothing. Any exception from reading the row or
        /// setting the spinners is caught here.
        /// </summary>
        private void SetHSAlarms(string gas, int alarm)
        {
            string tstr = gas.LimitLength(32); 

            try
            {
               

                DataTable dt = _Gastable.DataTable;
                
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr[Gastable.GT_COL_Gas_name].ToString().LimitLength(32).Equals(tstr))
                    {
                        SetHSAlarms(alarm, dr);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the STEL and TWA columns for the checked standard into the limit fields for the
        /// given slot, where 1 means gas 2 and anything else means gas 1. With no standard checked,
        /// the fields keep their old values. All four spinners are then rewritten, so the other
        /// slot's spinners are also reset to its stored limits.
        /// </summary>
        private void SetHSAlarms(int alarm, DataRow dr)
        {
            if (rbEH40.Checked == true)
            {
                if (alarm == 1)
                {
                    // Unboxing requires the column to hold a float; any other type throws
                    // InvalidCastException, which the calling overload catches.
                    STEL2Limit = (decimal)(float)dr[Gastable.GT_COL_EH40_STEL_ppm];
                    TWA2Limit = (decimal)(float)dr[Gastable.GT_COL_EH40_TWA_ppm];
                }
                else
                {
                    STEL1Limit = (decimal)(float)dr[Gastable.GT_COL_EH40_STEL_ppm];
                    TWA1Limit = (decimal)(float)dr[Gastable.GT_COL_EH40_TWA_ppm];
                }
            }
            else if (rbNIOSH.Checked == true)
            {
                if (alarm == 1)
                {
                    STEL2Limit = (decimal)(float)dr[Gastable.GT_COL_NIOSH_STEL_ppm];
                    TWA2Limit = (decimal)(float)dr[Gastable.GT_COL_NIOSH_TWA_ppm];
                }
                else
                {
                    STEL1Limit = (decimal)(float)dr[Gastable.GT_COL_NIOSH_STEL_ppm];
                    TWA1Limit = (decimal)(float)dr[Gastable.GT_COL_NIOSH_TWA_ppm];
                }
            }
            else if (rbOSHA.Checked == true)
            {
                if (alarm == 1)
                {
                    STEL2Limit = (decimal)(float)dr[Gastable.GT_COL_OSHA_STEL_ppm];
                    TWA2Limit = (decimal)(float)dr[Gastable.GT_COL_OSHA_TWA_ppm];
                }
                else
                {
                    STEL1Limit = (decimal)(float)dr[Gastable.GT_COL_OSHA_STEL_ppm];
                    TWA1Limit = (decimal)(float)dr[Gastable.GT_COL_OSHA_TWA_ppm];
                }
            }
            else if (rbVME.Checked == true)
            {
                if (alarm == 1)
                {
                    STEL2Limit = (decimal)(float)dr[Gastable.GC_COL_VME_PPM];
                    TWA2Limit = (decimal)(float)dr[Gastable.GC_COL_VLE_PPM];
                }
                else
                {
                    STEL1Limit = (decimal)(float)dr[Gastable.GC_COL_VME_PPM];
                    TWA1Limit = (decimal)(float)dr[Gastable.GC_COL_VLE_PPM];
                }
            }
            else if (rbAGW.Checked == true)
            {
                if (alarm == 1)
                {
                    // AGW has only a TWA column here, so its STEL limit is 0, which the STEL
                    // handlers treat as no limit.
                    STEL2Limit = 0;
                    TWA2Limit = (decimal)(float)dr[Gastable.GC_COL_AGW_PPM];
                }
                else
                {
                    STEL1Limit = 0;
                    TWA1Limit = (decimal)(float)dr[Gastable.GC_COL_AGW_PPM];
                }
            }

            udSTELAlarm.Value = STEL1Limit;
            udTWAAlarm.Value = TWA1Limit;
            udSTELAlarm2.Value = STEL2Limit;
            udTWAAlarm2.Value = TWA2Limit;
        }

        /// <summary>
        /// Returns the name for sensor index 0 or 1. That is GasName2 for an index above 0 on a
        /// dual sensor, the PID combo text when the sensor uses the gas table, and otherwise
        /// GasName1. No sensor gives an empty string.
        /// </summary>
        private String GetGas(SensorTableLine line, int sensor)
        {
            if (line != null)
            {
                if (line.isDual() && sensor > 0)
                {
                    return line.GasName2;
                }
                else if (line.isUseGasTable())
                {
                    return cbPIDGas.Text;
                }
                else
                {
                    return line.GasName1;
                }
            }

            return "";
        }
        /// <summary>
        /// Blanks the gas-1 labels and hides every gas-2 control first. It then shows and names the
        /// gas-2 controls for a dual sensor and sets the gas-1 labels the same way GetGas picks the
        /// name.
        /// </summary>
        private void SetAlarmConfig()
        {
            lblAlarmGas1.Text = "";
            lbHSGas1.Text = "";

            lblAlarmGas2.Visible = false;
            udHighAlarm2.Visible = false;
            udLowAlarm2.Visible = false;

            lblHSGas2.Visible = false;
            udSTELAlarm2.Visible = false;
            udTWAAlarm2.Visible = false;

            SensorTableLine line = (SensorTableLine)cbSensor.SelectedItem;

            if (line != null)
            {
                



                if (line.isDual())
                {
                    lblAlarmGas2.Visible = true;
                    udHighAlarm2.Visible = true;
                    udLowAlarm2.Visible = true;

                    lblHSGas2.Visible = true;
                    udSTELAlarm2.Visible = true;
                    udTWAAlarm2.Visible = true;

                    lblAlarmGas2.Text = line.GasName2;
                    lblHSGas2.Text = line.GasName2;
                }

                if (line.isUseGasTable())
                {
                    lblAlarmGas1.Text = cbPIDGas.Text;
                    lbHSGas1.Text = cbPIDGas.Text;
                }
                else
                {
                    lbHSGas1.Text = line.GasName1;
                    lblAlarmGas1.Text = line.GasName1;
                }
            }
        }

        /// <summary>
        /// Maps the checked lamp radio to the gas-table column that holds that lamp's factor;
        /// GetGasFactor indexes the row with the result.
        /// </summary>
        private String GetLamp()
        {
            if (rbLamp10p2.Checked)
            {
                return Gastable.GT_COL_lamp1;
            }
            else if (rbLamp10p6.Checked)
            {
                return Gastable.GT_COL_lamp3;
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Linear search by name, using the same matching as SetHSAlarms. Returns the row's
        /// molecular weight, or 0 when nothing matches or the read throws.
        /// </summary>
        private float GetGasMW(string gas)
        {
            string tstr = gas.LimitLength(32); 

            try
            {
              

                DataTable dt = _Gastable.DataTable;
                
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr[Gastable.GT_COL_Gas_name].ToString().LimitLength(32).Equals(tstr))
                    {
                        return (float) dr[Gastable.GT_COL_Molecular_weight] ;
                    }
                }
            }
            catch (Exception)
            {
            }
            return 0;
           
        }

        private int GetGasFactor(string gas)
        { 
            string tstr = gas.LimitLength(32);

            String lamp = GetLamp();

            try
            {


                DataTable dt = _Gastable.DataTable;

                foreach (DataRow dr in dt.Rows)
                {
                    if (dr[Gastable.GT_COL_Gas_name].ToString().LimitLength(32).Equals(tstr))
                    {
                        // Scales the factor to thousandths and adds 0.5 before truncating, which
                        // rounds to nearest for non-negative values, e.g. 0.5556 gives 556.
                        return (int)((float)dr[lamp] * 1000f + 0.5);
                    }
                }
            }
            catch (Exception)
            {
            }
            return 0;
        
        }

        private void rbVME_CheckedChanged(object sender, EventArgs e)
        {
            SetHSAlarms();
        }

        private void rbAGW_CheckedChanged(object sender, EventArgs e)
        {
            SetHSAlarms();
        }

        /// <summary>
        /// Each screen icon and its checkbox show one hidden preview picture on hover and hide it
        /// on leave. pictureBox3 and cbScreen1 use pictureBox26, and the handlers below pair the
        /// other screens the same way.
        /// </summary>
        private void pictureBox3_MouseHover(object sender, EventArgs e)
        {
            pictureBox26.Visible = true;
        }

        private void pictureBox3_MouseLeave(object sender, EventArgs e)
        {
            pictureBox26.Visible = false;
        }

        private void cbScreen1_MouseHover(object sender, EventArgs e)
        {
            pictureBox26.Visible = true;
        }

        private void cbScreen1_MouseLeave(object sender, EventArgs e)
        {
            pictureBox26.Visible = false;
        }

        private void pictureBox4_MouseHover(object sender, EventArgs e)
        {
            pictureBox32.Visible = true;
        }

        private void pictureBox4_MouseLeave(object sender, EventArgs e)
        {
            pictureBox32.Visible = false;
        }

        private void cbScreen2_MouseHover(object sender, EventArgs e)
        {
            pictureBox32.Visible = true;
        }

        private void cbScreen2_MouseLeave(object sender, EventArgs e)
        {
            pictureBox32.Visible = false;
        }

        private void pictureBox5_MouseHover(object sender, EventArgs e)
        {
            pictureBox33.Visible = true;
        }

        private void pictureBox5_MouseLeave(object sender, EventArgs e)
        {
            pictureBox33.Visible = false;
        }

        private void cbScreen3_MouseHover(object sender, EventArgs e)
        {
            pictureBox33.Visible = true;
        }

        private void cbScreen3_MouseLeave(object sender, EventArgs e)
        {
            pictureBox33.Visible = false;
        }

        private void pictureBox9_MouseHover(object sender, EventArgs e)
        {
            pictureBox34.Visible = true;
        }

        private void pictureBox9_MouseLeave(object sender, EventArgs e)
        {
            pictureBox34.Visible = false;
        }

        private void cbScreen4_MouseHover(object sender, EventArgs e)
        {
            pictureBox34.Visible = true;
        }

        private void cbScreen4_MouseLeave(object sender, EventArgs e)
        {
            pictureBox34.Visible = false;
        }

        private void pictureBox12_MouseHover(object sender, EventArgs e)
        {
            pictureBox43.Visible = true;
        }

        private void pictureBox12_MouseLeave(object sender, EventArgs e)
        {
            pictureBox43.Visible = false;
        }

        private void cbScreen7_MouseHover(object sender, EventArgs e)
        {
            pictureBox43.Visible = true;
        }

        private void cbScreen7_MouseLeave(object sender, EventArgs e)
        {
            pictureBox43.Visible = false;
        }

        private void pictureBox13_MouseHover(object sender, EventArgs e)
        {
            pictureBox45.Visible = true;
        }

        private void pictureBox13_MouseLeave(object sender, EventArgs e)
        {
            pictureBox45.Visible = false;
        }

        private void cbScreen8_MouseHover(object sender, EventArgs e)
        {
            pictureBox45.Visible = true;
        }

        private void cbScreen8_MouseLeave(object sender, EventArgs e)
        {
            pictureBox45.Visible = false;
        }

        private void pictureBox23_MouseHover(object sender, EventArgs e)
        {
            pictureBox49.Visible = true;
        }

        private void pictureBox23_MouseLeave(object sender, EventArgs e)
        {
            pictureBox49.Visible = false;
        }

        private void cbScreen12_MouseHover(object sender, EventArgs e)
        {
            pictureBox49.Visible = true;
        }

        private void cbScreen12_MouseLeave(object sender, EventArgs e)
        {
            pictureBox49.Visible = false;
        }

        private void pictureBox10_MouseHover(object sender, EventArgs e)
        {
            pictureBox11.Visible = true;
        }

        private void pictureBox10_MouseLeave(object sender, EventArgs e)
        {
            pictureBox11.Visible = false;
        }

        private void cbScreen13_MouseHover(object sender, EventArgs e)
        {
            pictureBox11.Visible = true;
        }

        private void cbScreen13_MouseLeave(object sender, EventArgs e)
        {
            pictureBox11.Visible = false;
        }

        private void cbScreen1_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void cbScreen2_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void cbScreen3_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void cbScreen4_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void cbScreen8_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void pictureBox9_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Pushes High up to Low, e.g. with Low at 10, typing 5 into High gives 10. The assignment
        /// fires this handler again, which then finds nothing to change.
        /// </summary>
        private void udHighAlarm1_ValueChanged(object sender, EventArgs e)
        {
            if (udHighAlarm1.Value < udLowAlarm1.Value)
            {
                udHighAlarm1.Value = udLowAlarm1.Value;
            }
        }

        private void label6_Click(object sender, EventArgs e)
        {

        }

        private void udHighAlarm2_ValueChanged(object sender, EventArgs e)
        {
            if (udHighAlarm2.Value < udLowAlarm2.Value)
            {
                udHighAlarm2.Value = udLowAlarm2.Value;
            }
        }

        /// <summary>
        /// Pulls Low down to High, so for each gas Low never stays above High.
        /// </summary>
        private void udLowAlarm1_ValueChanged(object sender, EventArgs e)
        {
            if (udLowAlarm1.Value > udHighAlarm1.Value)
            {
                udLowAlarm1.Value = udHighAlarm1.Value;
            }
        }

        private void udLowAlarm2_ValueChanged(object sender, EventArgs e)
        {
            if (udLowAlarm2.Value > udHighAlarm2.Value)
            {
                udLowAlarm2.Value = udHighAlarm2.Value;
            }
        }

        /// <summary>
        /// A nonzero limit caps the value, e.g. with limit 5, entering 7 gives 5, and a zero value
        /// becomes 0.1. With a zero limit neither rule applies.
        /// </summary>
        private void udSTELAlarm_ValueChanged(object sender, EventArgs e)
        {
            if (udSTELAlarm.Value > STEL1Limit && STEL1Limit > 0)
            {
                udSTELAlarm.Value = STEL1Limit;
            }
            if ((udSTELAlarm.Value == 0) && (STEL1Limit > 0))
            {
                udSTELAlarm.Value = 0.1M;
            }
        }

        /// <summary>
        /// Same rules as udSTELAlarm_ValueChanged, using STEL2Limit.
        /// </summary>
        private void udSTELAlarm2_ValueChanged(object sender, EventArgs e)
        {
            if (udSTELAlarm2.Value > STEL2Limit && STEL2Limit > 0)
            {
                udSTELAlarm2.Value = STEL2Limit;
            }
            if ((udSTELAlarm2.Value == 0) && (STEL2Limit > 0))
            {
                udSTELAlarm2.Value = 0.1M;
            }
        }

        /// <summary>
        /// Same rules, using TWA1Limit.
        /// </summary>
        private void udTWAAlarm_ValueChanged(object sender, EventArgs e)
        {
            if (udTWAAlarm.Value > TWA1Limit && TWA1Limit > 0)
            {
                udTWAAlarm.Value = TWA1Limit;
            }
            if ((udTWAAlarm.Value == 0) && (TWA1Limit > 0))
            {
                udTWAAlarm.Value = 0.1M;
            }
        }

        /// <summary>
        /// Same rules, using TWA2Limit.
        /// </summary>
        private void udTWAAlarm2_ValueChanged(object sender, EventArgs e)
        {
            if (udTWAAlarm2.Value > TWA2Limit && TWA2Limit > 0)
            {
                udTWAAlarm2.Value = TWA2Limit;
            }

            if ((udTWAAlarm2.Value == 0) && (TWA2Limit > 0))
            {
                udTWAAlarm2.Value = 0.1M;
            }
        }

        private void cbScreen13_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Erases the Cub's configuration directly, without a confirmation prompt.
        /// </summary>
        private void btnErase_Click(object sender, EventArgs e)
        {
            _cub.EraseConfig();
        }

        /// <summary>
        /// Opens the feature dialog for this serial number modally, disposes it, then rereads the
        /// features file. Without the LocalConfig feature the click does nothing.
        /// </summary>
        private void btnManage_Click(object sender, EventArgs e)
        {
            if (Configuration.SoftwareLicence.Instance.FeatureEnabled(Configuration.SoftwareLicence.FeatureId.LocalConfig))
            {
                FormFeatureManage mfrmManageFeatures = new FormFeatureManage();
                mfrmManageFeatures.SerialNo = _cub.SerialNo;
                mfrmManageFeatures.ShowDialog();
                mfrmManageFeatures.Dispose();
                _cub.ReadFeaturesFile();
            }
        }
    }
}
