/*
 * Turns raw VMware performance query results into PerformanceInformation arrays for a single
 * managed entity. GetPerfEntityMetric first narrows the results through GetPerfEntityMetrics to
 * entries for that entity that carry both sample info and values. It then casts each value series
 * with ConvertTo and pairs the i-th sample timestamp with the i-th value. Finally it resolves each
 * series' counter spec through the PerformanceManager passed in. The class also builds
 * PerfMetricIds and holds shared counter specs for average disk and network usage.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    using System.Collections.Generic;
    using System.Linq;
    using VimApi = global::VimApi;

    internal class PerformanceManagerUtils
    {
        /// <summary>
        /// The metric id is keyed by the counter's key, and the instance string is passed through
        /// unchanged.
        /// </summary>
        internal static VimApi.PerfMetricId CreatePerfMetricId(string instance, VimApi.PerfCounterInfo info)
        {
            return new VimApi.PerfMetricId { counterId = info.key, instance = instance };
        }

        /// <summary>
        /// Static shared specs, so every caller gets the same instance; this one asks for the
        /// average of the disk usage counter.
        /// </summary>
        internal static PerfCounterSpec DiskUsageSpec
            = new PerfCounterSpec(PerfCounterNameType.usage, PerfCounterGroupType.disk, VimApi.PerfSummaryType.average);

        /// <summary>
        /// Same shape as DiskUsageSpec, for the network group.
        /// </summary>
        internal static PerfCounterSpec NetUsageSpec
            = new PerfCounterSpec(PerfCounterNameType.usage, PerfCounterGroupType.net, VimApi.PerfSummaryType.average);

        /// <summary>
        /// Produces one PerformanceInformation per usable integer series across all matching
        /// entries, and returns an empty array when nothing matches or entity or basics is null.
        /// </summary>
        internal static PerformanceInformation[] GetPerfEntityMetric(ManagedEntity entity, VimApi.PerfEntityMetricBase[] basics, PerformanceManager pm)
        {
            var list = new List<PerformanceInformation>();

            var allPerfEntityMetrics = PerformanceManagerUtils.GetPerfEntityMetrics(entity, basics);

            foreach (var metric in allPerfEntityMetrics)
            {
                if (metric == null || metric.value == null)
                {
                    continue;
                }

                var sampleInfo = metric.sampleInfo;
                // ConvertTo casts with as, so series that are not integer series become null here
                // and are skipped by the next check.
                var intSeries = System.Array.ConvertAll(metric.value, PerformanceManagerUtils.ConvertTo);

                foreach(var intValues in intSeries)
                {
                    if (intValues == null)
                    {
                        continue;
                    }

                    var values = intValues.value;

                    // A series is used only when it has exactly one value per sample; for example,
                    // 3 timestamps with 2 values is dropped rather than paired out of step.
                    if (values == null || values.Length != sampleInfo.Length)
                    {
                        continue;
                    }

                    var points = new List<PerformanceInformationPoint>();

                    for (int i = 0; i < sampleInfo.Length; i++)
                    {
                        var point = new PerformanceInformationPoint(sampleInfo[i].timestamp,
                                                                    values[i]);
                        points.Add(point);
                    }

                    // The spec is looked up by the counterId carried in the series' own metric id,
                    // not taken from the caller.
                    var spec = pm.GetPerfCounterSpecByKey(intValues.id.counterId);
                    var pi = new PerformanceInformation(spec, points.ToArray());

                    list.Add(pi);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Keeps only PerfEntityMetric entries whose entity passes MorEquals and whose sampleInfo
        /// and value are both non-null and non-empty.
        /// </summary>
        private static VimApi.PerfEntityMetric[] GetPerfEntityMetrics(ManagedEntity entity, VimApi.PerfEntityMetricBase[] basics)
        {
            var list = new List<VimApi.PerfEntityMetric>();

            if (entity == null || basics == null)
            {
                return list.ToArray();
            }

            if (basics.Length == 0)
            {
                return list.ToArray();
            }

            foreach (var b in basics)
            {
                if (entity.MorEquals(b.entity))
                {
                    var m = b as VimApi.PerfEntityMetric;

                    if (m != null
                     && m.sampleInfo != null && m.value != null
                     && m.sampleInfo.Length != 0 && m.value.Length != 0)
                    {
                        list.Add(m);
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns null when the series is not an integer series.
        /// </summary>
        internal static VimApi.PerfMetricIntSeries ConvertTo(VimApi.PerfMetricSeries target)
        {
            return target as VimApi.PerfMetricIntSeries;
        }
    }
}
