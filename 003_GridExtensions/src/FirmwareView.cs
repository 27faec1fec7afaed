/*
 * Shows a device's firmware version as an expandable grid view with an Update button. The button
 * is enabled only when the base view allows it and, in addition, either the licence grants
 * firmware updating or the upgrade checker reports a newer version for the device's firmware type.
 */
using System;
using System.Windows.Forms;
using SourceGrid;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.IO;
using Configuration;
using Utilities;
using TigerCub;

namespace GridExtensions
{
    public class FirmwareView : ButtonExpandableView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        public FirmwareView(SourceGrid.Grid grid, BaseDevice cub, int row, int col): base(grid, cub, BaseDevice.Fields.firmware_version, row, col)
        {
            this.InitializeComponent();

            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("GridExtensions.images.Small update.gif");
            base.AddButton(new Bitmap(s), "Update");
        }

        protected override bool isButtonEnabled(string ID)
        {
            if (ID == "Update")
            {
                if (base.isButtonEnabled(ID))
                {
                    if (SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.CanUpdateFirmware))
                    {
                        return true;
                    }
                    try
                    {
                        // The version string is parsed with System.Version, and a malformed or
                        // missing string throws; the catch turns that into a disabled button. For
                        // example, 1.2.3 parses and is checked, while text with no numbers leaves
                        // the button disabled.
                        Version version = new Version(TheCub.FirmwareVersion);
                        // A non-null result from the checker means newer firmware exists for this
                        // firmware type and version.
                        if (Upgrade.UpgradeChecker.GetChecker().GetNewVersion(TheCub.FirmwareType(), version) != null)
                        {
                            return (true);
                        }
                        return (false);
                    }
                    catch (Exception)
                    {
                        return (false);
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Any other button ID follows the base view's rules.
                return base.isButtonEnabled(ID);
            }
        }

    }
}
