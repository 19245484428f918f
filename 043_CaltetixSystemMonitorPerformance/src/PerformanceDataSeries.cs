using System;

namespace Caltetix.SystemMonitor.Performance
{
#if DUPLICATE_PerformanceDataSeries
    // duplicate of 060_ZenvoNorWebConnector/src/Caltetix/SystemMonitor/Performance/QuerySpec.cs
    /// <summary>
    /// PerformanceDataSeries class.
    /// </summary>
   [System.CLSCompliant(true)]
    public class PerformanceDataSeries
    {
        /// <summary>
        /// PVM Path.
        /// </summary>
        public string PVMNodePath;

        /// <summary>
        /// Indicator.
        /// </summary>
        public string Indicator;

        /// <summary>
        /// StatisticalMode.
        /// </summary>
        public StatisticalMode Statistic;

        /// <summary>
        /// StartTime.
        /// </summary>
        public DateTime StartTime;

        /// <summary>
        /// Period.
        /// </summary>
        public TimeSpan Period;

        /// <summary>
        /// Interval.
        /// </summary>
        public TimeSpan Interval;

        /// <summary>
        /// Array of PerformanceData
        /// </summary>
        public PerformanceData[] DataList;
    }
#endif

#if DUPLICATE_PerformanceData
    // duplicate of 060_ZenvoNorWebConnector/src/Caltetix/SystemMonitor/Performance/QuerySpec.cs
    /// <summary>
    /// PerformanceData class.
    /// </summary>
    public class PerformanceData
    {
        /// <summary>
        /// Time.
        /// </summary>
        public DateTime Time;

        /// <summary>
        /// Value.
        /// </summary>
        public float Value;
    }
#endif

#if DUPLICATE_QuerySpec
    // duplicate of 060_ZenvoNorWebConnector/src/Caltetix/SystemMonitor/Performance/QuerySpec.cs
    /// <summary>
    /// QuerySpec class.
    /// </summary>
    [System.CLSCompliant(true)]
    public class QuerySpec
    {
        /// <summary>
        /// PVMNodePaths.
        /// </summary>
        public string[] PVMNodePaths;

        /// <summary>
        /// Statistics.
        /// </summary>
        public StatisticalMode[] Statistics;

        /// <summary>
        /// Indicators.
        /// </summary>
        public string[] Indicators;

        /// <summary>
        /// StartTime.
        /// </summary>
        public DateTime StartTime;

        /// <summary>
        /// Period.
        /// </summary>
        public TimeSpan Period;

        /// <summary>
        /// Interval.
        /// </summary>
        public TimeSpan Interval;

        /// <summary>
        /// MonitorType.
        /// </summary>
        public MonitorType Type;
    }
#endif

    /// <summary>
    /// StatisticConvertStr class.
    /// </summary>
    public class StatisticConvertStr
    {
        /// <summary>
        /// Get statisticname.
        /// </summary>
        public static string GetStatisticName(StatisticalMode sm)
        {
            // Summation and any unlisted value map to an empty display name.
            switch (sm)
            {
                case StatisticalMode.Average:
                    return RmpfmAPI.Average;
                case StatisticalMode.LowerRange:
                    return RmpfmAPI.AveMinusSD;
                case StatisticalMode.Maximum:
                    return RmpfmAPI.Maximum;
                case StatisticalMode.Minimum:
                    return RmpfmAPI.Minimum;
                case StatisticalMode.UpperRange:
                    return RmpfmAPI.AvePlusSD;
                case StatisticalMode.WeightAverage:
                    return RmpfmAPI.WeightAve;
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// StatisticalModeConvertMethod class.
    /// </summary>
#pragma warning disable 1591
    public class StatisticalModeConvertMethod
    {
        /// <summary>
        /// Get StatisticalMethod.
        /// </summary>
        public static StatisticalMethod GetStatisticalMethod(StatisticalMode mode)
        {
            // Unlike the display-name mapping, Summation is handled here; any unlisted mode falls
            // back to Average.
            switch (mode)
            {
                case StatisticalMode.Average:
                    return StatisticalMethod.Average;
                case StatisticalMode.LowerRange:
                    return StatisticalMethod.LowerRange;
                case StatisticalMode.Maximum:
                    return StatisticalMethod.Maximum;
                case StatisticalMode.Minimum:
                    return StatisticalMethod.Minimum;
                case StatisticalMode.UpperRange:
                    return StatisticalMethod.UpperRange;
                case StatisticalMode.WeightAverage:
                    return StatisticalMethod.WeightAverage;
                case StatisticalMode.Summation:
                    return StatisticalMethod.Summation;
                default:
                    return StatisticalMethod.Average;
            }
        }
    }

    /// <summary>
    /// Error reporting exception, when time out occurs.
    /// </summary>
    public class TimeOutException : System.Exception
    {
        #region Constructors

        /// <summary>
        /// Constructor of TimeOutException.
        /// </summary>
        public TimeOutException(string message)
            : base(message)
        {
        }
        #endregion
    }

    /// <summary>
    /// Exception when API connecting resource Service
    /// </summary>
    public class APIConnectionException : System.Exception
    {
        #region Constructors

        /// <summary>
        /// Constructor of APIConnectionException.
        /// </summary>
        public APIConnectionException(string message)
            : base(message)
        {
        }
        #endregion
    }

    /// <summary>
    /// Exception when performance collector is not under management.
    /// </summary>
    public class APIResourceOutOfManageException : System.Exception
    {
        #region Constructors

        /// <summary>
        /// Constructor of APIResourceOutOfManageException.
        /// </summary>
        public APIResourceOutOfManageException(string message)
            : base(message)
        {
        }
        #endregion
    }
#pragma warning restore 1591
}
