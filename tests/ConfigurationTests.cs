/*
 * Checks the configuration helpers against files in a fresh temp folder: INI reading and writing,
 * preferences stored in the options file, raw struct serialization read back at an offset, and
 * refusal of a licence whose hash does not match. xUnit makes a new instance for each test, so the
 * constructor points the static Folders.OptionsIniFile into that test's folder, and Dispose
 * restores the earlier path and deletes the folder.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Configuration;
using Xunit;

namespace TigerCubPC.Tests
{
    public class ConfigurationTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "cfgtest" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the path in force
        /// before the constructor replaces it.
        /// </summary>
        readonly string _savedIni = Folders.OptionsIniFile;

        public ConfigurationTests()
        {
            Directory.CreateDirectory(_dir);
            Folders.OptionsIniFile = Path.Combine(_dir, "options.ini");
        }

        public void Dispose()
        {
            Folders.OptionsIniFile = _savedIni;
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void IniFileReadsAndWritesSectionsKeysAndDefaults()
        {
            string ini = Folders.OptionsIniFile;
            File.WriteAllText(ini, "; comment\n[Help]\nManual = manual.pdf\n\n[Servers]\nLicence=http://a/\n");

            // Section and key names match regardless of case: "help" and "MANUAL" find the Manual
            // key of [Help].
            Assert.Equal("manual.pdf", IniFile.IniReadString(ini, "help", "MANUAL", "x"));
            Assert.Equal("none", IniFile.IniReadString(ini, "Help", "Missing", "none"));
            Assert.Equal("none", IniFile.IniReadString(ini, "Nowhere", "Manual", "none"));

            // The three writes replace a value, add a key to an existing section and add a new
            // section; the reads below show the untouched Manual key survives them.
            IniFile.IniWriteString(ini, "Servers", "Licence", "http://b/");
            IniFile.IniWriteString(ini, "Help", "SupportEmail", "s@x");
            IniFile.IniWriteString(ini, "Language", "Override", "Auto");

            Assert.Equal("http://b/", IniFile.IniReadString(ini, "Servers", "Licence", ""));
            Assert.Equal("s@x", IniFile.IniReadString(ini, "Help", "SupportEmail", ""));
            Assert.Equal("manual.pdf", IniFile.IniReadString(ini, "Help", "Manual", ""));
            Assert.Equal("Auto", IniFile.IniReadString(ini, "Language", "Override", ""));
            // A file that does not exist yields the default instead of an error.
            Assert.Equal("default", IniFile.IniReadString(Path.Combine(_dir, "absent.ini"), "A", "B", "default"));
        }

        [Fact]
        public void PreferenceIsWrittenToOptionsFileAndReadBack()
        {
            Preferences.Set(Preferences.BumpTestTime, 45);
            Preferences.Set(Preferences.ExportCSV, true);

            Assert.Equal(45, Preferences.GetInt(Preferences.BumpTestTime, 0));
            Assert.True(Preferences.GetBool(Preferences.ExportCSV, false));
            // Reads the raw INI entry to show that Set stores the integer as text under
            // [Preferences], keyed by the preference's name.
            Assert.Equal("45", IniFile.IniReadString(Folders.OptionsIniFile, "Preferences", "BumpTestTime", ""));
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Pair { public byte A; public ushort B; }

        [Fact]
        public void StructureIsReadBackFromItsPositionInALargerBuffer()
        {
            byte[] raw = Utils.RawSerialize(new Pair { A = 7, B = 0x1234 });
            // 2 leading bytes, the 3 struct bytes and 1 trailing byte: 6 bytes in all.
            byte[] buffer = new byte[2 + raw.Length + 1];
            raw.CopyTo(buffer, 2);

            var got = (Pair)Utils.RawDeserialize(buffer, 2, typeof(Pair));
            Assert.Equal(7, got.A);
            Assert.Equal(0x1234, got.B);
            // From offset 4 only 2 of the 3 needed bytes remain, so RawDeserialize returns null
            // rather than reading past the end.
            Assert.Null(Utils.RawDeserialize(buffer, 2 + 2, typeof(Pair)));
        }

        [Fact]
        public void LicenceFileWithWrongHashIsRefused()
        {
            string file = Path.Combine(_dir, "licence.isu");
            File.WriteAllText(file, "LicenceHolder=1234\nLicenceHoldersName=Someone\nWhenCreated=01/01/2020\n" +
                "Feature=LocalConfig|Local configuration|1|01/01/2099\nHash=0123456789abcdef\n");

            SoftwareLicence.Instance.LoadFromFile("", file);

            // With a hash that does not match, the licence is not valid, and the feature it lists
            // is still reported disabled.
            Assert.False(SoftwareLicence.Instance.Valid());
            Assert.False(SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.LocalConfig));
        }
    }
}
