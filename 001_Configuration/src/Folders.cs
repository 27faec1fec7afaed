/*
 * Builds file and folder paths from a few static roots. SetFolders points those roots at the
 * process's current working directory. The properties and methods below then join a root with
 * fixed names on every call, so each result reflects whatever the roots hold at that moment. Until
 * SetFolders runs, the roots are bare relative names or empty.
 */
using System;
using log4net;
using System.IO;
using Language;
using System.Security.Cryptography;

namespace Configuration
{
    public static class Folders
    {
        /// <summary>
        /// While this is empty, Path.Combine leaves LicenseFile as the bare file name, resolved
        /// against the working directory.
        /// </summary>
        public static string LicenseRoot = "";
        public static string LogRoot = "";
        public static string TigerCubsRoot = "Cubs";
        public static string OptionsIniFile = "options.ini";
        public static string Updates = "Updates";
        public static void SetFolders()
        {
            // note: in ASP we cannot use AppDomain.CurrentDomain.BaseDirectory
            TigerCubsRoot = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Cubs");
            OptionsIniFile = System.IO.Path.Combine(System.Environment.CurrentDirectory, "options.ini");
            Updates = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Updates");
            LogRoot = System.Environment.CurrentDirectory;
            LicenseRoot = System.Environment.CurrentDirectory;
        }

        public static string LicenseFile
        {
            get { return System.IO.Path.Combine(LicenseRoot, "licence.isu"); }
        }

        public static string UpdatesFolder { get { return Updates; } }
        public static string FirmareUpdatesFolder { get { return System.IO.Path.Combine(Updates, "CubFirmware"); } }
        public static string SensorsFile { get { return Path.Combine(TigerCubsRoot, Path.Combine("Data", "SensorTable.csv")); } }
        public static string GasTableFile { get { return System.IO.Path.Combine(TigerCubsRoot, "Data"); } }

        /// <summary>
        /// With serial "A1" and the roots set, this gives Cubs/A1 under the working directory; the
        /// three instrument files below sit inside it.
        /// </summary>
        public static string InstrumentFolder(string serialNo) { return System.IO.Path.Combine(TigerCubsRoot, serialNo); }
        public static string InstrumentConfig(string serialNo) { return System.IO.Path.Combine(InstrumentFolder(serialNo), "config.bin"); }
        public static string InstrumentDatalog(string serialNo) { return System.IO.Path.Combine(InstrumentFolder(serialNo), "datalog.bin"); }
        public static string InstrumentBumplog(string serialNo) { return System.IO.Path.Combine(InstrumentFolder(serialNo), "bumplog.bin"); }
    }
}
