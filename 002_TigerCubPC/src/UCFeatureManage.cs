/*
 * Shows the features recorded in an instrument's Features.isu as checkable rows and sends the
 * ticked set to the licence service. Setting SerialNo clears the list and reloads it. The licence
 * object built during that load is kept in _licence, and btnSend_Click later reuses it: it copies
 * each row's tick back into the licence, stores the login and password in Preferences, wraps the
 * licence as XML and passes it to Upgrade.License.WriteLicence. The result label then reports
 * whether the service accepted it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Configuration;
using TigerCub;

namespace TigerCubPC
{
    /// <summary>
    /// Lists the features in an instrument's Features.isu and sends the ticked set to the licence
    /// web service. The file itself is left alone: the instrument fetches its licence back from the
    /// service when its features are re-read.
    /// </summary>
    public partial class UCFeatureManage : UserControl
    {
        private string _serialNo;
        /// <summary>
        /// Stays null until a non-empty serial has been loaded, and while it is null the Send
        /// button does nothing.
        /// </summary>
        private InstrumentLicence _licence;

        public UCFeatureManage()
        {
            InitializeComponent();
            labelSerial.Text = global::Language.Language.SerialNumber + ":";
            columnHeader1.Text = global::Language.Language.Feature_Name;
            columnHeader2.Text = global::Language.Language.Status;
            columnHeader3.Text = global::Language.Language.Valid_Until;
            btnSend.Text = global::Language.Language.Send;
        }

        /// <summary>
        /// Setting the serial number loads that instrument's features.
        /// </summary>
        public string SerialNo
        {
            get { return _serialNo; }
            set
            {
                _serialNo = value;
                labelSerialNo.Text = value;
                // Every assignment reloads the list, even when the serial is unchanged, so any
                // ticks that were not sent are lost.
                LoadFeatures();
            }
        }

        public string Login { get { return tbLogin.Text; } set { tbLogin.Text = value; } }
        public string Password { get { return tbPassword.Text; } set { tbPassword.Text = value; } }

        private void LoadFeatures()
        {
            listViewFeatures.Items.Clear();
            labelResult.Text = "";
            // This is reset before the empty check so that clearing the serial cannot send the
            // previous instrument's licence.
            _licence = null;

            if (String.IsNullOrEmpty(_serialNo))
                return;

            // Loaded under the serial number, so that the licence sent names its instrument.
            _licence = new InstrumentLicence(_serialNo);
            _licence.LoadFromFile(_serialNo, Path.Combine(Folders.InstrumentFolder(_serialNo), "Features.isu"));

            if (_licence.Features != null)
            {
                foreach (Feature feature in _licence.Features)
                {
                    ListViewItem item = listViewFeatures.Items.Add(feature.name, null);
                    item.SubItems.Add(feature.Status());
                    item.SubItems.Add(feature.ExpiryDate.ToString());
                    // Each checkbox starts from the file's enabled flag. The Tag keeps the Feature
                    // so Send can recover its id and expiry date from the row.
                    item.Checked = feature.enabled;
                    item.Tag = feature;
                }
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            if (_licence == null)
                return;

            foreach (ListViewItem item in listViewFeatures.Items)
            {
                Feature feature = (Feature)item.Tag;
                // Only the enabled flag can change here; each expiry date goes back exactly as it
                // was read.
                _licence.SetFeature(feature.id, item.Checked, feature.ExpiryDate);
            }

            Preferences.Set(Preferences.FeatureManageLogin, Login);
            Preferences.Set(Preferences.FeatureManagePassword, Password);

            XmlDocument licenceData = new XmlDocument();
            // LoadXml throws if the wrapped licence is not well-formed XML.
            licenceData.LoadXml(_licence.SerializeAndWrap());

            Cursor.Current = Cursors.WaitCursor;
            // The call runs on the UI thread, so the form stays busy under the wait cursor until
            // the service replies.
            bool accepted = new Upgrade.License().WriteLicence(Login, Password, licenceData, _serialNo);
            Cursor.Current = Cursors.Default;

            labelResult.Text = global::Language.Language.Features + ": " +
                (accepted ? global::Language.Language.OK : global::Language.Language.Invalid);
        }
    }
}
