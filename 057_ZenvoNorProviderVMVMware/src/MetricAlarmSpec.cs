/*
 * Holds the values for one metric alarm condition: the performance counter (name, group and
 * summary type), the comparison operator, the red and yellow values, and the target type. It is a
 * plain mutable holder with no checks, so any value, including a yellow above red, is stored as
 * given.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class MetricAlarmSpec
    {
        private PerfCounterNameType counterName;
        private PerfCounterGroupType counterGroup;
        private VimApi.PerfSummaryType counterType;
        private VimApi.MetricAlarmOperator op;
        private Int32 red;
        private Int32 yellow;
        private PerfTargetType type;

        internal PerfCounterNameType CounterName { get { return this.counterName; } set { this.counterName = value; } }
        internal PerfCounterGroupType CounterGroup { get { return this.counterGroup; } set { this.counterGroup = value; } }
        internal VimApi.PerfSummaryType CounterType { get { return this.counterType; } set { this.counterType = value; } }
        internal VimApi.MetricAlarmOperator Op { get { return this.op; } set { this.op = value; } }
        internal Int32 Red { get { return this.red; } set { this.red = value; } }
        internal Int32 Yellow { get { return this.yellow; } set { this.yellow = value; } }
        internal PerfTargetType Type { get { return this.type; } set { this.type = value; } }

        /// <summary>
        /// Leaves every field at its default value, to be set later through the properties.
        /// </summary>
        internal MetricAlarmSpec()
        {
        }

        /// <summary>
        /// The parameter order differs from the field and property order: target type comes first,
        /// then red, yellow and operator, with the three counter values last.
        /// </summary>
        internal MetricAlarmSpec(PerfTargetType type, Int32 red, Int32 yellow, VimApi.MetricAlarmOperator op, PerfCounterNameType counterName, PerfCounterGroupType counterGroup, VimApi.PerfSummaryType counterType)
        {
            this.type = type;
            this.red = red;
            this.yellow = yellow;
            this.op = op;
            this.counterName = counterName;
            this.counterGroup = counterGroup;
            this.counterType = counterType;
        }
    }
}
