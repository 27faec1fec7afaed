/*
 * Describes one upgrade package by type, version text and zip path, and handles its files: loading
 * the release notes stored beside the zip, extracting it, deleting its folder and launching the
 * upgrader. Both extraction methods pass every entry through IsInsideFolder first, and CompareTo
 * orders packages by parsed version for sorting.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Ionic.Zip;
using log4net;

namespace Upgrade {
    public class UpgradeDetail : IComparable {
        private static readonly ILog log = LogManager.GetLogger(typeof(UpgradeDetail));

        public WSClient.TigerSoftwareType UpgradeType { get; set; }
        public string FileVersion { get; set; }
        public string ZipName { get; set; }
        public String UnzipPath { get; set; }

        /// <summary>
        /// Parsed on every read; FileVersion must be in Version form such as 1.2.3, or this throws.
        /// </summary>
        public Version version {
            get {
                return new Version(FileVersion);
            }
        }

        public string ReleaseNotes { get; set; }

        public void ReadReleaseNotes() {
            try {
                string dir = Path.GetDirectoryName( ZipName);
                dir = Path.Combine(dir, "releasenotes.txt");
                // Reads releasenotes.txt from the zip's own folder, where StartDownload writes it.
                using (StreamReader sr = new StreamReader(dir)) {
                    ReleaseNotes = sr.ReadToEnd();
                }

            } catch (Exception) {
                ReleaseNotes = "Release notes not found";
            }
        }
        public void Delete() {
            try {
                string dir = Path.GetDirectoryName(ZipName);
                // Removes the whole version folder, including the notes and any extracted Update
                // subfolder.
                Directory.Delete(dir,true);

            } catch (Exception) {
                log.Error("Exception deleting " + ZipName);
            }
        }
        public string Unzip() {
            
            string dest = "";
            string unzipfolder = Path.Combine(Path.GetDirectoryName(ZipName),"Update");
            using (var zip = ZipFile.Read(ZipName))
            foreach (ZipEntry e in zip) {
                if (!IsInsideFolder(unzipfolder, e.FileName)) {
                    log.Error("Skipping zip entry outside target folder: " + e.FileName);
                    continue;
                }
                e.Extract(unzipfolder,ExtractExistingFileAction.OverwriteSilently);
                // Keeps the last .bin entry not ending in upgrader.bin: with fw.bin and
                // upgrader.bin in the zip the result is Update/fw.bin; with none, dest stays empty
                // and the Update folder itself is returned.
                if (e.FileName.EndsWith(".bin")  && !e.FileName.EndsWith("upgrader.bin",StringComparison.InvariantCultureIgnoreCase) 
                    && !e.FileName.EndsWith("dockupgrader.bin", StringComparison.InvariantCultureIgnoreCase))
                    dest = e.FileName;
            }
            UnzipPath= Path.Combine(unzipfolder, dest);
            return UnzipPath;
        }
        public void Start() {

            string curFolder= Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location);
            string unzipfolder = Path.Combine(curFolder, "LiveUpdate");
            using (var zip = ZipFile.Read(ZipName))
            foreach (ZipEntry e in zip) {
                if (!IsInsideFolder(unzipfolder, e.FileName)) {
                    log.Error("Skipping zip entry outside target folder: " + e.FileName);
                    continue;
                }
                e.Extract(unzipfolder, ExtractExistingFileAction.OverwriteSilently);
            }

            log.Info("Upgrading to " + FileVersion);

            // Launches Upgrader.exe from LiveUpdate next to the running assembly and returns
            // without waiting for it.
            Process.Start(Path.Combine(unzipfolder, "Upgrader.exe"));
            return;

        }

        private static bool IsInsideFolder(string folder, string entryName) {
            try {
                // The trailing separator stops a sibling such as Update2 from passing for Update;
                // an entry like ../x resolves outside and returns false, and any path error also
                // returns false so the entry is skipped.
                string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string target = Path.GetFullPath(Path.Combine(folder, entryName));
                return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            } catch (Exception) {
                return false;
            }
        }

        public int CompareTo(Object obj) {
            Version cur = new Version(FileVersion);
            // Compares parsed versions, so 1.10 sorts after 1.9; obj must be an UpgradeDetail.
            Version comp = new Version((obj as UpgradeDetail).FileVersion);

            return (cur.CompareTo(comp));
        }
    }
}
