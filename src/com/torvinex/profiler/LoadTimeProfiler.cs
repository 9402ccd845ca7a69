/*
 * Keeps named timers in one static table and accumulates, per name, how long each start/end pair
 * took and how allocated memory changed. Callers bracket work with a Start…Record and the matching
 * End…Record under the same name; the first start of a name creates its record, and later starts
 * reuse it. Each completed measurement is dispatched as a "LoadTimeSample" message and, for
 * analytic records, also handed to AnalyticsDelegate. Debug records are taken only on the thread
 * that first touched the class, and deep records only while the persisted DeepProfilingEnabled
 * flag is on. GetLoadTimesReport turns the table into text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace com.torvinex.profiler
{
    public class LoadTimeProfiler
    {
        private const string SEPARATOR = "\t";

        /// <summary>
        /// Aggregates every completed measurement under one name; it times one interval at a time,
        /// and a Start while one is running is ignored rather than restarting the clock.
        /// </summary>
        private class PerformanceRecord
        {
            public string Name;
            public DateTime StartTime;
            /// <summary>
            /// Times are milliseconds; memory values are bytes from
            /// Profiler.GetTotalAllocatedMemory, held as float.
            /// </summary>
            public float FirstTimeTaken;
            public float MaxTimeTaken;
            public float FirstTimeMem;
            public float TotalTimeTaken;
            public float MaxMem;
            public float MaxMemIncrease;
            public int Count;
            /// <summary>
            /// Skips three frames when the record is created, so the trace begins near the code
            /// that asked for the timer; it is captured only for the first start of this name.
            /// </summary>
            public StackTrace StackTrace;

            public bool SendToAnalytics;

            private float startMem;
            private bool inprogress = false;

            public PerformanceRecord(string name)
            {
                Name = name;
                StackTrace = new StackTrace(3);
            }

            /// <summary>
            /// A second Start before End is ignored, so nested starts of the same name measure from
            /// the outermost start.
            /// </summary>
            public void Start()
            {
                if (!inprogress)
                {
                    inprogress = true;
                    StartTime = DateTime.Now;
                    startMem = Profiler.GetTotalAllocatedMemory();
                }
            }

            /// <summary>
            /// Discards the running interval without touching any totals; the next End then does
            /// nothing.
            /// </summary>
            public void Cancel()
            {
                inprogress = false;
            }

            /// <summary>
            /// Does nothing when no interval is running, so an End without a Start, or a repeated
            /// End, counts nothing.
            /// </summary>
            public void End()
            {
                if (inprogress)
                {
                    inprogress = false;
                    TimeSpan diff = DateTime.Now - StartTime;

                    float timeTaken = (float)diff.TotalMilliseconds;
                    uint mem = Profiler.GetTotalAllocatedMemory();

                    // Only the first completed sample sets FirstTimeTaken and FirstTimeMem; later
                    // samples feed only the maxima and the running total.
                    if (Count == 0)
                    {
                        FirstTimeTaken = timeTaken;
                        // This is total allocated memory after the first sample, not the growth
                        // during it.
                        FirstTimeMem = mem;
                    }

                    // Growth is negative when memory was freed during the interval; MaxMemIncrease
                    // starts at zero, so, for example, 10 MB at start and 8 MB at end gives -2 MB
                    // and leaves the maximum at 0.
                    float memIncrease = (float)mem - startMem;

                    MaxMem = Mathf.Max(MaxMem, mem);
                    MaxTimeTaken = Mathf.Max(MaxTimeTaken, timeTaken);
                    MaxMemIncrease = Mathf.Max(MaxMemIncrease, memIncrease);
                    TotalTimeTaken += timeTaken;
                    Count++;

                    // send it to the dispatcher after measured
                    ProfilerMessageDispatcher.Dispatch("LoadTimeSample", new Dictionary<string, object> {
                        	{ "name", Name },
                        	{ "duration", timeTaken },
                    });


                    // SendToAnalytics stays set once StartAnalyticRecord marks the record, so
                    // later debug starts of the same name are forwarded as well.
                    if (SendToAnalytics && AnalyticsDelegate != null)
                    {
                        AnalyticsDelegate(Name, timeTaken);
                    }
                }
            }
        }

        /// <summary>
        /// Read from PlayerPrefs as 1 or 0 on first use and cached; the setter writes both the
        /// cache and PlayerPrefs.
        /// </summary>
        public static bool DeepProfilingEnabled
        {
            get
            {
                if (!_deepProfilingEnabled.HasValue)
                {
                    _deepProfilingEnabled = PlayerPrefs.GetInt("com.torvinex.profiler.LoadTimeProfiler.DeepProfilingEnabled", 0) == 1 ? true : false;
                }

                return _deepProfilingEnabled.Value;
            }
            set
            {
                _deepProfilingEnabled = value;
                PlayerPrefs.SetInt("com.torvinex.profiler.LoadTimeProfiler.DeepProfilingEnabled", value ? 1 : 0);
            }
        }

        /// <summary>
        /// Runs on the first access to the class and records that thread as the only one the debug
        /// methods accept.
        /// </summary>
        static LoadTimeProfiler()
        {
            _deepProfilingEnabled = null;
            NameToRecord = new Dictionary<string, PerformanceRecord>();
            mainThread = Thread.CurrentThread;
        }

        /// <summary>
        /// With firstTimeOnly set and the name already known, nothing is started and the record is
        /// not marked. Unlike the debug variants, no thread check is made.
        /// </summary>
        public static void StartAnalyticRecord(string name, bool firstTimeOnly = false)
        {
            PerformanceRecord record = StartRecord(name, firstTimeOnly);
            if (null != record)
            {
                record.SendToAnalytics = true;
            }
        }

        /// <summary>
        /// Also stops a timer started by StartDebugRecord under the same name, since both share one
        /// table.
        /// </summary>
        public static void EndAnalyticRecord(string name)
        {
            if (NameToRecord.ContainsKey(name))
            {
                NameToRecord[name].End();
            }
        }


        public static void StartDebugRecord(string name, bool firstTimeOnly = false)
        {
            // Calls from any other thread return silently, so debug timers are only created or
            // touched from mainThread.
            if (System.Threading.Thread.CurrentThread != mainThread) return;
            StartRecord(name, firstTimeOnly);
        }

        public static void EndDebugRecord(string name, bool firstTimeOnly = false)
        {
            if (System.Threading.Thread.CurrentThread != mainThread) return;
            PerformanceRecord record;
            if (NameToRecord.TryGetValue(name, out record))
            {
                record.End();
            }
        }

        /// <summary>
        /// A no-op unless deep profiling is on; turning the flag off between a start and its end
        /// skips the End, leaving the interval open until a later End.
        /// </summary>
        public static void StartDeepDebugRecord(string name, bool firstTimeOnly = false)
        {
            if (!DeepProfilingEnabled)
                return;

            StartDebugRecord(name, firstTimeOnly);
        }

        public static void EndDeepDebugRecord(string name)
        {
            if (!DeepProfilingEnabled)
                return;

            EndDebugRecord(name);
        }

        /// <summary>
        /// Returns null only when firstTimeOnly is set and the name already has a record; otherwise
        /// it starts and returns the new or existing record.
        /// </summary>
        private static PerformanceRecord StartRecord(string name, bool firstTimeOnly)
        {
            PerformanceRecord record = null;
            if (NameToRecord.ContainsKey(name))
            {
                if (firstTimeOnly)
                {
                    return null;
                }

                record = NameToRecord[name];
            }
            else
            {
                record = new PerformanceRecord(name);
                NameToRecord[name] = record;
            }

            record.Start();
            return record;
        }

        /// <summary>
        /// Removes every record, running ones included, along with their stack traces and analytics
        /// flags.
        /// </summary>
        public static void ClearRecords()
        {
            NameToRecord.Clear();
        }

        /// <summary>
        /// Unknown names are ignored; totals gathered so far are kept.
        /// </summary>
        public static void CancelTimer(string name)
        {
            if (NameToRecord.ContainsKey(name))
            {
                NameToRecord[name].Cancel();
            }
        }

        /// <summary>
        /// Lists records in dictionary enumeration order, each under the last segment of its name.
        /// </summary>
        public static string GetLoadTimesReport(bool tabbed = false)
        {
            StringBuilder sb = new StringBuilder();
            float totalLoadTime = 0;
            float maxMem = 0;
            if (tabbed) sb.AppendLine("GetLoadTimesReport" + SEPARATOR + "max" + SEPARATOR + "total" + SEPARATOR + "average" + SEPARATOR + "count" + SEPARATOR + "mem" + SEPARATOR + "stack");
            else sb.AppendLine("GetLoadTimesReport START");

            foreach (KeyValuePair<string, PerformanceRecord> item in NameToRecord)
            {
                PerformanceRecord record = item.Value;

                string name = record.Name;
                int nameIndex = name.LastIndexOf("/");
                // A slash at index 0 is not trimmed: "a/b/load" prints "load", while "/load" stays
                // "/load".
                if (nameIndex > 0) name = name.Substring(nameIndex + 1);

                // A record started but never ended has Count 0 and a total of 0, so its average is
                // NaN.
                float average = record.TotalTimeTaken / (float)record.Count;
                string stackTrace = string.Empty;
                if (record.StackTrace != null)
                {
                    foreach (StackFrame frame in record.StackTrace.GetFrames())
                    {
                        MethodBase methodInfo = frame.GetMethod();
                        stackTrace += methodInfo.DeclaringType.Name + ":" + methodInfo.Name + "|";
                    }
                }

                // 1048576 is bytes per MB, so 52428800 bytes prints as 50.0; this column shows
                // memory after the first sample.
                float firstTimeInMb = (float)(record.FirstTimeMem / 1048576.0f);
                string firstTimeMem = firstTimeInMb.ToString("0.0");

                if (tabbed) sb.AppendLine(name + SEPARATOR + Mathf.Round(record.MaxTimeTaken) + SEPARATOR + Mathf.Round(record.TotalTimeTaken) +  SEPARATOR + Mathf.Round(average) + SEPARATOR + record.Count + SEPARATOR + firstTimeMem +  SEPARATOR + stackTrace);
                else sb.AppendLine(name + " -> " + Mathf.Round(record.MaxTimeTaken) + "ms" + "  |  " + "total:" + Mathf.Round(record.TotalTimeTaken) + " | " + Mathf.Round(average) + record.Count + " | " + "mem:" + firstTimeMem + "MB | " + stackTrace);

                // Times of every record are summed, so overlapping timers with different names are
                // counted more than once.
                totalLoadTime += record.TotalTimeTaken;
                maxMem = Mathf.Max(maxMem, record.MaxMem);
            }

            float endMaxMemTakenInMb = (float)(maxMem / 1048576.0f);
            string endMaxMem = (endMaxMemTakenInMb).ToString("0.0");

            if (tabbed) sb.AppendLine("Total load time" + SEPARATOR + totalLoadTime.ToString("0"));
            else sb.AppendLine("GetLoadTimesReport ENDED. total load time: " + totalLoadTime.ToString("0") + "ms. " + "maxMem: " + endMaxMem + "MB.");
            // The tabbed form puts the peak memory on its own row, while the plain form includes
            // it in the closing line.
            if (tabbed) sb.AppendLine("Max mem" + SEPARATOR + endMaxMem);

            return sb.ToString();
        }

        /// <summary>
        /// Receives the name and duration in milliseconds of each completed sample from an
        /// analytics-marked record; null turns forwarding off.
        /// </summary>
        public static Action<string, float> AnalyticsDelegate = null;

        private static bool? _deepProfilingEnabled = null;
        /// <summary>
        /// The table has no locking; of the methods here, only the debug ones limit themselves to
        /// mainThread.
        /// </summary>
        private static Dictionary<string, PerformanceRecord> NameToRecord = new Dictionary<string, PerformanceRecord>();
        private static Thread mainThread;
    }
}
