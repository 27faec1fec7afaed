/*
 * Edits the stored preferences in place. The constructor sets every caption from the Language
 * resource and fills both gas combo boxes with the ValveConfiguration names. Initialise copies
 * each stored value, or its default, into its control while _loading is set. After that, each user
 * change reaches Preference_Changed, which writes it at once under the key held in the control's
 * Tag and picks the stored type from the kind of control. Controls show their stored values only
 * once Initialise has run.
 */
using System;
using System.Windows.Forms;
using Configuration;

namespace TigerCubPC
{
    /// <summary>
    /// The Preferences page: shows the values in the Preferences section of options.ini and
    /// writes each change back at once, as the main form has no save step.
    /// </summary>
    public partial class CtlPreferences : UserControl
    {
        /// <summary>
        /// Set while Initialise fills the controls, so that filling them writes nothing.
        /// </summary>
        private bool _loading;

        public CtlPreferences()
        {
            InitializeComponent();
            // Captions come from the Language resource at run time, so they follow the selected
            // language rather than the designer text.
            groupBoxActions.Text = global::Language.Language.ActionsOnDock;
            cbExportCSV.Text = global::Language.Language.ExportToCSV;
            labelExportFolder.Text = global::Language.Language.SelectExportFolder;
            btnBrowse.Text = global::Language.Language.Browse;
            cbDeleteData.Text = global::Language.Language.ClearStore;
            cbUpgrade.Text = global::Language.Language.Upgrade;
            groupBoxBump.Text = global::Language.Language.BumpTest;
            cbBumpTest.Text = global::Language.Language.BumpTest;
            labelBumpMin.Text = global::Language.Language.Minimum + " %";
            labelBumpMax.Text = global::Language.Language.Maximum + " %";
            labelBumpTime.Text = global::Language.Language.Time + " (" + global::Language.Language.seconds + ")";
            labelZeroGas.Text = global::Language.Language.ZeroGas;
            labelSpanGas.Text = global::Language.Language.SpanGas;
            groupBoxPurge.Text = global::Language.Language.Purge + " (" + global::Language.Language.seconds + ")";
            labelZeroPurge.Text = global::Language.Language.Zero;
            labelSpanPurge.Text = global::Language.Language.Span;
            labelBumpPurge.Text = global::Language.Language.BumpTest;
            groupBoxHistory.Text = global::Language.Language.History;
            groupBoxCalibration.Text = global::Language.Language.Calibration;

            // Both lists hold the enum's names as strings. Initialise can therefore select by a
            // stored name such as the default G3, and Preference_Changed stores the selected name
            // back.
            cbZeroGas.Items.AddRange(Enum.GetNames(typeof(TigerCub.DockingStation.ValveConfiguration)));
            cbSpanGas.Items.AddRange(Enum.GetNames(typeof(TigerCub.DockingStation.ValveConfiguration)));

            // The T90 test is only offered with the licence feature that the test itself needs.
            groupBoxT90.Visible = SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.T90);
        }

