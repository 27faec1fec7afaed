using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Configuration;
using GridExtensions;
using TigerCub;
using Utilities;
using Xunit;

namespace TigerCubPC.Tests
{
    /// <summary>The datalog, history and dock screens, on instruments read the way the program reads them.</summary>
    public class LogAndDockScreenTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "viewstest" + Guid.NewGuid().ToString("N"));
        readonly string _savedRoot = Folders.TigerCubsRoot;
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        public LogAndDockScreenTests()
        {
            Folders.TigerCubsRoot = Path.Combine(_dir, "Cubs");
            string data = Path.Combine(Folders.TigerCubsRoot, "Data");
            Directory.CreateDirectory(data);
            foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cubs", "Data")))
                File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
        }

        public void Dispose()
        {
            Folders.TigerCubsRoot = _savedRoot;
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A snapshot folder as the program saves it: a configuration logging ppm every 60 s and a
        /// datalog with one run per array of raw readings (tenths of a ppm), an hour apart.
        /// </summary>
        static string Snapshot(string serial, DateTime utc, params ushort[][] runs)
        {
            string folder = Path.Combine(Folders.InstrumentFolder(serial), "Snapshots", utc.ToString("yyyyMMdd HHmmss"));
            Directory.CreateDirectory(folder);
            byte[] cfg = Erased(256);
            cfg[0x20] = 0;
            BitConverter.GetBytes((ushort)60).CopyTo(cfg, 0x42);
            File.WriteAllBytes(Path.Combine(folder, "config.bin"), cfg);
            byte[] log = Erased(2048);
            for (int i = 0; i < runs.Length; i++)
            {
                BitConverter.GetBytes(DatalogRun.RunStart).CopyTo(log, 128 * i);
                BitConverter.GetBytes((uint)(T0.AddHours(i) - new DateTime(2010, 1, 1)).TotalSeconds).CopyTo(log, 128 * i + 4);
                BitConverter.GetBytes((ushort)runs[i].Length).CopyTo(log, 128 * i + 64);
                for (int k = 0; k < runs[i].Length; k++)
                    BitConverter.GetBytes(runs[i][k]).CopyTo(log, 128 * i + 68 + 2 * k);
            }
            File.WriteAllBytes(Path.Combine(folder, "datalog.bin"), log);
            return folder;
        }

        static byte[] Erased(int n)
        {
            byte[] b = new byte[n];
            for (int i = 0; i < n; i++) b[i] = 0xFF;
            return b;
        }

        [Fact]
        public void DatalogScreenExportsTheRunItShows()
        {
            Cub cub = new Cub("V001", Snapshot("V001", T0, new ushort[] { 123, 456, 789 }, new ushort[] { 111, 222 }));
            DatalogRun run = cub.Data.Runs.Find(r => r.Values.Count == 3);
            string csv = Path.Combine(_dir, "run.csv");
            using (Form host = new Form())
            {
                ctlDatalog screen = new ctlDatalog();
                host.Controls.Add(screen);
                host.Show();
                screen.SetLog(cub, run);

                System.Windows.Forms.Timer answer = InstrumentJobTests.AnswerSave(csv);
                MenuStrip menu = (MenuStrip)screen.Controls.Find("menuStrip1", true)[0];
                ((ToolStripMenuItem)menu.Items[0]).DropDownItems[0].PerformClick();
                answer.Stop();
            }

            string text = File.ReadAllText(csv);
            Assert.Contains(",12.3", text);
            Assert.Contains(",45.6", text);
            Assert.Contains(",78.9", text);
            Assert.DoesNotContain(",22.2", text);
        }

        [Fact]
        public void DatalogChartFitsAMonthLongRunToAFewTimeTicks()
        {
            Cub cub = new Cub("V003", Snapshot("V003", T0, new ushort[] { 100 }));
            byte[] head = new byte[64], data = new byte[64];
            BitConverter.GetBytes(DatalogRun.RunStart).CopyTo(head, 0);
            BitConverter.GetBytes((uint)(T0 - new DateTime(2010, 1, 1)).TotalSeconds).CopyTo(head, 4);
            BitConverter.GetBytes((ushort)30).CopyTo(data, 0);
            BitConverter.GetBytes((ushort)123).CopyTo(data, 4);
            // Hourly readings for a month.
            DatalogRun run = DatalogRun.Start(head, 3600, false);
            for (int i = 0; i < 25; i++) run.AddData(data, false);
            using (Form host = new Form())
            {
                ctlDatalog screen = new ctlDatalog();
                host.Controls.Add(screen);
                host.Show();
                screen.SetLog(cub, run);

                Control chart = screen.Controls.Find("chart", true)[0];
                Chart.HAxis time = (Chart.HAxis)chart.GetType().GetField("_haxis", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chart);
                Assert.InRange(time.Intervals, 1, 15);
                Assert.True(time.MaximumAxisDate >= run.EndTime);
            }
        }

        [Fact]
        public void DatalogChartWithNoRunYetTakesAClickAndZoomToFit()
        {
            using (Form host = new Form())
            {
                ctlDatalog screen = new ctlDatalog();
                host.Controls.Add(screen);
                host.Show();
                Control chart = screen.Controls.Find("chart", true)[0];
                MenuStrip menu = (MenuStrip)screen.Controls.Find("menuStrip1", true)[0];
                ToolStripItemCollection items = ((ToolStripMenuItem)menu.Items[0]).DropDownItems;
                MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, chart.Width / 2, chart.Height / 2, 0);

                GridTests.Call(chart, typeof(Control), "OnMouseClick", left);
                GridTests.Call(chart, typeof(Control), "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, left.X, left.Y, -120));
                // Zoom Area, then a press and release on the chart.
                items[4].PerformClick();
                GridTests.Call(chart, typeof(Control), "OnMouseDown", left);
                GridTests.Call(chart, typeof(Control), "OnMouseUp", left);
                // Zoom To Fit.
                items[3].PerformClick();
            }
        }

        [Fact]
        public void HistoryListsEachSavedSnapshotWithItsDate()
        {
            Snapshot("V002", T0, new ushort[] { 100 });
            Snapshot("V002", T0.AddDays(1), new ushort[] { 200 });

            HistoryGrid history = new HistoryGrid();
            history.SetCub(new Cub("V002"));

            BaseGrid grid = (BaseGrid)history.Controls[0];
            Assert.Equal(3, grid.Rows.Count);
            List<string> dates = new List<string> { grid.GetLinkedControl(1, 1).Control.Text, grid.GetLinkedControl(2, 1).Control.Text };
            // Snapshot folders are named in UTC and shown in local time.
            Assert.Contains(StringUtils.FormatDateTime(DateTime.SpecifyKind(T0, DateTimeKind.Utc).ToLocalTime()), dates);
            Assert.Contains(StringUtils.FormatDateTime(DateTime.SpecifyKind(T0.AddDays(1), DateTimeKind.Utc).ToLocalTime()), dates);
        }

        [Fact]
        public void DockScreenAddsTheRowOfAnArrivingDockAndRemovesItWhenItLeaves()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "dock", "dock.py"))) root = Path.GetDirectoryName(root);
            string link = Path.Combine(_dir, "dock");
            string options = Folders.OptionsIniFile;
            Process standIn = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(root, "stubs", "dock", "dock.py") + "\" \"" + link + "\"")
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            Form host = new Form();
            DockGrid screen = new DockGrid();
            try
            {
                standIn.StandardOutput.ReadLine();
                standIn.StandardInput.WriteLine("undock");
                standIn.StandardInput.Flush();
                host.Controls.Add(screen);
                host.Show();
                screen.Initialise();
                BaseGrid grid = (BaseGrid)screen.Controls[0];

                // The dock is plugged in once the screen is up: it arrives through the manager.
                Folders.OptionsIniFile = Path.Combine(_dir, "options.ini");
                File.WriteAllText(Folders.OptionsIniFile, "[Dock]\nPorts=" + link + "\n");
                DockDevices.Instance.Refresh();
                DockingStation station = DockingStationManager.Instance.GetStation(link);
                Assert.NotNull(station);
                Assert.True(Shows(grid, station));

                // Stopping the stand-in ends its terminal: the dock departs on the reading thread.
                standIn.StandardInput.WriteLine("quit");
                standIn.StandardInput.Flush();
                Stopwatch wait = Stopwatch.StartNew();
                while (Shows(grid, station) && wait.ElapsedMilliseconds < 10000)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.False(Shows(grid, station));
            }
            finally
            {
                if (!standIn.HasExited)
                {
                    standIn.StandardInput.WriteLine("quit");
                    standIn.StandardInput.Flush();
                }
                standIn.WaitForExit(5000);
                Folders.OptionsIniFile = options;
                host.Dispose();
                DropDisposedHandlers();
            }
        }

        /// <summary>
        /// The screens subscribe to the program-wide instrument list and dock manager for the
        /// program's life; once a test has disposed its screens, their handlers are dropped so
        /// that later tests' events reach only live listeners.
        /// </summary>
        internal static void DropDisposedHandlers()
        {
            Drop(Cubs.Get(), "CubEvent", "CubEvent");
            Drop(DockingStationManager.Instance, "_dockingStationEvent", "DockingStationEvent");
            Drop(Upgrade.UpgradeChecker.GetChecker(), "NewVersionDownloadedEvent", "NewVersionDownloadedEvent");
        }

        static void Drop(object source, string field, string name)
        {
            Delegate all = (Delegate)source.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(source);
            if (all == null) return;
            foreach (Delegate d in all.GetInvocationList())
                if (d.Target is Control && ((Control)d.Target).IsDisposed)
                    source.GetType().GetEvent(name).RemoveEventHandler(source, d);
        }

        static bool Shows(BaseGrid grid, DockingStation station)
        {
            for (int row = 1; row < grid.Rows.Count; row++)
            {
                SourceGrid.LinkedControlValue v = grid.GetLinkedControl(row, 0);
                if (v != null && ((ExpandableView)v.Control).TheCub == station) return true;
            }
            return false;
        }
    }
}
