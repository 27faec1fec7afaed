using System;
using System.Data;
using System.Globalization;
using System.IO;
using Configuration;
using log4net;

namespace TigerCub
{
    /// <summary>
    /// Gases a PID can be set for: molecular weight, lamp response factors (relative to
    /// isobutylene; 0 where the lamp gives no response) and exposure limits in ppm (0 where the
    /// standard sets none). Read from a CSV file in Folders.GasTableFile whose header holds the
    /// column names below.
    /// </summary>
    public class Gastable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Gastable));

        public const string GT_COL_Gas_name = "Gas name";
        public const string GT_COL_Molecular_weight = "Molecular weight";
        /// <summary>
        /// Response factor with the 10.0 eV lamp
        /// </summary>
        public const string GT_COL_lamp1 = "Lamp 10.0 eV";
        /// <summary>
        /// Response factor with the 10.6 eV lamp
        /// </summary>
        public const string GT_COL_lamp3 = "Lamp 10.6 eV";
        public const string GT_COL_EH40_STEL_ppm = "EH40 STEL ppm";
        public const string GT_COL_EH40_TWA_ppm = "EH40 TWA ppm";
        public const string GT_COL_NIOSH_STEL_ppm = "NIOSH STEL ppm";
        public const string GT_COL_NIOSH_TWA_ppm = "NIOSH TWA ppm";
        public const string GT_COL_OSHA_STEL_ppm = "OSHA STEL ppm";
        public const string GT_COL_OSHA_TWA_ppm = "OSHA TWA ppm";
        public const string GC_COL_VME_PPM = "VME ppm";
        public const string GC_COL_VLE_PPM = "VLE ppm";
        public const string GC_COL_AGW_PPM = "AGW ppm";

        private static Gastable _english;

        public static Gastable English
        {
            get
            {
                if (_english == null)
                    _english = new Gastable(Path.Combine(Folders.GasTableFile, "Gastable_English.csv"));
                return _english;
            }
        }

        public DataTable DataTable { get; private set; }

        /// <summary>
        /// The gas name is text; every other column is held as float.
        /// </summary>
        private Gastable(string filename)
        {
            DataTable = new DataTable("Gastable");
            try
            {
                string[] lines = File.ReadAllLines(filename);
                string[] names = lines[0].Split(',');
                foreach (string name in names)
                {
                    DataTable.Columns.Add(name.Trim(), name.Trim() == GT_COL_Gas_name ? typeof(string) : typeof(float));
                }
                for (int i = 1; i < lines.Length; i++)
                {
                    if (lines[i].Trim().Length == 0)
                        continue;
                    string[] cols = lines[i].Split(',');
                    DataRow row = DataTable.NewRow();
                    for (int c = 0; c < names.Length && c < cols.Length; c++)
                    {
                        if (DataTable.Columns[c].DataType == typeof(string))
                            row[c] = cols[c].Trim();
                        else
                            row[c] = float.Parse(cols[c].Trim(), CultureInfo.InvariantCulture);
                    }
                    DataTable.Rows.Add(row);
                }
            }
            catch (Exception e)
            {
                log.Error("Problem reading gas table " + filename + ": " + e.Message);
            }
        }
    }
}
