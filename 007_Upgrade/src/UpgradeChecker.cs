/*
 * Keeps one list of upgrade packages found on disk and fetches newer ones from the web.
 * ReadUpgradesFolders rebuilds the list from the updates folder, laid out as
 * <type>/<version>/<zip> plus releasenotes.txt, and GetNewVersion searches it.
 * CheckNewVersionAvailableOnWeb rescans, then on a new thread asks the web service about three
 * software types in turn and downloads any release not yet on disk into that same layout. A
 * finished download is added to the list under the shared lock and reported through
 * NewVersionDownloadedEvent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using Ionic.Zip;
using System.Threading;
using log4net;
using System.Xml;
using System.Diagnostics;
using System.ComponentModel;

namespace Upgrade {
  public class UpgradeChecker {

    private static readonly ILog log = LogManager.GetLogger(typeof(UpgradeChecker));

    /// <summary>
    /// Guards _upgrades, which the scan, the web-check thread and the download completion handler
    /// all touch.
    /// </summary>
    private object _synclock = new object();

    /// <summary>
    /// Sorted ascending by version after a scan; entries added by finished downloads go on the end
    /// without re-sorting.
    /// </summary>
    private List<UpgradeDetail> _upgrades = new List<UpgradeDetail>();
    private static UpgradeChecker _me;

    private UpgradeChecker() {

    }

    

    /// <summary>
    /// Created on the first call; every later call returns the same instance, so its list and event
    /// subscribers are shared.
    /// </summary>
    public static UpgradeChecker GetChecker() {
            if (_me == null) {
                _me = new UpgradeChecker();
            }
            return _me;
        }

    public UpgradeDetail GetNewVersion(WSClient.TigerSoftwareType type, Version current) {
      if (_upgrades == null || _upgrades.Count == 0)
        return null;
      // Relies on the ascending sort, so the last match is the highest newer version: with 1.2,
      // 1.5 and 2.0 of the type on disk and current 1.4, this returns 2.0; with current 2.0 it
      // returns null.
      return _upgrades.FindLast(d => d.UpgradeType == type && d.version>current);
    }
      

    private void ReadUpgradesFolders() {
      lock (_synclock) {
            // A fresh list on each scan, so packages removed from disk drop out.
            _upgrades = new List<UpgradeDetail>();
            // Read all folders under the Upgrades dir, each name of folder
            // is TigerSoftwareType enum of the software
                string usfolder = Configuration.Folders.UpdatesFolder;
                if (Directory.Exists(usfolder)) {
                    string[] ufolders = Directory.GetDirectories(usfolder);

                    foreach (string fol in ufolders) {
                        try {
                            DirectoryInfo di = new DirectoryInfo(fol);
                            // The folder name must match an enum member; otherwise Parse throws
                            // and the catch below skips that whole folder.
                            WSClient.TigerSoftwareType t = (WSClient.TigerSoftwareType)Enum.Parse(typeof(WSClient.TigerSoftwareType), di.Name);

                            string[] vfolders = Directory.GetDirectories(fol);
                            foreach (var vfol in vfolders) {
                                UpgradeDetail d = new UpgradeDetail();
                                d.UpgradeType = t;
                                DirectoryInfo vi = new DirectoryInfo(vfol);
                                d.FileVersion = vi.Name;
                                // Only the first zip found is used; a version folder without one
                                // is left out, so the folder of a failed download is ignored and
                                // fetched again later.
                                FileInfo[] files = vi.GetFiles("*.zip");
                                if (files.Length > 0) {
                                    d.ZipName = files[0].FullName;
                                    d.ReadReleaseNotes();
                                    _upgrades.Add(d);
                                }
                            }
                        }
                        catch (Exception ex) {
                            log.Error("Unexpected folder in Uprades " + fol + " : " + ex.Message);
                        }
                    }

                }
                if(_upgrades.Count>0)
                    _upgrades.Sort();
            }
        }


        public UpgradeDetail isNewVersionDownloaded(WSClient.TigerSoftwareType type, Version current) {
            // Rescans the disk first so packages added or removed since the last scan are seen.
            ReadUpgradesFolders();
            return GetNewVersion(type,current);
        }


        /// <summary>
        /// Only perform in a background thread
        /// </summary>
        public void CheckNewVersionAvailableOnWeb() {
            ReadUpgradesFolders();
            Thread t = new Thread(CheckWeb);
            t.Name = "Check Web CubPC Update";
            t.Start();
        }

        void CheckWeb() {

            CheckWeb(WSClient.TigerSoftwareType.TigerCubPC);
			CheckWeb(WSClient.TigerSoftwareType.TigerCubFirmware);
			CheckWeb(WSClient.TigerSoftwareType.TigerCubDock);

        }


        void CheckWeb(WSClient.TigerSoftwareType filetype) {

            WSClient cli = new WSClient();
            // Each type is checked in its own try, so a failed call for one type does not stop the
            // next.
            try {
                var response = cli.CheckSoftwareUpdate((int)filetype);

                XmlDocument xmlResponse = new XmlDocument();
                // Turns off resolving external DTDs and entities while parsing the service reply.
                xmlResponse.XmlResolver = null;

                xmlResponse.LoadXml(response.OuterXml);

                string result = xmlResponse.SelectSingleNode("/methodResponse/methodResult").InnerText;

                if (result.StartsWith("OK")) {
                    string version = xmlResponse.SelectSingleNode("/methodResponse/Software/ReleaseNo").InnerText;
                    string url = xmlResponse.SelectSingleNode("/methodResponse/Software/PathToRelease").InnerText;
                    string notes = xmlResponse.SelectSingleNode("/methodResponse/Software/ReleaseNotes").InnerText;
                    string soft = xmlResponse.SelectSingleNode("/methodResponse/Software/SoftwareType").InnerText;
                    Version newversion = new Version(version);
                    UpgradeDetail downloadedversion;
                    // Only an exact version match counts as already downloaded: with 1.5 on disk
                    // and 2.0 offered, the download starts.
                    lock (_synclock) downloadedversion = _upgrades.Find(d => d.UpgradeType == filetype && d.version == newversion);
                    if (downloadedversion == null) {
                        StartDownload(url, notes, newversion, filetype);
                    }

                } else {
                    
                    log.Error("Bad web response "+result);
                }
            }
            catch (Exception ex) {
                log.Error("Web exception",ex);
            }
            
        }

        void StartDownload(string url, string notes, Version vers, WSClient.TigerSoftwareType type) {

            WebClient cl = new WebClient();
            cl.DownloadFileCompleted += new AsyncCompletedEventHandler(cl_DownloadFileCompleted);
            Uri uri = new Uri(url);
            string path = Path.GetFileName(url);
            // Builds the same <type>/<version> layout the scan reads, such as TigerCubPC/2.0 for
            // version 2.0, and the notes go beside the zip where ReadReleaseNotes looks.
            string folder = Path.Combine(Configuration.Folders.UpdatesFolder, type.ToString());
            folder = Path.Combine(folder, vers.ToString());
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            StreamWriter w = new StreamWriter(Path.Combine(folder, "releasenotes.txt"),false,Encoding.UTF8);
            w.Write(notes);
            w.Flush();
            w.Close();
            string localfile = Path.Combine(folder, path);
            // A leftover file from an earlier attempt is removed before the new download.
            if (File.Exists(localfile))
                File.Delete(localfile);

            log.Debug("Start download " + path);
            UpgradeDetail d = new UpgradeDetail();
            d.ReleaseNotes = notes;
            d.FileVersion = vers.ToString();
            d.ZipName = localfile;
            d.UpgradeType = type;
            // Returns at once; the detail rides along as user state and comes back in
            // cl_DownloadFileCompleted.
            cl.DownloadFileAsync(uri,localfile,d);
            
        }

        void cl_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e) {
            if (e.Cancelled) {
                log.Error("Download cancelled");
                return;
            }
            if (e.Error != null) {
                log.Error("Download failed", e.Error);
                // Only the zip is removed; the folder and notes stay, and the scan skips a folder
                // that has no zip.
                File.Delete((e.UserState as UpgradeDetail).ZipName);
                return;
            }
            lock (_synclock) {
                _upgrades.Add(e.UserState as UpgradeDetail);
            }
            // Raised outside the lock, after the list already holds the new detail.
            OnNewVersionDownloadedEvent(e.UserState as UpgradeDetail);
        }

        public delegate void NewVersionDownloadedEventHandler(UpgradeDetail detail);


        

        public event NewVersionDownloadedEventHandler NewVersionDownloadedEvent;

        private void OnNewVersionDownloadedEvent(UpgradeDetail detail) {
            if (NewVersionDownloadedEvent != null)
                NewVersionDownloadedEvent(detail);
        }

    }
}
