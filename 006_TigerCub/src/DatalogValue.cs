using System;

namespace TigerCub
{
    /// <summary>
    /// One reading: its time and its value in the sensor's units. The instrument stores readings
    /// in tenths, or in thousandths when it has PPB resolution (see DatalogRun).
    /// </summary>
    public class DatalogValue
    {
        public DateTime Time { get; private set; }
        public double Value { get; private set; }

        public DatalogValue(DateTime time, double raw) : this(time, raw, false)
        {
        }

        public DatalogValue(DateTime time, double raw, bool ppb)
        {
            Time = time;
            Value = raw / (ppb ? 1000.0 : 10.0);
        }
    }
}
