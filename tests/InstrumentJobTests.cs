using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Configuration;
using TigerCub;
using Xunit;

namespace TigerCubPC.Tests
{
    /// <summary>
    /// The jobs the instrument grid and the configuration page offer, run through DockingStation,
    /// TigerCub and Cub against the dock stand-in (stubs/dock), and the rules they rest on.
    /// </summary>
    public class InstrumentJobTests : IDisposable
    {
        const string Serial = "C00A1B2C3D4E5";
        static readonly string[] Prefs = { Preferences.ZeroPurgeTime, Preferences.SpanPurgeTime, Preferences.BumpPurgeTime, Preferences.BumpDelayTime };
        static readonly string[] Actions = { Preferences.ExportCSV, Preferences.DeleteData, Preferences.SyncClock, Preferences.BumpTest, Preferences.Recalibrate };

        readonly string _dir = Path.Combine(Path.GetTempPath(), "jobtest" + Guid.NewGuid().ToString("N"));
        readonly string _link;
        readonly string[] _saved = { Folders.OptionsIniFile, Folders.TigerCubsRoot };
        readonly Process _standIn;
        readonly BlockingCollection<CommsStage> _stages = new BlockingCollection<CommsStage>();
        readonly AutoResetEvent _left = new AutoResetEvent(false);
        Cub _cub;
        static bool _logged;

