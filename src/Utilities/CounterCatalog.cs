/*
 * Declares, in nested classes of constants, the Windows performance counter type for each named
 * counter slot: rate per second, 32- or 64-bit item count, or average timer. Nothing here runs;
 * the values are only read by field name. CounterPublisher.BuildCounterDefinitions resolves a type
 * from CounterCatalog's namespace, name and the current category suffix, calls GetField with each
 * name taken from a matching names type, and reads the value with GetValue(null), with
 * NumberOfItems64 given as the default to EnumHelper. A slot is published only when the names,
 * types and help types all carry a field of that name, so adding a constant here alone adds no
 * counter.
 */
using System.Diagnostics;

namespace Utilities
{
    /// <summary>
    /// Holds no state of its own; the nested classes are plain containers of const fields. The same
    /// field name, such as RateCounter02, appears in several sets, and a lookup by name sees only
    /// the fields of the one type it was handed.
    /// </summary>
    public class CounterCatalog
    {
        /// <summary>
        /// Twenty-four slots: 01 to 21 are RateOfCountsPerSecond32 and 22 to 24 are
        /// NumberOfItems64. CounterPublisher.IncrementBy feeds both kinds the same way, but a rate
        /// slot reports how fast the increments arrive, while an item slot reports the running
        /// total. The first NextValue read of a rate slot gives 0, because a rate needs two
        /// samples.
        /// </summary>
        public class RateCounterSet
        {
            /// <summary>
            /// The per-second figure comes from two samples of a 32-bit raw count. For example, raw
            /// values 100 and then 400 sampled three seconds apart read as 100 per second.
            /// </summary>
            public const PerformanceCounterType RateCounter01 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter02 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter03 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter04 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter05 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter06 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter07 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter08 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter09 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter10 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter11 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter12 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter13 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter14 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter15 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter16 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter17 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter18 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter19 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter20 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType RateCounter21 = PerformanceCounterType.RateOfCountsPerSecond32;
            /// <summary>
            /// From here the slots report the raw value itself rather than a rate. SetRawValue on
            /// one of these shows the value as given, while on a rate slot only the change between
            /// samples is visible.
            /// </summary>
            public const PerformanceCounterType ItemCounter22 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter23 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter24 = PerformanceCounterType.NumberOfItems64;
        }

        /// <summary>
        /// Thirty-two slots that strictly alternate by position: odd numbers are NumberOfItems64
        /// and even numbers are RateOfCountsPerSecond32, sixteen of each. Slot 17 is an item count
        /// and slot 18 a rate. Matching is by field name, not position, so renumbering a slot also
        /// needs the same name in the names and help types.
        /// </summary>
        public class MixedCounterSet
        {
            public const PerformanceCounterType ItemCounter01 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter02 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter03 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter04 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter05 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter06 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter07 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter08 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter09 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter10 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter11 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter12 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter13 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter14 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter15 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter16 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter17 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter18 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter19 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter20 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter21 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter22 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter23 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter24 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter25 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter26 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter27 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter28 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter29 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter30 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter31 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter32 = PerformanceCounterType.RateOfCountsPerSecond32;
        }

        /// <summary>
        /// Ten slots: 01 and 02 are NumberOfItems32 and 03 to 10 are NumberOfItems64.
        /// NumberOfItems32 is the 32-bit form of the item count, so those two slots suit counts
        /// that stay within the int range, while the other eight take 64-bit values.
        /// </summary>
        public class ItemCounter32Set
        {
            public const PerformanceCounterType SmallItemCounter01 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter02 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType ItemCounter03 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter04 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter05 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter06 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter07 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter08 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter09 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter10 = PerformanceCounterType.NumberOfItems64;
        }

        /// <summary>
        /// Eight slots, all NumberOfItems64. That is also the type passed as the default to
        /// EnumHelper.ParseEnumOrDefault, so these slots come out with the same type whether their
        /// value parses or the default is used.
        /// </summary>
        public class ItemCounter64Set
        {
            public const PerformanceCounterType ItemCounter01 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter02 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter03 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter04 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter05 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter06 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter07 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter08 = PerformanceCounterType.NumberOfItems64;
        }

        /// <summary>
        /// Seven slots, all NumberOfItems32, with no rate or average type. A category built from
        /// this set gets no AverageBase entries, so its creation list has exactly one entry per
        /// matched slot: seven when every name and help field matches.
        /// </summary>
        public class SmallItemCounterSet
        {
            public const PerformanceCounterType SmallItemCounter01 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter02 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter03 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter04 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter05 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter06 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter07 = PerformanceCounterType.NumberOfItems32;
        }

