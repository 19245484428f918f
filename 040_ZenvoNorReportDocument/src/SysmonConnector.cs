using System;
using System.Collections.Generic;
using System.Linq;
using Caltetix.SystemMonitor.Performance;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// Fetches the performance data of the report's targets from the performance monitoring
    /// service, through the management service's <see cref="PerformanceDataProvider"/>. A target
    /// is asked for by its node path on the service; what cannot be fetched is told through
    /// <see cref="OnMessageNotified"/> and leaves the target without performance data.
    /// </summary>
    internal class SysmonConnector
    {
        // The service and the account that the console and the connector log on with.
        private const string sysmonServer = "127.0.0.1";
        private const string sysmonUser = "InternalSystemMonitorUser";
        private const string sysmonPassword = "<SYSMON_PFM_PASSWORD>";

        private bool loggedOn;

        public event EventHandler<SysmonMessageEventArgs> OnMessageNotified;

        /// <summary>
        /// Fetches the averages of the indicators over the period for each target with a node
        /// path, and sets each target's <see cref="ISysmonTargetData.Performance"/>.
        /// </summary>
        public void RetrievePerformanceData<T>(IEnumerable<T> targets, HashSet<string> indicators, DateTime startTime, TimeSpan period, TimeSpan interval)
                    where T : ISysmonTargetData
        {
            if (targets == null || indicators == null || indicators.Count == 0)
            {
                return;
            }

            var specs = new Dictionary<QuerySpec, T>();
            foreach (var target in targets)
            {
                if (string.IsNullOrEmpty(target.SysmonTargetPath))
                {
                    continue;
                }
                var spec = new QuerySpec
                {
                    Type = MonitorType.Performance,
                    PVMNodePaths = new[] { sysmonServer + "\\" + target.SysmonTargetPath.TrimStart('\\') },
                    Indicators = indicators.ToArray(),
                    Statistics = new[] { StatisticalMode.Average },
                    StartTime = startTime,
                    Period = period,
                    Interval = interval,
                };
                specs[spec] = target;
            }
            if (specs.Count == 0)
            {
                return;
            }

            PerformanceDataSeries[] series;
            try
            {
                if (!loggedOn)
                {
                    PerformanceDataProvider.Instance.Logon(sysmonServer, sysmonUser, sysmonPassword, APIConst.InitPortNo);
                    loggedOn = true;
                }
                series = PerformanceDataProvider.Instance.GetData(specs.Keys.ToArray());
            }
            catch (Exception e)
            {
                Logger.Error(e);
                NotifyMessage(string.Format(Resource.FailedToGetPerformanceData, sysmonServer, e.Message));
                return;
            }

            // The service answers each series with the node path it was asked for (the path of
            // the spec, as the service trimmed it).
            foreach (var pair in specs)
            {
                var path = pair.Key.PVMNodePaths[0];
                pair.Value.Performance = series == null ? new List<PerformanceDataSeries>() :
                    series.Where(s => s != null && string.Equals(s.PVMNodePath, path, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }

        private void NotifyMessage(string message)
        {
            var handler = OnMessageNotified;
            if (handler != null)
            {
                // ReportManager formats the message again, so its braces are escaped here.
                handler(this, new SysmonMessageEventArgs(message.Replace("{", "{{").Replace("}", "}}")));
            }
        }
    }

    /// <summary>
    /// A message of the <see cref="SysmonConnector"/>.
    /// </summary>
    internal class SysmonMessageEventArgs : EventArgs
    {
        public SysmonMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
