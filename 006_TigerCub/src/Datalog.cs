/*
 * Turns a binary log image into a list of DatalogRun objects and provides operations over that
 * list. The image is read as 64-byte records, and the first two bytes of each record give its
 * type. A start record opens a run through DatalogRun.Start (DebugData labels one of the two start
 * types as a bump test). The records after it are fed to that run's AddData until it refuses one,
 * the run ends, or the image runs out. After parsing, callers can merge neighbouring runs, compute
 * STEL and TWA per run, export CSV, or pick the first bump-test or non-bump run in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;

namespace TigerCub
{
    public class Datalog
    {
        static readonly ILog log = LogManager.GetLogger(typeof(Datalog));
        public List<DatalogRun> Runs { get; set; }
        public Datalog()
        {
            Runs = new List<DatalogRun>();
        }

        /// <summary>
        /// Each run computes and keeps its own value; GetLatestStel only reads the run's Stel
        /// property, so this has to run before it.
        /// </summary>
        public void ComputeStel(TimeSpan period)
        {
            foreach (DatalogRun run in Runs)
            {
                run.ComputeStel(period);
            }
        }
        public void ComputeTwa(TimeSpan period)
        {
            foreach (DatalogRun run in Runs)
            {
                run.ComputeTwa(period);
            }
        }
        /// <summary>
        /// Writes one line per start record (its kind, start time and byte offset), stepping
        /// through 64-byte records the same way CreateFromBinary does, and overwrites debugdata.txt
        /// in the given folder.
        /// </summary>
        public static void DebugData(string folder, byte[] data)
        {
            using (StreamWriter w = new StreamWriter(Path.Combine(folder, "debugdata.txt")))
            {
                uint offset = 0;
                do
                {
                    UInt16 event_type = BitConverter.ToUInt16(data, (int)offset);
                    if (event_type == 0xfffe || event_type == 0xfffc)
                    {
                        // The start time is a count of seconds stored four bytes into the record;
                        // multiplying by 10,000,000 turns seconds into 100-nanosecond ticks, so a
                        // stored 3600 gives one hour after the fixed zero time.
                        UInt32 r_time = BitConverter.ToUInt32(data, (int)(offset + 4));
                        DateTime zero_time = new DateTime(2010, 1, 1, 0, 0, 0);
                        TimeSpan t_time = new TimeSpan((Int64)r_time * 10000000);
                        DateTime run_time = zero_time.Add(t_time);

                        w.WriteLine((event_type == 0xfffc ? " Bump " : "Run " ) +" start @ " + run_time + " @ offset "+ offset);
                    }
                    else if (event_type == 0xffff)
                    {
                        if ((offset & 0x3ff) == 0)
                            break; // gone off the 1024 byte end
                    }
                    offset += 64;
                } while (offset < data.Length);
            }
        }

        /// <summary>
        /// interval and ppb are only passed on to DatalogRun. Parsing stops at the end of the image
        /// or at an end-marker record that sits on a 1024-byte boundary; end markers elsewhere are
        /// skipped like any unknown record.
        /// </summary>
        public static Datalog CreateFromBinary(byte[] data,int interval,bool ppb)
        {
            uint offset = 0;
            Datalog d = new Datalog();
            do
            {
                UInt16 event_type = BitConverter.ToUInt16(data, (int)offset);
                if (event_type == 0xfffe || event_type == 0xfffc)
                {
                    byte[] block = new byte[64];
                    Array.Copy(data, offset, block, 0, 64);
                    offset += 64;
                    DatalogRun run = DatalogRun.Start(block,interval,ppb);
                    if (run != null )
                    {
                        if (!run.End)
                        {
                            bool added = false;
                            do
                            {
                                // A record that ends exactly at the end of the data is still
                                // added; the run is closed once no whole record is left.
                                if (offset + 64 <= data.Length)
                                {
                                    Array.Copy(data, offset, block, 0, 64);
                                    // When AddData refuses a record the offset is not advanced, so
                                    // the outer loop examines that same record again, for instance
                                    // as the start of the next run.
                                    added = run.AddData(block, ppb);
                                    if(added)
                                    {
                                        offset += 64;
                                   }
                                }
                                else
                                {
                                    run.End = true;
                                }
                            }
                            while (added && offset < data.Length && !run.End);
                        }
                        // Runs that received no values are dropped.
                        if (run.Values.Count > 0)
                        {
                            d.Runs.Add(run);
                        }
                    }
                }
                else if (event_type == 0xffff)
                {
                    if ((offset & 0x3ff) == 0)
                        break; // gone off the 1024 byte end
                    offset += 64;
                }
                else
                {
                    offset += 64;
                }
            } while (offset < data.Length);
            // Order comes from DatalogRun's own comparison, which MergeRuns and the first-match
            // lookups below rely on.
            d.Runs.Sort();
            return d;
        }

        /// <summary>
        /// Walks neighbouring pairs and lets the later run absorb the earlier one when CanMerge
        /// allows it, so a chain of mergeable runs collapses into its last member.
        /// </summary>
        public void MergeRuns()
        {
            for (int index = 0; index < (Runs.Count - 1); index++)
            {
                DatalogRun run1 = Runs[index];
                DatalogRun run2 = Runs[index + 1];
                if (run2.CanMerge(run1))
                {
                    log.Debug("Merging run " + run1.StartTime + " with run " + run2.StartTime);
                    run2.Merge(run1);
                    Runs.Remove(run1);
                    // Stepping back keeps the merged run at the same index, so it is tested
                    // against its new neighbour: with A, B, C where B absorbs A, the list becomes
                    // B, C and B is then compared with C.
                    index--;
                }
                else
                {
                    log.Debug("Cannot merge run " + run1.StartTime + " with run " + run2.StartTime);
                }
            }
        }

        public void Clear()
        {
            Runs = new List<DatalogRun>();
        }
        public void ExportCSV(StreamWriter tw, DatalogRun single_run, bool ppb)
        {
            tw.WriteLine(Language.Language.Datalog);
            // The counter advances for every run, filtered or not, so a single exported run keeps
            // its list number; picking the third run writes Run,3.
            int i = 1;
            foreach (DatalogRun r in Runs)
            {
                if (single_run == null || single_run == r)
                {
                    if (r.IsBumpTest)
                    {
                        tw.WriteLine(Language.Language.Run + "," + i + "," + Language.Language.BumpTest);
                    }
                    else
                    {
                        tw.WriteLine(Language.Language.Run + "," + i);
                    }
                    r.ExportCSV(tw, ppb);
                }
                i++;
            }
        }
        public DatalogRun GetLastBumpTest()
        {
            for (int idx = 0; idx < Runs.Count; idx++)
            {
                if (Runs[idx].IsBumpTest) return Runs[idx];
            }
            return null;
        }
        /// <summary>
        /// Reports the Stel of the first non-bump run in list order, or false with zero when the
        /// list is empty or holds only bump tests.
        /// </summary>
        public bool GetLatestStel(out double value )
        {
            for (int idx = 0; idx < Runs.Count; idx++)
            {
                if (!Runs[idx].IsBumpTest)
                {
                    value = Runs[idx].Stel;
                    return true;
                }
            }
            value = 0;
            return false;
        }
        public bool GetLatestTwa(out double value)
        {
            for (int idx = 0; idx < Runs.Count; idx++)
            {
                if (!Runs[idx].IsBumpTest)
                {
                    value = Runs[idx].Twa;
                    return true;
                }
            }
            value = 0;
            return false;
        }
    }

}