        /// <summary>
        /// Reloads every control from the preferences; the defaults are those the readers use.
        /// </summary>
        public void Initialise()
        {
            // Setting Checked, Text, Value or SelectedItem below raises the change events. With
            // _loading true the handler returns before writing, so loading never writes a value
            // back.
            _loading = true;

            cbExportCSV.Checked = Preferences.GetBool(Preferences.ExportCSV, false);
            tbExportFolder.Text = Preferences.Get(Preferences.ExportCSVFolder, "");
            cbDeleteData.Checked = Preferences.GetBool(Preferences.DeleteData, false);
            cbUpgrade.Checked = Preferences.GetBool(Preferences.Upgrade, false);
            cbSyncClock.Checked = Preferences.GetBool(Preferences.SyncClock, false);
            cbBumpTest.Checked = Preferences.GetBool(Preferences.BumpTest, false);
            cbRecalibrateAfterBump.Checked = Preferences.GetBool(Preferences.RecalibrateAfterBump, false);
            cbRecalibrate.Checked = Preferences.GetBool(Preferences.Recalibrate, false);

            // NumericUpDown works in decimal, so the stored doubles are cast; the defaults are 90
            // and 110 percent.
            SetValue(udBumpMin, (decimal)Preferences.GetDouble(Preferences.BumpTestMin, 90.0));
            SetValue(udBumpMax, (decimal)Preferences.GetDouble(Preferences.BumpTestMax, 110.0));
            SetValue(udBumpTime, Preferences.GetInt(Preferences.BumpTestTime, 10));

            cbHistoryAge.Checked = Preferences.GetBool(Preferences.HistoryAgeEnable, false);
            SetValue(udHistoryAge, Preferences.GetInt(Preferences.HistoryAge, 0));

            cbZeroGas.SelectedItem = Preferences.Get(Preferences.ZeroGasConnection, "G3");
            cbSpanGas.SelectedItem = Preferences.Get(Preferences.SpanGasConnection, "G2");

            SetValue(udZeroPurge, Preferences.GetInt(Preferences.ZeroPurgeTime, 10));
            SetValue(udSpanPurge, Preferences.GetInt(Preferences.SpanPurgeTime, 10));
            SetValue(udBumpPurge, Preferences.GetInt(Preferences.BumpPurgeTime, 10));
            SetValue(udBumpDelay, Preferences.GetInt(Preferences.BumpDelayTime, 10));

            cbDoT90Test.Checked = Preferences.GetBool(Preferences.DoT90Test, false);
            SetValue(udT90Min, Preferences.GetInt(Preferences.T90TestMinTime, 5));
            SetValue(udT90Max, Preferences.GetInt(Preferences.T90TestMaxTime, 15));

            // The default is 7 * 24 = 168 hours, one week.
            SetValue(udCalibrationAge, Preferences.GetInt(Preferences.CalibrationAgeHours, 7 * 24));

            // These are set here as well because a control whose value did not change raises no
            // event, and the handler would then leave these states as they were.
            tbExportFolder.Enabled = btnBrowse.Enabled = cbExportCSV.Checked;
            udHistoryAge.Enabled = cbHistoryAge.Checked;

            _loading = false;
        }

        private static void SetValue(NumericUpDown ud, decimal value)
        {
            // Clamps into the control's range, since a Value outside Minimum..Maximum throws; for
            // example 500 with a Maximum of 100 shows 100. The clamped value is not written back,
            // as SetValue is only called while _loading is set.
            ud.Value = Math.Max(ud.Minimum, Math.Min(ud.Maximum, value));
        }

        /// <summary>
        /// Every editing control carries its preference key in Tag and is saved here on change.
        /// </summary>
        private void Preference_Changed(object sender, EventArgs e)
        {
            // This runs before the _loading check, so the export folder and history age controls
            // follow their check boxes during loading too.
            tbExportFolder.Enabled = btnBrowse.Enabled = cbExportCSV.Checked;
            udHistoryAge.Enabled = cbHistoryAge.Checked;

            if (_loading)
                return;

            Control control = (Control)sender;
            string key = (string)control.Tag;

            if (control is CheckBox)
            {
                Preferences.Set(key, ((CheckBox)control).Checked);
            }
            else if (control is NumericUpDown)
            {
                NumericUpDown ud = (NumericUpDown)control;
                // A control with no decimal places saves an int, for example 10; one with decimals
                // saves a double, for example 92.5.
                if (ud.DecimalPlaces == 0)
                    Preferences.Set(key, (int)ud.Value);
                else
                    Preferences.Set(key, (double)ud.Value);
            }
            else if (control is ComboBox)
            {
                // With nothing selected, nothing is written, so the stored connection stays as it
                // was.
                if (((ComboBox)control).SelectedItem != null)
                    Preferences.Set(key, (string)((ComboBox)control).SelectedItem);
            }
            else
            {
                // Any other control saves its Text, so a text box wired here writes on each edit.
                Preferences.Set(key, control.Text);
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = global::Language.Language.SelectExportFolder;
            // The dialog opens at the current folder; Cancel leaves the text unchanged.
            dialog.SelectedPath = tbExportFolder.Text;

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                tbExportFolder.Text = dialog.SelectedPath;
            }
        }
    }
}
