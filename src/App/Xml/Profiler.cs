/*
 * Keeps named timing and throughput figures in a static registry of Profiler objects, keyed by
 * trimmed name and created on first use. Enter/Exit (or Start) bracket timed work with a nesting
 * count. AddAmount adds processed amounts and feeds a rate window, RecordSample stores raw values,
 * and per-instance counters and tags hold extra figures. The static methods and the counter, tag
 * and Depth members take a ThreadLock on the registry map; the statistic properties read fields
 * without it. SaveReport writes every profiler to a text file, and CollectReport flattens chosen
 * figures into a name-to-string map.
 */
using App2;
using Concurrency;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace App.Xml
{
    public class Profiler
    {

        /// <summary>
        /// Also the object that every ThreadLock in this class locks on.
        /// </summary>
        private static Dictionary<string, Profiler> profilers = new Dictionary<string, Profiler>();  

        public int Depth
        {
            get
            {
                using (new ThreadLock(profilers, ResourceStrings.akul()))
                {
                    return depth;
                }
            }
            set
            {
                using (new ThreadLock(profilers, ResourceStrings.akul()))
                {
                    depth = value;
                }
            }
        }

        /// <summary>
        /// MinValue means not yet set. firstCalled is set by the first outermost Enter or by
        /// reading RatePerMinute. lastCalled is set each time Exit closes the outermost level.
        /// </summary>
        private DateTime firstCalled = DateTime.MinValue;
        private DateTime lastCalled = DateTime.MinValue;
        private DateTime enterTime = DateTime.MinValue;
        private TimeSpan totalDuration = TimeSpan.Zero;
        /// <summary>
        /// Timing starts when this rises from zero and stops when it returns to zero.
        /// </summary>
        private int enterCount = 0;
        private List<long> samples = new List<long>();
        /// <summary>
        /// totalAmount is the target set by the outermost Enter. accumulatedAmount is the running
        /// sum from AddAmount.
        /// </summary>
        private long totalAmount = 0;
        private long accumulatedAmount = 0;
        private RateWindow rateWindow = new RateWindow(60);
        private Dictionary<string, long> counters = new Dictionary<string, long>();
        private Dictionary<string, List<string>> tags = new Dictionary<string, List<string>>();
        private int depth = 0;

        /// <summary>
        /// This goes negative once more has been accumulated than the target, for example after
        /// Start sets the target to 0.
        /// </summary>
        public long PendingAmount
        {
            get { return totalAmount - accumulatedAmount; }
     
        }

        public int SampleMinimum
        {
            get { return rateWindow.CurrentRate; }
        }

        public int SampleMaximum
        {
            get { return rateWindow.PeakRate; }
        }

        public long AccumulatedAmount
        {
            get { return accumulatedAmount; }
        }

        public long TotalAmount
        {
            get { return totalAmount; }
        }

        /// <summary>
        /// Elapsed time is whole minutes plus the seconds part over 60, with milliseconds dropped.
        /// For 2 min 30 s and 100 accumulated, that is 100 / 2.5 = 40; for 45 s it is 133.3,
        /// rounded up to 134. Under one second it returns the raw amount, and results beyond the
        /// int range make Convert.ToInt32 throw. Reading it while firstCalled is unset starts the
        /// clock.
        /// </summary>
        public long RatePerMinute
        {
            get {
                 
                DateTime now = lastCalled == DateTime.MinValue ? DateTime.Now : lastCalled;

                if (firstCalled == DateTime.MinValue)
                {
                    firstCalled = DateTime.Now;
                }

                var columndelay = now - firstCalled;

                decimal minutes = (int)columndelay.TotalMinutes;
                minutes = minutes + (columndelay.Seconds / 60.0m);

                if (minutes == 0)
                {
                    return this.AccumulatedAmount;
                }
                else
                {
                    decimal minutespeed = this.AccumulatedAmount / minutes;
                    decimal roundspeed = Math.Ceiling(minutespeed);
                    return Convert.ToInt32(roundspeed);
                }
            }         
        }

        public DateTime FirstCalled
        {
            get { return firstCalled; }
        }

        public DateTime LastCalled
        {
            get { return lastCalled; }
        }

        /// <summary>
        /// Includes the still-open outermost interval, so the value keeps growing while an Enter is
        /// unmatched.
        /// </summary>
        public TimeSpan TotalDuration
        {
            get
            {               
                TimeSpan delay = this.totalDuration;

                if (enterTime != DateTime.MinValue)
                {
                    var now = DateTime.Now;
                    var delay2 = now.Subtract(enterTime);
                    delay = delay + delay2;
                }

                return delay;
            }

        }

        /// <summary>
        /// Zero before any Enter. It runs up to now until an Exit first closes the outermost level,
        /// and afterwards stays at the last close minus firstCalled.
        /// </summary>
        public TimeSpan LifeSpan
        {
            get
            {
                if (firstCalled == DateTime.MinValue)
                {
                    return new TimeSpan();
                }
                else
                {
                    if (lastCalled == DateTime.MinValue)
                    {
                        return DateTime.Now - firstCalled;
                    }
                    else
                    {
                        return lastCalled - firstCalled;
                    }
                }
            }
        }

        /// <summary>
        /// Both this and DurationPerMinute estimate the time left to reach totalAmount. This one
        /// uses the rate window's current rate, and DurationPerMinute uses RatePerMinute.
        /// </summary>
        public TimeSpan AverageDuration
        {
            get { return this.EstimateDuration(this.SampleMinimum); }        
        }

        public TimeSpan DurationPerMinute
        {
            get { return this.EstimateDuration(this.RatePerMinute); }          
        }

        /// <summary>
        /// Each sample is cast to int and summed in int, then integer-divided: samples 3 and 4 give
        /// 3.
        /// </summary>
        public int AverageValue
        {
            get
            {
                int sum = 0;
                if (this.samples.Count > 0)
                {
                    foreach (var item in samples)
                    {
                        int val = (int)item;
                        sum = sum + val;
                    }

                    sum = sum / this.samples.Count;
                }

                return sum;
            }        
        }

        /// <summary>
        /// Starts from 0, so this is 0 when there are no samples or only negative ones.
        /// </summary>
        public int MaxValue
        {
            get
            {
                int min = 0;
                foreach (var item in samples)
                {
                    int val = (int)item;
                    if (val > min)
                    {
                        min = val;
                    }
                }

                return min;
            }
        }

        /// <summary>
        /// A name containing the ResourceStrings.akum() marker is redirected to an existing
        /// profiler named by the text after the first '|'; otherwise it is used as given. Only the
        /// amount and the rate window change; timing fields stay as they are.
        /// </summary>
        public static void AddAmount(string item, long speed)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {              
                if (item.Contains(ResourceStrings.akum()))
                {
                    string newitem = FindMirrorKey(item);
                    if (!String.IsNullOrEmpty(newitem))
                    {
                        item = newitem;
                    }
                }

                EnsureProfiler(item);             
                var speedinfo = Get(item);

                if (speedinfo != null)
                {
                    speedinfo.accumulatedAmount = speedinfo.accumulatedAmount + speed;

                    speedinfo.rateWindow.Record(speed);
                }
            }
        }

        /// <summary>
        /// Samples are kept until Remove drops the profiler, and they feed AverageValue, MaxValue
        /// and CollectReport.
        /// </summary>
        public static void RecordSample(string item, long speed)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {
                item = item.Trim();
                 
                EnsureProfiler(item);
                var speedinfo = profilers[item];
                speedinfo.samples.Add(speed);
            }
        }

        /// <summary>
        /// Discards every figure; a later call with the same name starts a fresh profiler.
        /// </summary>
        public static void Remove(string item)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {
                item = item.Trim();
                  
                if (profilers.ContainsKey(item))
                {
                    profilers.Remove(item);
                }
            }
        }

        /// <summary>
        /// Creates the profiler when it is missing, so a mistyped name quietly gets its own entry.
        /// </summary>
        public static Profiler Get(string item)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {
                item = item.Trim();
                 
                EnsureProfiler(item);
                return profilers[item];
            }
        }
     
        /// <summary>
        /// Writes one block per timer. The loop holds the lock on the map, so timers cannot be
        /// added or removed by another thread while it runs.
        /// </summary>
        public static void SaveReport(string logFile)
        {
            // File.CreateText replaces any existing file, before the lock is taken. First and last
            // times are printed only after an Exit has closed an outermost Enter.
            using (TextWriter tw = File.CreateText(logFile))
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {
                foreach (string key in profilers.Keys)
                {
                    var speedinfo = profilers[key];

                    var builder = new StringBuilder();

                    builder.AppendFormat(ResourceStrings.akun(), key);

                    if (speedinfo.FirstCalled > DateTime.MinValue && speedinfo.LastCalled > DateTime.MinValue)
                    {
                        builder.AppendFormat(ResourceStrings.akuo(), speedinfo.FirstCalled);
                        builder.AppendFormat(ResourceStrings.akup(), speedinfo.LastCalled);

                    }

                    if (speedinfo.TotalDuration != TimeSpan.Zero)
                    {
                        builder.AppendFormat(ResourceStrings.akuq(), speedinfo.TotalDuration);
                    }

                    if (speedinfo.AccumulatedAmount > 0)
                    {
                        builder.AppendFormat(ResourceStrings.akur(), speedinfo.AccumulatedAmount);
                    }

                    // The rate lines, including RatePerMinute, appear only while the rate window's
                    // current rate is above zero.
                    if (speedinfo.SampleMinimum > 0)
                    {
                        builder.AppendFormat(ResourceStrings.akus(), speedinfo.SampleMinimum);
                        builder.AppendFormat(ResourceStrings.akut(), speedinfo.SampleMaximum);
                        builder.AppendFormat(ResourceStrings.akuu(), speedinfo.RatePerMinute);
                    }

                    if (speedinfo.AverageValue > 0)
                    {
                        builder.AppendFormat(ResourceStrings.akuv(), speedinfo.AverageValue);
                    }

                    foreach (string id in speedinfo.counters.Keys)
                    {
                        builder.AppendFormat(ResourceStrings.akuw(), id, speedinfo.GetCounter(id));
                        builder.AppendLine();
                    }

                    tw.WriteLine(builder.ToString());
                }
            }
        }

        /// <summary>
        /// Each profiler contributes by the first rule it matches. Marker names give the
        /// accumulated amount. Names with samples give the average under the name, and the maximum
        /// under the name with one ResourceStrings text replaced. Names in shareproxys give the
        /// accumulated amount. Counters come only from the taskid and fragmentid profilers, and
        /// AddIfMissing keeps the first value per key. An exception ends the scan and the partial
        /// map is returned.
        /// </summary>
        public static Dictionary<string, string> CollectReport(string taskid, string fragmentid, List<string> shareproxys)
        {
            var result = new Dictionary<string, string>();

            try
            {
                using (new ThreadLock(profilers, ResourceStrings.akul()))
                {
                    foreach (string item in profilers.Keys)
                    {
                        var speedinfo = profilers[item];
                        long singlespeed = speedinfo.AccumulatedAmount;

                        if (item.Contains(ResourceStrings.akum()))
                        {
                            AddIfMissing(ref result, item, speedinfo.AccumulatedAmount.ToString());
                        }
                        else if (profilers[item].samples.Count > 0)
                        {
                            AddIfMissing(ref result, item, speedinfo.AverageValue.ToString());

                            var reverseitem = item.Replace(ResourceStrings.akux(), ResourceStrings.akuy());
                            AddIfMissing(ref result, reverseitem, speedinfo.MaxValue.ToString());
                        }
                        else if (shareproxys.Contains(item))
                        {
                            AddIfMissing(ref result, item, singlespeed.ToString());
                        }


                        if (item != taskid.ToString() && item != fragmentid)
                        {
                            continue;
                        }

                        foreach (var taskitem in speedinfo.counters.Keys)
                        {
                            AddIfMissing(ref result, taskitem, speedinfo.GetCounter(taskitem).ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }

            return result;
        }

        private static void AddIfMissing(ref Dictionary<string, string> dict, string key, string value)
        {
            if (!dict.ContainsKey(key))
            {
                dict.Add(key, value);
            }
        }

         

        /// <summary>
        /// With a target of 0, PendingAmount becomes minus the accumulated amount, so the duration
        /// estimates return zero for a positive rate.
        /// </summary>
        public static void Start(string item)
        {
            Enter(item, 0);
        }

        /// <summary>
        /// Only a call made at count 0 sets the target and enterTime, and sets firstCalled once
        /// ever; nested calls only raise the count. Enter, Enter, Exit, Exit records one interval,
        /// from the first Enter to the last Exit.
        /// </summary>
        public static void Enter(string item,int key)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {
                item = item.Trim();
                 
                EnsureProfiler(item);
                var speedinfo = profilers[item];

                if (speedinfo.enterCount == 0)
                {
                    speedinfo.totalAmount = key;

                    if (speedinfo.firstCalled == DateTime.MinValue)
                    {
                        speedinfo.firstCalled = DateTime.Now;
                    }

                    speedinfo.enterTime = DateTime.Now;
                }

                speedinfo.enterCount++;
            }
        }

        /// <summary>
        /// An Exit with no open Enter drives the count below zero. The next Enter then only brings
        /// the count back to zero and starts no interval.
        /// </summary>
        public static void Exit(string item)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {
                item = item.Trim();
                 
                EnsureProfiler(item);
                var speedinfo = profilers[item];
                speedinfo.enterCount--;

                if (speedinfo.enterCount == 0)
                {
                    speedinfo.lastCalled = DateTime.Now;
                    TimeSpan delaypost = speedinfo.lastCalled - speedinfo.enterTime;

                    speedinfo.totalDuration = speedinfo.totalDuration + delaypost;
                    speedinfo.enterTime = DateTime.MinValue;

                }
            }
        }

        /// <summary>
        /// Closes open levels through Exit, which stamps lastCalled, and then zeroes totalDuration.
        /// Amounts, samples, counters, tags and firstCalled are kept, and a negative count is left
        /// as it is.
        /// </summary>
        public static void Reset(string item)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {
                item = item.Trim();
                 
                EnsureProfiler(item);
                var speedinfo = profilers[item];

                while (speedinfo.enterCount > 0)
                {
                    Exit(item);
                }

                speedinfo.totalDuration = TimeSpan.Zero;
            }
        }

        public void SetCounter(string name, long speed)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {
                counters[name] = speed;
            }
        }

        /// <summary>
        /// An unknown name reads as 0 and is not stored.
        /// </summary>
        public long GetCounter(string name)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {
                if (counters.ContainsKey(name))
                {
                    return counters[name];
                }

                return 0;
            }
        }

        /// <summary>
        /// Creates the list on first use and skips items already in it, so each item appears once
        /// per name.
        /// </summary>
        public void AddTags(string name, List<string> items)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {                 
                if (!tags.ContainsKey(name))
                {
                    tags.Add(name, new List<string>());
                }

                foreach (var item in items)
                {
                    if (!tags[name].Contains(item))
                    {
                        tags[name].Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Reading an unknown name stores an empty list. The stored list itself is returned, so
        /// changes the caller makes show up in later reads.
        /// </summary>
        public List<string> GetTags(string name)
        {
            using (new ThreadLock(profilers, ResourceStrings.akul()))
            {
                if (!tags.ContainsKey(name))
                {
                    tags.Add(name, new List<string>());
                }

                return tags[name];
            }
        }

        /// <summary>
        /// Returns (pending / speed) * 60 seconds, using integer steps. Pending 300 at speed 100
        /// gives 3, so 180 s, while pending 50 gives 0. A zero speed or a negative result gives a
        /// zero span.
        /// </summary>
        private TimeSpan EstimateDuration(long speed)
        {
            if (speed == 0)
            {
                return new TimeSpan();
            }

            long time = this.PendingAmount / speed;
            long time2 = time * 60;

            if (time2 < 0)
            {
                return new TimeSpan();
            }
            else
            {
                return new TimeSpan(0, 0, (int)time2);
            }
        }

        /// <summary>
        /// Takes no lock itself; every caller in this class already holds the registry lock. The
        /// name is trimmed again so the key matches names that callers passed untrimmed.
        /// </summary>
        private static void EnsureProfiler(string item)
        {
            item = item.Trim();
             
            if (!profilers.ContainsKey(item))
            {
                var speedinfo = new Profiler();
                profilers.Add(item, speedinfo);
            }
        }

        /// <summary>
        /// Reads the part after the first '|'. A key with the marker but no '|' gives an empty
        /// string.
        /// </summary>
        private static string FindMirrorKey(string item)
        {
            if (item.Contains(ResourceStrings.akum()))
            {
                // Only the text between the first and second '|' is used. It is compared to
                // registry names as it stands, without trimming.
                string[] items = item.Split('|');

                if (items.Length > 1)
                {
                    string mirrorkey = items[1] ?? ResourceStrings.afav();

                    if (profilers.ContainsKey(mirrorkey))
                    {
                        return mirrorkey;
                    }
                }
            }

            return string.Empty;
        }
              
    }
}
