/*
 * Runs the help page: it shows product, licence and feature details, opens the manual and two web
 * pages, swaps to an embedded support form, stores a language override in options.ini and offers
 * any newer downloaded version. Upgrade checks run on BackgroundWorker threads and feed
 * HandleNewVersionDownloaded, which moves each result onto the UI thread before it touches
 * _currentUpgrade or the upgrade buttons. panel1 (help content) and panel2 (support form) are
 * shown one at a time, switched by btnSupport_Click, ctlSupport1_Closed and ShowHelp. The language
 * handlers only write the ini value; Program reads it at the next start.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using Configuration;
using Upgrade;
using System.Globalization;
using log4net;

namespace TigerCubPC
{
    /// <summary>
    /// The Help page of the TigerCub application.
    /// </summary>
    public partial class CtlHelp : UserControl
    {
        /// <summary>
        /// Native call used to raise the already running manual viewer instead of starting a second
        /// one.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern Boolean SetForegroundWindow(IntPtr hWnd);

        public delegate void ClosedEventHandler(object sender);
        public event ClosedEventHandler Closed;

        protected static readonly ILog log = LogManager.GetLogger(typeof(CtlHelp));
        /// <summary>
        /// Kept while the manual viewer runs so a second click refocuses it; helpProcess_Exited
        /// sets it back to null.
        /// </summary>
        Process helpProcess;
        Process webSupportProcess;
        Process adobeProcess;
        /// <summary>
        /// Set in CtlHelp_Load; the constructor and language handlers build the same path
        /// themselves because they can run before Load.
        /// </summary>
        string optionsFilePath;
        /// <summary>
        /// Set only on the UI thread by HandleNewVersionDownloaded; while it is null both upgrade
        /// buttons do nothing.
        /// </summary>
        UpgradeDetail _currentUpgrade = null;

        public CtlHelp()
        {
            InitializeComponent();
            panel2.Visible = false;
            ctlSupport1.Closed += new TechSupport.ctlSupport.ClosedEventHandler(ctlSupport1_Closed);
            labelManual.Text = global::Language.Language.View_Manual;
            labelWebSupport.Text = global::Language.Language.Web_Support;
            labelAdobe.Text = global::Language.Language.Abobe_Web_Site;
            columnHeader1.Text = global::Language.Language.Feature_Name;
            columnHeader3.Text = global::Language.Language.Status;
            columnHeader2.Text = global::Language.Language.Valid_Until;
            label1.Text = global::Language.Language.Registered_to + ":";
            btnUpgrade.Text = global::Language.Language.Install_Upgrade;
            btnReleaseNotes.Text = global::Language.Language.View_Release_Notes;
            btnSupport.Text = global::Language.Language.Contact_Technical_Support;
            // Both stay disabled until an upgrade newer than the running version is reported.
            btnUpgrade.Enabled = false;
            btnReleaseNotes.Enabled = false;
            if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.ChangeLanguage))
            {
                groupBox1.Visible = true;
                // Items are CultureInfo objects, which the language handlers cast back from
                // SelectedItem.
                cbLanguage.Items.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
                cbLanguage.SelectedIndexChanged += new EventHandler(cbLanguage_SelectedIndexChanged);
                string language = IniFile.IniReadString(Path.Combine(Environment.CurrentDirectory, "options.ini"), "Language", "Override", "Auto");
                // Checking the box raises cbAuto_CheckedChanged, which writes "Auto" back. A
                // stored culture name leaves the box unticked, and the combo box is not set to
                // that culture, so it starts with nothing selected.
                cbAuto.Checked = language.Equals("Auto");
            }
            else
            {
                groupBox1.Visible = false;
            }
            StartUpgradeCheck();
        }

        void cbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            CultureInfo selected = (CultureInfo)cbLanguage.SelectedItem;
            // A null selection and a ticked Auto box both store "Auto"; otherwise the culture
            // name, such as "fr-FR", is stored.
            if (selected == null || cbAuto.Checked)
            {
                IniFile.IniWriteString(Path.Combine(Environment.CurrentDirectory, "options.ini"), "Language", "Override", "Auto");
            }
            else
            {
                IniFile.IniWriteString(Path.Combine(Environment.CurrentDirectory, "options.ini"), "Language", "Override", selected.Name);
            }
        }

        void ctlSupport1_Closed(object sender)
        {
            panel2.Visible = false;
            panel1.Visible = true;
        }

        private void CtlHelp_Load(object sender, EventArgs e)
        {
            // Taken from the current directory at Load time; the manual, web and support buttons
            // read their targets from this file.
            optionsFilePath = Path.Combine(Environment.CurrentDirectory, "options.ini");
            labelApplicationName.Text = Application.ProductName;
            labelApplicationVersion.Text = global::Language.Language.Version + " " + Application.ProductVersion;
            labelCopyright.Text = global::Language.Language.Copyright;
            // Three outcomes: the holder's name, an empty label when the licence has no holder, or
            // the invalid-licence text.
            if (SoftwareLicence.Instance.Valid())
            {
                if (SoftwareLicence.Instance.LicenceHolder != null)
                {
                    labelRegisteredTo.Text = SoftwareLicence.Instance.LicenceHoldersName;
                }
                else
                {
                    labelRegisteredTo.Text = "";
                }
            }
            else
            {
                labelRegisteredTo.Text = global::Language.Language.Invalid_licence_file;
            }
            LoadFeatures();
        }

        public void ShowHelp()
        {
            panel2.Visible = false;
            panel1.Visible = true;
            // Runs the check again on each showing, so a result dropped before the control had a
            // handle is picked up later.
            StartUpgradeCheck();
        }

        /// <summary>
        /// Starts the upgrade check in another thread
        /// </summary>
        private void StartUpgradeCheck()
        {
            // Each call creates a new worker; UpgradeCheck takes off its handler before adding it,
            // so repeated polls leave one handler on NewVersionDownloadedEvent.
            BackgroundWorker bg = new BackgroundWorker();
            bg.DoWork += new DoWorkEventHandler(UpgradeCheck);
            bg.RunWorkerAsync();
        }

        /// <summary>
        /// Loads the licence features to the listview
        /// </summary>
        private void LoadFeatures()
        {
            // Cleared first so that repeated loads do not duplicate rows.
            listViewFeatures.Items.Clear();
            
            if (SoftwareLicence.Instance.Features != null)
            {
                foreach (Feature feature in SoftwareLicence.Instance.Features)
                {
                    // One row per feature: name, then status, then expiry date formatted with the
                    // current culture.
                    ListViewItem item = listViewFeatures.Items.Add(feature.name, null);
                    item.SubItems.Add(feature.Status());
                    item.SubItems.Add(feature.ExpiryDate.ToString());
                }
            }
        }

        private void LoadHelpManual()
        {
            // Load the Help Manual
            string helpFilePath = IniFile.IniReadString(optionsFilePath, "Help", "Manual", "http://www.instruments.example/docs/Cub Manual WEB.pdf");
            // Only one manual process is tracked. If Start reports that no new process was
            // started, the field is reset so that the next click tries again.
            if (helpProcess == null)
            {
                helpProcess = new Process();
                helpProcess.StartInfo = Opener(helpFilePath);
                helpProcess.Exited += new EventHandler(helpProcess_Exited);
                helpProcess.EnableRaisingEvents = true;

                if (!helpProcess.Start())
                {
                    helpProcess = null;
                }
            }
            else
            {
                // Help is already running so bring it to the front
                try
                {
                    // The handle can be zero or the process gone; any failure is swallowed and the
                    // click simply does nothing.
                    SetForegroundWindow(helpProcess.MainWindowHandle);
                }
                catch { }
            }
        }

        private void LoadWebSupportWebSite()
        {
            // A new process is started on each click and is never tracked, unlike the manual.
            webSupportProcess = new Process();
            webSupportProcess.StartInfo = Opener(IniFile.IniReadString(optionsFilePath, "Help", "Service Centre", "http://www.instruments.example/ServiceSupport/AuthorisedServiceCentres/tabid/107/Default.aspx"));
            webSupportProcess.Start();
        }

        private void LoadAdobeWebSite()
        {
            adobeProcess = new Process();
            adobeProcess.StartInfo = Opener(IniFile.IniReadString(optionsFilePath, "Help", "Adobe", "http://www.adobe.com/products/reader/"));
            adobeProcess.Start();
        }

        /// <summary>
        /// Hands an address to the system's opener. Mono cannot shell-open an address (Process.Start
        /// throws "Cannot find the specified file"), so off Windows it goes to xdg-open.
        /// </summary>
        private static ProcessStartInfo Opener(string address)
        {
            // Off Unix the address is shell-opened directly. On Unix it is quoted as one argument,
            // so a default path containing spaces reaches xdg-open whole.
            if (Environment.OSVersion.Platform != PlatformID.Unix)
                return new ProcessStartInfo(address);
            return new ProcessStartInfo("xdg-open", "\"" + address + "\"");
        }

        void helpProcess_Exited(object sender, EventArgs e)
        {
            // Lets the next manual click start a fresh viewer instead of trying to refocus a
            // closed one.
            helpProcess = null;
        }

        private void buttonManual_Click(object sender, EventArgs e)
        {
            LoadHelpManual();
        }

        private void buttonWebSupport_Click(object sender, EventArgs e)
        {
            LoadWebSupportWebSite();
        }

        private void buttonAdobe_Click(object sender, EventArgs e)
        {
            LoadAdobeWebSite();
        }

        // this is here so that we can access it again after
        // the user declines to install an upgrade and changes
        // his mind later

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            // On success the upgrade is launched and the application exits. If Start throws, the
            // downloaded upgrade is deleted and both buttons are disabled. _currentUpgrade keeps
            // its value, but nothing can reach it until a later check reports again.
            if (_currentUpgrade != null)
            {
                try
                {
                    _currentUpgrade.Start();
                    Application.Exit();
                }
                catch (Exception ex)
                {
                    log.Error("Bad upgrade: " + ex.Message);
                    tbUpgradeDetail.Text = "Invalid upgrade";
                    _currentUpgrade.Delete();
                    btnReleaseNotes.Enabled = false;
                    btnUpgrade.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Used by the background thread to perform an upgrade check
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">DoWorkEventArgs</param>
        private void UpgradeCheck(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. It first reports an upgrade that is already downloaded,
            // then subscribes before asking the checker to query the web, so a download that
            // finishes during that call is not missed.
            UpgradeChecker chk = UpgradeChecker.GetChecker();
            UpgradeDetail detail = chk.isNewVersionDownloaded(WSClient.TigerSoftwareType.Cub, new Version(Application.ProductVersion));
            if (detail != null)
            {
                HandleNewVersionDownloaded(detail);
            }
            // The shared checker outlives this control; Dispose in the designer half removes this
            // handler.
            chk.NewVersionDownloadedEvent -= new UpgradeChecker.NewVersionDownloadedEventHandler(chk_NewVersionDownloadedEvent);
            chk.NewVersionDownloadedEvent += new UpgradeChecker.NewVersionDownloadedEventHandler(chk_NewVersionDownloadedEvent);
            chk.CheckNewVersionAvailableOnWeb();
        }

        /// <summary>
        /// The event handler for upgrade available
        /// </summary>
        /// <param name="detail">The details</param>
        void chk_NewVersionDownloadedEvent(UpgradeDetail detail)
        {
            HandleNewVersionDownloaded(detail);
        }

        /// <summary>
        /// The main function for handling an available upgrade
        /// </summary>
        /// <param name="detail"></param>
        private void HandleNewVersionDownloaded(UpgradeDetail detail)
        {
            if (InvokeRequired)
            {
                HandleNewVersionDownloadedDelegate del = new HandleNewVersionDownloadedDelegate(HandleNewVersionDownloaded);
                // Invoke is synchronous, so the worker thread waits until the UI has been updated.
                this.Invoke(del, new object[] { detail });
                return;
            }
            // Without a handle nothing can be marshalled, so a check that ends before the page is
            // first shown leaves it; ShowHelp checks again each time the page is shown.
            if (!IsHandleCreated)
                return;
            if (detail.UpgradeType == WSClient.TigerSoftwareType.Cub && detail.version > new Version(Application.ProductVersion))
            {
                _currentUpgrade = detail;
                tbUpgradeDetail.Text = global::Language.Language.A_new_version_is_available + Environment.NewLine + detail.FileVersion;
                btnReleaseNotes.Enabled = true;
                btnUpgrade.Enabled = true;
            }
        }

        /// <summary>
        /// Signature used when marshalling HandleNewVersionDownloaded onto the UI thread.
        /// </summary>
        private delegate void HandleNewVersionDownloadedDelegate(UpgradeDetail detail);

        private void btnReleaseNotes_Click(object sender, EventArgs e)
        {
            if (_currentUpgrade != null)
            {
                // Shown modally over this control, as plain text.
                FormReleaseNotes frmReleaseNotes = new FormReleaseNotes();
                frmReleaseNotes.SetText(_currentUpgrade.ReleaseNotes);
                frmReleaseNotes.ShowDialog(this);
            }
        }
        
        private void btnSupport_Click(object sender, EventArgs e)
        {
              // The address comes from options.ini and falls back to a built-in default. The form
              // is cleared on each visit, then the panels are swapped; ctlSupport1_Closed swaps
              // them back.
              string supportEmailAddress = IniFile.IniReadString(optionsFilePath, "Help", "SupportEmail", "technical.support@instruments.example");
              ctlSupport1.SendTo = supportEmailAddress;
              ctlSupport1.ClearForm();
              panel2.Visible = true;
              panel1.Visible = false;
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        private void btnPoll_Click(object sender, EventArgs e)
        {
            // Manual re-check; it runs the same path as the automatic checks.
            StartUpgradeCheck();
        }

        private void cbAuto_CheckedChanged(object sender, EventArgs e)
        {
            // Ticking stores "Auto". Unticking stores the selected culture, and with nothing
            // selected leaves the stored value unchanged. For example, unticking on a fresh page
            // keeps "Auto" in the file.
            if (cbAuto.Checked)
            {
                IniFile.IniWriteString(Path.Combine(Environment.CurrentDirectory, "options.ini"), "Language", "Override", "Auto");
            }
            else
            {
                CultureInfo selected = (CultureInfo)cbLanguage.SelectedItem;
                if (selected != null)
                {
                    IniFile.IniWriteString(Path.Combine(Environment.CurrentDirectory, "options.ini"), "Language", "Override", selected.Name);
                }
            }
        }
    }
}