        /// <summary>
        /// Thirty-nine slots mixing four kinds: 12 NumberOfItems64, 11 RateOfCountsPerSecond32, 13
        /// NumberOfItems32 and 3 AverageTimer32 (04, 09 and 24). Only the AverageTimer32 slots make
        /// IsAverageCounter true, so with all 39 matched, CreateCategory adds three AverageBase
        /// entries, for 42 counters in all.
        /// </summary>
        public class TimerCounterSet
        {
            public const PerformanceCounterType ItemCounter01 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType ItemCounter02 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter03 = PerformanceCounterType.RateOfCountsPerSecond32;
            /// <summary>
            /// AverageTimer32 divides the change in ticks between samples by the change in its base
            /// count. Through IncrementBy a caller passes elapsed ticks, such as the difference of
            /// two ReadTimestamp values, and the base counter rises by one per call. Calls adding
            /// 3000 and then 5000 ticks give 8000 ticks over 2 operations, shown as 4000 ticks per
            /// operation converted to seconds.
            /// </summary>
            public const PerformanceCounterType TimerCounter04 = PerformanceCounterType.AverageTimer32;
            public const PerformanceCounterType ItemCounter05 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter06 = PerformanceCounterType.RateOfCountsPerSecond32;
            /// <summary>
            /// The 32-bit item count appears here in runs: 07 and 08, then 16 to 20, then 23, and
            /// finally 35 to 39.
            /// </summary>
            public const PerformanceCounterType SmallItemCounter07 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter08 = PerformanceCounterType.NumberOfItems32;
            /// <summary>
            /// CreateCategory creates this slot's base counter right after it, named by appending
            /// the same resource string that CreateCounters appends when opening it. Those two
            /// places must build the same name.
            /// </summary>
            public const PerformanceCounterType TimerCounter09 = PerformanceCounterType.AverageTimer32;
            public const PerformanceCounterType ItemCounter10 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter11 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter12 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter13 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter14 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter15 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType SmallItemCounter16 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter17 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter18 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter19 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter20 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType ItemCounter21 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter22 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType SmallItemCounter23 = PerformanceCounterType.NumberOfItems32;
            /// <summary>
            /// Any AverageTimer32 or AverageCount64 slot added later also gets a base counter,
            /// since IsAverageCounter checks exactly those two types.
            /// </summary>
            public const PerformanceCounterType TimerCounter24 = PerformanceCounterType.AverageTimer32;
            public const PerformanceCounterType ItemCounter25 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter26 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter27 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter28 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter29 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter30 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter31 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter32 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter33 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter34 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType SmallItemCounter35 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter36 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter37 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter38 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter39 = PerformanceCounterType.NumberOfItems32;
        }

        /// <summary>
        /// Four NumberOfItems32 slots, the same types as the first four slots of
        /// SmallItemCounterSet. The two sets differ only in slot count.
        /// </summary>
        public class SmallItemCounterGroup
        {
            public const PerformanceCounterType SmallItemCounter01 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter02 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter03 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter04 = PerformanceCounterType.NumberOfItems32;
        }

        /// <summary>
        /// Sixteen slots alternating from 01 to 14, with odd numbers as NumberOfItems64 and even
        /// numbers as RateOfCountsPerSecond32. Slots 15 and 16 are then both NumberOfItems64, for 9
        /// item slots and 7 rate slots.
        /// </summary>
        public class AlternatingCounterSet
        {
            public const PerformanceCounterType ItemCounter01 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter02 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter03 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter04 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter05 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter06 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter07 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter08 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter09 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter10 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter11 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter12 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter13 = PerformanceCounterType.NumberOfItems64;
            public const PerformanceCounterType RateCounter14 = PerformanceCounterType.RateOfCountsPerSecond32;
            public const PerformanceCounterType ItemCounter15 = PerformanceCounterType.NumberOfItems64;
            /// <summary>
            /// An even-numbered slot that is an item count, so the parity rule of MixedCounterSet
            /// stops holding here.
            /// </summary>
            public const PerformanceCounterType ItemCounter16 = PerformanceCounterType.NumberOfItems64;
        }

        /// <summary>
        /// Twenty-five slots, all NumberOfItems32, the longest single-type set in this class. None
        /// is an average type, so no base counters are added for it.
        /// </summary>
        public class LargeItemCounterSet
        {
            public const PerformanceCounterType SmallItemCounter01 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter02 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter03 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter04 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter05 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter06 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter07 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter08 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter09 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter10 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter11 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter12 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter13 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter14 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter15 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter16 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter17 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter18 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter19 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter20 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter21 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter22 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter23 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter24 = PerformanceCounterType.NumberOfItems32;
            public const PerformanceCounterType SmallItemCounter25 = PerformanceCounterType.NumberOfItems32;
        }
    }
}
