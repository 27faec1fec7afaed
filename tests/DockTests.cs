/*
 * Exercises CubConnector's message queue over a scripted IComm link, then runs the whole docking
 * path against the dock.py script started as a separate process. The Link answers each sent frame
 * according to its send count, after Delay ms on a pool thread, so the tests can order replies,
 * corrupt them or withhold them to force timeouts. The connector tests check that one message is
 * in flight at a time, that late replies of timed-out messages are dropped, and that no frame goes
 * out while a received handler is still running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Configuration;
using TigerCub;
using Xunit;

namespace TigerCubPC.Tests
{
    public class DockTests
    {
        /// <summary>
        /// A link that records what is sent and answers each frame, later and on another thread,
        /// with the bytes Reply gives (none for null), one reply at a time as a port's reading thread.
        /// </summary>
        class Link : IComm
        {
            public List<byte[]> Sent = new List<byte[]>();
            /// <summary>
            /// Given the number of frames sent so far, this one included, returns the reply frame,
            /// or null for no reply.
            /// </summary>
            public Func<int, byte[]> Reply;
            /// <summary>
            /// Milliseconds before a reply's bytes start arriving; the tests set each message's
            /// Timeout above or below it.
            /// </summary>
            public int Delay = 50;
            public event CommByteReceivedHandler CommByteReceived;
            public void Close() { }
            public bool Send(byte[] b)
            {
                lock (Sent) Sent.Add(b);
                byte[] reply = Reply(Sent.Count);
                if (reply != null)
                    Task.Run(() => { Thread.Sleep(Delay); lock (this) foreach (byte x in reply) CommByteReceived(x); });
                return true;
            }
        }

        [Fact]
        public void ConnectorSendsQueuedMessagesOneAtATime()
        {
            byte[] bad = new DockMessage { Command = DockMessage.MSG_CODEINFOREPLY, Data = new byte[4] }.FormatMessageToSend();
            // Corrupts a data byte after the CRC is computed, so this reply fails the CRC check.
            bad[5] ^= 1;
            var link = new Link();
            // Send 1 gets a valid status reply, send 2 the corrupted frame, and send 3 nothing, so
            // it can only time out.
            link.Reply = n => n == 1 ? new DockMessage { Command = DockMessage.MSG_STATUSREPLY, Data = new byte[] { 9, 1, 0x2C } }.FormatMessageToSend()
                            : n == 2 ? bad : null;
            var connector = new CubConnector(link, "link");
            var events = new List<string>();
            var done = new ManualResetEvent(false);
            connector.MessageReceivedEvent += m => events.Add("received " + m.Command + " " + BitConverter.ToString(m.Data));
            connector.MessageFailedEvent += m => events.Add("failed " + m.Command);
            connector.MessageTimeoutEvent += m => { events.Add("timeout " + m.Command + " " + m.TimedOut); done.Set(); };

            connector.SendMessage(new DockMessage { Command = DockMessage.MSG_STATUS });
            connector.SendMessage(new DockMessage { Command = DockMessage.MSG_CODEINFO });
            connector.SendMessage(new DockMessage { Command = DockMessage.MSG_SETLED, Timeout = 300 });
            // Only the first message has gone out; the other two wait in the connector until the
            // one before is settled.
            Assert.Single(link.Sent);

            Assert.True(done.WaitOne(5000));
            // A failed reply still releases the queue: the failed code info reply is followed by
            // the LED message, which times out after its 300 ms with TimedOut set.
            Assert.Equal(new[] { "received 131 09-01-2C", "failed 135", "timeout 9 True" }, events);
            // Byte 3 of each frame is its command, so this shows all three went out in the order
            // they were queued.
            Assert.Equal(new byte[] { DockMessage.MSG_STATUS, DockMessage.MSG_CODEINFO, DockMessage.MSG_SETLED }, link.Sent.ConvertAll(f => f[3]).ToArray());
        }

        [Fact]
        public void ConnectorDropsTheLateRepliesOfTimedOutMessages()
        {
            Func<byte, byte[], byte[]> frame = (c, d) => new DockMessage { Command = c, Data = d }.FormatMessageToSend();
            // With replies 500 ms late, any message with a 100 ms timeout expires before its
            // answer arrives.
            var link = new Link { Delay = 500 };
            link.Reply = n => n == 1 ? frame(DockMessage.MSG_STATUSREPLY, new byte[] { 9, 1, 0x2C })
                            : n == 2 ? frame(DockMessage.MSG_PASSTHROUGHREPLY, new byte[] { CubMessage.RPLY_READBATTERY, 2, 87, 0 })
                            : frame(DockMessage.MSG_PASSTHROUGHREPLY, new byte[] { CubMessage.RPLY_READ_EEPROM, 1, 0x50 });
            var connector = new CubConnector(link, "link");
            var events = new List<string>();
            var done = new ManualResetEvent(false);
            connector.MessageReceivedEvent += m => { events.Add("received " + m.Command + " " + BitConverter.ToString(m.Data)); done.Set(); };
            connector.MessageTimeoutEvent += m => events.Add("timeout " + m.Command);

            // The status read and the battery read time out; their replies come in while the
            // configuration read waits for its own.
            connector.SendMessage(new DockMessage { Command = DockMessage.MSG_STATUS, Timeout = 100 });
            foreach (byte c in new byte[] { CubMessage.MSG_READBATTERY, CubMessage.MSG_READ_EEPROM })
            {
                var cub = new CubMessage { Command = c };
                // Only the message whose cub command equals 1 gets 5000 ms, the other 100 ms; each
                // passthrough carries its CubMessage in Cub and that message's own frame as its
                // data.
                connector.SendMessage(new DockMessage { Command = DockMessage.MSG_PASSTHROUGH, Cub = cub, Data = cub.FormatMessageToSend(), Timeout = c == 1 ? 5000 : 100 });
            }

            Assert.True(done.WaitOne(5000));
            // There is a single received event, and its data starts with the EEPROM reply code:
            // the status and battery replies that arrive while the last message waits are
            // discarded, not taken as its answer.
            Assert.Equal(new[] { "timeout 3", "timeout 2", "received 130 81-01-50" }, events);
        }

        [Fact]
        public void ConnectorSendsNothingWhileAReplyIsHandled()
        {
            var link = new Link();
            // Each reply echoes the request's command, read from byte 3 of the frame just sent,
            // with bit 0x80 set, which gives the 131 and 135 in the expected events.
            link.Reply = n => new DockMessage { Command = (byte)(link.Sent[n - 1][3] | 0x80), Data = new byte[4] }.FormatMessageToSend();
            var connector = new CubConnector(link, "link");
            var events = new List<string>();
            var handling = new ManualResetEvent(false);
            var done = new ManualResetEvent(false);
            // The status reply is held on the reading thread as a docked instrument's is for 1 s,
            // while the code info read is asked for from another thread.
            connector.MessageReceivedEvent += m => { events.Add("received " + m.Command); if (m.Command == DockMessage.MSG_STATUSREPLY) { handling.Set(); Thread.Sleep(1000); } else done.Set(); };
            connector.MessageTimeoutEvent += m => { events.Add("timeout " + m.Command); done.Set(); };

            connector.SendMessage(new DockMessage { Command = DockMessage.MSG_STATUS });
            // Waits until the reading thread is inside the status handler before asking for the
            // code info from this thread.
            Assert.True(handling.WaitOne(5000));
            connector.SendMessage(new DockMessage { Command = DockMessage.MSG_CODEINFO });

            Assert.True(done.WaitOne(5000));
            // Both replies arrive in order, and no timeout is recorded although the reading thread
            // was held for a second.
            Assert.Equal(new[] { "received 131", "received 135" }, events);
        }

        [Fact]
        public void DockedInstrumentArrivesWithItsConfigurationAndLogAndLeaves()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "dock", "dock.py"))) root = Path.GetDirectoryName(root);
            string dir = Path.Combine(Path.GetTempPath(), "docktest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string link = Path.Combine(dir, "dock");
            // Both are static and shared with the rest of the program, so they are saved here and
            // restored in finally.
            string options = Folders.OptionsIniFile, cubs = Folders.TigerCubsRoot;
            var standIn = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(root, "stubs", "dock", "dock.py") + "\" \"" + link + "\"")
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            try
            {
                // Waits for the script's first line of output before the dock is configured to use
                // the link.
                standIn.StandardOutput.ReadLine();
                Folders.OptionsIniFile = Path.Combine(dir, "options.ini");
                // The options file lists the link path as the dock port.
                File.WriteAllText(Folders.OptionsIniFile, "[Dock]\nPorts=" + link + "\n");
                Folders.TigerCubsRoot = Path.Combine(dir, "Cubs");
                Directory.CreateDirectory(Path.Combine(Folders.TigerCubsRoot, "Data"));
                // The sensor table is copied from the saved cubs root to the path SensorsFile
                // gives under the new root.
                File.Copy(Path.Combine(cubs, "Data", "SensorTable.csv"), Folders.SensorsFile);

                Cub cub = null;
                var read = new ManualResetEvent(false);
                var left = new ManualResetEvent(false);
                // Raised on the thread that reads the dock, before the replies to the reads come in.
                Cubs.CubEventHandler seen = a =>
                {
                    if (a.TheAction == CubEventArgs.Action.CubArrived)
                    {
                        cub = a.TheCub;
                        // The progress handler is attached on arrival so that it sees
                        // PostDownloadDone, which marks the end of the download.
                        cub.ProgessEvent += p => { if (p.Stage == CommsStage.PostDownloadDone) read.Set(); };
                    }
                    else if (a.TheAction == CubEventArgs.Action.CubDeparted) left.Set();
                };
                Cubs.Get().CubEvent += seen;
                DockingStationManager.Instance.EnableDock();
                DockDevices.Instance.Refresh();

                // The station is looked up by the same link path the options file lists.
                DockingStation station = DockingStationManager.Instance.GetStation(link);
                Assert.NotNull(station);
                // Allows up to 60 s for the arrival and the whole configuration and log download.
                Assert.True(read.WaitOne(60000));
                Assert.Equal("C00A1B2C3D4E5", cub.SerialNo);
                Assert.Equal("Cub one", cub.Name);
                Assert.Equal("0.0.45", cub.FirmwareVersion);
                Assert.Equal("D0011223344556677", station.SerialNo);
                Assert.Equal(10, cub.LogInterval);
                Assert.Equal(3, cub.Data.Runs.Count);
                Assert.True(cub.Data.Runs[0].IsBumpTest);
                Assert.Equal(100.0, cub.Data.Runs[0].Maximum.Value);
                Assert.Equal(45, cub.Data.Runs[1].Values.Count);

                // Undocked once the status read that ends the download has been answered, so that
                // only the dock monitor can see it leave.
                Thread.Sleep(500);
                // The command goes to the script's standard input; Flush keeps it from staying in
                // the writer's buffer.
                standIn.StandardInput.WriteLine("undock");
                standIn.StandardInput.Flush();
                Assert.True(left.WaitOne(10000));
                // After the departure event the cub object remains but is marked not present.
                Assert.False(cub.Present);
                Cubs.Get().CubEvent -= seen;
            }
            finally
            {
                // Runs whether or not the asserts passed: tells the script to quit, waits up to 5
                // s for it, restores both static folders and removes the temp folder.
                standIn.StandardInput.WriteLine("quit");
                standIn.StandardInput.Flush();
                standIn.WaitForExit(5000);
                Folders.OptionsIniFile = options;
                Folders.TigerCubsRoot = cubs;
                Directory.Delete(dir, true);
            }
        }
    }
}
