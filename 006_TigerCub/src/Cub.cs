/*
 * Models one gas-detector instrument that docks on a station and talks over a TigerCub connection.
 * On construction it fills its properties from cached config, datalog and bump-log files, either
 * from the instrument folder or from a dated snapshot folder. Arrived hooks the connection events
 * and starts a chain: read config, then read datalog, then save and snapshot the files, then run
 * the post-download steps the preferences ask for (CSV export, store clear, clock sync, upgrade,
 * bump test, recalibration). Writes, erases, upgrades and calibrations all clear the datastore
 * first, and the clear's reply is routed by the shared _stage field to the step that asked for it.
 * Background workers poll _stage to raise progress events, and _next_stage, _postDownloadStage,
 * Busy and Present carry state between event handlers that run on different threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Text;
using System.Threading;
using Language;
using Configuration;
using Upgrade;
using static Upgrade.WSClient;
using Utilities;

namespace TigerCub
{
    /// <summary>
    /// Implements IProgress so the connection can report byte-level write progress back through
    /// Progress, which re-tags it with the current _stage before raising ProgessEvent.
    /// </summary>
    public class Cub : BaseDevice, IProgress
    {
        /// <summary>
        /// Shared static logger; the nested ExtraCubInfo also writes to it when a serial number
        /// does not match.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(Cub));

        /// <summary>
        /// Battery event
        /// </summary>
        public delegate void BatteryEventDelegate(int level);

        /// <summary>
        /// Progress event
        /// </summary>
        public delegate void ProgressEventHandler(ProgressEventArgs args);

        /// <summary>
        /// List of possible lamp settings
        /// </summary>
        public enum LampSetting
        {
            /// <summary>
            /// not known
            /// </summary>
            [System.ComponentModel.Description("Unknown")]
            Unknown = 0,
            /// <summary>
            /// 8.4eV
            /// </summary>
            [System.ComponentModel.Description("8.4 eV")]
            L8p4 = 1,
            /// <summary>
            /// 10.2eV
            /// </summary>
            [System.ComponentModel.Description("10.0 eV")]
            L10p2 = 2,
            /// <summary>
            /// 10.6eV
            /// </summary>
            [System.ComponentModel.Description("10.6 eV")]
            L10p6 = 3,
            /// <summary>
            /// 11.7eV
            /// </summary>
            [System.ComponentModel.Description("11.7 eV")]
            L11p7 = 4,
            /// <summary>
            /// Aliases: each has the same numeric value as the matching L-prefixed member, so both
            /// names compare equal, cast from the same config byte at offset 0xe9 and encode back
            /// to the same byte.
            /// </summary>
            [System.ComponentModel.Description("8.4 eV")] Lamp8_4 = L8p4,
            [System.ComponentModel.Description("10.0 eV")] Lamp10_2 = L10p2,
            [System.ComponentModel.Description("10.6 eV")] Lamp10_6 = L10p6,
            [System.ComponentModel.Description("11.7 eV")] Lamp11_7 = L11p7,
            /// <summary>
            /// No PID lamp chosen: the instrument gets the standard 10.6eV lamp
            /// </summary>
            [System.ComponentModel.Description("10.6 eV")] Lamp10_6_NOMINAL = L10p6
        }

        /// <summary>
        /// STEL/TWA defined periods (EH40, OSHA, NIOSH)
        /// </summary>
        public enum TWASTELSetting
        {
            /// <summary>
            /// Not known
            /// </summary>
            [System.ComponentModel.Description("Unknown")]
            Unknown = 0,
            /// <summary>
            /// EH40
            /// </summary>
            [System.ComponentModel.Description("EH40")]
            EH40 = 1,
            /// <summary>
            /// OSHA
            /// </summary>
            [System.ComponentModel.Description("OSHA")]
            OSHA = 2,
            /// <summary>
            /// NIOSH
            /// </summary>
            [System.ComponentModel.Description("NIOSH")]
            NIOSH = 3,
            /// <summary>
            /// VME
            /// </summary>
            [System.ComponentModel.Description("VME")]
            VME = 4,
            /// <summary>
            /// AGW
            /// </summary>
            [System.ComponentModel.Description("AGW")]
            AGW = 5,
            /// <summary>
            /// No TWA/STEL: stored as the unset value
            /// </summary>
            [System.ComponentModel.Description("Unknown")]
            OFF = Unknown
        }

        /// <summary>
        /// Cache for Gas: filled on the first read and returned unchanged while non-empty, so later
        /// changes to SensorConfig or PIDGas do not alter the value already cached.
        /// </summary>
        private string _gas;
        /// <summary>
        /// Taken by Arrived, Departed and the methods that start instrument commands, so that
        /// Present and the Connection subscriptions change together; event handlers and background
        /// workers read _stage and Connection without taking it.
        /// </summary>
        private object _connection_lock = new object();

        /// <summary>
        /// Set when the instrument confirms it received new code; the next battery reply then
        /// re-reads code info and config. Arrived, Departed and a finished config read clear it
        /// again.
        /// </summary>
        private bool reread_needed = false;

        /// <summary>
        /// Stage the purge timer switches _stage to once its delay ends; StartBumpTest and the
        /// calibration handlers set it just before calling WaitForPurge.
        /// </summary>
        private CommsStage _next_stage;
        /// <summary>
        /// Seconds passed to Connection.BumpTest: the BumpTestTime preference (default 10), or 2
        /// after a calibration. Progress for the test uses 2 * bump_time + 10 as its total, e.g. 10
        /// gives 30.
        /// </summary>
        private int bump_time;
        /// <summary>
        /// Purge delay in seconds, written by PurgeTimerWorker_DoWork after it parses the
        /// preference and read as the progress total by the bump and calibration workers; until the
        /// first parse it holds 0, later the previous purge's value.
        /// </summary>
        private int _purge_time;
        /// <summary>
        /// Where the automatic post-download chain stands; the bump, calibration and datalog
        /// handlers test it to decide which step follows an automatic bump or calibration.
        /// </summary>
        private PostDownloadStage _postDownloadStage;

        /// <summary>
        /// Can hold the results of the last Bump test
        /// </summary>
        public DatalogRun BumpRun { get; private set; }
        /// <summary>
        /// Can hold details of instrument features
        /// </summary>
        public InstrumentLicence Licence { get; private set; }
        /// <summary>
        /// Can hold logged data
        /// </summary>
        public Datalog Data { get; set; }
        /// <summary>
        /// Date of last calibration
        /// </summary>
        public DateTime CalDate { get; set; }
        /// <summary>
        /// Date of last Bump test
        /// </summary>
        public DateTime BumpDate { get; set; }
        /// <summary>
        /// Result of last Bump Test
        /// </summary>
        public double BumpResult { get; set; }
        /// <summary>
        /// Status of Battery
        /// </summary>
        public int BatteryState { get; set; }
        /// <summary>
        /// Heartbeat
        /// </summary>
        public DateTime Clock { get; set; }
        /// <summary>
        /// Configuration of sensor
        /// </summary>
        public byte[] SensorConfig { get; set; }
        /// <summary>
        /// Logging interval
        /// </summary>
        public int LogInterval { get; set; }
        /// <summary>
        /// Name of gas used for PID sensor
        /// </summary>
        public string PIDGas { get; set; }
        /// <summary>
        /// Name of gas used for PID span cal
        /// </summary>
        public string PIDCalGas { get; set; }
        /// <summary>
        /// Factory for PID sensor
        /// </summary>
        public int PIDFactor { get; set; }
        /// <summary>
        /// Factory for PID span cal
        /// </summary>
        public int PIDCalFactor { get; set; }
        /// <summary>
        /// Marker used when checking if calibration is present and valid
        /// Normal value is 21932.
        /// </summary>
        public UInt16 CalValidMarker { get; set; }
        /// <summary>
        /// Raw Calibration Data
        /// </summary>
        public byte[] CalData { get; private set; }
        /// <summary>
        /// Value of calibration span
        /// </summary>
        public Int32 CalSpanValue1 { get; set; }
        /// <summary>
        /// Value of calibration span
        /// </summary>
        public Int32 CalSpanValue2 { get; set; }
        /// <summary>
        /// Low cal for high range
        /// </summary>
        public string CalAt0Low { get; set; }
        /// <summary>
        /// High cal for high range
        /// </summary>
        public string CalAt0High { get; set; }
        /// <summary>
        /// High cal for low range
        /// </summary>
        public string CalAt100Low { get; set; }
        /// <summary>
        /// Low cal for high range
        /// </summary>
        public string CalAt100High { get; set; }
        /// <summary>
        /// Units for the sensor
        /// </summary>
        public SensorTableLine.UNITS Units { get; set; }
        /// <summary>
        /// Span reported in most recent calibration
        /// </summary>
        public string CalSpan { get; set; }
        /// <summary>
        /// Setting for the PID lamp
        /// </summary>
        public LampSetting PIDLamp { get; set; }
        /// <summary>
        /// Method used for calcuating STEL/TWA
        /// </summary>
        public TWASTELSetting STELTable { get; set; }
        /// <summary>
        /// Low alarm for range 1
        /// </summary>
        public int LowAlarm1 { get; set; }
        /// <summary>
        /// High alarm for range 1
        /// </summary>
        public int HighAlarm1 { get; set; }
        /// <summary>
        /// STEL alarm for range 1
        /// </summary>
        public int STELAlarm1 { get; set; }
        /// <summary>
        /// TWA alarm for range 1
        /// </summary>
        public int TWAAlarm1 { get; set; }
        /// <summary>
        /// Low alarm for range 2
        /// </summary>
        public int LowAlarm2 { get; set; }
        /// <summary>
        /// High alarm for range 2
        /// </summary>
        public int HighAlarm2 { get; set; }
        /// <summary>
        /// STEL alarm for range 2
        /// </summary>
        public int STELAlarm2 { get; set; }
        /// <summary>
        /// TWA alarm for range 2
        /// </summary>
        public int TWAAlarm2 { get; set; }
        /// <summary>
        /// True if the gas is configured or if no sensor is attached
        /// </summary>
        public bool IsValidConfig
        {
            // A cub with no sensor present counts as valid, so HandlePostDownloadPreferencesDone
            // does not push default settings to it; otherwise validity means SensorConfig matches
            // some sensor table line.
            get
            {
                if (!Present)
                    return true;

                SensorTableLine line = FindSensorTabledata();
                if (line == null) return false;

                return true;
            }
        }
        /// <summary>
        /// Which gas it is
        /// </summary>
        public string Gas
        {
            // Resolved lazily from the sensor table: no matching line gives the localised Unknown
            // text, a PID line gives the gas name read from config (PIDGas), any other line gives
            // the table's own gas name.
            get
            {
                if (String.IsNullOrEmpty(_gas))
                {
                    SensorTableLine line = FindSensorTabledata();
                    if (line == null)
                        _gas = Language.Language.Unknown;
                    else
                    {
                        if (line.SensorType == SensorTableLine.TYPE.PID)
                            _gas = PIDGas;
                        else
                            _gas = line.Gas;
                    }
                }

                return _gas;
            }
        }
        /// <summary>
        /// Low Alarm as instrument style shown scaled in double
        /// </summary>
        public double LowAlarmAsDouble
        {
            // Alarm levels are held as integers in thousandths of a unit, e.g. 50000 gives 50.0;
            // anything above 10,000,000 is capped at 10000.0, so 12,000,000 also shows 10000.0.
            get
            {
                if (LowAlarm1 > 10000000) return 10000.0;
                return (double)LowAlarm1 / 1000;
            }
        }
        /// <summary>
        /// High Alarm as instrument style shown scaled in double
        /// </summary>
        public double HighAlarmAsDouble
        {
            // Same thousandths scaling and 10000.0 cap as the low alarm, e.g. the default 100000
            // shows as 100.0.
            get
            {
                if (HighAlarm1 > 10000000) return 10000.0;
                return (double)HighAlarm1 / 1000;
            }
        }
        /// <summary>
        /// Low Alarm as instrument style shown scaled in double
        /// </summary>
        public double LowAlarm2AsDouble
        {
            // Range 2 low alarm, same scale: 0, the default after DefaultConfig, shows 0.0.
            get
            {
                if (LowAlarm2 > 10000000) return 10000.0;
                return (double)LowAlarm2 / 1000;
            }
        }
        /// <summary>
        /// High Alarm as instrument style shown scaled in double
        /// </summary>
        public double HighAlarm2AsDouble
        {
            // Range 2 high alarm, same scale and cap: 2500 shows 2.5.
            get
            {
                if (HighAlarm2 > 10000000) return 10000.0;
                return (double)HighAlarm2 / 1000;
            }
        }
        /// <summary>
        /// STEL Alarm as instrument style shown scaled in double
        /// </summary>
        public double STELAlarmAsDouble
        {
            // STEL alarm for range 1, thousandths with the 10000.0 cap; 15000 shows 15.0.
            get
            {
                if (STELAlarm1 > 10000000) return 10000.0;
                return (double)STELAlarm1 / 1000;
            }
        }
        /// <summary>
        /// STEL Alarm as instrument style shown scaled in double
        /// </summary>
        public double STELAlarm2AsDouble
        {
            // STEL alarm for range 2, same scale; exactly 10,000,000 is not above the limit and
            // divides to 10000.0 as well.
            get
            {
                if (STELAlarm2 > 10000000) return 10000.0;
                return (double)STELAlarm2 / 1000;
            }
        }
        /// <summary>
        /// TWA Alarm as instrument style shown scaled in double
        /// </summary>
        public double TWAAlarmAsDouble
        {
            // TWA alarm for range 1, same scale; 750 shows 0.75.
            get
            {
                if (TWAAlarm1 > 10000000) return 10000.0;
                return (double)TWAAlarm1 / 1000;
            }
        }
        /// <summary>
        /// TWA Alarm as instrument style shown scaled in double
        /// </summary>
        public double TWAAlarm2AsDouble
        {
            // TWA alarm for range 2, same scale and cap as the other seven alarm getters.
            get
            {
                if (TWAAlarm2 > 10000000) return 10000.0;
                return (double)TWAAlarm2 / 1000;
            }
        }
        /// <summary>
        /// STEL Period
        /// </summary>
        public TimeSpan StelPeriod { get; set; }
        /// <summary>
        /// TWA Period
        /// </summary>
        public TimeSpan TwaPeriod { get; set; }
        /// <summary>
        /// Molecular weight for the gas used with Sensor Lamp calibration
        /// </summary>
        public UInt16 Gas1_MolecularWeight { get; set; }
        /// <summary>
        /// Molecular weight for the gas used with Sensor Span calibration
        /// </summary>
        public UInt16 Gas2_MolecularWeight { get; set; }
        /// <summary>
        /// Audio alarm settings 
        /// </summary>
        public byte AudioConfig { get; set; }
        /// <summary>
        /// Volume since we seem to be mis-using AudioConfig
        /// </summary>
        public byte AudioVolume { get; set; }
        /// <summary>
        /// Vibration setting
        /// </summary>
        public bool Vibrate { get; set; }
        /// <summary>
        /// True if alarm latches
        /// </summary>
        public bool AlarmLatch { get; set; }
        /// <summary>
        /// Set home screen
        /// </summary>
        public byte HomeScreen { get; set; }
        /// <summary>
        /// TigerCub object holding the current connection state
        /// </summary>
        public TigerCub Connection { get; set; }
        /// <summary>
        /// Returns if appropriate docking station is present for calibrating
        /// </summary>
        public bool CanCalibrate
        {
            // Present is checked first because Departed sets Connection to null; with a cub
            // docked, the station decides whether calibration gas is available.
            get
            {
                if (!Present) return false;
                return Connection.Station.CanCalibrate;
            }
        }
        /// <summary>
        /// True if cub data was loaded from a history folder
        /// </summary>
        public bool IsHistory { get; set; }
        /// <summary>
        /// Set if loaded from a history folder
        /// </summary>
        public DateTime HistoryDate { get; set; }
        /// <summary>
        /// Holds the values of the screen enables
        /// </summary>
        public UInt16 ScreenEnables { get; set; }
        /// <summary>
        /// Sensitivity of the instrument
        /// </summary>
        public byte Sensitivity { get; set; }
        /// <summary>
        /// True if enabled
        /// </summary>
        public bool AutoStart { get; set; }
        /// <summary>
        /// True if returned high resolution (PPB) readings
        /// </summary>
        public bool PPBResolution
        {
            get
            {
                // Bit 0 of Sensitivity selects high-resolution readings; the byte comes from
                // config offset 0x20 and is then overwritten from the SY licence feature by
                // DoReadFeatures.
                return (Sensitivity & 0x01) != 0;
            }
        }
        /// <summary>
        /// True if the last bump test result is within the configured limits
        /// </summary>
        public bool BumpTestResult
        {
            get
            {
                // NaN means no bump run was found in the logs. Both limits are exclusive: with the
                // default 90 and 110 preferences, 95 passes while exactly 90 or 110 fails.
                if (Double.IsNaN(BumpResult))
                    return false;

                return (BumpResult > Preferences.GetDouble(Preferences.BumpTestMin, 90.0)) &&
                        (BumpResult < Preferences.GetDouble(Preferences.BumpTestMax, 110.0));
            }
        }
        /// <summary>
        /// Returns *Invalid* if not valid
        /// </summary>
        public String CalibrationDate
        {
            get
            {
                // The date is only formatted when the marker check in IsCalValid passes;
                // calibration failures set the marker to 0, which turns this into the Invalid
                // text.
                if (!IsCalValid)
                    return Language.Language.Invalid;

                return StringUtils.FormatDateTime(CalDate);
            }
        }
        /// <summary>
        /// True if calibration valid
        /// </summary>
        public bool IsCalValid
        {
            get
            {
                // The marker is read from config offset 0x64 and set to 0 on any failed or
                // timed-out calibration step, so only a marker re-read from a successful
                // calibration makes this true again.
                return CalValidMarker == 21932;
            }
        }

        /// <summary>
        /// Time Weighted Average or Long term STEL
        /// </summary>
        public double Twa { get; private set; }
        /// <summary>
        /// Short Term EXceedance Level.  Latest 15 minute average.
        /// </summary>
        public double Stel { get; private set; }

        /// <summary>
        /// Set when a config read from firmware above 0.0.34 holds a STEL/TWA value other than
        /// 0xffff, or when the datalog yields a latest value; the datalog is only consulted while
        /// these are still false.
        /// </summary>
        public bool TwaValid { get; private set; }
        public bool StelValid { get; private set; }

        /// <summary>
        /// Returns user friendly date / time for last log
        /// </summary>
        public String LogDate
        {
            get
            {
                // While the datalog download is in progress the text says so instead of showing
                // stale runs; with no Data or no runs it shows the no-data text, else the start of
                // the first run in Data.Runs.
                if (_stage == CommsStage.ReadingDatalog)
                    return Language.Language.Downloading;

                if (Data == null || Data.Runs.Count == 0)
                    return Language.Language.NoData;

                return StringUtils.FormatDateTime(Data.Runs[0].StartTime);
            }
        }


        /// <summary>
        /// Create from plug / wifi event
        /// </summary>
        /// <param name="serial_number"></param>
        public Cub(String serial_number)
        {
            // Used when a cub is plugged in or appears over the network: defaults first, then the
            // cached files. Extra info comes before config because DecodeRawConfig compares
            // FirmwareVersion with 0.0.34, and config comes before the datalog because decoding
            // the log needs LogInterval and the resolution bit.
            GridRow = -1;

            SerialNo = serial_number;

            Default();

            LoadExtraInfo(Path.Combine(Configuration.Folders.InstrumentFolder(SerialNo), "extrainfo.xml"));

            ReadConfigFile();
            ReadDatalogFile();
            ReadBumpLog();

            // Expired snapshot folders are pruned each time a live cub object is created, subject
            // to the history-age preferences.
            DeleteOldSnapshots();
        }

        /// <summary>
        /// Create from history
        /// </summary>
        /// <param name="folder"></param>
        public Cub(String serial_number, string folder)
        {
            // Builds a read-only view of a snapshot. SerialNo is set before LoadExtraInfo because
            // ExtraCubInfo.Read rejects a file whose serial differs. DecodeRawConfig opens
            // config.bin without checking it exists, so a missing file throws, the catch logs it,
            // and the datalog, bump log and HistoryDate are then left at their defaults.
            Default();

            GridRow = -1;

            SerialNo = serial_number;

            try
            {
                LoadExtraInfo(Path.Combine(folder, "extrainfo.xml"));

                DecodeRawConfig(Path.Combine(folder, "config.bin"));
                DecodeRawDatalog(Path.Combine(folder, "datalog.bin"));
                DecodeRawBumplog(Path.Combine(folder, "bumplog.bin"));

                // The snapshot folder name is the UTC time it was made, in yyyyMMdd HHmmss form;
                // ParseExact gives an unspecified-kind time, which ToLocalTime treats as UTC and
                // converts to local time.
                int idx = folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                if (idx > 0)
                {
                    string ffn = folder.Substring(idx + 1);
                    HistoryDate = DateTime.ParseExact(ffn, "yyyyMMdd HHmmss", null).ToLocalTime();
                }
            }
            catch (Exception e)
            {
                log.Error("Problem loading history from " + folder + " " + e.Message);
            }

            // Set even when loading failed, so HistoryLoaded and callers still treat the object as
            // a history entry.
            IsHistory = true;
        }

        /// <summary>
        /// Reset basic setup
        /// </summary>
        private void Default()
        {
            // Baseline state before any file is read. TwaPeriod and StelPeriod (8 hours and 15
            // minutes) must be set here because DecodeRawDatalog uses them to compute STEL and
            // TWA.
            StelValid = false;
            TwaValid = false;
            IsHistory = false;
            FirmwareVersion = "0.0.0.1";
            Clock = DateTime.Now;
            SensorConfig = null; // most sensitive
            LogInterval = 5;
            PIDGas = "Isobutylene";
            PIDCalGas = "Isobutylene";
            STELTable = TWASTELSetting.EH40;
            PIDLamp = LampSetting.L10p6;
            BatteryState = 100;
            // Sensor table entry 24 supplies the default sensor configuration only when the table
            // has at least 25 lines; with fewer, SensorConfig stays null and FindSensorTabledata
            // matches against null.
            if (SensorTable.Instance.Table.Count > 24)
                SensorConfig = SensorTable.Instance.Table[24].GetConfig();
            Units = SensorTableLine.UNITS.PPM;
            Data = new Datalog();
            TwaPeriod = new TimeSpan(8, 0, 0);
            StelPeriod = new TimeSpan(0, 15, 0);
        }

        /// <summary>
        /// Exports the datalog to the specified file
        /// </summary>
        /// <param name="filename"></param>
        public void ExportCSV(string filename, DatalogRun run)
        {
            // Writes UTF-8 label,value header rows (serial, name, firmware, sensor, gas and lamp
            // for PID sensors, units, STEL table, calibration and bump details) and then the rows
            // Data.ExportCSV writes for run. Errors are logged, not thrown, and the finally block
            // closes the writer in both cases.
            StreamWriter wtr = null;
            try
            {
                wtr = new StreamWriter(filename, false, System.Text.Encoding.UTF8);
                wtr.WriteLine(Language.Language.SerialNumber + "," + SerialNo);
                wtr.WriteLine(Language.Language.Name + "," + Name);
                wtr.WriteLine(Language.Language.FirmwareVersion + "," + StringUtils.GetExportableValue(FirmwareVersion));

                SensorTableLine line = FindSensorTabledata();
                if (line == null)
                {
                    wtr.WriteLine(Language.Language.Sensor + "," + Language.Language.Unknown);
                }
                else
                {
                    wtr.WriteLine(Language.Language.Sensor + "," + line.Gas);
                    if (line.SensorType == SensorTableLine.TYPE.PID)
                    {
                        wtr.WriteLine(Language.Language.Gas + "," + PIDGas);
                        wtr.WriteLine(Language.Language.LampType + "," + Utilities.StringUtils.GetDescription(PIDLamp));
                    }
                }

                wtr.WriteLine(Language.Language.Units + "," + StringUtils.GetDescription(Units));
                wtr.WriteLine(Language.Language.STELTable + "," + StringUtils.GetDescription(STELTable));

                wtr.WriteLine(Language.Language.CalibrationDate + "," + StringUtils.FormatDateTime(CalDate));

                // A NaN bump result writes a single label line with no value in place of the date
                // and result rows.
                if (Double.IsNaN(BumpResult))
                {
                    wtr.WriteLine(Language.Language.NoBumpResult);
                }
                else
                {
                    wtr.WriteLine(Language.Language.BumpTestDate + "," + StringUtils.FormatDateTime(BumpDate));
                    wtr.WriteLine(Language.Language.BumpTestResult + "," + StringUtils.GetExportableValue(StringUtils.FormatReading(BumpResult, PPBResolution)));
                }

                if (Data != null)
                {
                    Data.ExportCSV(wtr, run, PPBResolution);
                }

                wtr.Flush();
            }
            catch (Exception e)
            {
                log.Error("Problem exporting " + SerialNo + " to " + filename + ": " + e.Message);
            }
            finally
            {
                if (wtr != null)
                    wtr.Close();
            }
        }

        /// <summary>
        /// The caller must set Connection before calling this. Each += adds a subscription, so
        /// Departed has to run before another Arrived or every handler would fire twice. Busy is
        /// set so Refresh does not poll the battery during the download, and the config read
        /// started here continues in Connection_ReadConfigDone.
        /// </summary>
        internal void Arrived()
        {
            lock (_connection_lock)
            {
                reread_needed = false;
                Connection.ReadConfigDone += new TigerCub.ReadDoneDelegate(Connection_ReadConfigDone);
                Connection.ReadDatalogDone += new TigerCub.ReadDoneDelegate(Connection_ReadDatalogDone);
                Connection.WriteConfigDone += new TigerCub.ReadDoneDelegate(Connection_WriteConfigDone);
                Connection.CubTimeout += new TigerCub.CubResponseEventHandler(Connection_CubTimeout);
                Connection.CubResponse += new TigerCub.CubResponseEventHandler(Connection_CubResponse);
                Connection.ReadBattery += new TigerCub.ReadBatteryDelegate(Connection_ReadBattery);
                Connection.WriteUpgradeDone += new TigerCub.ReadDoneDelegate(Connection_WriteUpgradeDone);
                Present = true;
                _stage = CommsStage.ReadingConfig;
                Busy = true;
                Connection.ReadConfig(Folders.InstrumentConfig(SerialNo), this);
            }
        }

        /// <summary>
        /// Removing with a new delegate instance works because delegates compare equal when target
        /// and method match. Clearing Connection makes ClearStoreWorker and PurgeTimerWorker_DoWork
        /// stop, and setting _stage to None ends every polling loop in the other workers.
        /// </summary>
        internal void Departed()
        {
            lock (_connection_lock)
            {
                Present = false;
                reread_needed = false;
                if (Connection != null)
                {
                    log.Debug("Cub " + SerialNo + " Departed");
                    Connection.CubTimeout -= new TigerCub.CubResponseEventHandler(Connection_CubTimeout);
                    Connection.CubResponse -= new TigerCub.CubResponseEventHandler(Connection_CubResponse);
                    Connection.WriteConfigDone -= new TigerCub.ReadDoneDelegate(Connection_WriteConfigDone);
                    Connection.ReadConfigDone -= new TigerCub.ReadDoneDelegate(Connection_ReadConfigDone);
                    Connection.ReadDatalogDone -= new TigerCub.ReadDoneDelegate(Connection_ReadDatalogDone);
                    Connection.ReadBattery -= new TigerCub.ReadBatteryDelegate(Connection_ReadBattery);
                    Connection.WriteUpgradeDone -= new TigerCub.ReadDoneDelegate(Connection_WriteUpgradeDone);
                    Connection = null;
                }
            }

            _stage = CommsStage.None;
        }

        /// <summary>
        /// Writes the specified file to the cub.
        /// </summary>
        /// <param name="filename"></param>
        public void WriteDatalog(String filename)
        {
            // The file is read into FirmwareData, the same buffer upgrades use, and is only sent
            // once the instrument acknowledges the store clear (the ClearForWritingDatalog branch
            // of Connection_CubResponse). A missing file returns at once; a cub that is not
            // present still has its buffer replaced but nothing is sent.
            if (File.Exists(filename))
            {
                BinaryReader rd = new BinaryReader(File.Open(filename, FileMode.Open));
                int len = (int)rd.BaseStream.Length;
                FirmwareData = rd.ReadBytes(len);
                rd.Close();
            }
            else
                return;

            lock (_connection_lock)
            {
                if (Present)
                {
                    _stage = CommsStage.ClearForWritingDatalog;
                    Busy = true;
                    WaitForClearStore("Writing Datalog");
                    Connection.ClearDatastore();
                }
            }
        }

        /// <summary>
        /// Writes the current configuration to the cub.
        /// </summary>
        public void WriteConfig()
        {
            // Nothing is encoded here; Connection_CubResponse calls EncodeRawConfig after the
            // clear is acknowledged, so property changes made before that reply are included. The
            // local config file is rewritten only after the instrument reports a successful write.
            lock (_connection_lock)
            {
                if (Present)
                {
                    _stage = CommsStage.ClearForWritingConfig;
                    Busy = true;
                    WaitForClearStore("Writing Config");
                    Connection.ClearDatastore();
                }
            }
        }

        /// <summary>
        /// Erases the config held on the sensor
        /// </summary>
        public void EraseConfig()
        {
            // After the clear is acknowledged the instrument receives 256 bytes of 0xff, which
            // DecodeRawConfig later reads as empty name and gas strings and zeroed alarms.
            lock (_connection_lock)
            {
                if (Present)
                {
                    _stage = CommsStage.ClearForEraseConfig;
                    Busy = true;
                    WaitForClearStore("Erase Config");
                    Connection.ClearDatastore();
                }
            }
        }

        /// <summary>
        /// Refreshes current battery level
        /// </summary>
        public void Refresh()
        {
            // The first test avoids taking the lock when nothing would be done; the second repeats
            // it under the lock because Departed or a new command may have changed the state
            // meanwhile. The battery reply arrives in Connection_ReadBattery.
            if (Present && !Busy)
            {
                lock (_connection_lock)
                {
                    if (Present && !Busy)
                    {
                        Connection.Station.ReadStatus(); 
                        Connection.GetBattery();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the LED dependent upon the current status
        /// </summary>
        public void SetCalibrationStatusLed()
        {
            // Red when the calibration marker is invalid, green when the calibration is younger
            // than the CalibrationAgeHours preference (default 7 * 24 = 168), yellow otherwise:
            // with the default, a calibration 100 hours old gives green and one 200 hours old
            // gives yellow. Connection must be non-null.
            int hours = Preferences.GetInt(Preferences.CalibrationAgeHours, 7 * 24);

            if (!IsCalValid)
            {
                Connection.Station.SetStatusLED(DockingStation.StatusColours.RED);
                return;
            }

            DateTime now = DateTime.Now;
            if ((now - CalDate).TotalHours < hours)
            {
                Connection.Station.SetStatusLED(DockingStation.StatusColours.GREEN);
                return;
            }

            Connection.Station.SetStatusLED(DockingStation.StatusColours.YELLOW);
        }

        /// <summary>
        /// Updates the clock on the cub
        /// </summary>
        /// <param name="t"></param>
        public void SetClock(DateTime t)
        {
            lock (_connection_lock)
            {
                if (Present)
                {
                    // Sent straight away with no store clear and no stage change, so it can be
                    // issued while another operation is running, as DefaultConfig does right after
                    // WriteConfig.
                    Connection.SetClock(t);
                }
            }
        }

        /// <summary>
        /// Wipes out the logged data on the cub
        /// </summary>
        public void ClearStore()
        {
            // When the clear is acknowledged in the ClearingStore branch, Busy is dropped and Data
            // is replaced with an empty log; a timeout reports ClearingStoreFailed instead.
            lock (_connection_lock)
            {
                if (Present)
                {
                    log.Debug("Deleting datastore");
                    Busy = true;
                    _stage = CommsStage.ClearingStore;
                    WaitForClearStore("Clearing Store");
                    Connection.ClearDatastore();
                }
            }
        }

        /// <summary>
        /// Performs a standard calibration sequence
        /// </summary>
        public void StartCalibration(bool auto)
        {
            // Sequence: clear store, open zero-gas valve, purge, CalibrateZero, open span-gas
            // valve, purge, CalibrateSpan, re-read config, then a short bump test. No clear-store
            // progress worker runs here because ClearStoreWorker does not list the pre-calibrate
            // stages; the 0 of 100 report stands in for it.
            lock (_connection_lock)
            {
                if (Present)
                {
                    Busy = true;
                    if (auto)
                        _stage = CommsStage.ClearingStorePreCalibrateAuto;
                    else
                        _stage = CommsStage.ClearingStorePreCalibrate;

                    OnProgress(new ProgressEventArgs(this, 0, 100, _stage));
                    Connection.ClearDatastore();
                }
            }
        }

        /// <summary>
        /// Performs a standard bump test
        /// </summary>
        public void StartBumpTest(bool auto)
        {
            // Plain bump test with the full purge and test times; the overload below also serves
            // the bump that follows a calibration.
            StartBumpTest(auto, false);
        }

        /// <summary>
        /// post_calibrate shortens the test to 2 seconds and uses the BumpDelayTime preference with
        /// the BumpPrePurge stage; otherwise the BumpPurgeTime preference and BumpPurge stage
        /// apply. _stage is set before the worker starts so its first loop sees the purge stage,
        /// and PurgeTimerWorker_DoWork later moves _stage to _next_stage to begin the test.
        /// </summary>
        public void StartBumpTest(bool auto, bool post_calibrate)
        {
            lock (_connection_lock)
            {
                if (Present)
                {
                    Busy = true;

                    log.Debug("Starting Bump test");

                    if (auto)
                        _next_stage = CommsStage.DoBumpTestAuto;
                    else
                        _next_stage = CommsStage.DoBumpTest;

                    bump_time = Preferences.GetInt(Preferences.BumpTestTime, 10);

                    if (post_calibrate)
                    {
                        bump_time = 2;
                        _stage = CommsStage.BumpPrePurge;
                    }
                    else
                        _stage = CommsStage.BumpPurge;

                    BackgroundWorker bumpWorker = new BackgroundWorker();
                    bumpWorker.DoWork += new DoWorkEventHandler(BumpTestWorker_DoWork);
                    bumpWorker.RunWorkerAsync();

                    if (post_calibrate)
                        WaitForPurge(Preferences.BumpDelayTime);
                    else
                        WaitForPurge(Preferences.BumpPurgeTime);
                }
            }
        }

        /// <summary>
        /// Runs through three loops in order, each lasting while _stage holds its stage, reporting
        /// once a second. The purge counters stop at 99 once 100 seconds have passed; the test
        /// counter is reported against 2 * bump_time + 10 without a cap. The worker ends when
        /// _stage moves to a result or failure stage.
        /// </summary>
        void BumpTestWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int progress = 0;
            while (_stage == CommsStage.BumpPrePurge)
            {
                if (progress == 100) progress = 99;
                OnProgress(new ProgressEventArgs(this, progress, _purge_time, _stage));
                Thread.Sleep(1000);
                ++progress;
            }

            progress = 0;
            while (_stage == CommsStage.BumpPurge)
            {
                if (progress == 100) progress = 99;
                OnProgress(new ProgressEventArgs(this, progress, _purge_time, _stage));
                Thread.Sleep(1000);
                ++progress;
            }

            progress = 0;
            while (_stage == CommsStage.DoBumpTest || _stage == CommsStage.DoBumpTestAuto)
            {
                OnProgress(new ProgressEventArgs(this, progress, (2 * bump_time + 10), _stage));
                Thread.Sleep(1000);
                ++progress;
            }
        }

        /// <summary>
        /// Both StartUpgrade and this report PPMPro, so upgrade files are selected for that
        /// software type.
        /// </summary>
        public override TigerSoftwareType FirmwareType()
        {
            return TigerSoftwareType.PPMPro;
        }

        /// <summary>
        /// Starts an upgrade sequence for the given upgrade, erases the 
        /// datastore and starts
        /// up the wrte on firmware success.
        /// </summary>
        /// <param name="autostarted"></param>
        public override bool StartUpgrade(bool autostarted)
        {
            return StartUpgrade(autostarted, TigerSoftwareType.PPMPro);
        }

        /// <summary>
        /// Gatekeeper for firmware upgrades: checks the file and the version step, then clears the
        /// store and lets the write chain run through Connection_CubResponse,
        /// Connection_WriteConfigDone and Connection_WriteUpgradeDone. Returns true only once the
        /// clear has been sent; otherwise UpgradeFailReason says why. A malformed FirmwareVersion
        /// throws in the Version constructor and lands in the catch.
        /// </summary>
        public override bool SendUpgrade(string path, string filename, bool autostarted)
        {
            try
            {
                Version ver = new Version(FirmwareVersion);

                if (!FirmwareLoad(path, filename, 0xb000, "upgrader.bin"))
                {
                    UpgradeFailReason = "Invalid or incomplete upgrade file";
                    return false;
                }

                // The new version is read as a 16-bit value at offset 0x3FDE of FirmwareData, so
                // FirmwareLoad must have filled that buffer; 0xffff means the file carries no
                // version, which is refused when the instrument already runs 0.0.41 or later.
                UInt16 val = BitConverter.ToUInt16(FirmwareData, 0x3FDE);
                if (val == 0xffff)
                {
                    if (ver >= new Version(0, 0, 41))
                    {
                        UpgradeFailReason = "Upgrade of " + ver.ToString() + " to unknown version inhibited";
                        log.Error("Upgrade of " + ver.ToString() + " to unknown version inhibited");
                        return false;
                    }
                }
                else
                {
                    // The value packs major * 1000 + minor * 100 + release: 39 gives 0.0.39 and
                    // 1234 gives 1.2.34.
                    int major = val / 1000;
                    int minor = (val % 1000) / 100;
                    int release = val % 100;

                    Version ver2 = new Version(major + "." + minor + "." + release);

                    // Two steps are blocked: from 0.0.20 through 0.0.38 to anything above 0.0.38,
                    // and from 0.0.41 or later down to below 0.0.41. So 0.0.38 to 0.0.39 and
                    // 0.0.41 to 0.0.40 are refused, while a cub on 0.0.39 may move either way.
                    if ((ver <= new Version(0, 0, 38) &&
                         ver >= new Version(0, 0, 20) &&
                         ver2 > new Version(0, 0, 38)) ||
                        (ver >= new Version(0, 0, 41) && ver2 < new Version(0, 0, 41)))
                    {
                        UpgradeFailReason = "Upgrade of " + ver.ToString() + " to " + ver2.ToString() + " inhibited";
                        log.Error("Upgrade of " + ver.ToString() + " to " + ver2.ToString() + " inhibited");
                        return false;
                    }
                }

                lock (_connection_lock)
                {
                    if (Present)
                    {
                        // The auto variant lets ReceivedCode report AutoWrittenUpgrade later; both
                        // variants are also the stages ClearStoreWorker watches while the clear
                        // runs.
                        if (autostarted)
                            _stage = CommsStage.ClearForAutoWritingUpgrade1;
                        else
                            _stage = CommsStage.ClearForWritingUpgrade1;
                        Busy = true;
                        WaitForClearStore("Writing upgrade");
                        Connection.ClearDatastore();
                        return true;
                    }

                    UpgradeFailReason = "Cub not present";
                }
            }
            catch (Exception e)
            {
                UpgradeFailReason = "Invalid or incomplete upgrade file " + e.Message;
                log.Error("Problem loading updrade " + filename + " from " + path + " : " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// A missing file only logs at debug level. Any parse error is logged and the defaults stay
        /// in place; a file for another serial number is rejected inside ExtraCubInfo.Read.
        /// </summary>
        private void LoadExtraInfo(string filename)
        {
            if (!File.Exists(filename))
            {
                log.Debug("ExtraInfo " + filename + " not found");
                return;
            }

            TextReader reader = null;
            try
            {
                reader = new StreamReader(filename);
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(ExtraCubInfo));
                ExtraCubInfo eci = (ExtraCubInfo)xs.Deserialize(reader);
                eci.Read(this);
            }
            catch (Exception e)
            {
                log.Error("Error deserializing ExtraCubInfo " + filename, e);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Saves firmware version, serial and battery level beside the config, so the next
        /// construction has a FirmwareVersion for the 0.0.34 check before any connection.
        /// </summary>
        private void SaveExtraInfo()
        {
            string filename = Path.Combine(Folders.InstrumentFolder(SerialNo), "extrainfo.xml");
            
            TextWriter writer = null;
            try
            {
                ExtraCubInfo eci = new ExtraCubInfo(this);
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(ExtraCubInfo));
                writer = new StreamWriter(filename);
                xs.Serialize(writer, eci);
            }
            catch (Exception e)
            {
                log.Error("Error serializing ExtraCubInfo " + filename, e);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// Applies the local licence file at once, then queues a fetch on the thread pool; a
        /// successful fetch re-reads the file, so FeatureEvent can fire twice, the second time on a
        /// pool thread.
        /// </summary>
        public void ReadFeaturesFile()
        {
            DoReadFeatures();
            ThreadPool.QueueUserWorkItem(new WaitCallback(FetchFeatures));
        }

        /// <summary>
        /// Replaces the whole Licence object and then sets Sensitivity from the SY feature alone,
        /// overriding the byte decoded from config; because EncodeRawConfig calls this, config byte
        /// 0x20 always follows the licence file.
        /// </summary>
        private void DoReadFeatures()
        {
            Licence = new InstrumentLicence();
            Licence.LoadFromFile("", 
                Path.Combine(Folders.InstrumentFolder(SerialNo), "Features.isu"));
            Sensitivity = (byte)(Licence.FeatureEnabled(InstrumentLicence.FeatureId.SY)? 0x01: 0x00);
            OnFeaturesEvent();
        }

        /// <summary>
        /// Runs on a thread-pool thread; when FetchLicence returns false the licence read earlier
        /// stays in place.
        /// </summary>
        private void FetchFeatures(object o)
        {
            Upgrade.License license = new Upgrade.License();

            if (license.FetchLicence(SerialNo))
            {
               DoReadFeatures();
            }
        }

        /// <summary>
        /// Finds the relevant data from sensor table
        /// </summary>
        /// <returns>null if sensor not present</returns>
        public SensorTableLine FindSensorTabledata()
        {
            // The first table line whose IsMatch accepts SensorConfig wins, so the table's order
            // decides between lines that could both match.
            foreach (SensorTableLine line in SensorTable.Instance.Table)
            {
                if (line.IsMatch(SensorConfig))
                {
                    return line;
                }
            }
            return null;
        }

        /// <summary>
        /// Set default for empty config
        /// </summary>
        private void DefaultConfig()
        {
            // Takes the first table line whose gas is "PID"; with none, indexing the empty array
            // throws. The settings below are what an instrument gets when its config does not
            // match any sensor line.
            SensorTableLine line = SensorTable.Instance.Table.FindAll(l => l.Gas == "PID").ToArray()[0];

            SensorConfig = line.GetConfig();
            Name = String.Empty;
            PIDLamp = LampSetting.L10p6;
            ScreenEnables = 0xff;
            Units = SensorTableLine.UNITS.PPM;
            PIDCalGas = "Isobutylene";
            PIDFactor = 1000;
            PIDCalFactor = 1000;
            PIDGas = "Isobutylene";
            LogInterval = 10;
            Gas1_MolecularWeight = 56;
            Gas2_MolecularWeight = 56;
            STELTable = TWASTELSetting.EH40;
            // Alarm levels use the thousandths scale of the AsDouble getters: 50000 shows as 50.0
            // and 100000 as 100.0, with range 2, STEL and TWA alarms off at 0.
            LowAlarm1 = 50000;
            LowAlarm2 = 0;
            HighAlarm1 = 100000;
            HighAlarm2 = 0;
            STELAlarm1 = 0;
            STELAlarm2 = 0;
            TWAAlarm1 = 0;
            TWAAlarm2 = 0;
            CalSpanValue1 = 100000;
            CalSpanValue2 = 100000;
            // Gives audio byte 0x07 | 3 << 6 | 0x20 = 0xE7 once encoded: volume 3, vibrate on,
            // latch off, low nibble 7.
            AudioVolume = 3;
            AlarmLatch = false;
            Vibrate = true;
            AudioConfig = 7;

            // Only starts the store clear; the config is encoded and sent when the clear is
            // acknowledged, so the properties above are what reach the instrument.
            WriteConfig();

            // Clock
            DateTime now = DateTime.Now;
            Clock = now;
            SetClock(now);
        }

        /// <summary>
        /// Reads the 256-byte config image by fixed offsets. Seeking past the end is allowed and
        /// Read then returns nothing, so a short file leaves the freshly allocated buffers zero and
        /// the matching fields take zero-derived values rather than throwing. A missing file throws
        /// from the FileStream constructor.
        /// </summary>
        private void DecodeRawConfig(string filename)
        {
            using (var cfg = new FileStream(filename, FileMode.Open))
            {
                // The first 22 bytes are the sensor identity matched against the sensor table; the
                // audio byte starts right after at 0x16.
                SensorConfig = new byte[22];
                cfg.Read(SensorConfig, 0, 22);

                cfg.Seek(0x16, SeekOrigin.Begin);
                byte[] buf = new byte[5];
                cfg.Read(buf, 0, 5);

                // Audio byte layout: bits 7-6 volume, bit 5 vibrate, bit 4 latch. 0xF7 gives
                // volume 3, vibrate and latch on, and EncodeRawConfig rebuilds 0xF7 from those
                // fields plus the low nibble kept in AudioConfig.
                AudioConfig = buf[0];
                AudioVolume = (byte)((AudioConfig >> 6) & 0x3);
                Vibrate = (buf[0] & 0x20) != 0;
                AlarmLatch = (buf[0] & 0x10) != 0;

                // buf[4] sits at offset 0x16 + 4 = 0x1A, the same byte EncodeRawConfig writes
                // Units to; values above 4 become UNKNOWN instead of an undefined enum value.
                if (buf[4] > 4) Units = SensorTableLine.UNITS.UNKNOWN;
                else Units = (SensorTableLine.UNITS)buf[4];

                cfg.Seek(0x1C, SeekOrigin.Begin);
                buf = new byte[2];
                cfg.Read(buf, 0, 2);
                // Screen enables are two bytes at 0x1C, decoded in BitConverter's host byte order,
                // as EncodeRawConfig writes them.
                ScreenEnables = BitConverter.ToUInt16(buf, 0);

                cfg.Seek(0x1F, SeekOrigin.Begin);
                buf = new byte[1];
                cfg.Read(buf, 0, 1);
                HomeScreen = buf[0];

                cfg.Seek(0x20, SeekOrigin.Begin);
                buf = new byte[1];
                cfg.Read(buf, 0, 1);
                Sensitivity = buf[0];

                cfg.Seek(0x21, SeekOrigin.Begin);
                buf = new byte[1];
                cfg.Read(buf, 0, 1);
                // Only a byte of exactly 1 enables auto start; an erased 0xff reads as off.
                AutoStart = buf[0] == 1;

                cfg.Seek(0x3C, SeekOrigin.Begin);
                buf = new byte[4];
                cfg.Read(buf, 0, 4);
                // Four bytes of seconds counted from the fixed epoch in ConvertSeconds.
                CalDate = ConvertSeconds(buf);

                cfg.Seek(0x42, SeekOrigin.Begin);
                buf = new byte[2];
                cfg.Read(buf, 0, 2);
                LogInterval = BitConverter.ToInt16(buf, 0);

                cfg.Seek(0x44, SeekOrigin.Begin);
                buf = new byte[32];
                cfg.Read(buf, 0, 32);
                // Eight 32-bit alarms follow from 0x44 in the order low, high, STEL, TWA, each
                // range 1 then range 2; negatives, such as -1 from an erased 0xffffffff, are
                // clamped to 0.
                LowAlarm1 = BitConverter.ToInt32(buf, 0);
                if (LowAlarm1 < 0) LowAlarm1 = 0;
                LowAlarm2 = BitConverter.ToInt32(buf, 4);
                if (LowAlarm2 < 0) LowAlarm2 = 0;

                HighAlarm1 = BitConverter.ToInt32(buf, 8);
                if (HighAlarm1 < 0) HighAlarm1 = 0;
                HighAlarm2 = BitConverter.ToInt32(buf, 12);
                if (HighAlarm2 < 0) HighAlarm2 = 0;

                STELAlarm1 = BitConverter.ToInt32(buf, 16); 
                if (STELAlarm1 < 0) STELAlarm1 = 0;
                STELAlarm2 = BitConverter.ToInt32(buf, 20);
                if (STELAlarm2 < 0) STELAlarm2 = 0;

                TWAAlarm1 = BitConverter.ToInt32(buf, 24);
                if (TWAAlarm1 < 0) TWAAlarm1 = 0;
                TWAAlarm2 = BitConverter.ToInt32(buf, 28);
                if (TWAAlarm2 < 0) TWAAlarm2 = 0;

                cfg.Seek(0x64, SeekOrigin.Begin);
                buf = new byte[2];
                cfg.Read(buf, 0, 2);
                CalValidMarker = BitConverter.ToUInt16(buf, 0);

                cfg.Seek(0x66, SeekOrigin.Begin);
                // Six 32-bit calibration values: zero and 100 points for the high range, span 1,
                // zero and 100 points for the low range, span 2. CalData is kept raw because
                // EncodeRawConfig writes it back with only the two spans replaced.
                CalData = new byte[24];
                cfg.Read(CalData, 0, 24);

                CalAt0High = BitConverter.ToInt32(CalData, 0).ToString();
                CalAt100High = BitConverter.ToInt32(CalData, 4).ToString();


                CalSpanValue1 = BitConverter.ToInt32(CalData, 8);
                // Span 1 in thousandths shown as a plain number: 100000 gives "100", 2500 gives
                // "2.5".
                CalSpan = (BitConverter.ToInt32(CalData, 8) / 1000.0).ToString();

                CalAt0Low = BitConverter.ToInt32(CalData, 12).ToString();
                CalAt100Low = BitConverter.ToInt32(CalData, 16).ToString();
                CalSpanValue2 = BitConverter.ToInt32(CalData, 20);


                cfg.Seek(0x80, SeekOrigin.Begin);
                buf = new byte[32];
                cfg.Read(buf, 0, 32);
                // A first byte of 0xff marks an erased slot. Otherwise surrounding whitespace is
                // trimmed and then null padding, so "Dock1" followed by 27 zero bytes gives
                // "Dock1".
                if (buf[0] == 0xff)
                    Name = "";
                else
                    Name = Encoding.ASCII.GetString(buf, 0, 32).Trim().Trim(new char[] { '\0' });

                cfg.Seek(0xa0, SeekOrigin.Begin);
                buf = new byte[64];
                cfg.Read(buf, 0, 64);
                if (buf[0] == 0xff)
                    PIDGas = "";
                else
                    PIDGas = Encoding.ASCII.GetString(buf, 0, 32).Trim().Trim(new char[] { '\0' }); // PID Gas
                // The calibration gas occupies the second 32 bytes of the same 64-byte read,
                // starting at 0xc0.
                if (buf[32] == 0xff)
                    PIDCalGas = "";
                else
                    PIDCalGas = Encoding.ASCII.GetString(buf, 32, 32).Trim().Trim(new char[] { '\0' }); // PID Calibration Gas

                cfg.Seek(0xe0, SeekOrigin.Begin);
                buf = new byte[8];
                cfg.Read(buf, 0, 8);
                PIDFactor = BitConverter.ToInt32(buf, 0); // PID Factor
                PIDCalFactor = BitConverter.ToInt32(buf, 4); // PID Cal Factor

                cfg.Seek(0xe9, SeekOrigin.Begin);
                buf = new byte[2];
                cfg.Read(buf, 0, 2);
                // Lamp values above 4 and STEL table values above 5 become Unknown, so only
                // defined enum values are stored.
                if (buf[0] > 4) PIDLamp = LampSetting.Unknown;
                else PIDLamp = (LampSetting)buf[0];
                if (buf[1] > 5) STELTable = TWASTELSetting.Unknown;
                else STELTable = (TWASTELSetting)buf[1];

                // Only firmware newer than 0.0.34 carries STEL and TWA at 0xF0 and 0xF4, so
                // FirmwareVersion must be set beforehand; a malformed version string throws here.
                // A value of 0xffff means none and leaves StelValid and TwaValid as they were.
                if (new Version(FirmwareVersion) > new Version("0.0.34"))
                {
                    cfg.Seek(0xF0, SeekOrigin.Begin);
                    buf = new byte[4];
                    cfg.Read(buf, 0, 4);
                    UInt16 val = BitConverter.ToUInt16(buf, 0);
                    if (val != 0xffff)
                    {
                        // Only Value is kept; the raw 16-bit reading goes through DatalogValue so
                        // it is stored the same way as a logged reading.
                        DatalogValue d_val = new DatalogValue(DateTime.Now, (double)val);
                        Stel = d_val.Value;
                        StelValid = true;
                    }

                    cfg.Seek(0xF4, SeekOrigin.Begin);
                    buf = new byte[4];
                    cfg.Read(buf, 0, 4);
                    val = BitConverter.ToUInt16(buf, 0);
                    if (val != 0xffff)
                    {
                        DatalogValue d_val = new DatalogValue(DateTime.Now, (double)val);
                        Twa = d_val.Value;
                        TwaValid = true;
                    }
                }
                cfg.Close();

                log.Debug("DecodeRawConfig all done");
            }
        }

        /// <summary>
        /// Builds a fresh 256-byte zero-filled image laid out as DecodeRawConfig reads it; bytes
        /// not assigned below stay 0. CalData must already exist from an earlier decode, because
        /// the two span values are written into it in place before it is copied out.
        /// </summary>
        public byte[] EncodeRawConfig()
        {
            byte[] raw = new byte[0x100];

            // The sensor identity is copied at its own length; 22 bytes end just before the audio
            // byte at 0x16.
            Array.Copy(SensorConfig, 0, raw, 0, SensorConfig.Length);

            byte val = (byte)(AudioConfig & 0xf);
            val |= (byte)(AudioVolume << 6);
            if (Vibrate)
                val |= 0x20;
            if (AlarmLatch)
                val |= 0x10;
            raw[0x16] = val;

            raw[0x1A] = (byte)Units;

            int seconds = UnConvertSeconds(CalDate);
            byte[] x = BitConverter.GetBytes(seconds);
            Array.Copy(x, 0, raw, 0x3c, x.Length);

            x = BitConverter.GetBytes(ScreenEnables);
            Array.Copy(x, 0, raw, 0x1c, x.Length);

            x = new byte[1];
            raw[0x1f] = HomeScreen;

            // Reloads the licence (raising FeatureEvent) so the sensitivity byte follows the
            // licence file rather than any value set on the property.
            DoReadFeatures();
            raw[0x20] = Sensitivity;
            raw[0x21] = (byte)(AutoStart ? 1 : 0);


            // Stored as 16 bits: 10 becomes bytes 0x0A 0x00 in BitConverter's host byte order.
            UInt16 logInt = (UInt16)LogInterval;
            x = BitConverter.GetBytes(logInt);
            Array.Copy(x, 0, raw, 0x42, x.Length);

            x = BitConverter.GetBytes(LowAlarm1);
            Array.Copy(x, 0, raw, 0x44, 4);

            x = BitConverter.GetBytes(LowAlarm2);
            Array.Copy(x, 0, raw, 0x48, 4);

            x = BitConverter.GetBytes(HighAlarm1);
            Array.Copy(x, 0, raw, 0x4c, 4);

            x = BitConverter.GetBytes(HighAlarm2);
            Array.Copy(x, 0, raw, 0x50, 4);

            x = BitConverter.GetBytes(STELAlarm1);
            Array.Copy(x, 0, raw, 0x54, 4);

            x = BitConverter.GetBytes(STELAlarm2);
            Array.Copy(x, 0, raw, 0x58, 4);

            x = BitConverter.GetBytes(TWAAlarm1);
            Array.Copy(x, 0, raw, 0x5c, 4);

            x = BitConverter.GetBytes(TWAAlarm2);
            Array.Copy(x, 0, raw, 0x60, 4);


            // The validity marker goes back unchanged, so an image built after a failed
            // calibration carries 0 there.
            x = BitConverter.GetBytes(CalValidMarker);
            Array.Copy(x, 0, raw, 0x64, 2);

            x = BitConverter.GetBytes(CalSpanValue1);
            Array.Copy(x, 0, CalData, 8, 4);
            x = BitConverter.GetBytes(CalSpanValue2);
            Array.Copy(x, 0, CalData, 20, 4);

            Array.Copy(CalData, 0, raw, 0x66, CalData.Length);


            // Name, like the gas names, keeps to its 32-byte slot; a longer one is cut there.
            x = Encoding.ASCII.GetBytes(Name);
            Array.Copy(x, 0, raw, 0x80, (x.Length > 32 ? 32 : x.Length));

            // Gas names are converted with ASCII, so other characters become '?', and the zero
            // padding left after a short name is what DecodeRawConfig trims.
            x = Encoding.ASCII.GetBytes(PIDGas);
            Array.Copy(x, 0, raw, 0xa0, (x.Length > 32 ? 32 : x.Length));

            x = Encoding.ASCII.GetBytes(PIDCalGas);
            Array.Copy(x, 0, raw, 0xc0, (x.Length > 32 ? 32 : x.Length));

            x = BitConverter.GetBytes(PIDFactor);
            Array.Copy(x, 0, raw, 0xe0, 4);

            x = BitConverter.GetBytes(PIDCalFactor);
            Array.Copy(x, 0, raw, 0xe4, 4);

            raw[0xe9] = (byte)PIDLamp;
            raw[0xEA] = (byte)STELTable;

            // Molecular weights sit at 0xEC and 0xEE; DefaultConfig sets both to 56.
            x = BitConverter.GetBytes(Gas1_MolecularWeight);
            Array.Copy(x, 0, raw, 0xEC, 2);
            x = BitConverter.GetBytes(Gas2_MolecularWeight);
            Array.Copy(x, 0, raw, 0xEE, 2);

            // All eight bytes from 0xF0 set to 0xff, so a later decode finds the "none" value
            // 0xffff in both the STEL and TWA slots.
            x = BitConverter.GetBytes(0xffffffffffffffff);
            Array.Copy(x, 0, raw, 0xF0, 8);

            return raw;
        }

        /// <summary>
        /// Called only after the instrument reports a successful config write, so the cached file
        /// matches what was sent; FileMode.Create truncates any older file. Failures are logged
        /// only.
        /// </summary>
        private void WriteConfigFile()
        {
            try
            {
                String filename = Folders.InstrumentConfig(SerialNo);

                using (var raw = new FileStream(filename, FileMode.Create))
                {
                    byte[] oraw = EncodeRawConfig();

                    raw.Write(oraw, 0, oraw.Length);
                }
            }
            catch (Exception e)
            {
                log.Error("Problem writing config " + e.Message);
            }
        }

        /// <summary>
        /// A missing file leaves Data as it was; an empty file sets Data to null, which LogDate and
        /// ExportCSV check for. Needs LogInterval and the resolution bit from an earlier config
        /// decode, since both shape how the binary log is parsed.
        /// </summary>
        private void DecodeRawDatalog(string filename)
        {
            if (!File.Exists(filename))
                return;

            using (var raw = new FileStream(filename, FileMode.Open))
            {
                if (raw.Length > 0)
                {
                    byte[] ldata = new byte[raw.Length];
                    raw.Read(ldata, 0, (int)raw.Length);

                    Datalog.DebugData(Path.GetDirectoryName(filename), ldata);

                    Data = Datalog.CreateFromBinary(ldata, LogInterval, PPBResolution);

                    // Merge runs probably due to power cycling
                    Data.MergeRuns();

                    // STEL and TWA are computed over the periods set in Default before the latest
                    // values are fetched below.
                    Data.ComputeStel(StelPeriod); 
                    Data.ComputeTwa(TwaPeriod);

                    // Bump details come from the last bump run inside the main log; when a
                    // non-empty bump log is read afterwards, DecodeRawBumplog replaces them,
                    // including with NaN if that log holds no bump run.
                    BumpRun = Data.GetLastBumpTest();
                    if (BumpRun == null)
                        BumpResult = Double.NaN;
                    else
                    {
                        BumpResult = BumpRun.Maximum.Value;
                        BumpDate = BumpRun.StartTime;
                    }


                    double level;
                    // A STEL or TWA already taken from config is kept; the log's latest value is
                    // only used when config gave none.
                    if (!StelValid)
                    {
                        StelValid = Data.GetLatestStel(out level);
                        if (StelValid) Stel = level;
                    }

                    if (!TwaValid)
                    {
                        TwaValid = Data.GetLatestTwa(out level);
                        if (TwaValid) Twa = level;
                    }
                }
                else
                {
                    Data = null;
                }
            }
        }

        /// <summary>
        /// Seconds from the bump run's start to the first sample above 90% of its maximum; set only
        /// by T90TestResult and kept from a previous call when no sample crosses.
        /// </summary>
        public double T90TimeSeconds { get; private set; }

        /// <summary>
        /// Passes only when the T90 preference is on, the T90 feature is licensed, a bump run
        /// exists, some sample above 90% of the run's maximum falls within the window, and the bump
        /// result itself passes. The window runs from the first sample's time plus T90TestMinTime
        /// (default 5 s) to plus T90TestMaxTime (default 15 s).
        /// </summary>
        public bool T90TestResult()
        {
            if (!Preferences.GetBool(Preferences.DoT90Test, false))
                return false;

            if (!SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.T90))
                return false;

            if (BumpRun == null)
                return false;

            DateTime t1 = BumpRun.Values[0].Time;
            t1 += new TimeSpan(0, 0, Preferences.GetInt(Preferences.T90TestMinTime, 5));
            DateTime t2 = BumpRun.Values[0].Time;
            t2 += new TimeSpan(0, 0, Preferences.GetInt(Preferences.T90TestMaxTime, 15));

            double max = 0.9 * BumpRun.Maximum.Value;
            bool val = false;

            bool t90set = false;

            // Keeps scanning after the first crossing. With maximum 100 (threshold 90) and samples
            // of 95 at 4 s and 97 at 8 s after the first sample, T90 is taken from the 4 s sample,
            // which is before the window, and the 8 s sample then makes the result true.
            for (int i = 0; i < BumpRun.Values.Count; i++)
            {
                if (BumpRun.Values[i].Value > max)
                {
                    if (!t90set)
                    {
                        t90set = true;
                        T90TimeSeconds = (BumpRun.Values[i].Time - BumpRun.StartTime).TotalSeconds;
                    }

                    if (BumpRun.Values[i].Time >= t1 && BumpRun.Values[i].Time <= t2)
                    {
                        val = true;
                        break;
                    }
                }
            }

            // Checked after the loop, so T90TimeSeconds is still updated when the bump result
            // fails.
            if (!BumpTestResult)
                return false;

            return val;
        }

        /// <summary>
        /// Parses into a separate Datalog so Data is untouched; a missing or empty file leaves
        /// BumpRun and BumpResult as they were.
        /// </summary>
        private void DecodeRawBumplog(string filename)
        {
            if (!File.Exists(filename))
                return;

            using (var raw = new FileStream(filename, FileMode.Open))
            {
                if (raw.Length > 0)
                {
                    byte[] ldata = new byte[raw.Length];
                    raw.Read(ldata, 0, (int)raw.Length);

                    Datalog d = Datalog.CreateFromBinary(ldata, LogInterval, PPBResolution);

                    BumpRun = d.GetLastBumpTest();
                    if (BumpRun == null)
                        BumpResult = Double.NaN;
                    else
                    {
                        BumpResult = BumpRun.Maximum.Value;
                        BumpDate = BumpRun.StartTime;
                    }
                }
            }
        }

        /// <summary>
        /// Called after config read Cub connection
        /// </summary>
        private void ReadConfigFile()
        {
            // Decodes the file at the path also given to Connection.ReadConfig, so after a
            // download it reads what the instrument just sent; any error, including a missing
            // file, is logged and the defaults remain.
            try
            {
                string filename = Folders.InstrumentConfig(SerialNo);

                DecodeRawConfig(filename);

                OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.ReadConfig));
            }
            catch (Exception e)
            {
                log.Error("Problem reading config " + e.Message);
            }
        }

        /// <summary>
        /// Same pattern for the datalog; the 100 of 100 ReadDatalog report is raised only when
        /// decoding did not throw.
        /// </summary>
        private void ReadDatalogFile()
        {
            try
            {
                string filename = Folders.InstrumentDatalog(SerialNo);

                DecodeRawDatalog(filename);

                OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.ReadDatalog));
            }
            catch (Exception e)
            {
                log.Error("Problem reading datalog " + e.Message);
            }

        }

        /// <summary>
        /// Bump-log decode with errors logged; nothing is reported to ProgessEvent.
        /// </summary>
        private void ReadBumpLog()
        {
            try
            {
                string filename = Folders.InstrumentBumplog(SerialNo);

                DecodeRawBumplog(filename);
            }
            catch (Exception e)
            {
                log.Error("Problem reading datalog " + e.Message);
            }
        }

        /// <summary>
        /// Firmware 0.0.38 and firmware below 0.0.20 report a raw level converted as (level - 300)
        /// / 1.22, so 361 gives 50 and 422 gives 100; other versions report a percentage directly.
        /// The result is clamped to 0..100.
        /// </summary>
        private void Connection_ReadBattery(TigerCub cub, UInt16 level)
        {
            FirmwareVersion = cub.FirmwareVersion;

            Version ver = new Version(FirmwareVersion);

            if (ver == new Version(0, 0, 38) || (ver < new Version(0, 0, 20)))
            {
                BatteryState = (int)(((float)level - 300) / 1.22);
            }
            else
            {
                BatteryState = level;
            }


            if (BatteryState > 100) BatteryState = 100;
            if (BatteryState < 0) BatteryState = 0;

            OnBatteryEvent(BatteryState); 

            // After an upgrade the first battery reply restarts the download chain: code info for
            // the new version, then config, which leads on to the datalog.
            if (reread_needed)
            {
                _stage = CommsStage.ReadingConfig;
                Busy = true;
                Connection.ReadCodeInfo();
                Connection.ReadConfig(Folders.InstrumentConfig(SerialNo), this);
            }
        }

        /// <summary>
        /// Can either be a reset to factory sensor values, or a setting of zero point
        /// </summary>
        private void Connection_CubTimeout(TigerCub cub, CubMessage m)
        {
            // Any timeout ends the busy state. Calibration and bump timeouts close all valves.
            // Timeouts of a store clear arrive as ReadConfig or WriteConfigDone commands and are
            // mapped through _stage to the failure of the operation that asked for the clear.
            Busy = false;

            switch (m.Command)
            {
                case CubCommand.StartCalibration:
                case CubCommand.CalibrateZero:
                case CubCommand.ZeroCalibrationResult:
                case CubCommand.SpanCalibrationResult:
                    _stage = CommsStage.CalibrationFailed;
                    // Zeroing the marker makes IsCalValid false, so the calibration date shows as
                    // invalid and the status LED turns red when next set.
                    CalValidMarker = 0;
                    OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.CalibrationFailed));
                    Connection.Station.SetValves(false, false, false, false);
                    break;
                case CubCommand.StartBump:
                case CubCommand.BumpResult:
                    _stage = CommsStage.BumpFailed;
                    OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.BumpFailed));
                    Connection.Station.SetValves(false, false, false, false);
                    break;
                case CubCommand.ReadConfig:
                case CubCommand.WriteConfigDone:
                    switch (_stage)
                    {
                        case CommsStage.ClearingStore:
                            _stage = CommsStage.ClearingStoreFailed;
                            OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.ClearingStoreFailed));
                            break;
                        case CommsStage.ClearingStorePostDownload:
                            _stage = CommsStage.ClearingStoreFailed;
                            OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.ClearingStoreFailed));
                            // A failed post-download clear does not stop the chain; it goes on to
                            // clock sync, upgrade and the remaining steps.
                            HandlePostDownloadPreferencesStage2();
                            break;
                        case CommsStage.ClearForWritingUpgrade1:
                        case CommsStage.ClearForAutoWritingUpgrade1:
                            OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.WritingUpgradeFailed));
                            break;
                        case CommsStage.ClearForEraseConfig:
                        case CommsStage.ClearForWritingConfig:
                            OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.WroteConfigFailed));
                            break;
                        case CommsStage.ClearForWritingDatalog:
                            OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.WroteDatalogFailed));
                            break;
                        case CommsStage.ClearingStorePreCalibrate:
                        case CommsStage.ClearingStorePreCalibrateAuto:
                            _stage = CommsStage.CalibrationFailed;
                            CalValidMarker = 0;
                            OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.CalibrationFailed));
                            Connection.Station.SetValves(false, false, false, false);
                            break;
                        case CommsStage.ClearingStorePreBumpTest:
                            OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.BumpFailed));
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads the preferred valve name (span default "G2", zero default "G3") and parses it as a
        /// ValveConfiguration. Enum.Parse is case-sensitive, so "g2" fails, is logged, and G1 is
        /// used instead.
        /// </summary>
        private DockingStation.ValveConfiguration GetValveConfiguration(bool span)
        {
            string config;

            if(span)
                config = Preferences.Get(Preferences.SpanGasConnection, "G2");
            else
                config = Preferences.Get(Preferences.ZeroGasConnection, "G3");

            try
            {
                DockingStation.ValveConfiguration val = (DockingStation.ValveConfiguration)Enum.Parse(typeof(DockingStation.ValveConfiguration), config);
                return val;
            }
            catch (Exception e)
            {
                log.Error("Unexpected valve configuration-" + config + ": " + e.Message);
            }

            return DockingStation.ValveConfiguration.G1;
        }

        /// <summary>
        /// Starts a progress worker for the store clear that has just been requested; it runs until
        /// the acknowledgement moves _stage on.
        /// </summary>
        private void WaitForClearStore(string msg)
        {
            BackgroundWorker clearWorker = new BackgroundWorker();
            clearWorker.DoWork += new DoWorkEventHandler(ClearStoreWorker);
            clearWorker.RunWorkerAsync(msg);
        }

        /// <summary>
        /// Reports against a total of 20, one step per second, holding at 19 until _stage leaves
        /// the clear stages; after 25 seconds it still shows 19 of 20. It stops early once Departed
        /// sets Connection to null.
        /// </summary>
        private void ClearStoreWorker(object sender, DoWorkEventArgs e)
        {
            string msg = (string)e.Argument;
            int p = 0;
            while (_stage == CommsStage.ClearingStore || _stage == CommsStage.ClearingStorePostDownload ||
                   _stage == CommsStage.ClearForAutoWritingUpgrade1 || _stage == CommsStage.ClearForEraseConfig ||
                   _stage == CommsStage.ClearForWritingConfig || _stage == CommsStage.ClearForWritingDatalog ||
                   _stage == CommsStage.ClearForWritingUpgrade1)
            {
                if (Connection == null)
                    return;
                OnProgress(new ProgressEventArgs(this, p, 20, _stage));
                Thread.Sleep(1000);
                p++;
                if (p == 20) p = 19;
            }
        }

        /// <summary>
        /// Passes the preference key, not a time; the worker reads the number so a changed
        /// preference takes effect on the next purge.
        /// </summary>
        private void WaitForPurge(string setting)
        {
            BackgroundWorker purgeWorker = new BackgroundWorker();
            purgeWorker.DoWork += new DoWorkEventHandler(PurgeTimerWorker_DoWork);
            purgeWorker.RunWorkerAsync(setting);
        }

        /// <summary>
        /// Sleeps for the preference's seconds (default "10") and then moves _stage to _next_stage,
        /// which ends the purge loops in the progress workers. A non-numeric value is logged, skips
        /// the sleep and leaves _purge_time unchanged, so the next step starts at once.
        /// </summary>
        private void PurgeTimerWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string setting = (string)e.Argument;
            try
            {
                _purge_time = Int32.Parse(Preferences.Get(setting, "10"));
                if (_purge_time > 0) Thread.Sleep(_purge_time * 1000);
            }
            catch (Exception)
            {
                log.Error("Invalid purge time");
            }

            _stage = _next_stage;

            // Has the station been disconnected?
            if (Connection == null)
                return;

            // Bump stages open the span-gas valve and start the test; calibration stages send the
            // zero or span command. The progress values 5 and 55 of 100 mark the start of each
            // half of a calibration.
            switch (_next_stage)
            {
                case CommsStage.DoBumpTest:
                case CommsStage.DoBumpTestAuto:
                    OnProgress(new ProgressEventArgs(this, 0, 2 * bump_time + 10, _stage));
                    Connection.Station.SetValves(GetValveConfiguration(true));
                    Connection.BumpTest(bump_time);
                    break;
                case CommsStage.CalibratingZero:
                case CommsStage.CalibratingZeroAuto:
                    Connection.CalibrateZero();
                    OnProgress(new ProgressEventArgs(this, 5, 100, _stage));
                    break;
                case CommsStage.CalibratingSpan:
                case CommsStage.CalibratingSpanAuto:
                    Connection.CalibrateSpan();
                    OnProgress(new ProgressEventArgs(this, 55, 100, _stage));
                    break;
                case CommsStage.CalibratedZero:
                case CommsStage.CalibratedZeroAuto:
                    break;
            }
        }

        /// <summary>
        /// WriteConfigDone here is the instrument's acknowledgement of ClearDatastore; _stage says
        /// which operation requested the clear, and each branch starts that operation's next step.
        /// ReceivedCode ends an upgrade, and the calibration and bump results advance those
        /// sequences.
        /// </summary>
        private void Connection_CubResponse(TigerCub cub, CubMessage m)
        {
            switch (m.Command)
            {
                case CubCommand.WriteConfigDone:
                    if (_stage == CommsStage.ClearForEraseConfig)
                    {
                        _stage = CommsStage.EraseConfig;
                        // Write out empty config
                        byte[] oraw = new byte[256];
                        for (int i = 0; i < oraw.Length; i++)
                            oraw[i] = 0xff;

                        Connection.WriteConfig(oraw, this);
                    }
                    else if (_stage == CommsStage.ClearForWritingDatalog)
                    {
                        _stage = CommsStage.WritingDatalog;
                        Connection.WriteDatalog(FirmwareData, this);
                    }
                    else if (_stage == CommsStage.ClearForWritingConfig)
                    {
                        _stage = CommsStage.WritingConfig;
                        byte[] oraw = EncodeRawConfig();

                        Connection.WriteConfig(oraw, this);
                    }
                    else if (_stage == CommsStage.ClearForWritingUpgrade1 ||
                             _stage == CommsStage.ClearForAutoWritingUpgrade1)
                    {
                        if (_stage == CommsStage.ClearForWritingUpgrade1)
                            _stage = CommsStage.WritingUpgrade1;
                        else
                            _stage = CommsStage.AutoWritingUpgrade1;

                        log.Debug("About to send upgrade to " + SerialNo);
                        Connection.WriteCodeFile(FirmwareData, this);
                    }
                    else if (_stage == CommsStage.ClearingStorePostDownload)
                    {
                        _stage = CommsStage.ClearingStoreDone;
                        OnProgress(new ProgressEventArgs(this, 100, 100, _stage));
                        HandlePostDownloadPreferencesStage2();
                    }
                    else if (_stage == CommsStage.ClearingStorePreCalibrate ||
                             _stage == CommsStage.ClearingStorePreCalibrateAuto)
                    {
                        // Zero gas flows before the purge begins; the calibration worker is
                        // started before the purge timer so it sees CalibratePurge from its first
                        // loop.
                        log.Debug("Starting zero cal");
                        Connection.Station.SetValves(GetValveConfiguration(false));
                        if (_stage == CommsStage.ClearingStorePreCalibrate)
                            _next_stage = CommsStage.CalibratingZero;
                        else
                            _next_stage = CommsStage.CalibratingZeroAuto;
                        _stage = CommsStage.CalibratePurge;
                        BackgroundWorker calWorker = new BackgroundWorker();
                        calWorker.DoWork += new DoWorkEventHandler(CalibrationWorker_DoWork);
                        calWorker.RunWorkerAsync();
                        WaitForPurge(Preferences.ZeroPurgeTime);
                    }
                    else if (_stage == CommsStage.ClearingStore)
                    {
                        // Busy is dropped here because a plain store clear has no further step.
                        Busy = false;
                        // The instrument holds no runs now.
                        Data = new Datalog();
                        _stage = CommsStage.ClearingStoreDone;
                        OnProgress(new ProgressEventArgs(this, 100, 100, _stage));
                    }
                    break;

                case CubCommand.ReceivedCode:
                    // The new code is only read back after the next battery reply; see
                    // Connection_ReadBattery.
                    reread_needed = true;

                    log.Debug("Sent upgrade command to " + SerialNo);

                    if (_stage == CommsStage.AutoWritingUpgrade3)
                        _stage = CommsStage.AutoWrittenUpgrade;
                    else
                        _stage = CommsStage.WrittenUpgrade;
                    Busy = false;
                    OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.WrittenUpgrade));
                    break;

                case CubCommand.ZeroCalibrationResult:
                    // A non-zero first data byte means the zero step failed: the marker is
                    // cleared, valves close, the LED is refreshed and the sequence stops.
                    if (m.Data[0] != 0)
                    {
                        Busy = false;
                        CalValidMarker = 0;
                        _stage = CommsStage.CalibrationFailed;
                        OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.CalibrationFailed));
                        Connection.Station.SetValves(false, false, false, false);
                        SetCalibrationStatusLed();
                    }
                    else
                    {
                        // On success span gas is switched in and a second purge using the
                        // SpanPurgeTime preference runs before PurgeTimerWorker_DoWork sends
                        // CalibrateSpan.
                        Connection.Station.SetValves(GetValveConfiguration(true));
                        if (_stage == CommsStage.CalibratingZero)
                        {
                            OnProgress(new ProgressEventArgs(this, 50, 100, CommsStage.CalibratedZero));
                            _next_stage = CommsStage.CalibratingSpan;
                        }
                        else
                        {
                            OnProgress(new ProgressEventArgs(this, 50, 100, CommsStage.CalibratedZeroAuto));
                            _next_stage = CommsStage.CalibratingSpanAuto;
                        }

                        _stage = CommsStage.CalibratePurge;
                        WaitForPurge(Preferences.SpanPurgeTime);
                    }
                    break;

                case CubCommand.SpanCalibrationResult:
                    if (m.Data[0] != 0)
                    {
                        CalValidMarker = 0;
                        _stage = CommsStage.CalibrationFailed;
                        OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.CalibrationFailed));
                        Connection.Station.SetValves(false, false, false, false);
                        SetCalibrationStatusLed();
                        Busy = false;
                    }
                    else
                    {
                        if (_stage == CommsStage.CalibratingSpan)
                        {
                            _stage = CommsStage.CalibratedSpan;
                        }
                        else
                        {
                            _stage = CommsStage.CalibratedSpanAuto;
                        }
                        OnProgress(new ProgressEventArgs(this, 100, 100, _stage));
                        Connection.Station.SetValves(false, false, false, false);
                        // The config is re-read so the new marker, date and span values are
                        // decoded; Connection_ReadConfigDone then starts the post-calibration bump
                        // test according to this stage.
                        if (_stage == CommsStage.CalibratedSpanAuto)
                            _stage = CommsStage.ReadingConfigPostAutoCalibrate;
                        else
                            _stage = CommsStage.ReadingConfigPostCalibrate;
                        Busy = true;
                        Connection.ReadConfig(Folders.InstrumentConfig(SerialNo), this);
                    }
                    break;

                case CubCommand.BumpResult:
                    // Valves close whatever the result, ending the gas flow for the test.
                    Connection.Station.SetValves(false, false, false, false);
                    if (m.Data[0] != 0)
                    {
                        Busy = false;
                        bool auto = _stage == CommsStage.DoBumpTestAuto;
                        _stage = CommsStage.BumpFailed;
                        OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.BumpFailed));
                        // The after-download steps go on as after a bump whose result fails.
                        if (auto && _postDownloadStage == PostDownloadStage.BumpTest1)
                            HandlePostDownloadPreferencesStage3A();
                        else if (auto && _postDownloadStage == PostDownloadStage.BumpTest2)
                            HandlePostDownloadPreferencesStage4();
                        else if (auto)
                            HandlePostDownloadPreferencesDone();
                    }
                    else
                    {
                        // A passed test reports half progress and then downloads the bump log into
                        // its own file; Connection_ReadDatalogDone decides what follows.
                        if (_stage == CommsStage.DoBumpTestAuto)
                        {
                            _stage = CommsStage.BumpTestDoneAuto;
                            OnProgress(new ProgressEventArgs(this, 50, 100, CommsStage.BumpTestDoneAuto));
                            _stage = CommsStage.ReadingBumpDatalogAuto;
                        }
                        else
                        {
                            _stage = CommsStage.BumpTestDone;
                            OnProgress(new ProgressEventArgs(this, 50, 100, CommsStage.BumpTestDone));
                            _stage = CommsStage.ReadingBumpDatalog;
                        }
                        Connection.ReadDatalog(Folders.InstrumentBumplog(SerialNo), this);
                    }
                    break;
            }
        }

        /// <summary>
        /// Follows the calibration stages in order: zero purge, zero step, span purge, the short
        /// CalibratedZero gap, span step, then a final report. The step loops add 9 per second and
        /// hold at 99 of 100, e.g. 99 after 11 seconds. A loop whose stage has already passed is
        /// skipped, and a failure stage ends all of them.
        /// </summary>
        private void CalibrationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int progress = 0;
            while (_stage == CommsStage.CalibratePurge)
            {
                if (progress == 100) progress = 99;
                OnProgress(new ProgressEventArgs(this, progress, _purge_time, _stage));
                Thread.Sleep(1000);
                ++progress;
            }
            
            progress = 0;
            while (_stage == CommsStage.CalibratingZero || _stage == CommsStage.CalibratingZeroAuto)
            {
                if (progress >= 100) progress = 99;
                OnProgress(new ProgressEventArgs(this, progress, 100, _stage));
                Thread.Sleep(1000);
                progress += 9;
            }

            progress = 0;
            while (_stage == CommsStage.CalibratePurge)
            {
                if (progress == 100) progress = 99;
                OnProgress(new ProgressEventArgs(this, progress, _purge_time, _stage));
                Thread.Sleep(1000);
                ++progress;
            }

            while (_stage == CommsStage.CalibratedZero || _stage == CommsStage.CalibratedZeroAuto)
            {
                Thread.Sleep(500);
            }

            progress = 0;
            while (_stage == CommsStage.CalibratingSpan || _stage == CommsStage.CalibratingSpanAuto)
            {
                if (progress >= 100) progress = 99;
                OnProgress(new ProgressEventArgs(this, progress, 100, _stage));
                Thread.Sleep(1000);
                progress += 9;
            }

            if (_stage == CommsStage.CalibratedSpan || _stage == CommsStage.CalibratedSpanAuto)
            {
                OnProgress(new ProgressEventArgs(this, 100, 100, _stage));
            }
        }

        /// <summary>
        /// Raised when a write finishes; _stage tells which write. The first upgrade write leads
        /// into the upgrader write, and a successful config write refreshes the local file. For
        /// datalog and erase writes the result is only logged and the completion is reported either
        /// way.
        /// </summary>
        private void Connection_WriteConfigDone(TigerCub cub)
        {
            if (_stage == CommsStage.WritingUpgrade1 || _stage == CommsStage.AutoWritingUpgrade1)
            {
                if (Connection.WriteResult)
                {
                    if (_stage == CommsStage.WritingUpgrade1)
                        _stage = CommsStage.WritingUpgrade2;
                    else
                        _stage = CommsStage.AutoWritingUpgrade2;
                    log.Debug("Writing upgrader to " + SerialNo);
                    // UpgradeBin is sent as the second stage of the upgrade; its completion
                    // arrives in Connection_WriteUpgradeDone.
                    Connection.WriteUpgradeFile(UpgradeBin, this);
                }
                else
                {
                    log.Debug("Cub " + SerialNo + "upgrade not written");
                    Busy = false;
                    OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.WritingUpgradeFailed));
                    _stage = CommsStage.WritingUpgradeFailed;
                }
            }
            else if (_stage == CommsStage.WritingDatalog)
            {
                if (Connection.WriteResult)
                {
                    log.Debug("Cub " + SerialNo + "datalog written");
                }
                else
                {
                    log.Debug("Cub " + SerialNo + "datalog not written");
                }
                Busy = false;
                OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.WroteDatalog));
            }
            else if (_stage == CommsStage.WritingConfig)
            {
                if (Connection.WriteResult)
                {
                    log.Debug("Cub " + SerialNo + "config written");
                    WriteConfigFile();
                }
                else
                {
                    log.Debug("Cub " + SerialNo + "config not written");
                }
                Busy = false;
                OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.WroteConfig));
            }
            else if (_stage == CommsStage.EraseConfig)
            {
                if (Connection.WriteResult)
                {
                    log.Debug("Cub " + SerialNo + "config erased");
                }
                else
                {
                    log.Debug("Cub " + SerialNo + "config not erased");
                }
                Busy = false;
                OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.WroteConfig));
            }
        }

        /// <summary>
        /// After the upgrader write succeeds, the instrument is told to apply the code at 0x4000
        /// with FirmwareData's length and FileCsum; confirmation arrives as ReceivedCode in
        /// Connection_CubResponse.
        /// </summary>
        private void Connection_WriteUpgradeDone(TigerCub cub)
        {
            if (_stage == CommsStage.WritingUpgrade2 || _stage == CommsStage.AutoWritingUpgrade2)
            {
                if (Connection.WriteResult)
                {
                    if (_stage == CommsStage.WritingUpgrade2)
                        _stage = CommsStage.WritingUpgrade3;
                    else
                        _stage = CommsStage.AutoWritingUpgrade3;
                    Connection.SendUpgrade(0x4000, (UInt16)FirmwareData.Length, FileCsum);
                }
                else
                {
                    Busy = false;
                    _stage = CommsStage.WritingUpgradeFailed;
                    OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.WritingUpgradeFailed));
                }
            }
        }

        /// <summary>
        /// FirmwareVersion is copied from the connection before decoding because DecodeRawConfig's
        /// STEL/TWA check depends on it. A licence file recording the SY feature from the
        /// sensitivity bit, valid for 36 months from now, is then written if needed. The stage
        /// decides what follows: a bump after a manual or automatic calibration, otherwise the
        /// datalog download.
        /// </summary>
        private void Connection_ReadConfigDone(TigerCub cub)
        {
            log.Debug("Cub " + SerialNo + " config read");
            try
            {
                FirmwareVersion = cub.FirmwareVersion;
            }
            catch (Exception e)
            {
                log.Error("Unexpected version format " + e.Message);
            }
            ReadConfigFile();

            Licence = new InstrumentLicence(SerialNo);
            Licence.AddFeature(InstrumentLicence.FeatureId.SY.ToString(), 
                ((Sensitivity & 0x01) != 0), DateTime.UtcNow.AddMonths(36));
            Licence.WriteFileIfNeeded(
                Path.Combine(Folders.InstrumentFolder(SerialNo), "Features.isu"));

            reread_needed = false;

            SetCalibrationStatusLed();

            if ( _stage == CommsStage.ReadingConfigPostCalibrate)
            {
                StartBumpTest(false, true);
            }
            else if ( _stage == CommsStage.ReadingConfigPostAutoCalibrate)
            {
                // An automatic calibration that followed a failed first bump leads to BumpTest2;
                // one started by the Recalibrate preference leads to BumpTest3.
                if (_postDownloadStage == PostDownloadStage.Calibrate1)
                    SetPostDownloadStage(PostDownloadStage.BumpTest2);
                else
                    SetPostDownloadStage(PostDownloadStage.BumpTest3);

                StartBumpTest(true, true); // auto but post calibrate
            }
            else
            {
                _stage = CommsStage.ReadingDatalog;
                Busy = true;
                Connection.ReadDatalog(Folders.InstrumentDatalog(SerialNo), this);
            }
        }

        /// <summary>
        /// For bump-log reads, automatic tests continue the post-download chain: a failed first
        /// bump goes to recalibrate-after-bump, a passed one to the general recalibrate step, the
        /// bump after Calibrate1 to that step as well, and any later bump finishes the chain. A
        /// normal download decodes the log, saves extra info, snapshots the files, reloads
        /// features, sets the LED and starts the preferences.
        /// </summary>
        private void Connection_ReadDatalogDone(TigerCub cub)
        {
            if (_stage == CommsStage.ReadingBumpDatalog || _stage == CommsStage.ReadingBumpDatalogAuto)
            {
                log.Debug("Cub " + SerialNo + " bump datalog read");
                ReadBumpLog();
                if (_stage == CommsStage.ReadingBumpDatalogAuto)
                {
                    _stage = CommsStage.ReadBumpDatalogAuto;
                    OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.ReadBumpDatalogAuto));

                    if (_postDownloadStage == PostDownloadStage.BumpTest1)
                    {
                        if (!BumpTestResult)
                        {
                            log.Debug("Bump1 failed");
                            HandlePostDownloadPreferencesStage3A();
                        }
                        else
                        {
                            log.Debug("Bump1 passed");
                            HandlePostDownloadPreferencesStage4();
                        }
                    }
                    else if (_postDownloadStage == PostDownloadStage.BumpTest2)
                        HandlePostDownloadPreferencesStage4();
                    else
                        HandlePostDownloadPreferencesDone();
                }
                else
                {
                    Busy = false;
                    _stage = CommsStage.ReadBumpDatalog;
                    OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.ReadBumpDatalog));
                }
            }
            else
            {
                log.Debug("Cub " + SerialNo + " datalog read");
                _stage = CommsStage.ReadDatalog;
                ReadDatalogFile();
                SaveExtraInfo();
                // The snapshot is taken after the config and datalog files are in place and extra
                // info is saved, so it copies the files just downloaded.
                CreateSnapshot();
                ReadFeaturesFile();
                SetCalibrationStatusLed();
                HandlePostDownloadPreferencesStage1();
            }
        }


        /// <summary>
        /// Stages of the sequence run after reading of datalog
        /// </summary>
        enum PostDownloadStage
        {
            /// <summary>
            /// The values follow the order of the post-download chain, but the code only tests them
            /// for equality.
            /// </summary>
            ExportCSV,
            DeletingStore,
            SyncClock,
            Upgrade,
            /// <summary>
            /// BumpTest1 is the automatic bump started by the BumpTest preference; Calibrate1 is
            /// the recalibration after it fails; BumpTest2 follows Calibrate1; Calibrate2 comes
            /// from the Recalibrate preference; BumpTest3 follows Calibrate2.
            /// </summary>
            BumpTest1,
            Calibrate1,
            BumpTest2,
            Calibrate2,
            BumpTest3,
            Done
        };

        /// <summary>
        /// Every change is logged, which gives a trace of the chain in the log.
        /// </summary>
        private void SetPostDownloadStage(PostDownloadStage stage)
        {
            _postDownloadStage = stage;
            log.Debug("Post Download stage " + stage);
        }

        /// <summary>
        /// Exports the datalog and deletes the datastore if configured
        /// </summary>
        private void HandlePostDownloadPreferencesStage1()
        {
            // The export file name is the serial number plus a local yyyyMMdd HHmmss stamp in the
            // ExportCSVFolder preference; a null run is passed to Data.ExportCSV.
            if (Preferences.GetBool(Preferences.ExportCSV, false))
            {
                SetPostDownloadStage(PostDownloadStage.ExportCSV);
                string filename = Path.Combine(Preferences.Get(Preferences.ExportCSVFolder, ""),
                            SerialNo + " " + DateTime.Now.ToString("yyyyMMdd HHmmss") + ".csv");
                log.Debug("Exporting to " + filename);
                ExportCSV(filename, null);
            }

            // When the store is cleared the method returns, and the chain resumes from the clear's
            // acknowledgement or timeout; with the cub gone it falls straight through to stage 2.
            if (Preferences.GetBool(Preferences.DeleteData, false))
            {
                SetPostDownloadStage(PostDownloadStage.DeletingStore);
                lock (_connection_lock)
                {
                    if (Present)
                    {
                        log.Debug("Deleting datastore");
                        Busy = true;
                        _stage = CommsStage.ClearingStorePostDownload;
                        WaitForClearStore("Clearing Store");
                        Connection.ClearDatastore();
                        return;
                    }
                }
            }

            HandlePostDownloadPreferencesStage2();
        }

        private void HandlePostDownloadPreferencesStage2()
        {
            // Clock sync is sent immediately. If StartUpgrade returns true the chain stops here
            // and the upgrade carries on through its own handlers; a refused upgrade continues to
            // stage 3.
            if (Preferences.GetBool(Preferences.SyncClock, false))
            {
                SetPostDownloadStage(PostDownloadStage.SyncClock);
                log.Debug("Sync clock");
                SetClock(DateTime.Now);
            }

            if (Preferences.GetBool(Preferences.Upgrade, false))
            {
                SetPostDownloadStage(PostDownloadStage.Upgrade);
                log.Debug("Checking auto ugrade");
                if (StartUpgrade(true))
                    return;
            }

            HandlePostDownloadPreferencesStage3();
        }

        private void HandlePostDownloadPreferencesStage3()
        {
            // An automatic bump needs a dock that can calibrate; otherwise it is skipped with a
            // debug message and the chain moves to stage 4.
            if (Preferences.GetBool(Preferences.BumpTest, false))
            {
                if (CanCalibrate)
                {
                    SetPostDownloadStage(PostDownloadStage.BumpTest1);
                    log.Debug("Auto Bump test");
                    StartBumpTest(true);
                    return;
                }
                else
                {
                    log.Debug("Cannot auto-bump as not on calibration dock");
                }
            }

            HandlePostDownloadPreferencesStage4();
        }

        private void HandlePostDownloadPreferencesStage3A()
        {
            // Entered only after the first automatic bump fails; with RecalibrateAfterBump on and
            // a suitable dock, the recalibration starts and its follow-up bump becomes BumpTest2.
            if (Preferences.GetBool(Preferences.RecalibrateAfterBump, false))
            {
                if (CanCalibrate)
                {
                    SetPostDownloadStage(PostDownloadStage.Calibrate1);
                    log.Debug("Auto Recalibrating");
                    StartCalibration(true);
                    return;
                }
                else
                {
                    log.Debug("Cannot auto-calibrate as not on calibration dock");
                }
            }

            HandlePostDownloadPreferencesStage4();
        }

        private void HandlePostDownloadPreferencesStage4()
        {
            // General recalibration from the Recalibrate preference; after it the follow-up bump
            // is BumpTest3, which ends the chain.
            if (Preferences.GetBool(Preferences.Recalibrate, false))
            {

                if (CanCalibrate)
                {
                    SetPostDownloadStage(PostDownloadStage.Calibrate2);
                    log.Debug("Auto Recalibrating");
                    StartCalibration(true);
                    return;
                }
                else
                {
                    log.Debug("Cannot auto-calibrate as not on calibration dock");
                }
            }

            HandlePostDownloadPreferencesDone();
        }

        /// <summary>
        /// Busy is cleared before Refresh, which does nothing while Busy is true. If the sensor
        /// config matches no table line, DefaultConfig then writes default settings to the
        /// instrument.
        /// </summary>
        private void HandlePostDownloadPreferencesDone()
        {
            SetPostDownloadStage(PostDownloadStage.Done);

            log.Debug("Post download preferences complete");
            Busy = false;
            OnProgress(new ProgressEventArgs(this, 100, 100, CommsStage.PostDownloadDone));
            Refresh();
            if (!IsValidConfig)
                DefaultConfig();
        }

        /// <summary>
        /// Cache of snapshot cubs created lazily by LoadHistory and kept across calls, so each
        /// snapshot folder is loaded only once.
        /// </summary>
        private List<Cub> _history = null;

        /// <summary>
        /// Matches a folder by the local time parsed from its name against each cached entry's
        /// HistoryDate; a path without a separator uses the current time. ParseExact throws for a
        /// folder name not in yyyyMMdd HHmmss form, and the exception leaves LoadHistory.
        /// </summary>
        private bool HistoryLoaded(string folder)
        {
            int idx = folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            DateTime loc_time = DateTime.Now;
            if (idx > 0)
            {
                string ffn = folder.Substring(idx + 1);
                loc_time = DateTime.ParseExact(ffn, "yyyyMMdd HHmmss", null).ToLocalTime();
            }


            foreach (var cub in _history)
            {
                if (cub.IsHistory)
                {
                    if (loc_time == cub.HistoryDate)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads history from date/time folders beneath instrument serial number folder
        /// </summary>
        public List<Cub> LoadHistory()
        {
            // Returns the same list each time, adding only snapshot folders not yet loaded;
            // entries whose files failed to load are still added because the history constructor
            // catches its own errors.
            if (_history == null)
            {
                _history = new List<Cub>();
            }

            string folder = Configuration.Folders.InstrumentFolder(SerialNo);
            folder = Path.Combine(folder, "Snapshots");
            if (Directory.Exists(folder))
            {
                string[] dirs = Directory.GetDirectories(folder);
                foreach (var date in dirs)
                {
                    if (!HistoryLoaded(date))
                    {
                        var cub = new Cub(SerialNo, date);
                        if (cub != null)
                        {
                            _history.Add(cub);
                        }
                    }
                }
            }

            return _history;
        }

        /// <summary>
        /// Copies the top level files into a date/time folder beneath instrument serial number folder
        /// </summary>
        private void CreateSnapshot()
        {
            // Copies only the top-level files of the instrument folder, since GetFiles does not
            // recurse, into a folder named by the UTC time to the second; two snapshots in the
            // same second share a folder and the later copy overwrites.
            try
            {
                string snap = Configuration.Folders.InstrumentFolder(SerialNo);
                snap = Path.Combine(snap, "Snapshots");
                snap = Path.Combine(snap, DateTime.UtcNow.ToString("yyyyMMdd HHmmss"));

                if (!Directory.Exists(snap))
                {
                    Directory.CreateDirectory(snap);
                }

                string path = Configuration.Folders.InstrumentFolder(SerialNo);
                foreach (String file in Directory.GetFiles(path))
                {
                    String destfn = Path.Combine(snap, Path.GetFileName(file));
                    File.Copy(file, destfn, true);
                }
            }
            catch (Exception e)
            {
                log.Error("Failed to create snapshot " + e.Message);
            }
        }

        /// <summary>
        /// Deletes history folders that are older than the expired value defined age (days)
        /// </summary>
        private void DeleteOldSnapshots()
        {
            // Runs only when HistoryAgeEnable is on and HistoryAge is non-zero. The cutoff is now
            // (UTC) minus that many days, and folder names are UTC stamps, so with 30 days every
            // snapshot more than 30 days old is removed. A bad folder name is logged and skipped
            // without stopping the others.
            try
            {
                if (!Preferences.GetBool(Preferences.HistoryAgeEnable, false))
                    return;

                int days = Preferences.GetInt(Preferences.HistoryAge, 0);
                if (days == 0)
                    return;

                var remove_before = new TimeSpan(days, 0, 0, 0);

                DateTime now = DateTime.UtcNow - remove_before;

                string path = Configuration.Folders.InstrumentFolder(SerialNo);
                path = Path.Combine(path, "Snapshots");
                if (!Directory.Exists(path))
                {
                    return;
                }
                else
                {
                    string[] f = Directory.GetDirectories(path);
                    foreach (string x in f)
                    {
                        try
                        {
                            int idx = x.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                            if (idx > 0)
                            {
                                string ffn = x.Substring(idx + 1);
                                DateTime dir_time = DateTime.ParseExact(ffn, "yyyyMMdd HHmmss", null);
                                if (dir_time < now)
                                {
                                    log.Info("Deleting snapshot " + ffn + " for cub " + SerialNo);
                                    Directory.Delete(x, true);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            log.Error("Problem with folder " + x + " : " + e.Message);
                        }

                    }

                }
            }
            catch (Exception e)
            {
                log.Error("Exception deleting snapshots for " + SerialNo + ": " + e.Message);
            }
        }

        /// <summary>
        /// Reads four bytes as unsigned seconds in host byte order and adds them to the fixed
        /// epoch; 3600 gives one hour after it. The result has unspecified kind.
        /// </summary>
        private DateTime ConvertSeconds(byte[] data)
        {
            DateTime dt = new DateTime(2010, 1, 1, 0, 0, 0);

            UInt32 val = BitConverter.ToUInt32(data, 0);

            TimeSpan ts = new TimeSpan(val * 10000000L);
            dt = dt.Add(ts);

            return dt;
        }

        /// <summary>
        /// Inverse of ConvertSeconds; fractional seconds are dropped by the cast, so a half-second
        /// part is lost on a round trip.
        /// </summary>
        private int UnConvertSeconds(DateTime src)
        {
            DateTime dt = new DateTime(2010, 1, 1, 0, 0, 0);

            return (int)(src - dt).TotalSeconds;
        }

        /// <summary>
        /// Battery event, broadcast every second
        /// </summary>
        public event BatteryEventDelegate BatteryEvent;

        /// <summary>
        /// Raised on whichever thread delivered the battery reply; handlers must marshal to a UI
        /// thread themselves.
        /// </summary>
        private void OnBatteryEvent(int level)
        {
            if (BatteryEvent != null)
            {
                BatteryEvent(level);
            }
        }

        /// <summary>
        /// Feature event, used to inform of update to licenced features
        /// </summary>
        public delegate void FeatureEventDelegate(Cub source);

        /// <summary>
        /// Feature event, raised when licenced features are read
        /// </summary>
        public event FeatureEventDelegate FeatureEvent;

        /// <summary>
        /// Raised from DoReadFeatures, which can run on a thread-pool thread after a licence fetch
        /// and also during EncodeRawConfig.
        /// </summary>
        private void OnFeaturesEvent()
        {
            if (FeatureEvent != null)
            {
                FeatureEvent(this);
            }
        }


        /// <summary>
        /// Pass on progress from Cub write to calling program
        /// </summary>
        /// <param name="total"></param>
        /// <param name="offset"></param>
        public void Progress(int total, int offset)
        {
            // offset is reported as progress and total as its maximum, tagged with whatever stage
            // is current when the connection calls in.
            OnProgress(new ProgressEventArgs(this, offset, total, _stage));
        }

        /// <summary>
        /// The central state of the comms sequence: written by event handlers and the purge worker,
        /// read in polling loops by the progress workers, whose loops end when it changes.
        /// </summary>
        private CommsStage _stage = CommsStage.None;

        /// <summary>
        /// Reports progress of operation.  Event joined up further down.
        /// </summary>
        public event ProgressEventHandler ProgessEvent;

        /// <summary>
        /// Called from connection callbacks and BackgroundWorker threads alike, so subscribers
        /// receive progress on various threads.
        /// </summary>
        private void OnProgress(ProgressEventArgs args)
        {
            if (ProgessEvent != null)
            {
                ProgessEvent(args);
            }
        }

        /// <summary>
        /// Persisted to extrainfo.xml with XmlSerializer, which needs the public parameterless
        /// constructor and public read-write properties below.
        /// </summary>
        public class ExtraCubInfo
        {
            public string FirmwareVersion { get; set; }
            public String SerialNo { get; set; }
            /// <summary>
            /// Saved so a cub built from files before any connection shows the battery level last
            /// seen.
            /// </summary>
            public int BatteryLevel { get; set; }

            public ExtraCubInfo() { }
            public ExtraCubInfo(Cub cub)
            {
                FirmwareVersion = cub.FirmwareVersion;
                SerialNo = cub.SerialNo;
                BatteryLevel = cub.BatteryState;
            }

            /// <summary>
            /// Values are applied only when the stored serial matches the cub's, so a file copied
            /// from another instrument is logged and ignored.
            /// </summary>
            public void Read(Cub cub)
            {
                if (cub.SerialNo == SerialNo)
                {
                    cub.FirmwareVersion = FirmwareVersion;
                    cub.BatteryState = BatteryLevel;
                }
                else
                {
                    log.Error("Invalid serial number in extrainfo.xml");
                }
            }

        }
    }
}
