/*
 * Defines plain data holders for performance queries. PerfCounterSpec is a counter identity that
 * can serve as a dictionary key, CreatePerfQuerySpecParams is a bag of query settings, and the
 * remaining types hold a counter's timestamped values. PerformanceInformation pairs one
 * PerfCounterSpec with its PerformanceInformationPoint array. Those two types are set only through
 * their constructors and expose read-only properties.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    using System;

    #region クラス定義

    /// <summary>
    /// Equality and hashing both come from the ToString text. A field added to this class therefore
    /// changes equality and hash lookups only if it is also written into ToString.
    /// </summary>
    internal class PerfCounterSpec : IEquatable<PerfCounterSpec>
    {
        private PerfCounterNameType name;
        private PerfCounterGroupType group;
        private VimApi.PerfSummaryType type;



        #region プロパティ

        internal PerfCounterNameType Name
        {
            get { return name; }
            set { name = value; }
        }

        internal PerfCounterGroupType Group
        {
            get { return group; }
            set { group = value; }
        }

        internal VimApi.PerfSummaryType Type
        {
            get { return type; }
            set { type = value; }
        }

        #endregion



        #region コンストラクタ

        internal PerfCounterSpec()
        {
        }

        internal PerfCounterSpec(PerfCounterNameType name, PerfCounterGroupType group, VimApi.PerfSummaryType type)
        {
            this.name = name;
            this.group = group;
            this.type = type;
        }

        #endregion



        #region override method

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Compares the two formatted strings ignoring case, so specs with the same name, group and
        /// Type average both format to the same text and are equal. A null other throws
        /// NullReferenceException here, whereas the object overload returns false for null.
        /// </summary>
        public bool Equals(PerfCounterSpec other)
        {
            return string.Compare(ToString(), other.ToString(), true) == 0;
        }

        public override bool Equals(object obj)
        {
            var target = obj as PerfCounterSpec;

            if (target == null)
            {
                return false;
            }

            return Equals(target);
        }

        /// <summary>
        /// Enums format as their member names. For example, with PerfSummaryType.average the result
        /// is Name[n] Group[g] Type[average], where n and g are the name and group member names.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name[{0}] Group[{1}] Type[{2}]", name, group, type);
        }

        #endregion
    }

    internal class CreatePerfQuerySpecParams
    {
        /// <summary>
        /// Both times start at DateTime.MinValue, format starts at "normal" (one of the vSphere
        /// performance formats), and intervalId and maxSample start at 0.
        /// </summary>
        private DateTime startTime = DateTime.MinValue;
        private DateTime endTime = DateTime.MinValue;
        private string format = "normal";
        private int intervalId;
        private int maxSample;
        #region プロパティ

        internal DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        internal DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        internal string Format
        {
            get { return format; }
            set { format = value; }
        }

        internal int IntervalId
        {
            get { return intervalId; }
            set { intervalId = value; }
        }

        internal int MaxSample
        {
            get { return maxSample; }
            set { maxSample = value; }
        }
        #endregion
    }

    internal class PerformanceInformation
    {
        private PerfCounterSpec counter;
        private PerformanceInformationPoint[] points;

        #region プロパティ

        internal PerfCounterSpec Counter
        {
            get { return counter; }
        }

        internal PerformanceInformationPoint[] Points
        {
            get { return points; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// The points array is stored by reference, not copied, so later changes to the caller's
        /// array show through Points.
        /// </summary>
        internal PerformanceInformation(PerfCounterSpec counter, PerformanceInformationPoint[] points)
        {
            this.counter = counter;
            this.points = points;
        }

        #endregion
    }

    internal class PerformanceInformationPoint
    {
        private DateTime time;
        private long value;

        #region プロパティ

        internal DateTime Time
        {
            get { return time; }
        }

        internal long Value
        {
            get { return value; }
        }

        #endregion

        #region コンストラクタ

        internal PerformanceInformationPoint(DateTime time, long value)
        {
            this.time = time;
            this.value = value;
        }

        #endregion
    }
    #endregion
}
