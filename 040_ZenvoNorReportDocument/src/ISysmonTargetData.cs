/*
 * Internal contract exposing a read-only Name and SysmonTargetPath, plus a settable list of
 * PerformanceDataSeries.
 */
using System.Collections.Generic;

using Caltetix.SystemMonitor.Performance;

namespace ZenvoNor.ReportDocument
{
    internal interface ISysmonTargetData
    {
        string Name { get; }
        string SysmonTargetPath { get; }
        List<PerformanceDataSeries> Performance { get; set; }
    }
}
