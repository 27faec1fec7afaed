/*
 * Runs the program's instrument jobs end to end against a python3 dock script, plus the rules
 * behind them that need no dock. Each InstrumentJobTests instance makes its own temporary
 * instruments folder and options file, starts the script on a link path, and listens to Cubs for
 * the arrival of Serial and then to that cub's progress stages. Tests dock either through
 * DockingStationManager (Docked) or through a Tap that replaces one instrument reply (Tapped), and
 * then wait in Until, which pumps the message loop so screen handlers run. Redock sends undock and
 * dock lines to the script to force a fresh read. Dispose undoes the shared static state: event
 * handlers, preferences, folder paths, the dock and the folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Configuration;
using GridExtensions;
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
        /// <summary>
        /// The serial the script's instrument reports; CubEvent keeps only a cub with this serial,
        /// and tests look for it in file names and exports.
        /// </summary>
        const string Serial = "C00A1B2C3D4E5";
        /// <summary>
        /// Purge and delay times, set to 0 for every test by the constructor and to 10 again by
        /// Dispose.
        /// </summary>
        static readonly string[] Prefs = { Preferences.ZeroPurgeTime, Preferences.SpanPurgeTime, Preferences.BumpPurgeTime, Preferences.BumpDelayTime };
        /// <summary>
        /// After-download actions; Dispose turns each of them off, whichever test turned them on.
        /// </summary>
        static readonly string[] Actions = { Preferences.ExportCSV, Preferences.DeleteData, Preferences.SyncClock, Preferences.BumpTest, Preferences.Recalibrate };

        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own folder with a fresh name.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "jobtest" + Guid.NewGuid().ToString("N"));
        readonly string _link;
        /// <summary>
        /// Field initialisers run before the constructor body, so these are the values from before
        /// Tables and the options path change them; Dispose restores them in this order.
        /// </summary>
        readonly string[] _saved = { Folders.OptionsIniFile, Folders.TigerCubsRoot };
        readonly Process _standIn;
        /// <summary>
        /// Filled by Progress on whatever thread raises the cub's progress and drained in order by
        /// Until on the test thread.
        /// </summary>
        readonly BlockingCollection<CommsStage> _stages = new BlockingCollection<CommsStage>();
        /// <summary>
        /// Set by any CubDeparted, whatever its serial; Redock waits on it.
        /// </summary>
        readonly AutoResetEvent _left = new AutoResetEvent(false);
        /// <summary>
        /// Set by the first CubArrived for Serial only, then kept for the rest of the test.
        /// </summary>
        Cub _cub;

        public InstrumentJobTests()
        {
            // Walks up from the test output folder until one holds stubs/dock/dock.py; if no
            // ancestor has it, GetDirectoryName finally gives null and Path.Combine throws.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "dock", "dock.py"))) root = Path.GetDirectoryName(root);
            // Tables points TigerCubsRoot at _dir, so the instrument folder made next lands under
            // this test's folder.
            Tables(_dir);
            // Its folder, as a known instrument has one.
            Directory.CreateDirectory(Folders.InstrumentFolder(Serial));
            // Docked appends its [Dock] section to this file.
            Folders.OptionsIniFile = Path.Combine(_dir, "options.ini");
            // The one path the script is given; it is also the Ports value Docked writes and the
            // key GetStation and Tap use.
            _link = Path.Combine(_dir, "dock");
            // Standard input is redirected so Type can send commands, and standard output so the
            // next line can wait for the script.
            _standIn = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(root, "stubs", "dock", "dock.py") + "\" \"" + _link + "\"")
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // Blocks until the script writes its first line, so no dock is enabled before the
            // script is listening.
            _standIn.StandardOutput.ReadLine();
            // Every test starts with no purge or delay time.
            foreach (string p in Prefs) Preferences.Set(p, 0);
            // Not the instrument another test knew, with the closed screens that listened to it.
            Cubs.Get().TheCubs.RemoveAll(c => c.SerialNo == Serial);
            // Hooked only after the earlier entry for Serial is removed, so the cub that arrives
            // is one built for this test.
            Cubs.Get().CubEvent += CubEvent;
        }

        public void Dispose()
        {
            // Unhooked before the dock leaves, so the departure during teardown reaches neither
            // _left nor the stage queue.
            Cubs.Get().CubEvent -= CubEvent;
            if (_cub != null) _cub.ProgessEvent -= Progress;
            // Each config page is unhooked from the cub before its form is disposed.
            Close(_cub, _forms);
            LogAndDockScreenTests.DropDisposedHandlers();
            // Tapped reported the arrival to Cubs by hand, so the departure is reported the same
            // way, through the private CubDeparted, before the station is removed.
            if (_tapped != null)
            {
                typeof(Cubs).GetMethod("CubDeparted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Cubs.Get(), new object[] { Serial });
                _tapped.Remove();
            }
            // Ends the script; the wait gives it up to 5 seconds to exit.
            Type("quit");
            _standIn.WaitForExit(5000);
            // The manager's list is not locked: it may be read while the dock leaves it.
            SpinWait.SpinUntil(() => { try { return DockingStationManager.Instance.GetStation(_link) == null; } catch (NullReferenceException) { return false; } }, 5000);
            // Known no more: its folder goes with this test's.
            Cubs.Get().TheCubs.RemoveAll(c => c.SerialNo == Serial);
            // Preferences outlive this instance, so later tests in the process see 10 and off
            // again.
            foreach (string p in Prefs) Preferences.Set(p, 10);
            foreach (string p in Actions) Preferences.Set(p, false);
            Folders.OptionsIniFile = _saved[0];
            Folders.TigerCubsRoot = _saved[1];
            // Removes everything the test made: copied tables, instrument folders, options file
            // and exports.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The instruments' folder in dir, with the shipped sensor and gas tables, read afresh:
        /// each is read once, and another test may have read it from a folder without one.
        /// </summary>
        internal static void Tables(string dir)
        {
            // Callers restore the root themselves from a saved value.
            Folders.TigerCubsRoot = Path.Combine(dir, "Cubs");
            Directory.CreateDirectory(Path.Combine(Folders.TigerCubsRoot, "Data"));
            // Copies each file shipped in the output's Cubs/Data folder; the target folder is new,
            // so no copy meets an existing file.
            foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cubs", "Data")))
                File.Copy(f, Path.Combine(Folders.TigerCubsRoot, "Data", Path.GetFileName(f)));
            // The cached singletons are nulled through reflection; if either private field is
            // renamed, GetField returns null and this line throws.
            typeof(SensorTable).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(Gastable).GetField("_english", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>The config pages' forms closed, their pages no longer listening to cub.</summary>
        internal static void Close(Cub cub, List<Form> forms)
        {
            foreach (Form f in forms)
            {
                // A page hooks its private _cub_FeatureEvent to the cub; a delegate built from the
                // same target and method compares equal, so this removes that handler, which
                // disposing the form alone does not.
                if (f.Controls[0] is CtlCubConfig) cub.FeatureEvent -= (Cub.FeatureEventDelegate)Delegate.CreateDelegate(typeof(Cub.FeatureEventDelegate), f.Controls[0], "_cub_FeatureEvent");
                f.Dispose();
            }
        }

        void CubEvent(CubEventArgs a)
        {
            // Only the first arrival of Serial is kept, so ProgessEvent is hooked once even if the
            // cub arrives again after a redock.
            if (a.TheAction == CubEventArgs.Action.CubArrived && a.TheCub.SerialNo == Serial && _cub == null)
            {
                _cub = a.TheCub;
                _cub.ProgessEvent += Progress;
            }
            else if (a.TheAction == CubEventArgs.Action.CubDeparted) _left.Set();
        }

        void Progress(ProgressEventArgs p)
        {
            // Stages are queued in the order they are raised; Until reads them in that order.
            _stages.Add(p.Stage);
        }

        void Type(string line)
        {
            // Each command is one line; the flush sends it at once rather than leaving it in the
            // writer's buffer.
            _standIn.StandardInput.WriteLine(line);
            _standIn.StandardInput.Flush();
        }

        /// <summary>The stages reported until one of the given ones, which ends the list.</summary>
        List<CommsStage> Until(params CommsStage[] ends)
        {
            // Holds every stage taken, the end one last; stages left in the queue from before the
            // call are taken too.
            List<CommsStage> seen = new List<CommsStage>();
            // One clock for the whole call, not for each stage.
            Stopwatch waited = Stopwatch.StartNew();
            CommsStage s;
            do
            {
                // The screens' handlers Invoke onto this thread.
                while (!_stages.TryTake(out s, 50))
                {
                    Application.DoEvents();
                    // Fails after 90 seconds in all, naming the first end stage and the distinct
                    // stages seen; for example, with no PostDownloadDone the message lists what
                    // the download did report.
                    Assert.True(waited.ElapsedMilliseconds < 90000, "no " + ends[0] + " after " + string.Join(",", seen.Distinct()));
                }
                // The end stage is added before the loop test, so it is always the last element of
                // the list.
                seen.Add(s);
            } while (!ends.Contains(s));
            return seen;
        }

        /// <summary>The dock found through the program's manager, its instrument read.</summary>
        Cub Docked()
        {
            // The [Dock] section is appended to whatever the file holds; Docked is called at most
            // once per test, so it appears once.
            File.WriteAllText(Folders.OptionsIniFile, File.ReadAllText(Folders.OptionsIniFile) + "[Dock]\nPorts=" + _link + "\n");
            // Enabling the manager, then refreshing the device list, makes the manager find the
            // port named above.
            DockingStationManager.Instance.EnableDock();
            DockDevices.Instance.Refresh();
            // The download ends with PostDownloadDone; CubEvent has set _cub by then, provided the
            // arrival carried Serial.
            Until(CommsStage.PostDownloadDone);
            return _cub;
        }

        /// <summary>Out of the dock and back, so that the program reads the instrument again.</summary>
        List<CommsStage> Redock()
        {
            Thread.Sleep(500);
            // The departure is seen through CubEvent setting _left, not through the stage queue.
            Type("undock");
            // Waits in 50 ms steps, pumping messages between them, and fails after 10 seconds.
            for (Stopwatch w = Stopwatch.StartNew(); !_left.WaitOne(50); Application.DoEvents())
                Assert.True(w.ElapsedMilliseconds < 10000, "not undocked");
            Type("dock");
            // The stages of the second download are returned so tests can check their order.
            return Until(CommsStage.PostDownloadDone);
        }

        internal static T Find<T>(Control owner, string name) where T : Control
        {
            // Searches all nested controls by name and takes the first; with no match, indexing
            // the empty array throws.
            return (T)owner.Controls.Find(name, true)[0];
        }

        /// <summary>Answers Yes to the next confirmation the program asks.</summary>
        static void AnswerYes()
        {
            // A WinForms timer ticks on the UI thread while the test pumps messages, including
            // inside a modal box's own loop, so it is started before the click that shows the box.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f is CubMessageBox)
                    {
                        // Stopped before the click, so one call answers only one box; a box shown
                        // later stays open.
                        timer.Stop();
                        ((Button)f.AcceptButton).PerformClick();
                    }
            };
            timer.Start();
        }

        /// <summary>Answers the next save dialog the program shows with file; stop the timer if none shows.</summary>
        internal static System.Windows.Forms.Timer AnswerSave(string file)
        {
            // Ticks every 200 ms; the test forms have no AcceptButton, so the first form that has
            // one is taken as the dialog.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.AcceptButton != null);
                if (dialog == null) return;
                // Stopped on the first dialog found, so one call fills one dialog.
                timer.Stop();
                // Its file name box is the active control.
                dialog.ActiveControl.Text = file;
                dialog.AcceptButton.PerformClick();
            };
            timer.Start();
            // Returned so the caller can stop it when no dialog appeared and it would otherwise
            // keep ticking.
            return timer;
        }

        /// <summary>
        /// The forms shown by this test, grids and config pages alike; Close disposes them all in
        /// Dispose.
        /// </summary>
        readonly List<Form> _forms = new List<Form>();

        CtlCubConfig ConfigPage(Cub cub)
        {
            // Adds to this test's form list, so Dispose closes the page.
            return ConfigPage(cub, _forms);
        }

        internal static CtlCubConfig ConfigPage(Cub cub, List<Form> forms)
        {
            // A 1000 by 800 form the page fills; it goes into forms first, so Dispose closes it
            // even if SetCub throws.
            Form form = new Form { Size = new System.Drawing.Size(1000, 800) };
            forms.Add(form);
            CtlCubConfig page = new CtlCubConfig { Dock = DockStyle.Fill };
            form.Controls.Add(page);
            form.Show();
            // SetCub is called after Show, on a page whose form is already on screen.
            page.SetCub(cub);
            return page;
        }

        /// <summary>The instrument grid as the main window starts it.</summary>
        CubGrid Grid()
        {
            Form form = new Form { Size = new System.Drawing.Size(1000, 600) };
            _forms.Add(form);
            // The grid fills a 1000 by 600 form, which is shown before Initialise runs.
            CubGrid grid = new CubGrid { Dock = DockStyle.Fill };
            form.Controls.Add(grid);
            form.Show();
            grid.Initialise();
            return grid;
        }

        /// <summary>The views on the cub's row of the grid, once the grid has taken in what it was told.</summary>
        static ExpandableView[] Row(CubGrid grid, Cub cub)
        {
            // Pumps messages for half a second, so updates the grid's handlers queued with Invoke
            // are applied before the row is read.
            for (Stopwatch w = Stopwatch.StartNew(); w.ElapsedMilliseconds < 500; ) Application.DoEvents();
            BaseGrid g = Find<BaseGrid>(grid, "grid1");
            // Picks the linked controls placed in the cub's GridRow and keeps the ExpandableView
            // ones.
            return g.LinkedControls.Where(v => v.Position.Row == cub.GridRow).Select(v => v.Control).OfType<ExpandableView>().ToArray();
        }

        static bool Progressing(ExpandableView v)
        {
            // Reads the private _progressing field through reflection; a renamed field makes
            // GetField return null and this throws.
            return (bool)typeof(ExpandableView).GetField("_progressing", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(v);
        }

        /// <summary>
        /// The stand-in's port, joined as DockingStationManager joins a dock, with the instrument's
        /// answer to one request (at addresses from the given one) replaced by the given one (none
        /// for null).
        /// </summary>
        class Tap : IComm
        {
            /// <summary>
            /// Its own port on the link, so frames not matched go to the script unchanged.
            /// </summary>
            readonly DockDevice _port;
            readonly byte _command;
            readonly byte[] _answer;
            readonly int _from;
            /// <summary>
            /// Every frame sent, matched or not, in send order; guarded by a lock because Valves
            /// reads it from the test thread.
            /// </summary>
            public readonly List<byte[]> Sent = new List<byte[]>();
            public event CommByteReceivedHandler CommByteReceived;

            public Tap(string link, byte command, byte[] answer, int from = 0)
            {
                _port = new DockDevice(new CompatibleDevice(link, link));
                // Bytes from the real port are passed on to whoever hooked this Tap.
                _port.CommByteReceived += b => CommByteReceived(b);
                _command = command;
                _answer = answer;
                _from = from;
            }

            public bool Send(byte[] b)
            {
                lock (Sent) Sent.Add(b);
                // Byte 3 is the dock command, byte 4 the instrument command inside a pass-through,
                // and bytes 6 and 7 the address, high byte first; with _from 0x80, bytes 0x00 0x80
                // give 128, which is replaced, and 0x00 0x40 give 64, which passes through.
                if (b[3] != DockMessage.MSG_PASSTHROUGH || b[4] != _command || (b[6] << 8 | b[7]) < _from) return _port.Send(b);
                // With no answer the reply is empty, so the request goes unanswered; otherwise the
                // answer is framed as a pass-through reply.
                byte[] reply = _answer == null ? new byte[0] : new DockMessage { Command = DockMessage.MSG_PASSTHROUGHREPLY, Data = _answer }.FormatMessageToSend();
                // Delivered byte by byte on a pool thread after Send returns, as bytes from the
                // port would arrive.
                Task.Run(() => { foreach (byte x in reply) CommByteReceived(x); });
                return true;
            }

            public void Close() { _port.Close(); }

            /// <summary>The settings of the valves sent, in order.</summary>
            public byte[] Valves()
            {
                // Byte 4 of each set-valves frame, in the order the frames were sent.
                lock (Sent) return Sent.Where(f => f[3] == DockMessage.MSG_SETVALVES).Select(f => f[4]).ToArray();
            }
        }

        /// <summary>
        /// The station Tapped builds; Dispose reports its departure and removes it.
        /// </summary>
        DockingStation _tapped;

        Cub Tapped(Tap tap)
        {
            // The Tap is wrapped directly, without DockingStationManager, so no [Dock] section is
            // written and GetStation does not list this station.
            _tapped = new DockingStation(new CubConnector(tap, _link));
            // Forwards the read serial to Cubs, so CubEvent sees the arrival as it would from a
            // managed dock.
            _tapped.Cub.CubSerialNumberArrived += (c, serial) => Cubs.Get().CubArrived(serial, c);
            _tapped.EnableDock();
            // Returns after the first download, whatever the replaced reply did to it.
            Until(CommsStage.PostDownloadDone);
            return _cub;
        }

        [Fact]
        public void NameWrittenToThePresentInstrumentIsReadBack()
        {
            CubGrid grid = Grid();
            Cub cub = Docked();
            // As the grid's name cell does.
            cub.Name = "Renamed";
            // The write is reported by WroteConfig; after it, no view in the cub's row may still
            // show progress.
            cub.WriteConfig();
            Until(CommsStage.WroteConfig);
            Assert.DoesNotContain(Row(grid, cub), Progressing);
            // Cleared here, so the check after the redock passes only if the name was read back
            // from the instrument.
            cub.Name = "";

            Redock();
            Assert.Equal("Renamed", cub.Name);
        }

        [Fact]
        public void CalibrationTakesItsDateAndValuesFromTheInstrument()
        {
            Cub cub = Docked();
            // Zeroed, so a valid calibration afterwards comes from this run.
            cub.CalValidMarker = 0;
            cub.StartCalibration(false);
            // ReadBumpDatalog is the expected end; either failure stage ends the wait early, and
            // the next line then fails.
            List<CommsStage> seen = Until(CommsStage.ReadBumpDatalog, CommsStage.CalibrationFailed, CommsStage.BumpFailed);

            Assert.Equal(CommsStage.ReadBumpDatalog, seen.Last());
            Assert.Contains(CommsStage.CalibratedSpan, seen);
            Assert.True(cub.IsCalValid);
            // The date must fall between 5 seconds ahead of now and a minute ago.
            Assert.InRange((DateTime.Now - cub.CalDate).TotalSeconds, -5, 60);
            Assert.Equal("100", cub.CalSpan);
            Assert.False(cub.Busy);
        }

        [Fact]
        public void BumpTestResultAndDateShowAndItsLogOpens()
        {
            CubGrid grid = Grid();
            Cub cub = Docked();
            cub.StartBumpTest(false);
            List<CommsStage> seen = Until(CommsStage.ReadBumpDatalog, CommsStage.BumpFailed);

            Assert.Equal(CommsStage.ReadBumpDatalog, seen.Last());
            Assert.InRange((DateTime.Now - cub.BumpDate).TotalSeconds, -5, 60);
            // The result must match 100 to six decimal places.
            Assert.Equal(100.0, cub.BumpResult, 6);
            Assert.True(cub.BumpTestResult);
            Assert.True(cub.BumpRun.IsBumpTest);
            Assert.Equal(21, cub.BumpRun.Values.Count);
            Assert.False(cub.Busy);
            // The passed result shows green in the bump cell.
            BumpView bump = Row(grid, cub).OfType<BumpView>().Single();
            Assert.True(GridTests.CountPixels(GridTests.Draw(bump), System.Drawing.Color.Green) > 0);
        }

        [Fact]
        public void ClearedLogLeavesNoRuns()
        {
            CubGrid grid = Grid();
            Cub cub = Docked();
            // The download must have brought runs, so the empty list below is due to ClearStore.
            Assert.NotEmpty(cub.Data.Runs);
            cub.ClearStore();
            Until(CommsStage.ClearingStoreDone);
            Assert.False(cub.Busy);
            Assert.Empty(cub.Data.Runs);
            Assert.Equal(Language.Language.NoData, Row(grid, cub).OfType<DatalogView>().Single().Text);

            Redock();
            // After the redock the program may hold no data at all or data with no runs.
            Assert.True(cub.Data == null || cub.Data.Runs.Count == 0);
        }

        [Fact]
        public void ExportButtonOfTheDownloadedRowWritesTheRunsToTheChosenFile()
        {
            CubGrid grid = Grid();
            Cub cub = Docked();
            string file = Path.Combine(_dir, "export.csv");
            DatalogView log = Row(grid, cub).OfType<DatalogView>().Single();
            // Checked first: an empty or outside rectangle would put the click off the button.
            System.Drawing.Rectangle r = GridTests.Buttons(log).Single(b => b.ID == "Export").ClientRectangle;
            Assert.True(r.Width > 0 && r.Height > 0 && log.ClientRectangle.Contains(r));

            // Started before the click, since a modal dialog holds the click call until it is
            // answered.
            System.Windows.Forms.Timer answer = AnswerSave(file);
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
            // The protected handlers are called through reflection with a left click at the
            // button's centre, down then up.
            GridTests.Call(log, typeof(DatalogView), "OnMouseDown", click);
            GridTests.Call(log, typeof(DatalogView), "OnMouseUp", click);
            // Stopped whether or not a dialog was shown.
            answer.Stop();

            string[] lines = File.ReadAllLines(file);
            Assert.Contains(Language.Language.SerialNumber + "," + Serial, lines);
            Assert.Contains(Language.Language.Name + ",Cub one", lines);
            // Each run starts with one line beginning with the Run heading; three runs give three.
            Assert.Equal(3, lines.Count(l => l.StartsWith(Language.Language.Run + ",")));
            Assert.True(lines.Length > 91 + 45 + 21);
        }

        [Fact]
        public void PeriodicRefreshReadsBatteryAndDockStatus()
        {
            Cub cub = Docked();
            // The battery read that ends the download is answered first.
            Thread.Sleep(1000);
            DockingStation station = DockingStationManager.Instance.GetStation(_link);
            var battery = new ManualResetEvent(false);
            var status = new ManualResetEvent(false);
            cub.BatteryEvent += level => battery.Set();
            station.StatusUpdate += s => status.Set();
            // Both values are zeroed, so the values checked later can come only from this refresh.
            cub.BatteryState = 0;
            station.ChargeCurrent = 0;

            cub.Refresh();
            // Each event has up to 5 seconds to arrive.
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
            // One minute and thirty seconds are sent as 60 + 30 = 90 seconds.
            Assert.Equal(90, cub.LogInterval);
            Assert.True(Find<CheckBox>(page, "cbAlarmLatch").Checked);
            // Toluene's factor with the 10.6 eV lamp, in thousandths.
            Assert.Equal(500, cub.PIDFactor);

            // Units the sensor does not list: none is selected, and the configuration is still
            // sent with the instrument's own units.
            cub.Units = SensorTableLine.UNITS.UNKNOWN;
            // The page is built after Units is set to UNKNOWN, so it shows the unlisted units.
            page = ConfigPage(cub);
            Assert.Null(Find<ComboBox>(page, "cbUnits").SelectedItem);
            AnswerYes();
            Find<Button>(page, "buttonSend").PerformClick();
            Until(CommsStage.WroteConfig);
            // Sending left the units as the instrument had them.
            Assert.Equal(SensorTableLine.UNITS.UNKNOWN, cub.Units);
        }

        [Fact]
        public void AfterDownloadActionsRunWhenTheirPreferenceIsOn()
        {
            Cub cub = Docked();
            // CSV exports go to a folder inside this test's folder.
            string folder = Path.Combine(_dir, "csv");
            Directory.CreateDirectory(folder);
            Preferences.Set(Preferences.ExportCSVFolder, folder);
            // Every after-download action is on for the next download.
            foreach (string p in Actions) Preferences.Set(p, true);
            // The instrument clock is set well away from now, so only a sync can bring it back.
            cub.SetClock(new DateTime(2020, 1, 1));

            List<CommsStage> seen = Redock();
            // Exactly one file named with the serial, a space, anything, then .csv.
            Assert.Single(Directory.GetFiles(folder, Serial + " *.csv"));
            // Log deleted, bump test passed, recalibrated, and the bump test after it.
            CommsStage[] steps = { CommsStage.ClearingStoreDone, CommsStage.BumpTestDoneAuto, CommsStage.ReadBumpDatalogAuto,
                CommsStage.CalibratedSpanAuto, CommsStage.BumpTestDoneAuto, CommsStage.ReadBumpDatalogAuto, CommsStage.PostDownloadDone };
            // Checks that steps appear in this order within seen, with other stages allowed
            // between them: each match moves next on, so all seven found gives 7.
            int next = 0;
            foreach (CommsStage s in seen) if (next < steps.Length && s == steps[next]) next++;
            Assert.Equal(steps.Length, next);
            // The synced clock must be within a minute of now.
            Assert.InRange((DateTime.Now - cub.Connection.Clock).TotalSeconds, -5, 60);
            Assert.True(cub.IsCalValid);
            Assert.False(cub.Busy);
        }

        [Fact]
        public void DockedInstrumentIsListedAgainFromItsFolderAfterARestart()
        {
            Docked();
            // A second Cubs built through its constructor, public or not, reads the known
            // instruments from their folders as a fresh start would.
            Cubs restarted = (Cubs)Activator.CreateInstance(typeof(Cubs), true);
            Cub listed = restarted.GetCub(Serial);

            // This instance never saw the dock, so the instrument is listed but not present.
            Assert.False(listed.Present);
            Assert.Equal("Cub one", listed.Name);
            Assert.Equal("0.0.45", listed.FirmwareVersion);
            Assert.Equal(87, listed.BatteryState);
            Assert.Equal(3, listed.Data.Runs.Count);
        }

        [Fact]
        public void FailedSpanCalibrationClosesTheValvesAndInvalidatesTheCalibration()
        {
            // The span calibration reply is replaced by a bad-calibration error.
            var tap = new Tap(_link, CubMessage.MSG_CALSPAN, new byte[] { CubMessage.RPLY_CALSPAN, 1, CubMessage.ERR_BADCAL });
            Cub cub = Tapped(tap);
            // Valid before the run, so the check afterwards shows the failure invalidated it.
            Assert.True(cub.IsCalValid);
            cub.StartCalibration(false);
            List<CommsStage> seen = Until(CommsStage.CalibrationFailed, CommsStage.CalibratedSpan);

            Assert.Equal(CommsStage.CalibrationFailed, seen.Last());
            // Zero gas (G3), span gas (G2), then all closed.
            SpinWait.SpinUntil(() => tap.Valves().Length == 3, 5000);
            Assert.Equal(new byte[] { 0x05, 0x0A, 0x00 }, tap.Valves());
            Assert.False(cub.IsCalValid);
            Assert.False(cub.Busy);
        }

        [Fact]
        public void UnansweredZeroCalibrationTimesOutAndClosesTheValves()
        {
            // A null answer leaves the zero calibration request unanswered, so it can only time
            // out.
            var tap = new Tap(_link, CubMessage.MSG_CALZERO, null);
            Cub cub = Tapped(tap);
            cub.StartCalibration(false);
            List<CommsStage> seen = Until(CommsStage.CalibrationFailed, CommsStage.CalibratedZero);

            Assert.Equal(CommsStage.CalibrationFailed, seen.Last());
            SpinWait.SpinUntil(() => tap.Valves().Length == 2, 5000);
            // Only the zero gas step ran before the valves were closed.
            Assert.Equal(new byte[] { 0x05, 0x00 }, tap.Valves());
            Assert.False(cub.IsCalValid);
            Assert.False(cub.Busy);
        }

        [Fact]
        public void FailedBumpResultEndsTheBumpAndTheAfterDownloadStepsGoOn()
        {
            // The bump reply is replaced by a failed result.
            var tap = new Tap(_link, CubMessage.MSG_BUMP, new byte[] { CubMessage.RPLY_BUMP, 1, 1 });
            // The bump after the download fails; the download's steps still run to their end.
            Preferences.Set(Preferences.BumpTest, true);
            Cub cub = Tapped(tap);
            // Tapped has already waited for PostDownloadDone, so the download ended after the
            // failed bump.
            Assert.False(cub.Busy);
            // Turned off, so the redock at teardown runs no bump.
            Preferences.Set(Preferences.BumpTest, false);

            cub.StartBumpTest(false);
            List<CommsStage> seen = Until(CommsStage.BumpFailed, CommsStage.ReadBumpDatalog);
            Assert.Equal(CommsStage.BumpFailed, seen.Last());
            // Its progress ends with it.
            Thread.Sleep(1500);
            // Drains what came in during the first pause; only stages raised after it are checked.
            while (_stages.TryTake(out _)) { }
            Thread.Sleep(1500);
            Assert.DoesNotContain(CommsStage.DoBumpTest, _stages.ToArray());
            Assert.False(cub.Busy);
        }

        [Fact]
        public void ErrorRepliesToReadChunksEndTheDownloadAndCloseItsFiles()
        {
            // Refused from 0x80 on: the config's second half and the whole datalog.
            var tap = new Tap(_link, CubMessage.MSG_READ_EEPROM, new byte[] { CubMessage.RPLY_ERROR, 1, CubMessage.ERR_EEPROMFAIL }, 0x80);
            // Addresses 0 to 0x7F are still answered.
            Cub cub = Tapped(tap);

            Assert.False(cub.Busy);
            // The config file holds only the 0x80, that is 128, bytes read before the first error.
            Assert.Equal(0x80, new FileInfo(Folders.InstrumentConfig(Serial)).Length);
            // An exclusive open fails with an IOException if the program still holds the file
            // open.
            File.Open(Folders.InstrumentConfig(Serial), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
            File.Open(Folders.InstrumentDatalog(Serial), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        [Fact]
        public void ErrorReplyToAConfigChunkEndsTheWrite()
        {
            var tap = new Tap(_link, CubMessage.MSG_WRITE_EEPROM, new byte[] { CubMessage.RPLY_ERROR, 1, CubMessage.ERR_EEPROMFAIL });
            Cub cub = Tapped(tap);
            cub.Name = "Renamed";
            cub.WriteConfig();
            // WroteConfig is still reported when a chunk is refused.
            Until(CommsStage.WroteConfig);
            Assert.False(cub.Busy);
        }

        [Fact]
        public void ErrorReplyToAnUpgraderChunkEndsItsWriteAsFailed()
        {
            var tap = new Tap(_link, CubMessage.MSG_ERASEINFO, new byte[] { CubMessage.RPLY_ERROR, 1, CubMessage.ERR_EEPROMFAIL });
            Cub cub = Tapped(tap);
            var done = new ManualResetEvent(false);
            cub.Connection.WriteUpgradeDone += c => done.Set();
            // A 64-byte block of zeros; the erase request it starts is answered with the error.
            cub.Connection.WriteUpgradeFile(new byte[64], null);
            Assert.True(done.WaitOne(5000));
            // The write is reported done, but as failed.
            Assert.False(cub.Connection.WriteResult);
        }
    }

    /// <summary>The rules the jobs rest on that need no instrument.</summary>
    public class InstrumentRuleTests : IDisposable
    {
        /// <summary>
        /// Per-instance folder, as in InstrumentJobTests.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ruletest" + Guid.NewGuid().ToString("N"));
        readonly string _savedRoot = Folders.TigerCubsRoot;
        readonly List<Form> _forms = new List<Form>();
        Cub _cub;

        public InstrumentRuleTests()
        {
            // Each rule test gets the shipped tables in its own folder, read afresh.
            InstrumentJobTests.Tables(_dir);
        }

        public void Dispose()
        {
            // Pages exist only where a test made an instrument, so Close runs only then.
            if (_cub != null) InstrumentJobTests.Close(_cub, _forms);
            Folders.TigerCubsRoot = _savedRoot;
            Directory.Delete(_dir, true);
        }

        /// <summary>A known instrument whose configuration names the PID sensor and holds zeros.</summary>
        Cub Instrument(string serial)
        {
            // 256 bytes, all zero apart from PID at the start.
            byte[] cfg = new byte[256];
            Encoding.ASCII.GetBytes("PID").CopyTo(cfg, 0);
            Directory.CreateDirectory(Folders.InstrumentFolder(serial));
            File.WriteAllBytes(Folders.InstrumentConfig(serial), cfg);
            // The new Cub reads the file just written; it is kept so Dispose can unhook any page
            // from it.
            return _cub = new Cub(serial);
        }

        [Fact]
        public void ConfigurationEncodedIsDecodedToTheSameValues()
        {
            Cub cub = Instrument("C0E1");
            cub.Name = "Tank farm";
            cub.PIDGas = "Toluene";
            cub.PIDCalGas = "Isobutylene";
            cub.PIDFactor = 500;
            cub.PIDCalFactor = 1000;
            cub.PIDLamp = Cub.LampSetting.Lamp10_2;
            cub.STELTable = Cub.TWASTELSetting.AGW;
            cub.Units = SensorTableLine.UNITS.MGM3;
            // Pairs of first and second values for low, high, STEL and TWA alarms.
            int[] alarms = { 25000, 1, 50500, 2, 100000, 3, 50000, 4 };
            cub.LowAlarm1 = alarms[0]; cub.LowAlarm2 = alarms[1];
            cub.HighAlarm1 = alarms[2]; cub.HighAlarm2 = alarms[3];
            cub.STELAlarm1 = alarms[4]; cub.STELAlarm2 = alarms[5];
            cub.TWAAlarm1 = alarms[6]; cub.TWAAlarm2 = alarms[7];
            cub.LogInterval = 90;
            cub.CalSpanValue1 = cub.CalSpanValue2 = 250000;
            cub.CalDate = new DateTime(2024, 5, 6, 7, 8, 9);
            cub.CalValidMarker = 21932;
            cub.AudioVolume = 2;
            cub.Vibrate = false;
            cub.AlarmLatch = true;
            cub.AudioConfig = (byte)(AudioConfig.Alarm | AudioConfig.Key);
            cub.ScreenEnables = 0x0013;
            cub.HomeScreen = 2;
            cub.AutoStart = true;
            // The encoded bytes replace the file, so the new Cub below decodes exactly them.
            File.WriteAllBytes(Folders.InstrumentConfig("C0E1"), cub.EncodeRawConfig());

            Cub read = new Cub("C0E1");
            Assert.Equal("Tank farm", read.Name);
            Assert.Equal("Toluene", read.PIDGas);
            Assert.Equal("Isobutylene", read.PIDCalGas);
            Assert.Equal(500, read.PIDFactor);
            Assert.Equal(1000, read.PIDCalFactor);
            Assert.Equal(Cub.LampSetting.Lamp10_2, read.PIDLamp);
            Assert.Equal(Cub.TWASTELSetting.AGW, read.STELTable);
            Assert.Equal(SensorTableLine.UNITS.MGM3, read.Units);
            Assert.Equal(alarms, new[] { read.LowAlarm1, read.LowAlarm2, read.HighAlarm1, read.HighAlarm2, read.STELAlarm1, read.STELAlarm2, read.TWAAlarm1, read.TWAAlarm2 });
            // Alarms are held in thousandths: 50500 / 1000 = 50.5.
            Assert.Equal(50.5, read.HighAlarmAsDouble);
            Assert.Equal(90, read.LogInterval);
            Assert.Equal(250000, read.CalSpanValue1);
            // The span value shows in thousandths too: 250000 reads as 250.
            Assert.Equal("250", read.CalSpan);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), read.CalDate);
            Assert.True(read.IsCalValid);
            Assert.Equal(2, read.AudioVolume);
            Assert.False(read.Vibrate);
            Assert.True(read.AlarmLatch);
            // Only the low four bits of the read value are compared.
            Assert.Equal(cub.AudioConfig, read.AudioConfig & 0x0F);
            Assert.Equal(0x0013, read.ScreenEnables);
            Assert.Equal(2, read.HomeScreen);
            Assert.True(read.AutoStart);
            // The decoded sensor is the same object as the first line of the shipped table.
            Assert.Same(SensorTable.Instance.Table[0], read.FindSensorTabledata());

            // A name past its 32 bytes is cut there and leaves the gas names as they were.
            cub.Name = "Tank farm north, pump house 2, bay 14, line 3";
            // The long name is encoded and decoded again.
            File.WriteAllBytes(Folders.InstrumentConfig("C0E1"), cub.EncodeRawConfig());
            read = new Cub("C0E1");
            Assert.Equal("Tank farm north, pump house 2, b", read.Name);
            Assert.Equal("Toluene", read.PIDGas);
        }

        [Fact]
        public void ExposureAlarmsAreHeldToTheGasTableLimitsOfTheChosenStandard()
        {
            Cub cub = Instrument("C0E2");
            cub.PIDGas = "Toluene";
            cub.STELTable = Cub.TWASTELSetting.EH40;
            cub.HighAlarm1 = 100000;
            cub.LowAlarm1 = 50000;
            cub.STELAlarm1 = 500000;
            cub.TWAAlarm1 = 0;
            CtlCubConfig page = InstrumentJobTests.ConfigPage(cub, _forms);
            NumericUpDown stel = InstrumentJobTests.Find<NumericUpDown>(page, "udSTELAlarm");
            NumericUpDown twa = InstrumentJobTests.Find<NumericUpDown>(page, "udTWAAlarm");

            // Toluene under EH40: STEL 100 ppm, TWA 50 ppm; a zero alarm is raised to the least step.
            Assert.Equal(100, stel.Value);
            // 0.1 is the least step the TWA box allows.
            Assert.Equal(0.1M, twa.Value);

            // Choosing NIOSH loads that standard's limits, and a STEL above its limit is held to
            // it.
            InstrumentJobTests.Find<RadioButton>(page, "rbNIOSH").Checked = true;
            Assert.Equal(150, stel.Value);
            Assert.Equal(100, twa.Value);
            stel.Value = 1000;
            Assert.Equal(150, stel.Value);

            // AGW sets no STEL: none is held.
            InstrumentJobTests.Find<RadioButton>(page, "rbAGW").Checked = true;
            Assert.Equal(50, twa.Value);
            stel.Value = 1000;
            Assert.Equal(1000, stel.Value);

            // Changing the gas and then the standard loads Ammonia's EH40 limits.
            InstrumentJobTests.Find<ComboBox>(page, "cbPIDGas").SelectedItem = "Ammonia";
            InstrumentJobTests.Find<RadioButton>(page, "rbEH40").Checked = true;
            Assert.Equal(35, stel.Value);
            Assert.Equal(25, twa.Value);

            // The low alarm is held at or below the high one.
            InstrumentJobTests.Find<NumericUpDown>(page, "udLowAlarm1").Value = 200;
            // The high alarm is 100000, shown as 100, so a low alarm of 200 is held to 100.
            Assert.Equal(100, InstrumentJobTests.Find<NumericUpDown>(page, "udLowAlarm1").Value);
        }
    }
}
