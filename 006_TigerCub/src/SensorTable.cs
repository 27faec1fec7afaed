/*
 * Loads the known sensors on the first read of Instance and keeps that one table for the whole
 * process. The constructor skips the header and blank lines and turns each other line into a
 * SensorTableLine. Any exception is logged and stops the reading, so Table keeps only the lines
 * parsed before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Configuration;
using log4net;

namespace TigerCub
{
    /// <summary>
    /// The sensors the program knows, read once from Folders.SensorsFile (a CSV file with a
    /// header line, then one SensorTableLine a line).
    /// </summary>
    public class SensorTable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SensorTable));
        private static readonly object _lock = new object();
        private static SensorTable _instance;

        public static SensorTable Instance
        {
            get
            {
                // The lock makes only one thread build the table when several read Instance at
                // once.
                lock (_lock)
                {
                    if (_instance == null)
                        _instance = new SensorTable(Folders.SensorsFile);
                    return _instance;
                }
            }
        }

        public List<SensorTableLine> Table { get; private set; }

        private SensorTable(string filename)
        {
            Table = new List<SensorTableLine>();
            try
            {
                string[] lines = File.ReadAllLines(filename);
                for (int i = 1; i < lines.Length; i++)
                {
                    if (lines[i].Trim().Length > 0)
                        Table.Add(new SensorTableLine(lines[i]));
                }
            }
            catch (Exception e)
            {
                // A failed load is not retried: Instance keeps returning this partial or empty
                // table.
                log.Error("Problem reading sensor table " + filename + ": " + e.Message);
            }
        }
    }
}
