/*
 * Holds the state shared by an attached device (presence, serial number, name, busy flag, firmware
 * version) and the firmware-upgrade steps built on it. Setting Present raises PresentEvent with
 * the new value. The protected StartUpgrade asks the upgrade checker for a build newer than
 * FirmwareVersion, unzips it and passes its folder and file name to SendUpgrade. SendUpgrade, the
 * public StartUpgrade and FirmwareType are virtual and here return only false or Blank.
 * FirmwareLoad reads a firmware image and an upgrader binary from a folder into FirmwareData,
 * FileCsum and UpgradeBin.
 */
using System;
using System.IO;
using log4net;
using System.Globalization;

namespace TigerCub
{
    public class BaseDevice
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(BaseDevice));

        public enum Fields : int { Calibration = 0, BumpTest, Log, SerialNo, Firmware, Purge, DockSerialNo, HistoryDate,
            // The other names the grids and views give the same fields.
            Calibrate = Calibration, calibrate = Calibration, CalibDate = Calibration,
            Bump = BumpTest, BumpTestGas = BumpTest, BumpDate = BumpTest,
            Datalog = Log, DataLog = Log, datalog = Log, LogDate = Log,
            /// <summary>
            /// All is an alias of SerialNo (value 3), not a separate member, so it compares equal
            /// to SerialNo.
            /// </summary>
            All = SerialNo, Serial = SerialNo, serial_no = SerialNo,
            FirmwareVersion = Firmware, firmware_version = Firmware, Version = Firmware,
            CubPurge = Purge, ConfigSerialNo = DockSerialNo, TankSerial = DockSerialNo, CubHistoryDate = HistoryDate };

        public int GridRow { get; set; }
        
        private bool _present = false;
        public bool Present
        {
            get { return _present; }
            // PresentEvent fires on every set, even when the value does not change.
            set { _present = value; OnPresentEvent(); } 
        }

        public string SerialNo { get; set; }
        public string Name { get; set; }
        public bool Busy { get; set; }

        private string _firmwareVersion = null;
        public string FirmwareVersion
        { 
            get { return _firmwareVersion; }
            set
            {
                _firmwareVersion = value;

                // Null is stored as "0.0.0", so the getter does not return null and StartUpgrade
                // still has a version to build; a string without a dash is kept unchanged.
                if (_firmwareVersion != null)
                {
                    if (_firmwareVersion.Contains("-"))
                    {
                        // Got firmware in mmmm-nnnn hex format.
                        int pos = _firmwareVersion.IndexOf('-');
                        int v2, v1;
                        // The part after the dash is the high byte and the part before it the low
                        // byte; a half that is not valid hex parses as 0.
                        int.TryParse(_firmwareVersion.Substring(pos + 1), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out v2);
                        int.TryParse(_firmwareVersion.Substring(0, pos), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out v1);
                        int val = (v2 * 256);
                        val += v1;
                        // The combined number is read as decimal digits: thousands and above give
                        // major, the hundreds digit minor1 and the last two digits minor2. For
                        // "2C-05", v1 = 44 and v2 = 5, so val = 5*256 + 44 = 1324 and the result
                        // is "1.3.24".
                        int major = val / 1000;
                        int minor1 = (val % 1000) / 100;
                        int minor2 = (val % 100);
                        _firmwareVersion = major.ToString() + "." + minor1.ToString() + "." + minor2.ToString();
                    }
                }
                else
                {
                    _firmwareVersion = "0.0.0";
                }
            }
         }

        public byte[] FirmwareData;
        public byte[] UpgradeBin;
        public ushort FileCsum;

        public delegate void PresentEventDelegate(bool present);

        public event PresentEventDelegate PresentEvent;

        private void OnPresentEvent()
        {
            if (PresentEvent != null)
            {
                PresentEvent(Present);
            }
        }

        public virtual bool StartUpgrade(bool autostarted)
        {
            return false;
        }

        /// <summary>
        /// Only the failure paths of the protected StartUpgrade set this, so a success leaves any
        /// earlier text in place.
        /// </summary>
        public string UpgradeFailReason { get; protected set; }

        /// <summary>
        /// Success is whatever SendUpgrade returns. A null detail from the checker means no newer
        /// build, and an exception while fetching, unzipping or sending deletes the detail, if one
        /// was returned, and yields false.
        /// </summary>
        protected virtual bool StartUpgrade(bool autostarted, Upgrade.WSClient.TigerSoftwareType type)
        {
            System.Version version = new System.Version(FirmwareVersion);
            Upgrade.UpgradeDetail upgradeDetail = null;

            try
            {
                upgradeDetail = Upgrade.UpgradeChecker.GetChecker().GetNewVersion(type, version);

                if (upgradeDetail != null)
                {
                    //all good - send - update the device
                    string fullpath = upgradeDetail.Unzip();
                    string path = System.IO.Path.GetDirectoryName(fullpath);
                    string filename = System.IO.Path.GetFileName(fullpath);

                    return SendUpgrade(path, filename, autostarted);
                }
                else
                {
                    UpgradeFailReason = "No Upgrade available";
                    log.Debug("No upgrade available");
                    //no sign of an upgrade
                }
            }
            catch (Exception e)
            {
                UpgradeFailReason = "Invalid upgrade";
                if (upgradeDetail != null)
                {
                    upgradeDetail.Delete();
                    Upgrade.UpgradeChecker.GetChecker().isNewVersionDownloaded(type, version);                    
                }
                log.Error("Upgrade exception: " + e.Message);
            }

            return false;
        }
        
        public virtual bool SendUpgrade(string path, string filename, bool autostarted )
        {
            return false;
        }

        public virtual Upgrade.WSClient.TigerSoftwareType FirmwareType()
        {
            return Upgrade.WSClient.TigerSoftwareType.Blank;
        }


        public bool FirmwareLoad(string path, string filename, int offset, string upgraderfile)
        {
            string dataPath = Path.Combine(path, filename);
            int i;
            if (File.Exists(dataPath))
            {
                // The first offset bytes are skipped and the rest become FirmwareData. offset must
                // not exceed the file length, since a negative count makes ReadBytes throw.
                BinaryReader br = new BinaryReader(File.Open(dataPath, FileMode.Open));
                int total_len = (int)br.BaseStream.Length - offset;
                try
                {
                    br.ReadBytes(offset);
                    FirmwareData = br.ReadBytes(total_len);
                }
                finally
                {
                    br.Close();
                }

                // Now generate the checksum
                FileCsum = 0;
                // The checksum is a byte sum kept in a ushort: each += narrows back to 16 bits, so
                // the total wraps modulo 65536. For example, 300 bytes of 0xFF add up to 76500 and
                // leave 10964.
                for (i = 0; i < total_len; i++)
                {
                    FileCsum += FirmwareData[i];
                }
            }
            else
            {
                return false;
            }
            
            // FirmwareData and FileCsum are already replaced at this point, so a false return for
            // a missing upgrader file leaves them set.
            string upgraderPath = Path.Combine(path, upgraderfile);
            if (File.Exists(upgraderPath))
            {
                BinaryReader br2 = new BinaryReader(File.Open(upgraderPath, FileMode.Open));
                UpgradeBin = br2.ReadBytes((int)br2.BaseStream.Length);
                br2.Close();
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
