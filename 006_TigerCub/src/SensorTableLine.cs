using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TigerCub
{
    /// <summary>
    /// One sensor of the sensor table. An instrument's configuration starts with the 22-byte
    /// sensor config: 20 bytes that identify the sensor, then the units of its first and second
    /// gas.
    /// </summary>
    public class SensorTableLine
    {
        public enum TYPE
        {
            Unknown,
            PID
        }

        /// <summary>
        /// Stored as one byte in the configuration (0x1A) and in the sensor config; an erased
        /// byte reads as UNKNOWN.
        /// </summary>
        public enum UNITS
        {
            [Description("ppm")]
            PPM = 0,
            [Description("mg/m³")]
            MGM3 = 1,
            [Description("Unknown")]
            UNKNOWN = 0xFF
        }

        public const int IdLength = 20;
        public const int ConfigLength = 22;

        private byte[] _id;

        public string Name { get; private set; }
        public TYPE SensorType { get; private set; }
        public string Gas { get; private set; }
        public string GasName1 { get; private set; }
        public string GasName2 { get; private set; }
        public List<UNITS> AvailableUnits { get; private set; }
        public UNITS SelectedUnits1 { get; set; }
        public UNITS SelectedUnits2 { get; set; }

        /// <summary>
        /// From a line of the table: Name,Type,Gas,GasName1,GasName2,Units,Id, where Units lists
        /// the UNITS names separated by ';' (the first is the default) and Id is the sensor's 20
        /// identifying bytes in hex.
        /// </summary>
        public SensorTableLine(string line)
        {
            string[] cols = line.Split(',');
            if (cols.Length < 7)
                throw new FormatException("Sensor table line needs 7 columns: " + line);

            Name = cols[0].Trim();
            TYPE type;
            SensorType = Enum.TryParse(cols[1].Trim(), true, out type) ? type : TYPE.Unknown;
            Gas = cols[2].Trim();
            GasName1 = cols[3].Trim();
            GasName2 = cols[4].Trim();

            AvailableUnits = new List<UNITS>();
            foreach (string u in cols[5].Split(';'))
            {
                if (u.Trim().Length > 0)
                    AvailableUnits.Add((UNITS)Enum.Parse(typeof(UNITS), u.Trim(), true));
            }
            if (AvailableUnits.Count == 0)
                AvailableUnits.Add(UNITS.PPM);
            SelectedUnits1 = AvailableUnits[0];
            SelectedUnits2 = AvailableUnits[0];

            string hex = cols[6].Trim();
            if (hex.Length > 2 * IdLength || hex.Length % 2 != 0)
                throw new FormatException("Sensor id must be up to " + IdLength + " bytes of hex: " + hex);
            _id = new byte[IdLength];
            for (int i = 0; i < hex.Length / 2; i++)
            {
                _id[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
        }

        /// <summary>
        /// True if the instrument's sensor config identifies this sensor; the units are not
        /// compared.
        /// </summary>
        public bool IsMatch(byte[] config)
        {
            if (config == null || config.Length < IdLength)
                return false;
            for (int i = 0; i < IdLength; i++)
            {
                if (config[i] != _id[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The sensor config to write to an instrument with this sensor and the selected units.
        /// </summary>
        public byte[] GetConfig()
        {
            byte[] config = new byte[ConfigLength];
            Array.Copy(_id, config, IdLength);
            config[IdLength] = (byte)SelectedUnits1;
            config[IdLength + 1] = (byte)SelectedUnits2;
            return config;
        }

        public bool isDual()
        {
            return !String.IsNullOrEmpty(GasName2);
        }

        /// <summary>
        /// A PID measures the gas chosen from the gas table, through its response factor.
        /// </summary>
        public bool isUseGasTable()
        {
            return SensorType == TYPE.PID;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
