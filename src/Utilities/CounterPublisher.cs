/*
 * Publishes metrics to Windows performance counters in one multi-instance category whose name ends
 * in a suffix given at initialization. Initialization runs on a background task, and only after
 * SetAsyncEnabled(true). It builds definitions by reflection from matching names, types and help
 * classes, creates the category if absent, and opens a writable counter per definition plus a base
 * counter for average types. On failure it deletes and recreates the category once. The finished
 * dictionary is swapped into counters in one step, so Increment, IncrementBy, SetRawValue and
 * GetNextValue see either the previous set or the full new one, and ignore or return 0 for unknown
 * names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using App.Xml;
using Theme;

namespace Utilities
{
    public class CounterPublisher : IDisposable
    {
        /// <summary>
        /// Off by default. While false, InitializeAsync starts no work, so counters stays empty and
        /// every update is dropped.
        /// </summary>
        private static bool asyncEnabled = false;
        private const string DefaultCategoryName = "GeckoCounters";

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
        private static extern void QueryPerformanceCounter(ref long value);

        public string GetCategoryName()
        {
            // suffix is empty until InitializeCounters stores one and is cleared again by Reset,
            // so the name returned changes with those calls.
            return App2.ResourceStrings.ajrp() + suffix;
        }

        public static void SetAsyncEnabled(bool c)
        {
            asyncEnabled = c;
        }

        public static long ReadTimestamp()
        {
            long timestamp = 0;
            // Reads the raw Windows high-resolution tick count. The difference between two reads
            // is the kind of tick value an AverageTimer32 slot expects through IncrementBy.
            QueryPerformanceCounter(ref timestamp);
            return timestamp;
        }

        private void CreateCategory()
        {
            var creationData = new CounterCreationDataCollection();
            var definitions = BuildCounterDefinitions();
            foreach (var definition in definitions)
            {
                var data = new CounterCreationData();
                data.CounterName = definition.CounterName;
                data.CounterHelp = definition.CounterHelp;
                data.CounterType = definition.CounterType;
                creationData.Add(data);
                // An average counter needs an AverageBase counter placed directly after it in the
                // same collection. Its name is the main name plus the resource string that
                // CreateCounters also appends.
                if (definition.IsAverageCounter())
                {
                    data = new CounterCreationData();
                    data.CounterName = definition.CounterName + App2.ResourceStrings.ajrq();
                    data.CounterHelp = definition.CounterHelp;
                    data.CounterType = PerformanceCounterType.AverageBase;
                    creationData.Add(data);
                }
            }

            // The category name doubles as its help text. MultiInstance lets each caller write
            // under its own instance name.
            PerformanceCounterCategory.Create(this.GetCategoryName(), this.GetCategoryName(), PerformanceCounterCategoryType.MultiInstance, creationData);
        }

        private CounterDefinition FindCounter(string counterName)
        {
            CounterDefinition value = null;
            // The field is read once, so the ContainsKey check and the indexer use the same
            // dictionary even if InitializeCounters or Reset swaps it in between.
            var definitions = counters;
            if (definitions.ContainsKey(counterName))
            {
                value = definitions[counterName];
            }

            return value;
        }

        private Type GetVariantType(Type type)
        {
            string typeName = type.Namespace + App2.ResourceStrings.afps() + type.Name + App2.ResourceStrings.aiix() + suffix;
            string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            string qualifiedTypeName = typeName + App2.ResourceStrings.agqr() + assemblyName;
            // Type.GetType returns null when no such type exists, and BuildCounterDefinitions
            // treats that as having no counters.
            return Type.GetType(qualifiedTypeName);
        }

        private List<CounterDefinition> BuildCounterDefinitions()
        {
            var definitions = new List<CounterDefinition>();
            var namesType = this.GetVariantType(typeof(CounterNames));
            var typesType = this.GetVariantType(typeof(CounterCatalog));
            var helpType = this.GetVariantType(typeof(CounterHelp));
            // All three types must resolve for the current suffix. Otherwise the list is empty,
            // and CreateCounters then succeeds with nothing to open.
            if (namesType == null || typesType == null || helpType == null)
            {
                return definitions;
            }

            var fields = namesType.GetFields();
            foreach (var fieldInfo in fields)
            {
                var typeField = typesType.GetField(fieldInfo.Name);
                var helpField = helpType.GetField(fieldInfo.Name);
                // Field names from the names type drive the loop. A name without both a type field
                // and a help field is skipped, and fields found only in the type or help class are
                // ignored.
                if (typeField != null && helpField != null)
                {
                    var item = new CounterDefinition
                    {
                        CounterName = fieldInfo.GetValue(null) as string,
                        CounterHelp = helpField.GetValue(null) as string,
                        CounterType = (PerformanceCounterType)EnumHelper.ParseEnumOrDefault(typeof(PerformanceCounterType), typeField.GetValue(null), PerformanceCounterType.NumberOfItems64)
                    };
                    definitions.Add(item);
                }
            }

            return definitions;
        }

        private class CounterDefinition
        {
            internal string CounterName;
            internal string CounterHelp;
            internal PerformanceCounterType CounterType;
            internal PerformanceCounter Counter;
            internal PerformanceCounter BaseCounter;

            internal bool IsAverageCounter()
            {
                return CounterType == PerformanceCounterType.AverageCount64 || CounterType == PerformanceCounterType.AverageTimer32;
            }
        }

        ~CounterPublisher()
        {
            // The finalizer passes false, so it skips Reset; only Dispose clears the counters.
            this.DisposeCore(false);
        }

        public void Dispose()
        {
            this.DisposeCore(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void DisposeCore(bool disposing)
        {
            var flag = disposing;
            if (flag)
            {
                Reset();
            }
        }

        public void Initialize(string categorySuffix)
        {
            this.InitializeAsync(categorySuffix, RuntimeInfo.GetOverrideOrDefaultName());
        }

        public void InitializeAsync(string categorySuffix, string instanceName)
        {
            // Neither this method nor Initialize waits for the task, so both return before the
            // counters exist. Updates made in the meantime find no definition and are dropped.
            if (asyncEnabled)
            {
                Task.Run(() => { InitializeCounters(categorySuffix, instanceName); });
            }
        }

        private void InitializeCounters(string categorySuffix, string instanceName)
        {
            try
            {
                suffix = categorySuffix;
                // Counters are gathered in a new dictionary and published only at the end, so
                // readers never see a half-filled set.
                var created = new NormalizedDictionary<CounterDefinition>();
                using (new SingleInstanceGuard(App2.ResourceStrings.ajrr(), true))
                {
                    // If opening a counter fails, the category is taken to be broken. It is
                    // deleted and created again on the next pass. If it still fails after being
                    // created again, or cannot be deleted, initialization gives up.
                    var recreated = false;
                    while (true)
                    {
                        if (!PerformanceCounterCategory.Exists(this.GetCategoryName()))
                        {
                            CreateCategory();
                        }

                        var success = CreateCounters(created, instanceName);
                        if (!success)
                        {
                            // On every return inside this loop, counters keeps its previous
                            // contents.
                            if (recreated)
                            {
                                return;
                            }

                            try
                            {
                                // A failed delete ends initialization, since the next pass would meet the same category.
                                PerformanceCounterCategory.Delete(this.GetCategoryName());
                            }
                            catch
                            {
                                return;
                            }

                            recreated = true;
                        }

                        if (success)
                        {
                            break;
                        }
                    }
                }

                // Reached only after a successful pass; the exchange replaces the whole dictionary
                // at once.
                Interlocked.Exchange(ref counters, created);
            }
            catch (InvalidOperationException)
            {
            }
            catch (Exception ex)
            {
                // Other failures go to debug output only, and the InvalidOperationException above
                // is dropped without a trace. Neither reaches the task that runs this.
                Debug.WriteLine(ex);
            }
        }

        public void Reset()
        {
            var empty = new NormalizedDictionary<CounterDefinition>();
            // Readers already holding the old dictionary finish against it, and later lookups find
            // nothing.
            Interlocked.Exchange(ref counters, empty);
            suffix = string.Empty;
        }

        private bool CreateCounters(NormalizedDictionary<CounterDefinition> target, string instanceName)
        {
            var list = BuildCounterDefinitions();
            foreach (var definition in list)
            {
                definition.Counter = new PerformanceCounter(this.GetCategoryName(), definition.CounterName, instanceName, readOnly: false);
                try
                {
                    // Reading CounterType makes the counter bind to the category, which throws
                    // when the counter is not registered there. That throw is what marks the
                    // category as broken.
                    var counterType = definition.Counter.CounterType;
                }
                catch
                {
                    return false;
                }

                // Each counter starts at zero for this instance.
                definition.Counter.RawValue = 0L;
                if (definition.IsAverageCounter())
                {
                    definition.BaseCounter = new PerformanceCounter(this.GetCategoryName(), definition.CounterName + App2.ResourceStrings.ajrq(), instanceName, readOnly: false);
                    definition.BaseCounter.RawValue = 0L;
                }

                // Entries are keyed by counter name, and a later pass assigns the same keys again.
                target[definition.CounterName] = definition;
            }

            return true;
        }

        public int GetNextValue(string counterName)
        {
            var definition = this.FindCounter(counterName);
            if (definition == null)
            {
                return 0;
            }

            var num = 0f;
            try
            {
                num = definition.Counter.NextValue();
            }
            catch
            {
            }

            // The float is truncated toward zero, so 12.9 reads as 12. An unknown name or a
            // failing read gives 0.
            return (int)num;
        }

        public void Increment(string counterName)
        {
            this.IncrementBy(counterName, 1L);
        }

        public void IncrementBy(string counterName, long value)
        {
            var definition = this.FindCounter(counterName);
            if (definition == null)
            {
                return;
            }

            try
            {
                // A value of 1 uses Increment. Every other value, including 0 and negative values,
                // goes through IncrementBy.
                if (value == 1)
                {
                    definition.Counter.Increment();
                }
                else
                {
                    definition.Counter.IncrementBy(value);
                }

                // The base counter rises by one per call whatever the value is, so an average slot
                // averages value over calls. IncrementBy(x, 3000) followed by IncrementBy(x, 5000)
                // gives 8000 over 2, that is 4000.
                if (definition.BaseCounter != null)
                {
                    definition.BaseCounter.Increment();
                }
            }
            catch
            {
            }
        }

        public void SetRawValue(string counterName, long value)
        {
            var definition = this.FindCounter(counterName);
            if (definition != null)
            {
                // Unlike IncrementBy, this write is not inside a try, so a failure here reaches
                // the caller.
                definition.Counter.RawValue = value;
                if (definition.BaseCounter != null)
                {
                    // The base counter still counts one operation per call.
                    definition.BaseCounter.Increment();
                }
            }
        }

        /// <summary>
        /// InitializeCounters and Reset replace this dictionary whole through Interlocked.Exchange;
        /// they never edit it in place.
        /// </summary>
        private NormalizedDictionary<CounterDefinition> counters = new NormalizedDictionary<CounterDefinition>();
        private string suffix = string.Empty;
    }
}
