/*
 * Builds a SOAP client for the licence and update service and forwards licence and latest-version
 * queries to it. Each public method first calls GetWebService, which reads the server URL from the
 * options ini file and creates a new client with a basic HTTP binding, so a changed URL takes
 * effect on the next call. Each method returns the XML element from the service as an XmlNode, and
 * exceptions from the call reach the caller.
 */
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Upgrade.MicroWebsite;

namespace Upgrade
{
    public class WSClient
    {
        private T1WSSoapClient _T1WS = null;
        private string optionsFilePath;

        /// <summary>
        /// Values from 129 up are the base value plus 128; for example, TigerPCBeta 129 is 128 plus
        /// TigerPC 1. Cub, PPMPro and DotCubDockBin are aliases that share the values 3, 4 and 7.
        /// </summary>
        public enum TigerSoftwareType
        {
            Blank = 0,
            TigerPC = 1,
            TigerFirmware = 2,
            TigerCubPC = 3,
            TigerCubFirmware = 4,
            FirstcheckPC = 5,
            FirstcheckFirmware = 6,
            TigerCubDock = 7,
            Cub = TigerCubPC,
            PPMPro = TigerCubFirmware,
            DotCubDockBin = TigerCubDock,
            TigerPCBeta = 129,
            TigerFirmwareBeta = 130,
            TigerCubPCBeta = 131,
            TigerCubFirmwareBeta = 132,
            FirstcheckPCBeta = 133,
            FirstcheckFirmwareBeta = 134,
            TigerCubDockBeta = 135
        }

        public WSClient()
        {
            string executableFaultyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

            executableFaultyPath = System.IO.Path.GetDirectoryName(executableFaultyPath);
            optionsFilePath = System.IO.Path.Combine(executableFaultyPath, "options.ini");
        }

        private T1WSSoapClient GetWebService()
        {
            // The last argument is the URL used when the Servers section has no Licence entry.
            string serverURL = Configuration.IniFile.IniReadString(Configuration.Folders.OptionsIniFile, "Servers", "Licence", "http://service.vendor.example/T1WS/T1WS.asmx");

            _T1WS = new T1WSSoapClient(new BasicHttpBinding(), new EndpointAddress(serverURL));
            return _T1WS;
        }

        // SOAP Client Proxies
        public XmlNode GetLicence(string username, string password, string serialNo)
        {
            // _T1WS is reassigned on every call, so it holds only the most recently created
            // client.
            _T1WS = GetWebService();
            XmlNode result = _T1WS.GetLicence(username, password, serialNo);

            return result;
        }

        public XmlNode CreateLicence(string user, string password, string serial, XmlElement licenceData)
        {
            _T1WS = GetWebService();
            XmlNode result = _T1WS.CreateLicence(user, password, serial, licenceData);

            return result;
        }

        public XmlNode CheckSoftwareUpdate(int type)
        {
            _T1WS = GetWebService();
            XmlNode result = _T1WS.GetLatestSoftware(type);

            return result;
        }

        public XmlNode CheckTigerPCUpdate()
        {
            _T1WS = GetWebService();
            XmlNode result = _T1WS.GetLatestTigerPC();

            return result;
        }

        public XmlNode CheckTigerFirmwareUpdate()
        {
            _T1WS = GetWebService();
            XmlNode result = _T1WS.GetLatestTigerFirmware();

            return result;
        }
    }
}
