/*
 * Drives three views through their named controls: the Preferences page, the support request form
 * and the instrument feature manager. The support form sends mail to a Python SMTP server started
 * for each send. The feature manager talks to the shared web service fixture. Each test points
 * options.ini, the Cubs root and the log root into its own temporary folder. Dispose restores
 * those paths, plus Folders.Updates, which NewWorkFolder changes, and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Configuration;
using Xunit;

namespace TigerCubPC.Tests
{
    /// <summary>
    /// The Preferences page, the support request form (sent to stubs/smtp) and the instrument
    /// feature manager (sent to stubs/websvc), each driven through its own controls.
    /// </summary>
    public class ViewsTests : IClassFixture<WebServiceFixture>, IDisposable
    {
        readonly WebServiceFixture _ws;
        readonly string _dir = Path.Combine(Path.GetTempPath(), "views2-" + Guid.NewGuid().ToString("N"));
        readonly string[] _saved = { Folders.OptionsIniFile, Folders.TigerCubsRoot, Folders.LogRoot, Folders.Updates };

        public ViewsTests(WebServiceFixture ws)
        {
            _ws = ws;
            Directory.CreateDirectory(_dir);
            Folders.OptionsIniFile = Path.Combine(_dir, "options.ini");
            Folders.TigerCubsRoot = Path.Combine(_dir, "Cubs");
            Folders.LogRoot = _dir;
        }

        public void Dispose()
        {
            Folders.OptionsIniFile = _saved[0];
            Folders.TigerCubsRoot = _saved[1];
            Folders.LogRoot = _saved[2];
            Folders.Updates = _saved[3];
            Directory.Delete(_dir, true);
        }

        static T Find<T>(Control owner, string name) where T : Control
        {
            // Searches every nested control. The [0] throws if no control has that name.
            return (T)owner.Controls.Find(name, true)[0];
        }

        [Fact]
        public void PreferenceChangedOnThePageIsSavedToOptionsFile()
        {
            CtlPreferences page = new CtlPreferences();
            // Set to false before Initialise so the page loads unchecked, which makes checking the
            // box below a real change.
            Preferences.Set(Preferences.ExportCSV, false);
            page.Initialise();

            Find<CheckBox>(page, "cbExportCSV").Checked = true;
            // The decimal 120.5 must come back as the double 120.5 under BumpTestMax.
            Find<NumericUpDown>(page, "udBumpMax").Value = 120.5M;

            Assert.True(Preferences.GetBool(Preferences.ExportCSV, false));
            Assert.Equal(120.5, Preferences.GetDouble(Preferences.BumpTestMax, 0));
            // The change is also written to options.ini as the text "True" under [Preferences].
            Assert.Equal("True", IniFile.IniReadString(Folders.OptionsIniFile, "Preferences", "ExportCSV", ""));
        }

        /// <summary>Runs stubs/smtp on a free port, sends the form and returns the stored messages.</summary>
        string[] SendSupportRequest(Action<TechSupport.ctlSupport> fill)
        {
            string root = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
            // Finds the folder holding TigerCubPC.slnx, as the fixture does.
            while (!File.Exists(Path.Combine(root, "TigerCubPC.slnx")))
                root = Path.GetDirectoryName(root);
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string mail = Path.Combine(_dir, "mail");
            Process server = Process.Start(new ProcessStartInfo("python3",
                "\"" + Path.Combine(root, "stubs", "smtp", "smtp_standin.py") + "\" --port " + port + " --dir \"" + mail + "\"") { UseShellExecute = false });
            try
            {
                // Treats the mail folder's appearance (waiting up to 10 s) as the sign that the
                // SMTP server is up.
                for (int i = 0; i < 100 && !Directory.Exists(mail); i++)
                    Thread.Sleep(100);
                // The form reads the SMTP server from options.ini as host:port.
                IniFile.IniWriteString(Folders.OptionsIniFile, "Servers", "SMTP", "127.0.0.1:" + port);

                using (Form form = new Form())
                {
                    TechSupport.ctlSupport support = new TechSupport.ctlSupport();
                    form.Controls.Add(support);
                    // The control is hosted in a shown form before it is filled and its button
                    // clicked.
                    form.Show();
                    support.SendTo = "support@vendor.example";
                    // Cleared after SendTo is set, so only what fill enters is on the form.
                    support.ClearForm();
                    fill(support);
                    Find<Button>(support, "btnSend").PerformClick();
                }
                // Every file the server stored, read after the form is closed.
                return Directory.GetFiles(mail);
            }
            finally
            {
                // Runs even when the send throws, so no server outlives the test.
                server.Kill();
                server.WaitForExit();
            }
        }

        [Fact]
        public void SupportRequestArrivesWithLogAndInstrumentZips()
        {
            // An instrument folder with a log file, so C1234 can be chosen and its data attached.
            Directory.CreateDirectory(Folders.InstrumentFolder("C1234"));
            File.WriteAllText(Path.Combine(Folders.InstrumentFolder("C1234"), "datalog.bin"), "log");
            // A log in the log root, expected in the message as Logs.zip.
            File.WriteAllText(Path.Combine(_dir, "TigerCubPC.log"), "started");

            string[] sent = SendSupportRequest(support =>
            {
                Find<TextBox>(support, "tbEmail").Text = "user@example.com";
                Find<TextBox>(support, "tbSubject").Text = "Bump test fails";
                Find<ComboBox>(support, "cbInstrument").SelectedItem = "C1234";
                Find<TextBox>(support, "tbDescription").Text = "It fails every time.";
                Find<CheckBox>(support, "cbConfirm").Checked = true;
            });

            // Exactly one message must have been stored.
            string message = File.ReadAllText(Assert.Single(sent));
            Assert.Contains("support@vendor.example", message);
            Assert.Contains("Bump test fails", message);
            Assert.Contains("Logs.zip", message);
            Assert.Contains("C1234.zip", message);
        }

        [Fact]
        public void SupportRequestWithoutDescriptionIsNotSent()
        {
            string[] sent = SendSupportRequest(support =>
            {
                Find<TextBox>(support, "tbEmail").Text = "user@example.com";
                Find<TextBox>(support, "tbSubject").Text = "Bump test fails";
                Find<CheckBox>(support, "cbConfirm").Checked = true;
            });

            // A missing description stops the send, so the mail folder stays empty.
            Assert.Empty(sent);
        }

        [Fact]
        public void FeatureChangeIsRefusedByLicenceServiceAndFeaturesStay()
        {
            // Also moves the Cubs root into the fixture's folder, so the instrument folder below
            // is created there.
            _ws.NewWorkFolder();
            // Cub writes Features.isu from the instrument's sensitivity when it reads its config.
            TigerCub.InstrumentLicence licence = new TigerCub.InstrumentLicence("C1234");
            // Enables feature SY until 36 months from now, so the list's first item loads checked.
            licence.AddFeature(TigerCub.InstrumentLicence.FeatureId.SY.ToString(), true, DateTime.UtcNow.AddMonths(36));
            Directory.CreateDirectory(Folders.InstrumentFolder("C1234"));
            string file = Path.Combine(Folders.InstrumentFolder("C1234"), "Features.isu");
            licence.WriteFileIfNeeded(file);
            string before = File.ReadAllText(file);

            using (Form form = new Form())
            {
                UCFeatureManage manage = new UCFeatureManage();
                form.Controls.Add(manage);
                form.Show();
                manage.SerialNo = "C1234";
                manage.Login = "user";
                manage.Password = "secret";
                ListView features = Find<ListView>(manage, "listViewFeatures");
                Assert.True(features.Items[0].Checked);
                // Unchecking the feature asks for a change, which the service refuses.
                features.Items[0].Checked = false;
                Find<Button>(manage, "btnSend").PerformClick();

                // The result label must end with the text for an invalid result.
                Assert.EndsWith(Language.Language.Invalid, Find<Label>(manage, "labelResult").Text);
            }
            Assert.Equal(before, File.ReadAllText(file));
            // The login entered is still saved to the preferences after the refusal.
            Assert.Equal("user", Preferences.Get(Preferences.FeatureManageLogin, ""));
        }
    }
}
