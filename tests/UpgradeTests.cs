/*
 * These tests run UpgradeChecker, License and UpgradeDetail against a local Python web service.
 * WebServiceFixture is shared by all tests in UpgradeTests: it builds the packages with
 * make_packages.py, then starts websvc.py on a free loopback port. NewWorkFolder gives a test its
 * own options.ini pointing at that service, with fresh Updates and Cubs folders. UpgradeTests
 * saves the static Folders paths when it is created and restores them in Dispose, because
 * NewWorkFolder changes them. The cut-off download test uses its own HttpListener and raw socket
 * in place of the fixture's service.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using Configuration;
using Upgrade;
using Xunit;

namespace TigerCubPC.Tests
{
    /// <summary>Builds the stand-in packages and runs stubs/websvc/websvc.py on a free port for the tests.</summary>
    public class WebServiceFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "websvc-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string Packages;
        public readonly int Port;
        readonly Process _server;

        public WebServiceFixture()
        {
            // Walks up from the test binaries to the folder holding TigerCubPC.slnx, then goes
            // into stubs/websvc.
            string stubs = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(stubs, "TigerCubPC.slnx")))
                stubs = Path.GetDirectoryName(stubs);
            stubs = Path.Combine(stubs, "stubs", "websvc");
            Packages = Path.Combine(Root, "packages");
            // Waits for the packages to be built before anything reads Packages.
            Run("make_packages.py \"" + Packages + "\"", stubs).WaitForExit();

            // Port 0 makes the OS choose a free port. The listener is stopped again so the Python
            // server can bind that port.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            _server = Run("websvc.py " + Port + " \"" + Packages + "\"", stubs);
            // Tries to connect up to 300 times, 100 ms apart (about 30 s), and returns on the
            // first connection that succeeds.
            for (int i = 0; i < 300; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        static Process Run(string args, string dir)
        {
            // Started directly, without the shell, with stubs/websvc as the working folder, so the
            // bare script names resolve there.
            return Process.Start(new ProcessStartInfo("python3", args) { WorkingDirectory = dir, UseShellExecute = false });
        }

        /// <summary>A fresh folder with options.ini pointing [Servers] Licence at the stand-in.</summary>
        public void NewWorkFolder()
        {
            // A new GUID folder on each call keeps tests that share the fixture from seeing each
            // other's options or downloads.
            string dir = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Folders.OptionsIniFile = Path.Combine(dir, "options.ini");
            IniFile.IniWriteString(Folders.OptionsIniFile, "Servers", "Licence", "http://127.0.0.1:" + Port + "/T1WS.asmx");
            Folders.Updates = Path.Combine(dir, "Updates");
            Folders.TigerCubsRoot = Path.Combine(dir, "Cubs");
        }

        public void Dispose()
        {
            // Ends the server process before its package folder is deleted.
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(Root, true);
        }
    }

    public class UpgradeTests : IClassFixture<WebServiceFixture>, IDisposable
    {
        readonly WebServiceFixture _ws;
        /// <summary>
        /// xUnit makes a new instance for each test, so these are the values from before that test
        /// changed them.
        /// </summary>
        readonly string[] _saved = { Folders.OptionsIniFile, Folders.Updates, Folders.TigerCubsRoot };

        public UpgradeTests(WebServiceFixture ws)
        {
            _ws = ws;
        }

        public void Dispose()
        {
            Folders.OptionsIniFile = _saved[0];
            Folders.Updates = _saved[1];
            Folders.TigerCubsRoot = _saved[2];
        }

        [Fact]
        public void NewPackagesAreDownloadedAndUnzipWhereTheDevicesLook()
        {
            _ws.NewWorkFolder();
            UpgradeChecker chk = UpgradeChecker.GetChecker();
            // Waits on the files, not on NewVersionDownloadedEvent, and polls again as Help's "Poll
            // Website now" does: a help page left by another test may hold that event up, and its
            // checks may take the versions as fetched into that test's folder.
            string[] served = Directory.GetFiles(_ws.Packages, "*.zip", SearchOption.AllDirectories);
            // A served zip counts as downloaded when exactly one file of that name exists anywhere
            // under Updates and its size equals the served file's size.
            Predicate<string> downloaded = f =>
            {
                string[] got = Directory.Exists(Folders.Updates) ? Directory.GetFiles(Folders.Updates, Path.GetFileName(f), SearchOption.AllDirectories) : new string[0];
                return got.Length == 1 && new FileInfo(got[0]).Length == new FileInfo(f).Length;
            };
            // Waits up to 1200 × 100 ms = 120 s. Every 50th pass (every 5 s, starting at once)
            // asks for another web check.
            for (int i = 0; i < 1200 && !Array.TrueForAll(served, downloaded); i++)
            {
                if (i % 50 == 0)
                    chk.CheckNewVersionAvailableOnWeb();
                Thread.Sleep(100);
            }
            Assert.True(Array.TrueForAll(served, downloaded));

            UpgradeDetail pc = chk.isNewVersionDownloaded(WSClient.TigerSoftwareType.Cub, new Version(1, 0, 0, 0));
            Assert.Equal("9.0.0", pc.FileVersion);
            Assert.Contains("TigerCubPC 9.0.0", pc.ReleaseNotes);

            // Installed firmware 0.0.45 is older than the served 0.0.50. Unzip returns the path of
            // the image it extracted.
            string image = chk.GetNewVersion(WSClient.TigerSoftwareType.TigerCubFirmware, new Version(0, 0, 45)).Unzip();
            Assert.Equal("cub_0.0.50.bin", Path.GetFileName(image));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(image), "upgrader.bin")));
            byte[] data = File.ReadAllBytes(image);
            // The image is 0xB000 + 0x4000 = 61440 bytes. The 16-bit value read at 0xB000 + 0x3FDE
            // must be 50, matching the 0.0.50 in the file name.
            Assert.Equal(0xB000 + 0x4000, data.Length);
            Assert.Equal(50, BitConverter.ToUInt16(data, 0xB000 + 0x3FDE));

            // Installed dock 0.2.3. Its 32768-byte image must be extracted next to
            // dockupgrader.bin.
            string dock = chk.GetNewVersion(WSClient.TigerSoftwareType.DotCubDockBin, new Version(0, 2, 3)).Unzip();
            Assert.Equal(32768, new FileInfo(dock).Length);
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(dock), "dockupgrader.bin")));
        }

        [Fact]
        public void DownloadCutOffMidwayLeavesNoPackageToOffer()
        {
            _ws.NewWorkFolder();
            // This listener takes the package download itself, so the test can cut that connection
            // off by hand.
            TcpListener files = new TcpListener(IPAddress.Loopback, 0);
            files.Start();
            // Takes a free port for the HttpListener, then frees it again so the HttpListener can
            // claim that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            IniFile.IniWriteString(Folders.OptionsIniFile, "Servers", "Licence", url + "T1WS.asmx");
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext c = server.GetContext();
                            // A request whose body contains >4< gets one release whose
                            // SoftwareType is also 4 and whose zip is on the files port. Any other
                            // request gets "No software".
                            string result = new StreamReader(c.Request.InputStream).ReadToEnd().Contains(">4<")
                                ? "<methodResult>OK</methodResult><Software><ReleaseNo>1.0.0</ReleaseNo><PathToRelease>http://127.0.0.1:" +
                                  ((IPEndPoint)files.LocalEndpoint).Port + "/cub.zip</PathToRelease><ReleaseNotes>n</ReleaseNotes><SoftwareType>4</SoftwareType></Software>"
                                : "<methodResult>No software</methodResult>";
                            // methodResponse carries xmlns="", which takes its content out of the
                            // tempuri.org namespace used by the elements around it.
                            byte[] xml = System.Text.Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                                "<GetLatestSoftwareResponse xmlns=\"http://tempuri.org/\"><GetLatestSoftwareResult><methodResponse xmlns=\"\">" + result +
                                "</methodResponse></GetLatestSoftwareResult></GetLatestSoftwareResponse></soap:Body></soap:Envelope>");
                            c.Response.ContentType = "text/xml; charset=utf-8";
                            c.Response.OutputStream.Write(xml, 0, xml.Length);
                            c.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();

                UpgradeChecker chk = UpgradeChecker.GetChecker();
                chk.CheckNewVersionAvailableOnWeb();
                // The package's server sends part of the zip, then resets the connection.
                using (Socket s = files.AcceptSocket())
                {
                    // Reads the HTTP request before answering it.
                    s.Receive(new byte[4096]);
                    // The header promises 100000 bytes, but only 1000 follow.
                    s.Send(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/zip\r\nContent-Length: 100000\r\n\r\n"));
                    s.Send(new byte[1000]);
                    Thread.Sleep(500);
                    // Lingering with a zero timeout makes the close at the end of the using block
                    // reset the connection instead of ending it normally.
                    s.LingerState = new LingerOption(true, 0);
                }
                files.Stop();
                string zip = Path.Combine(Folders.Updates, WSClient.TigerSoftwareType.TigerCubFirmware.ToString(), "1.0.0", "cub.zip");
                // Allows up to 10 s for the partial zip to be removed.
                for (int i = 0; i < 100 && File.Exists(zip); i++)
                    Thread.Sleep(100);
                Assert.False(File.Exists(zip));
                // With no complete package on disk, nothing is offered, even to version 0.1.
                Assert.Null(chk.isNewVersionDownloaded(WSClient.TigerSoftwareType.TigerCubFirmware, new Version(0, 1)));
            }
        }

        [Fact]
        public void InstallUpgradeRunsTheUpgraderFromLiveUpdate()
        {
            // The upgrader leaves upgrader-ran.txt in a LiveUpdate folder beside the assembly. Any
            // old copy is deleted first so it can't satisfy the wait.
            string live = Path.Combine(Path.GetDirectoryName(typeof(UpgradeDetail).Assembly.Location), "LiveUpdate");
            string ran = Path.Combine(live, "upgrader-ran.txt");
            File.Delete(ran);
            UpgradeDetail d = new UpgradeDetail { UpgradeType = WSClient.TigerSoftwareType.Cub, FileVersion = "9.0.0" };
            // Points straight at the PC package the fixture built, with no download step.
            d.ZipName = Path.Combine(_ws.Packages, "3", "9.0.0", "TigerCubPC_9.0.0.zip");

            d.Start();
            // Waits up to 60 s for the upgrader to leave its file.
            for (int i = 0; i < 600 && !File.Exists(ran); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(ran));
            Directory.Delete(live, true);
        }

        [Fact]
        public void LicenceServerRefusesAndFeaturesStayAsTheyWere()
        {
            _ws.NewWorkFolder();
            // A Features.isu with known text exists before the calls, so any rewrite would show.
            string features = Path.Combine(Folders.InstrumentFolder("123456"), "Features.isu");
            Directory.CreateDirectory(Path.GetDirectoryName(features));
            File.WriteAllText(features, "as it was");

            // The service refuses both the fetch and the write for this serial. Both return false,
            // and the file keeps its text.
            Assert.False(new License().FetchLicence("123456"));
            Assert.False(new License().WriteLicence("admin", "password", new XmlDocument { InnerXml = "<licence/>" }, "123456"));
            Assert.Equal("as it was", File.ReadAllText(features));
        }
    }
}
