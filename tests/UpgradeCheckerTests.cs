/*
 * Checks how UpgradeChecker picks a package already downloaded under Folders.Updates, which lays
 * packages out as <software type name>/<version>/ folders holding a zip and releasenotes.txt. Each
 * test points Folders.Updates at its own temporary folder, and Dispose puts the old value back and
 * deletes that folder.
 */
using System;
using System.IO;
using Configuration;
using Upgrade;
using Xunit;

namespace TigerCubPC.Tests
{
    public class UpgradeCheckerTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "updtest" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initialisers run before the constructor body, so this holds the value from before
        /// the redirect.
        /// </summary>
        readonly string _saved = Folders.Updates;

        public UpgradeCheckerTests()
        {
            Folders.Updates = _dir;
        }

        public void Dispose()
        {
            Folders.Updates = _saved;
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void NewestDownloadedPackageNewerThanCurrentIsFound()
        {
            foreach (string version in new[] { "1.2.0.0", "1.1.5.0" })
            {
                string folder = Path.Combine(_dir, WSClient.TigerSoftwareType.TigerCubFirmware.ToString(), version);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "cub.zip"), "");
                File.WriteAllText(Path.Combine(folder, "releasenotes.txt"), "Fixes " + version);
            }
            // A folder named after no software type sits beside the real one, and the lookup must
            // still work.
            Directory.CreateDirectory(Path.Combine(_dir, "NotAType"));

            UpgradeChecker chk = UpgradeChecker.GetChecker();
            // The instrument asks under its own name for the type the checker downloads.
            UpgradeDetail d = chk.isNewVersionDownloaded(WSClient.TigerSoftwareType.PPMPro, new Version(1, 1));

            Assert.NotNull(d);
            Assert.Equal(new Version(1, 2, 0, 0), d.version);
            Assert.Equal("Fixes 1.2.0.0", d.ReleaseNotes);
            // A current version equal to the newest package gives null, so only a strictly newer
            // package is offered.
            Assert.Null(chk.isNewVersionDownloaded(WSClient.TigerSoftwareType.PPMPro, new Version(1, 2, 0, 0)));
            // No folder exists for the dock's type, so nothing is found for it.
            Assert.Null(chk.isNewVersionDownloaded(WSClient.TigerSoftwareType.TigerCubDock, new Version(1, 0)));
        }
    }
}
