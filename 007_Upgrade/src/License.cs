/*
 * Sends and fetches instrument licence data through WSClient, passing a user name and a salted
 * SHA-1 hex digest of the password instead of the password itself. WriteLicence submits
 * caller-supplied licence XML, while FetchLicence saves the licence text it gets back as
 * Features.isu in the instrument's folder. Both treat a methodResult that begins with "OK" as
 * success and turn any exception into a logged error and a false return.
 */
using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using log4net;
using Configuration;
using Upgrade.MicroWebsite;

namespace Upgrade
{
    public class License
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(License));
        /// <summary>
        /// Hash appends this to every input, and both callers also append it before calling Hash,
        /// so the text digested is the password followed by the salt twice.
        /// </summary>
        private static string _salt = "SALT_PLACEHOLDER";

        public string UserName { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// FetchLicence sends these properties, but WriteLicence ignores them and uses its Login
        /// and Password arguments.
        /// </summary>
        public License()
        {
            UserName = "admin";
            Password = "password";
        }

        /// <summary>
        /// Returns 40 lowercase hex characters, the SHA-1 of the ASCII bytes of the input plus
        /// _salt. The encoder writes one byte per character, replacing non-ASCII characters by its
        /// fallback, so a buffer sized to the string length fits exactly.
        /// </summary>
        private static string Hash(string ToHash)
        {
            System.Text.Encoder utf8Encoder = System.Text.Encoding.ASCII.GetEncoder();

            //Add salt
            ToHash += _salt;

            Byte[] inputBytes = new byte[ToHash.Length];
            utf8Encoder.GetBytes(ToHash.ToCharArray(), 0, ToHash.Length, inputBytes, 0, true); // here i used ASCII

            SHA1 sha = new SHA1CryptoServiceProvider();
            Byte[] hash;
            hash = sha.ComputeHash(inputBytes);

            String output = BitConverter.ToString(hash).Replace("-", "").ToLower();

            return output;
        }


        public bool WriteLicence(string Login, string Password, XmlDocument licenceData, string serialnumber)
        {
            try
            {
                WSClient w = new WSClient();

                string pass = Hash(Password + _salt);
                XmlNode result = w.CreateLicence(Login, pass, serialnumber, licenceData.DocumentElement);

                XmlDocument resDoc = new XmlDocument();
                resDoc.LoadXml(result.OuterXml);

                // If the reply lacks this node, reading InnerText throws, and the catch turns that
                // into false.
                string returnValue = resDoc.SelectSingleNode("/methodResponse/methodResult").InnerText;

                if (returnValue.StartsWith("OK"))
                    return true;
            }
            catch (Exception ex)
            {
                log.Error("Exception writing licence for " + serialnumber + ": " + ex.Message);
            }

            return false;
        }

        public bool FetchLicence(string serialnumber)
        {
            try
            {
                WSClient w = new WSClient();

                string pass = Hash(Password + _salt);
                XmlNode result = w.GetLicence(UserName, pass, serialnumber);

                XmlDocument resDoc = new XmlDocument();
                resDoc.LoadXml(result.OuterXml);

                string returnValue = resDoc.SelectSingleNode("/methodResponse/methodResult").InnerText;

                if (returnValue.StartsWith("OK"))
                {
                    string licenceFile = resDoc.SelectSingleNode("/methodResponse/licence/file").InnerText;
                    // Passing false to StreamWriter overwrites any existing file instead of
                    // appending to it.
                    string licenceFilename = Path.Combine(Folders.InstrumentFolder(serialnumber), "Features.isu");

                    StreamWriter sw = new StreamWriter(licenceFilename, false);
                    sw.Write(licenceFile);
                    sw.Flush();
                    sw.Close();
                    return true;
                }
                else
                    log.Debug("Failed to get licence for " + serialnumber);
            }
            catch (Exception ex)
            {
                log.Error("Exception fetching licence for " + serialnumber + ": " + ex.Message);
            }

            return false;
        }
    }
}