        public InstrumentJobTests()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "dock", "dock.py"))) root = Path.GetDirectoryName(root);
            string tables = Path.Combine(Folders.TigerCubsRoot, "Data");
            if (!Directory.Exists(tables)) tables = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cubs", "Data");
            Directory.CreateDirectory(Path.Combine(_dir, "Cubs", "Data"));
            foreach (string f in Directory.GetFiles(tables))
                File.Copy(f, Path.Combine(_dir, "Cubs", "Data", Path.GetFileName(f)));
            Folders.TigerCubsRoot = Path.Combine(_dir, "Cubs");
            // Its folder, as a known instrument has one.
            Directory.CreateDirectory(Folders.InstrumentFolder(Serial));
            Folders.OptionsIniFile = Path.Combine(_dir, "options.ini");
            _link = Path.Combine(_dir, "dock");
            _standIn = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(root, "stubs", "dock", "dock.py") + "\" \"" + _link + "\"")
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            _standIn.StandardOutput.ReadLine();
            foreach (string p in Prefs) Preferences.Set(p, 0);
            Cubs.Get().CubEvent += CubEvent;
            if (!_logged) { _logged = true; var fa = new log4net.Appender.FileAppender { File = "/tmp/jobtest.log", Layout = new log4net.Layout.PatternLayout("%date{HH:mm:ss,fff} [%thread] %logger{1} %message%newline"), AppendToFile = true }; fa.ActivateOptions(); log4net.Config.BasicConfigurator.Configure(fa); }
        }

        public void Dispose()
        {
            Cubs.Get().CubEvent -= CubEvent;
            if (_cub != null) _cub.ProgessEvent -= Progress;
            if (_tapped != null)
            {
                typeof(Cubs).GetMethod("CubDeparted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Cubs.Get(), new object[] { Serial });
                _tapped.Remove();
            }
            Type("quit");
            _standIn.WaitForExit(5000);
            for (int i = 0; i < 50 && DockingStationManager.Instance.GetStation(_link) != null; i++) Thread.Sleep(100);
            foreach (string p in Prefs) Preferences.Set(p, 10);
            foreach (string p in Actions) Preferences.Set(p, false);
            Folders.OptionsIniFile = _saved[0];
            Folders.TigerCubsRoot = _saved[1];
            Directory.Delete(_dir, true);
        }

        void CubEvent(CubEventArgs a)
        {
            if (a.TheAction == CubEventArgs.Action.CubArrived && a.TheCub.SerialNo == Serial && _cub == null)
            {
                _cub = a.TheCub;
                _cub.ProgessEvent += Progress;
            }
            else if (a.TheAction == CubEventArgs.Action.CubDeparted) _left.Set();
        }

        void Progress(ProgressEventArgs p)
        {
            _stages.Add(p.Stage);
        }

        void Type(string line)
        {
            _standIn.StandardInput.WriteLine(line);
            _standIn.StandardInput.Flush();
        }

        /// <summary>The stages reported until one of the given ones, which ends the list.</summary>
        List<CommsStage> Until(params CommsStage[] ends)
        {
            List<CommsStage> seen = new List<CommsStage>();
            CommsStage s;
            do
            {
                Assert.True(_stages.TryTake(out s, 90000), "no " + ends[0] + " after " + string.Join(",", seen.Distinct()));
                seen.Add(s);
            } while (!ends.Contains(s));
            return seen;
        }

        /// <summary>The dock found through the program's manager, its instrument read.</summary>
        Cub Docked()
        {
            File.WriteAllText(Folders.OptionsIniFile, File.ReadAllText(Folders.OptionsIniFile) + "[Dock]\nPorts=" + _link + "\n");
            DockingStationManager.Instance.EnableDock();
            DockDevices.Instance.Refresh();
            Until(CommsStage.PostDownloadDone);
            return _cub;
        }

        /// <summary>Out of the dock and back, so that the program reads the instrument again.</summary>
        List<CommsStage> Redock()
        {
            Thread.Sleep(500);
            Type("undock");
            Assert.True(_left.WaitOne(10000));
            Type("dock");
            return Until(CommsStage.PostDownloadDone);
        }

        static T Find<T>(Control owner, string name) where T : Control
        {
            return (T)owner.Controls.Find(name, true)[0];
        }

        /// <summary>Answers Yes to the next confirmation the program asks.</summary>
        static void AnswerYes()
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f is CubMessageBox)
                    {
                        timer.Stop();
                        ((Button)f.AcceptButton).PerformClick();
                    }
            };
            timer.Start();
        }

        static CtlCubConfig ConfigPage(Cub cub)
        {
            Form form = new Form { Size = new System.Drawing.Size(1000, 800) };
            CtlCubConfig page = new CtlCubConfig { Dock = DockStyle.Fill };
            form.Controls.Add(page);
            form.Show();
            page.SetCub(cub);
            return page;
        }

        /// <summary>
        /// The stand-in's port, joined as DockingStationManager joins a dock, with the instrument's
        /// answer to one request replaced by the given one (none for null).
        /// </summary>
        class Tap : IComm
        {
            readonly DockDevice _port;
            readonly byte _command;
            readonly byte[] _answer;
            public readonly List<byte[]> Sent = new List<byte[]>();
            public event CommByteReceivedHandler CommByteReceived;

            public Tap(string link, byte command, byte[] answer)
            {
                _port = new DockDevice(new CompatibleDevice(link, link));
                _port.CommByteReceived += b => CommByteReceived(b);
                _command = command;
                _answer = answer;
            }

            public bool Send(byte[] b)
            {
                lock (Sent) Sent.Add(b);
                if (b[3] != DockMessage.MSG_PASSTHROUGH || b[4] != _command) return _port.Send(b);
                byte[] reply = _answer == null ? new byte[0] : new DockMessage { Command = DockMessage.MSG_PASSTHROUGHREPLY, Data = _answer }.FormatMessageToSend();
                Task.Run(() => { foreach (byte x in reply) CommByteReceived(x); });
                return true;
            }

            public void Close() { _port.Close(); }

            /// <summary>The settings of the valves sent, in order.</summary>
            public byte[] Valves()
            {
                lock (Sent) return Sent.Where(f => f[3] == DockMessage.MSG_SETVALVES).Select(f => f[4]).ToArray();
            }
        }

        DockingStation _tapped;

        Cub Tapped(Tap tap)
        {
            _tapped = new DockingStation(new CubConnector(tap, _link));
            _tapped.Cub.CubSerialNumberArrived += (c, serial) => Cubs.Get().CubArrived(serial, c);
            _tapped.EnableDock();
            Until(CommsStage.PostDownloadDone);
            return _cub;
        }

        [Fact]
        public void NameWrittenToThePresentInstrumentIsReadBack()
        {
            Cub cub = Docked();
            cub.Name = "Renamed";
            cub.WriteConfig();
            Until(CommsStage.WroteConfig);
            cub.Name = "";

            Redock();
            Assert.Equal("Renamed", cub.Name);
        }

        [Fact]
        public void CalibrationTakesItsDateAndValuesFromTheInstrument()
        {
            Cub cub = Docked();
            cub.CalValidMarker = 0;
            cub.StartCalibration(false);
            List<CommsStage> seen = Until(CommsStage.ReadBumpDatalog, CommsStage.CalibrationFailed, CommsStage.BumpFailed);

            Assert.Equal(CommsStage.ReadBumpDatalog, seen.Last());
            Assert.Contains(CommsStage.CalibratedSpan, seen);
            Assert.True(cub.IsCalValid);
            Assert.InRange((DateTime.Now - cub.CalDate).TotalSeconds, -5, 60);
            Assert.Equal("100", cub.CalSpan);
            Assert.False(cub.Busy);
        }

        [Fact]
        public void BumpTestResultAndDateShowAndItsLogOpens()
        {
            Cub cub = Docked();
            cub.StartBumpTest(false);
            List<CommsStage> seen = Until(CommsStage.ReadBumpDatalog, CommsStage.BumpFailed);

            Assert.Equal(CommsStage.ReadBumpDatalog, seen.Last());
            Assert.InRange((DateTime.Now - cub.BumpDate).TotalSeconds, -5, 60);
            Assert.Equal(100.0, cub.BumpResult, 6);
            Assert.True(cub.BumpTestResult);
            Assert.True(cub.BumpRun.IsBumpTest);
            Assert.Equal(21, cub.BumpRun.Values.Count);
            Assert.False(cub.Busy);
        }

        [Fact]
        public void ClearedLogLeavesNoRuns()
        {
            Cub cub = Docked();
            Assert.NotEmpty(cub.Data.Runs);
            cub.ClearStore();
            Until(CommsStage.ClearingStoreDone);
            Assert.False(cub.Busy);

            Redock();
            Assert.True(cub.Data == null || cub.Data.Runs.Count == 0);
        }

        [Fact]
        public void ExportWritesTheRunsToTheChosenFile()
        {
            Cub cub = Docked();
            string file = Path.Combine(_dir, "export.csv");
            cub.ExportCSV(file, null);

            string[] lines = File.ReadAllLines(file);
            Assert.Contains(Language.Language.SerialNumber + "," + Serial, lines);
            Assert.Contains(Language.Language.Name + ",Cub one", lines);
            Assert.Equal(3, lines.Count(l => l.StartsWith(Language.Language.Run + ",")));
            Assert.True(lines.Length > 91 + 45 + 21);
        }

        [Fact]
        public void PeriodicRefreshReadsBatteryAndDockStatus()
        {
            Cub cub = Docked();
            DockingStation station = DockingStationManager.Instance.GetStation(_link);
            var battery = new ManualResetEvent(false);
            var status = new ManualResetEvent(false);
            cub.BatteryEvent += level => battery.Set();
            station.StatusUpdate += s => status.Set();
            cub.BatteryState = 0;
            station.ChargeCurrent = 0;

            cub.Refresh();
            Assert.True(battery.WaitOne(5000));
            Assert.True(status.WaitOne(5000));
            Assert.Equal(87, cub.BatteryState);
            Assert.True(station.IsCubDocked);
            Assert.True(station.ChargeCurrent > 0);
        }

        [Fact]
        public void ConfigurationPageSendsTheEditedValuesAndShowsThemReadBack()
        {
            Cub cub = Docked();
            CtlCubConfig page = ConfigPage(cub);
            Assert.Equal("Cub one", Find<TextBox>(page, "tbStartupText").Text);
            Assert.Equal("Isobutylene", Find<ComboBox>(page, "cbPIDGas").Text);
            Assert.True(Find<RadioButton>(page, "rbEH40").Checked);

            Find<TextBox>(page, "tbStartupText").Text = "Site 4";
            Find<ComboBox>(page, "cbPIDGas").SelectedItem = "Toluene";
            Find<RadioButton>(page, "rbOSHA").Checked = true;
            Find<NumericUpDown>(page, "udHighAlarm1").Value = 80;
            Find<NumericUpDown>(page, "udLowAlarm1").Value = 40;
            Find<NumericUpDown>(page, "udTWAAlarm").Value = 150;
            Find<RadioButton>(page, "rbVibrateOff").Checked = true;
            Find<TrackBar>(page, "trackBarSoundVolume").Value = 1;
            Find<NumericUpDown>(page, "udReadingIntervalMinutes").Value = 1;
            Find<NumericUpDown>(page, "udReadingIntervalSeconds").Value = 30;
            Find<CheckBox>(page, "cbAlarmLatch").Checked = true;
            AnswerYes();
            Find<Button>(page, "buttonSend").PerformClick();
            Until(CommsStage.WroteConfig);

            Redock();
            page = ConfigPage(cub);
            Assert.Equal("Site 4", Find<TextBox>(page, "tbStartupText").Text);
            Assert.Equal("Toluene", Find<ComboBox>(page, "cbPIDGas").Text);
            Assert.True(Find<RadioButton>(page, "rbOSHA").Checked);
            Assert.Equal(80, Find<NumericUpDown>(page, "udHighAlarm1").Value);
            Assert.Equal(40, Find<NumericUpDown>(page, "udLowAlarm1").Value);
            Assert.Equal(150, Find<NumericUpDown>(page, "udTWAAlarm").Value);
            Assert.True(Find<RadioButton>(page, "rbVibrateOff").Checked);
            Assert.Equal(1, Find<TrackBar>(page, "trackBarSoundVolume").Value);
            Assert.Equal(90, cub.LogInterval);
            Assert.True(Find<CheckBox>(page, "cbAlarmLatch").Checked);
            // Toluene's factor with the 10.6 eV lamp, in thousandths.
            Assert.Equal(500, cub.PIDFactor);
        }

        [Fact]
        public void AfterDownloadActionsRunWhenTheirPreferenceIsOn()
        {
            Cub cub = Docked();
            string folder = Path.Combine(_dir, "csv");
            Directory.CreateDirectory(folder);
            Preferences.Set(Preferences.ExportCSVFolder, folder);
            foreach (string p in Actions) Preferences.Set(p, true);
            cub.SetClock(new DateTime(2020, 1, 1));

            List<CommsStage> seen = Redock();
            Assert.Single(Directory.GetFiles(folder, Serial + " *.csv"));
            // Log deleted, bump test passed, recalibrated, and the bump test after it.
            CommsStage[] steps = { CommsStage.ClearingStoreDone, CommsStage.BumpTestDoneAuto, CommsStage.ReadBumpDatalogAuto,
                CommsStage.CalibratedSpanAuto, CommsStage.BumpTestDoneAuto, CommsStage.ReadBumpDatalogAuto, CommsStage.PostDownloadDone };
            int next = 0;
            foreach (CommsStage s in seen) if (next < steps.Length && s == steps[next]) next++;
            Assert.Equal(steps.Length, next);
            Assert.InRange((DateTime.Now - cub.Connection.Clock).TotalSeconds, -5, 60);
            Assert.True(cub.IsCalValid);
            Assert.False(cub.Busy);
        }

        [Fact]
        public void DockedInstrumentIsListedAgainFromItsFolderAfterARestart()
        {
            Docked();
            Cubs restarted = (Cubs)Activator.CreateInstance(typeof(Cubs), true);
            Cub listed = restarted.GetCub(Serial);

            Assert.False(listed.Present);
            Assert.Equal("Cub one", listed.Name);
            Assert.Equal("0.0.45", listed.FirmwareVersion);
            Assert.Equal(87, listed.BatteryState);
            Assert.Equal(3, listed.Data.Runs.Count);
        }

        [Fact]
        public void FailedSpanCalibrationClosesTheValvesAndInvalidatesTheCalibration()
        {
            var tap = new Tap(_link, CubMessage.MSG_CALSPAN, new byte[] { CubMessage.RPLY_CALSPAN, 1, CubMessage.ERR_BADCAL });
            Cub cub = Tapped(tap);
            Assert.True(cub.IsCalValid);
            cub.StartCalibration(false);
            List<CommsStage> seen = Until(CommsStage.CalibrationFailed, CommsStage.CalibratedSpan);

            Assert.Equal(CommsStage.CalibrationFailed, seen.Last());
            // Zero gas (G3), span gas (G2), then all closed.
            Assert.Equal(new byte[] { 0x05, 0x0A, 0x00 }, tap.Valves());
            Assert.False(cub.IsCalValid);
            Assert.False(cub.Busy);
        }

        [Fact]
        public void UnansweredZeroCalibrationTimesOutAndClosesTheValves()
        {
            var tap = new Tap(_link, CubMessage.MSG_CALZERO, null);
            Cub cub = Tapped(tap);
            cub.StartCalibration(false);
            List<CommsStage> seen = Until(CommsStage.CalibrationFailed, CommsStage.CalibratedZero);

            Assert.Equal(CommsStage.CalibrationFailed, seen.Last());
            Assert.Equal(new byte[] { 0x05, 0x00 }, tap.Valves());
            Assert.False(cub.IsCalValid);
            Assert.False(cub.Busy);
        }
    }
}
