using System;
using System.Collections.Generic;
using System.IO;
using Utilities;

namespace TigerCub
{
    /// <summary>
    /// One run, or one bump test, of an instrument's datalog.
    ///
    /// The datalog is stored from EEPROM_STORESTART (0x400) in 64-byte records, all values
    /// little-endian:
    ///
    /// Start record, one at the head of each run:
    ///   0   u16   0xFFFE starts a run, 0xFFFC starts a bump test
    ///   2   u16   0xFFFF, unused
    ///   4   u32   start time, seconds since 2010-01-01 00:00 (the instrument's clock)
    ///   8   56    0xFF, unused
    ///
    /// Data records, following their start record:
    ///   0   u16   number of readings held, 1 to 30
    ///   2   u16   0xFFFF, unused
    ///   4   30 x u16 readings, oldest first, one each logging interval (the configuration's
    ///             LogInterval); the first reading is taken at the start time. A reading is in
    ///             tenths of a ppm, or in thousandths (ppb) when the instrument has PPB resolution
    ///             (Sensitivity bit 0). Unused reading slots are 0xFFFF.
    ///   A data record holding fewer than 30 readings is the last of its run.
    ///
    /// Erased records are 0xFF throughout; the log ends at the first erased record that sits on a
    /// 1024-byte boundary.
    /// </summary>
    public class DatalogRun : IComparable<DatalogRun>
    {
        public const UInt16 RunStart = 0xFFFE;
        public const UInt16 BumpStart = 0xFFFC;
        public const int RecordSize = 64;
        public const int ReadingsPerRecord = 30;

        /// <summary>
        /// Runs split by a power cycle are joined when the later one starts within this time of
        /// the reading that was due next in the earlier one.
        /// </summary>
        private static readonly TimeSpan MergeGap = new TimeSpan(0, 1, 0);

        public List<DatalogValue> Values { get; private set; }
        public DatalogValue Maximum { get; private set; }
        public DatalogValue Minimum { get; private set; }
        public DateTime StartTime { get; private set; }
        /// <summary>
        /// Logging interval in seconds
        /// </summary>
        public int Interval { get; private set; }
        public bool IsBumpTest { get; private set; }
        /// <summary>
        /// Set once the run can take no more data records
        /// </summary>
        public bool End { get; set; }
        public double Stel { get; private set; }
        public double Twa { get; private set; }

        public DateTime EndTime
        {
            get
            {
                if (Values.Count == 0)
                    return StartTime;
                return Values[Values.Count - 1].Time;
            }
        }

        private DatalogRun(DateTime start, int interval, bool bump)
        {
            Values = new List<DatalogValue>();
            StartTime = start;
            Interval = interval;
            IsBumpTest = bump;
        }

        /// <summary>
        /// Begins a run from a start record; returns null when the record is not one.
        /// </summary>
        public static DatalogRun Start(byte[] record, int interval, bool ppb)
        {
            UInt16 event_type = BitConverter.ToUInt16(record, 0);
            if (event_type != RunStart && event_type != BumpStart)
                return null;

            UInt32 seconds = BitConverter.ToUInt32(record, 4);
            DateTime start = new DateTime(2010, 1, 1, 0, 0, 0).Add(new TimeSpan((Int64)seconds * 10000000));

            // An interval below one second would put every reading at the same time.
            return new DatalogRun(start, interval < 1 ? 1 : interval, event_type == BumpStart);
        }

        /// <summary>
        /// Adds the readings of a data record. Returns false, leaving the run unchanged, when the
        /// record is not a data record.
        /// </summary>
        public bool AddData(byte[] record, bool ppb)
        {
            UInt16 count = BitConverter.ToUInt16(record, 0);
            if (count == 0 || count > ReadingsPerRecord)
                return false;

            for (int i = 0; i < count; i++)
            {
                UInt16 raw = BitConverter.ToUInt16(record, 4 + 2 * i);
                DateTime time = StartTime.AddSeconds((double)Values.Count * Interval);
                Add(new DatalogValue(time, raw, ppb));
            }

            if (count < ReadingsPerRecord)
                End = true;

            return true;
        }

        private void Add(DatalogValue value)
        {
            Values.Add(value);
            if (Maximum == null || value.Value > Maximum.Value)
                Maximum = value;
            if (Minimum == null || value.Value < Minimum.Value)
                Minimum = value;
        }

        /// <summary>
        /// STEL is the average over the last period of the run (15 minutes by default).
        /// </summary>
        public void ComputeStel(TimeSpan period)
        {
            Stel = Average(period);
        }

        /// <summary>
        /// TWA is the average over the last period of the run (8 hours by default).
        /// </summary>
        public void ComputeTwa(TimeSpan period)
        {
            Twa = Average(period);
        }

        /// <summary>
        /// Each reading stands for one interval of exposure; time in the period without readings
        /// counts as no exposure. For example 15 readings of 10 ppm at 60 s average 10 ppm over 15
        /// minutes, and 1.25 ppm over 2 hours.
        /// </summary>
        private double Average(TimeSpan period)
        {
            if (Values.Count == 0 || period.TotalSeconds <= 0)
                return 0;

            DateTime from = EndTime - period;
            double sum = 0;
            foreach (DatalogValue v in Values)
            {
                if (v.Time > from)
                    sum += v.Value;
            }
            return sum * Interval / period.TotalSeconds;
        }

        /// <summary>
        /// True if the later run continues this one after a power cycle.
        /// </summary>
        public bool CanMerge(DatalogRun later)
        {
            if (IsBumpTest || later.IsBumpTest || Interval != later.Interval || Values.Count == 0)
                return false;

            DateTime due = EndTime.AddSeconds(Interval);
            return later.StartTime >= EndTime && later.StartTime - due <= MergeGap;
        }

        public void Merge(DatalogRun later)
        {
            foreach (DatalogValue v in later.Values)
            {
                Add(v);
            }
            End = later.End;
        }

        /// <summary>
        /// Newest first
        /// </summary>
        public int CompareTo(DatalogRun other)
        {
            return other.StartTime.CompareTo(StartTime);
        }

        public void ExportCSV(StreamWriter tw, bool ppb)
        {
            tw.WriteLine(Language.Language.StartTime + "," + StringUtils.GetExportableValue(StringUtils.FormatDateTime(StartTime)));
            tw.WriteLine(Language.Language.Interval + "," + StringUtils.GetExportableValue(StringUtils.FormatInterval(Interval)));
            if (Maximum != null)
            {
                tw.WriteLine(Language.Language.Maximum + "," + StringUtils.GetExportableValue(StringUtils.FormatReading(Maximum.Value, ppb)) +
                    "," + StringUtils.GetExportableValue(StringUtils.FormatDateTime(Maximum.Time)));
                tw.WriteLine(Language.Language.Minimum + "," + StringUtils.GetExportableValue(StringUtils.FormatReading(Minimum.Value, ppb)) +
                    "," + StringUtils.GetExportableValue(StringUtils.FormatDateTime(Minimum.Time)));
            }
            tw.WriteLine(Language.Language.STEL + "," + StringUtils.GetExportableValue(StringUtils.FormatReading(Stel, ppb)));
            tw.WriteLine(Language.Language.TWA + "," + StringUtils.GetExportableValue(StringUtils.FormatReading(Twa, ppb)));
            tw.WriteLine(Language.Language.Date + "," + Language.Language.Time + "," + Language.Language.Value);
            foreach (DatalogValue v in Values)
            {
                tw.WriteLine(StringUtils.GetExportableValue(StringUtils.FormatDate(v.Time)) + "," +
                    StringUtils.GetExportableValue(StringUtils.FormatTime(v.Time)) + "," +
                    StringUtils.GetExportableValue(StringUtils.FormatReading(v.Value, ppb)));
            }
            tw.WriteLine(Language.Language.EndOfRun);
        }

        public override string ToString()
        {
            return (IsBumpTest ? Language.Language.BumpTest : Language.Language.Run) + " " + StringUtils.FormatDateTime(StartTime);
        }
    }
}
