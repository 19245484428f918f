/*
 * Serves the performance-graph pages of the web console as a set of static helpers with no shared
 * state. Coded request values ("0" to "7") become time spans, statistic modes and unit labels.
 * Indicator titles are gathered from the monitoring profiles of hosts, groups, resource pools and
 * disk volumes, with a placeholder profile standing in when a profile has an empty settings array.
 * The profile's extended parameters then give the monitor-service host and port for logging on and
 * for building object paths. Chart helpers finish the job: gap-marked point series, axis ranges, a
 * legend whose columns read the custom properties SetLegendData writes, and number text formatted
 * from configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Drawing2D;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;
using Caltetix.SystemMonitor.Performance;
using Performance = Resources.Performance;
using Messages = Resources.Messages;

/// <summary>
/// Every member is static, and the configuration-driven formatting values are read again on each
/// call rather than cached.
/// </summary>
public class SysmonPfmUtility
{
    public const int DaysOfWeek = 7;
    /// <summary>
    /// A month counts as 30 days and a year (next constant) as 365 days with no leap-day handling,
    /// so a period of 12 months is 360 days, not one year.
    /// </summary>
    public const int DaysOfMonth = 30;
    public const int DaysOfYear = 365;
    public const int HoursOfDay = 24;
    /// <summary>Default Sysmon Service IP</summary>
    public const string SYSMONSERVICEIP = "127.0.0.1";
    /// <summary>
    /// Fallback port when a profile's "SysmonPerfPortNo" parameter is missing, empty or not an
    /// integer. It is also the port written into both placeholder profiles.
    /// </summary>
    public const int SYSMONSERVICEPORT = 26200;
    /// <summary>
    /// Upper bound on plotted points per period in GetPlotSpan. When the gathering interval would
    /// give more points than this, the plot span is stretched to period / 40.
    /// </summary>
    public const int AUTOPLOTPOINT = 40;
    public const int LINEWIDTH = 2;
    public const int MARKERSIZE = 3;

    //perfMonUtility
    public const string LEGENDMAX = "Max";
    /// <summary>
    /// These keys, together with LEGENDMAX, are the custom property names SetLegendData writes onto
    /// a series. InitLegend's "#CUSTOMPROPERTY(...)" column texts use the same literal names, so
    /// renaming one side alone leaves legend cells empty.
    /// </summary>
    public const string LEGENDMIN = "Min";
    public const string LEGENDAVE = "Ave";
    public const string LEGENDLAST = "Last";
    public const string LEGENDSCALE = "Scale";
    /// <summary>
    /// Log-on name and password passed to LogOnSysmonPfm. ConnectSysmonPfm takes host and port from
    /// the profile but always uses these two constants.
    /// </summary>
    public const string SYSMONPFMUSER = "InternalSystemMonitorUser";
    public const string SYSMONPFMPWD = "<SYSMON_PFM_PASSWORD>";

    /// <summary>
    /// Both the row key looked up in the performance Hashtable and the first column text written by
    /// CreatePerfData. The table must have been filled with keys in exactly this format, or the
    /// lookup returns null.
    /// </summary>
    public const string TimeFormat = "yyyy/MM/dd HH:mm:ss";
    /// <summary>
    /// WriteLine applies CSV quoting only when the separator equals this string. Any other
    /// separator, such as Tab, writes the values verbatim.
    /// </summary>
    public const string Comma = ",";
    public const string Tab = "\t";
    public const string Quote = "\"";
    public const string DoubleQuote = "\"\"";
    /// <summary>
    /// Gives file names such as "sysmon&lt;yyyyMMdd-HHmm&gt;_2days": the local start time, the
    /// period text as requested, then the lower-case unit, plural unless the period is 1.
    /// </summary>
    public const string FileNameDataTimeFormat = "yyyyMMdd-HHmm";
    public const string FileNameFormat = "sysmon{0}_{1}{2}";

    /// <summary>
    /// Unit codes: "0" minutes, "1" hours, "2" days, "3" weeks, "4" 30-day months, "5" 365-day
    /// years, and any other code seconds. Example: value "2" with unit "3" gives 14 days. int.Parse
    /// throws FormatException for non-numeric values.
    /// </summary>
    public static TimeSpan GetPeriodTimeSpan(string value, string unit)
    {
        int num = int.Parse(value);

        if (unit == "0")
        {
            return new TimeSpan(0, num, 0);
        }
        else if (unit == "1")
        {
            return new TimeSpan(num, 0, 0);
        }
        else if (unit == "2")
        {
            return new TimeSpan(num, 0, 0, 0);
        }
        else if (unit == "3")
        {
            return new TimeSpan(num * DaysOfWeek, 0, 0, 0);
        }
        else if (unit == "4")
        {
            return new TimeSpan(num * DaysOfMonth, 0, 0, 0);
        }
        else if (unit == "5")
        {
            return new TimeSpan(num * DaysOfYear, 0, 0, 0);
        }
        else
        {
            return new TimeSpan(0, 0, num);
        }
    }


    /// <summary>
    /// Fixed interval table: "0" 1 min, "1" 5 min, "2" 30 min, "3" 1 h, "4" 4 h, "5" 1 day, "6" 7
    /// days, "7" 30 days. Any other code, including null, falls back to the same one minute as "0".
    /// </summary>
    public static TimeSpan GetIntervalTimeSpan(string span)
    {
        if (span == "0")
        {
            return new TimeSpan(0, 1, 0);
        }
        else if (span == "1")
        {
            return new TimeSpan(0, 5, 0);
        }
        else if (span == "2")
        {
            return new TimeSpan(0, 30, 0);
        }
        else if (span == "3")
        {
            return new TimeSpan(1, 0, 0);
        }
        else if (span == "4")
        {
            return new TimeSpan(4, 0, 0);
        }
        else if (span == "5")
        {
            return new TimeSpan(1, 0, 0, 0);
        }
        else if (span == "6")
        {
            return new TimeSpan(7, 0, 0, 0);
        }
        else if (span == "7")
        {
            return new TimeSpan(30, 0, 0, 0);
        }
        else
        {
            return new TimeSpan(0, 1, 0);
        }
    }

    /// <summary>
    /// Returns the localized label for a statistic mode. Any value outside the seven listed cases
    /// gets the Average label.
    /// </summary>
    public static string ConvertStatisticToStr(StatisticalMode statistic)
    {
        switch (statistic)
        {
            case StatisticalMode.Average:
                return Performance.Text_StatisticInfo_Average;
            case StatisticalMode.Maximum:
                return Performance.Text_StatisticInfo_Maximum;
            case StatisticalMode.Minimum:
                return Performance.Text_StatisticInfo_Minimum;
            case StatisticalMode.UpperRange:
                return Performance.Text_StatisticInfo_UpperRange;
            case StatisticalMode.LowerRange:
                return Performance.Text_StatisticInfo_LowerRange;
            case StatisticalMode.WeightAverage:
                return Performance.Text_StatisticInfo_WeightAverage;
            case StatisticalMode.Summation:
                return Performance.Text_StatisticInfo_Summation;
            default:
                return Performance.Text_StatisticInfo_Average;
        }
    }

    /// <summary>
    /// The index order (0 max, 1 upper range, 2 average, 3 lower range, 4 min, 5 weighted average,
    /// 6 summation) differs from the case order in ConvertStatisticToStr. Unknown or null input
    /// yields Average.
    /// </summary>
    public static StatisticalMode GetStatistic(string statisticIndex)
    {
        switch (statisticIndex)
        {
            case "0":
                return StatisticalMode.Maximum;
            case "1":
                return StatisticalMode.UpperRange;
            case "2":
                return StatisticalMode.Average;
            case "3":
                return StatisticalMode.LowerRange;
            case "4":
                return StatisticalMode.Minimum;
            case "5":
                return StatisticalMode.WeightAverage;
            case "6":
                return StatisticalMode.Summation;
            default:
                return StatisticalMode.Average;
        }
    }

    /// <summary>
    /// Builds a de-duplicated title list in first-seen order. Titles come first from each host's
    /// own profile. When LUN performance is included and the storage profile has settings,
    /// host-summary mode adds one title per storage setting per disk volume. Otherwise the plain
    /// storage setting names are added once. If no host is running, it throws instead of returning,
    /// which also happens for an empty hostIds array because 0 equals 0.
    /// </summary>
    public static List<string> GetPerfTitles(Guid[] hostIds, bool isIncludeLunPerf, bool isHostSummary, ref List<string> euiList)
    {
        List<string> perfTitleList = new List<string>();
        // The manager is resolved by interface name and cast with "as", so a mismatched
        // registration gives null here rather than a cast exception.
        IGroupManager iGroupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Counts hosts skipped by SetPerfTitlesByMachineProfile because they have no running
        // group. The final check compares it with hostIds.Length.
        int noRunningMachineHostCount = 0;
        if (!isIncludeLunPerf)
        {
            foreach (Guid hostid in hostIds)
            {
                SetPerfTitlesByMachineProfile(perfTitleList, iGroupManager, ref noRunningMachineHostCount, hostid);
            }
        }
        else
        {
            // Ensures the plain storage setting names are appended only once, taken from the first
            // host that actually has disk volumes.
            bool isGetedFromStorage = false;
            // Fetched once before the loop and reused for every host.
            MonitoringProfile iStoragemonitoringProfile = GetiStorageMonitoringProfile();
            foreach (Guid hostid in hostIds)
            {
                SetPerfTitlesByMachineProfile(perfTitleList, iGroupManager, ref noRunningMachineHostCount, hostid);
                if ((iStoragemonitoringProfile != null) && (iStoragemonitoringProfile.MonitoringSettings != null && iStoragemonitoringProfile.MonitoringSettings.Length > 0))
                {
                    if (isHostSummary)
                    {
                        List<DiskVolumeDetail> diskVolumeList = EnumerateDiskVolumeDetailByServerDefinitionId(hostid);

                        if (diskVolumeList != null && diskVolumeList.Count > 0)
                        {
                            foreach (DiskVolumeDetail diskVolume in diskVolumeList)
                            {
                                // euiList is the caller's list and receives each volume's unique
                                // id. No duplicate check is made here, unlike the titles.
                                euiList.Add(diskVolume.UniqueId);
                                foreach (MonitoringSetting setting in iStoragemonitoringProfile.MonitoringSettings)
                                {
                                    // Example: setting "IOPS" on a volume with unique id "0001"
                                    // named "vol1" gives the title "IOPS\0001(vol1)", so each
                                    // volume gets its own graph title.
                                    string name = setting.Name + "\\" + diskVolume.UniqueId + "(" + diskVolume.Name + ")";
                                    if (!perfTitleList.Contains(name))
                                    {
                                        perfTitleList.Add(name);
                                    }
                                }
                            }
                        }
                    }
                    else if (!isGetedFromStorage)
                    {
                        List<DiskVolumeDetail> diskVolumeList = EnumerateDiskVolumeDetailByServerDefinitionId(hostid);

                        if (diskVolumeList != null && diskVolumeList.Count > 0)
                        {
                            foreach (MonitoringSetting setting in iStoragemonitoringProfile.MonitoringSettings)
                            {
                                if (!perfTitleList.Contains(setting.Name))
                                {
                                    perfTitleList.Add(setting.Name);
                                }
                            }
                            // Set only after volumes were found, so a leading host without volumes
                            // does not stop a later host from contributing the storage titles.
                            isGetedFromStorage = true;
                        }
                    }
                }
            }
        }

        // The exception carries another exception of the same type as its inner exception, and the
        // message is held by that inner one.
        if (noRunningMachineHostCount == hostIds.Length)
        {
            throw new TALTANORException(new TALTANORException(Messages.Msg_Error_InvalidateSelect_NoMachine));
        }

        return perfTitleList;
    }

    /// <summary>
    /// Appends the names of a host's monitoring settings to the shared list, skipping names already
    /// present. For a host with an empty RunningGroupId, it only increments the caller's counter
    /// and returns. The placeholder profile is substituted only when the settings array exists and
    /// is empty.
    /// </summary>
    private static void SetPerfTitlesByMachineProfile(List<string> perfTitleList, IGroupManager iGroupManager, ref int noRunningMachineHostCount, Guid hostid)
    {
        MonitoringProfile monitoringProfile = null;
        ServerDefinition serverDefinition = iGroupManager.QueryServerDefinitionById(hostid);
        if (serverDefinition.RunningGroupId == Guid.Empty)
        {
            noRunningMachineHostCount++;
            return;
        }

        monitoringProfile = iGroupManager.GetMonitoringProfile(ElementType.ServerDefinition, hostid);
        //Create Dummy MonitoringProfile
        if (monitoringProfile != null && monitoringProfile.MonitoringSettings != null && monitoringProfile.MonitoringSettings.Length == 0)
        {
            monitoringProfile = CreateDummyMonitoringProfile();
        }

        foreach (MonitoringSetting ms in monitoringProfile.MonitoringSettings)
        {
            if (!perfTitleList.Contains(ms.Name))
            {
                perfTitleList.Add(ms.Name);
            }
        }
    }

    /// <summary>
    /// Resolves the storage manager on each call and returns its volume list unchanged.
    /// GetPerfTitles checks the result for null and for zero items.
    /// </summary>
    public static List<DiskVolumeDetail> EnumerateDiskVolumeDetailByServerDefinitionId(Guid serverDefinationIdentifier)
    {
        IStorageManager iStorageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        return iStorageManager.EnumerateDiskVolumeDetailByServerDefinitionId(serverDefinationIdentifier);
    }

    /// <summary>
    /// The profile manager is resolved on every call. GetPerfTitles calls this once per title
    /// build, before its host loop.
    /// </summary>
    public static MonitoringProfile GetiStorageMonitoringProfile()
    {
        IProfileManager iProfileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        return iProfileManager.GetiStorageMonitoringProfile();
    }

    public static MonitoringProfile GetResourcePoolMonitoringProfile()
    {
        IProfileManager iProfileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        return iProfileManager.GetResourcePoolMonitoringProfile();
    }

    /// <summary>
    /// Case-sensitive exact name match against each setting, stopping at the first hit. A null
    /// profile yields false.
    /// </summary>
    public static bool isLunMonitoringPerformance(string perfName, MonitoringProfile lunMonitoringProfile)
    {
        bool isLunMonitoringPerformance = false;
        if (lunMonitoringProfile != null)
        {
            foreach (MonitoringSetting setting in lunMonitoringProfile.MonitoringSettings)
            {
                if (setting.Name == perfName)
                {
                    isLunMonitoringPerformance = true;
                    break;
                }
            }
        }
        return isLunMonitoringPerformance;
    }


    /// <summary>
    /// Builds four settings (CPU usage, disk transfer rate, disk space, physical memory) with
    /// 60-second intervals. The extended parameters point at the default service host and port, so
    /// ConnectSysmonPfm and the path builders fall back to those defaults. The profile's Name is
    /// left unset.
    /// </summary>
    public static MonitoringProfile CreateDummyMonitoringProfile()
    {
        MonitoringProfile monitoringProfile = new MonitoringProfile();
        MonitoringSetting[] monitoringSettings = new MonitoringSetting[4];

        monitoringSettings[0] = new MonitoringSetting();
        monitoringSettings[0].Name = Performance.Text_PerfInfo_CpuUsage;
        monitoringSettings[0].MetricId = 1;
        // Interval is in seconds. GetGatherigTimeSpan turns 60 into a one-minute gathering span.
        monitoringSettings[0].Interval = 60;

        monitoringSettings[1] = new MonitoringSetting();
        monitoringSettings[1].Name = Performance.Text_PerfInfo_DiskTransferRate;
        monitoringSettings[1].MetricId = 21;
        monitoringSettings[1].Interval = 60;

        monitoringSettings[2] = new MonitoringSetting();
        monitoringSettings[2].Name = Performance.Text_PerfInfo_DiskSpace;
        monitoringSettings[2].MetricId = 27;
        monitoringSettings[2].Interval = 60;

        monitoringSettings[3] = new MonitoringSetting();
        monitoringSettings[3].Name = Performance.Text_PerfInfo_PhysicalMemorySpace;
        monitoringSettings[3].MetricId = 61;
        monitoringSettings[3].Interval = 60;

        monitoringProfile.MonitoringSettings = monitoringSettings;
        monitoringProfile.ExtendedParameters = new Dictionary<string, string>();
        monitoringProfile.ExtendedParameters.Add("SysmonPerfManagerName", SYSMONSERVICEIP);
        monitoringProfile.ExtendedParameters.Add("SysmonPerfPortNo", SYSMONSERVICEPORT.ToString());
        return monitoringProfile;
    }

    /// <summary>
    /// Takes the union of setting names across all sub groups of the given group, in enumeration
    /// order. Each sub group's profile passes through GetMonitoringProfileByModel, so empty
    /// profiles contribute the four placeholder titles.
    /// </summary>
    public static List<string> GetPerfTitles(Guid guid)
    {
        List<string> perfTitleList = new List<string>();

        IGroupManager isms = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        ServerGroupCollection model = isms.EnumerateSubGroup(guid);
        foreach (ServerGroup group in model)
        {
            // A group whose profile has an empty settings array yields the placeholder settings
            // here rather than nothing.
            MonitoringProfile monitoringProfile = GetMonitoringProfileByModel(group.Identifier);

            foreach (MonitoringSetting ms in monitoringProfile.MonitoringSettings)
            {
                if (!perfTitleList.Contains(ms.Name))
                {
                    perfTitleList.Add(ms.Name);
                }
            }
        }

        return perfTitleList;
    }

    /// <summary>
    /// A missing profile, or one with null settings, becomes an empty placeholder, giving an empty
    /// title list. Otherwise the settings are sorted by ResourcePoolPerfComparison first, so the
    /// returned titles follow that order.
    /// </summary>
    public static List<string> GetPerfTitlesByResourcePoolId(Guid guid, bool isSubPool)
    {
        List<string> perfTitleList = new List<string>();
        IProfileManager iProfileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        MonitoringProfile monitoringProfile = iProfileManager.GetResourcePoolMonitoringProfile();
        if (monitoringProfile == null || monitoringProfile.MonitoringSettings == null)
        {
            //リソースプールのプロファイルがない場合
            monitoringProfile = CreateDummyResourcePoolProfile();
        }
        // Sorts the profile's settings array in place. The title lists below are built from it
        // afterwards, so they follow the comparison's order.
        Array.Sort(monitoringProfile.MonitoringSettings, ResourcePoolPerfComparison);
        //Sub ResourcePoolは自プールCPU情報が表示できないため
        if (isSubPool)
        {
            foreach (MonitoringSetting ms in monitoringProfile.MonitoringSettings)
            {
                // The test is a case-sensitive substring match, so any name containing "CPU." or
                // ".Reserved" anywhere is dropped for sub pools.
                if (!ms.Name.Contains("CPU.") && !ms.Name.Contains(".Reserved") && !perfTitleList.Contains(ms.Name))
                {
                    perfTitleList.Add(ms.Name);
                }
            }
        }
        else
        {
            foreach (MonitoringSetting ms in monitoringProfile.MonitoringSettings)
            {
                if (!perfTitleList.Contains(ms.Name))
                {
                    perfTitleList.Add(ms.Name);
                }
            }
        }
        return perfTitleList;
    }

    /// <summary>
    /// リソースプールの性能グラフの表示順序を決めるためのメソッド
    /// MetricIdが200以上244以下の物をMetricId順に先頭へ、
    /// それ以外の物を名前順にその後ろへ並べる。
    /// </summary>
    /// <param name="first"></param>
    /// <param name="second"></param>
    /// <returns></returns>
    private static int ResourcePoolPerfComparison(MonitoringSetting first, MonitoringSetting second)
    {
        // Null settings sort before non-null ones. Example: ids 210 "B", 205 "Z", 300 "A", 50 "C"
        // sort as 205, 210, then "A", "C". The names are compared with the culture-sensitive
        // string.CompareTo.
        if (first == null)
        {
            if (second == null)
            {
                return 0;
            }
            else return -1;
        }
        if (second == null)
        {
            return 1;
        }
        if ((first.MetricId > 244 || first.MetricId < 200))
        {
            if ((second.MetricId > 244 || second.MetricId < 200))
            {
                return first.Name.CompareTo(second.Name);
            }
            else return 1;
        }
        else
        {
            if ((second.MetricId > 244 || second.MetricId < 200))
                return -1;
            else
                return first.MetricId.CompareTo(second.MetricId);
        }

    }

    /// <summary>
    /// Dummy Profileを作成する
    /// </summary>
    /// <returns></returns>
    public static MonitoringProfile CreateDummyResourcePoolProfile()
    {
        // The empty settings array gives no titles, but the extended parameters still let
        // connection and path code resolve the default host and port.
        MonitoringProfile monitoringProfile = new MonitoringProfile();
        monitoringProfile.ExtendedParameters = new Dictionary<string, string>();
        monitoringProfile.ExtendedParameters.Add("SysmonPerfManagerName", SYSMONSERVICEIP);
        monitoringProfile.ExtendedParameters.Add("SysmonPerfPortNo", SYSMONSERVICEPORT.ToString());
        monitoringProfile.MonitoringSettings = new MonitoringSetting[0];
        return monitoringProfile;
    }

    /// <summary>
    /// profileName is taken from the resolved profile. When the placeholder was substituted, it is
    /// whatever the unset Name property holds.
    /// </summary>
    public static List<string> GetPerfTitlesByModelId(Guid guid, out string profileName)
    {
        List<string> perfTitleList = new List<string>();
        IGroupManager isms = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        MonitoringProfile monitoringProfile = isms.GetMonitoringProfile(ElementType.ServerGroup, guid);

        if (monitoringProfile != null && monitoringProfile.MonitoringSettings != null && monitoringProfile.MonitoringSettings.Length == 0)
        {
            monitoringProfile = CreateDummyMonitoringProfile();
        }
        profileName = monitoringProfile.Name;

        foreach (MonitoringSetting ms in monitoringProfile.MonitoringSettings)
        {
            if (!perfTitleList.Contains(ms.Name))
            {
                perfTitleList.Add(ms.Name);
            }
        }
        return perfTitleList;
    }

    /// <summary>
    /// Uses only the first spec's StartTime, so an empty list throws. ToLocalTime treats a Kind of
    /// Unspecified as UTC. Example: period "2", unit "2" gives "sysmon&lt;stamp&gt;_2days". Period
    /// "01" parses to 1, so it stays singular, but the text "01" goes into the name as written.
    /// </summary>
    public static string GetFileName(List<QuerySpec> querySpecs, string requestPeriod, string requestPeriodUnit)
    {
        string period = requestPeriod;
        string periodUnit = requestPeriodUnit;
        DateTime startTime = querySpecs[0].StartTime;
        DateTime localTime = startTime.ToLocalTime();
        string formatedPeriodUnit = GetFileNamePeriodUnit(periodUnit);
        int p = int.Parse(period);
        if (p == 1)
        {
            formatedPeriodUnit = formatedPeriodUnit.ToLowerInvariant();
        }
        else
        {
            formatedPeriodUnit = formatedPeriodUnit.ToLowerInvariant() + "s";
        }

        return string.Format(FileNameFormat
                            , localTime.ToString(FileNameDataTimeFormat)
                            , period
                            , formatedPeriodUnit);

    }

    /// <summary>
    /// Same unit codes as GetPeriodTimeSpan, returning lower-case English words for file names.
    /// Unknown codes fall back to "minute".
    /// </summary>
    public static string GetFileNamePeriodUnit(string unit)
    {
        if (unit == "0")
        {
            return "minute";
        }
        else if (unit == "1")
        {
            return "hour";
        }
        else if (unit == "2")
        {
            return "day";
        }
        else if (unit == "3")
        {
            return "week";
        }
        else if (unit == "4")
        {
            return "month";
        }
        else if (unit == "5")
        {
            return "year";
        }
        else
        {
            return "minute";
        }
    }

    /// <summary>
    /// Localized counterpart of GetFileNamePeriodUnit with the same codes. Unknown codes get the
    /// minute label.
    /// </summary>
    public static string GetPeriodUnit(string unit)
    {
        if (unit == "0")
        {
            return Performance.Text_PeriodUnit_Munite;
        }
        else if (unit == "1")
        {
            return Performance.Text_PeriodUnit_Hour;
        }
        else if (unit == "2")
        {
            return Performance.Text_PeriodUnit_Day;
        }
        else if (unit == "3")
        {
            return Performance.Text_PeriodUnit_Week;
        }
        else if (unit == "4")
        {
            return Performance.Text_PeriodUnit_Month;
        }
        else if (unit == "5")
        {
            return Performance.Text_PeriodUnit_Year;
        }
        else
        {
            return Performance.Text_PeriodUnit_Munite;
        }
    }

    /// <summary>
    /// Emits one line per entry of dateKeys, in that list's order, since the Hashtable itself has
    /// no order. Each line holds the formatted time followed by that row's values, joined with the
    /// given separator.
    /// </summary>
    public static void CreatePerfData(StringBuilder builder, Hashtable perfTable, List<DateTime> dateKeys, string separator)
    {
        for (int i = 0; i < dateKeys.Count; i++)
        {
            DateTime dateKey = dateKeys[i];
            string key = dateKey.ToString(TimeFormat);
            // Keys have one-second precision, so two DateTimes that differ only below a second
            // read the same row.
            string[] values = (string[])perfTable[key];

            System.Collections.ArrayList arrData = new System.Collections.ArrayList();
            arrData.Add(key);
            for (int j = 0; j < values.Length; j++)
            {
                arrData.Add(values[j]);
            }
            WriteLine(builder, separator, arrData.ToArray());
        }
    }

    /// <summary>
    /// A null element still gets its separator, so the column count is kept and the field is empty.
    /// Example with ",": {"a", "b,c", null} gives a,"b,c", followed by CRLF.
    /// </summary>
    public static void WriteLine(StringBuilder builder, string separate, object[] outstr)
    {
        int iMax = outstr.Length;
        for (int i = 0; i < iMax; i++)
        {
            if (outstr[i] != null)
            {
                if (separate.Equals(Comma))
                {
                    builder.Append(DealCommaString(outstr[i].ToString()));
                }
                else
                {
                    builder.Append(outstr[i].ToString());
                }
            }
            if (i < iMax - 1)
            {
                builder.Append(separate);
            }
        }
        builder.Append("\r\n");
    }

    /// <summary>
    /// Quotes a field only when it contains a comma or a double quote, doubling each inner quote.
    /// Example: say "hi", becomes "say ""hi"",". The quote character has no special regex meaning,
    /// so Regex.Replace acts as a literal replace here.
    /// </summary>
    private static string DealCommaString(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return "";
        }
        else if (str.IndexOf(Comma) == -1 && str.IndexOf(Quote) == -1)
        {
            return str;
        }
        else
        {
            string newstr = Regex.Replace(str, Quote, DoubleQuote);
            return Quote + newstr + Quote;
        }
    }

    /// <summary>
    /// Mode 0 rewrites spec.Period through RmTime.MultiplePlotPeriod and sets StartTime to the
    /// RmTime-corrected current time minus that period, kept no earlier than the floor below. Any
    /// other mode takes StartTime from the request's JavaScript date value and leaves Period as it
    /// was.
    /// </summary>
    public static void InitQueryStartTime(int graphMode, QuerySpec spec, string requestStartDateTime)
    {
        int GraphBySpecMode = 0;
        if (graphMode == GraphBySpecMode)
        {
            spec.Period = RmTime.MultiplePlotPeriod(spec.Period, spec.Interval);

            DateTime current = DateTime.UtcNow;
            // Drops sub-second ticks. The rebuilt value has DateTimeKind.Unspecified, which later
            // ToLocalTime calls treat as UTC.
            current = new DateTime(current.Year, current.Month, current.Day, current.Hour, current.Minute, current.Second);
            DateTime correctedCur = RmTime.CorrectedTime(DateTime.MinValue, current, spec.Interval);
            spec.StartTime = correctedCur - spec.Period;
            if (spec.StartTime < new DateTime(1753, 1, 1))
            {
                spec.StartTime = new DateTime(1753, 1, 1);
            }
        }
        else
        {
            string startTime = requestStartDateTime;
            spec.StartTime = TALTANORUtility.ConvertJSDateValueToUTCDateTime(startTime);
        }
    }

    /// <summary>
    /// Needs spec.Period already set (see InitQueryStartTime) and at least one indicator. Integer
    /// tick ratio: under 1 returns the whole period, up to 40 returns the gathering interval, and
    /// above that returns period / 40. Example with 60 s gathering: 1 day gives a ratio of 1440, so
    /// the span is 36 min. 30 min gives 60 s. 30 s gives 30 s.
    /// </summary>
    public static TimeSpan GetPlotSpan(QuerySpec spec, MonitoringProfile monitoringProfile)
    {
        TimeSpan gatheringTime = GetGatherigTimeSpan(spec.Indicators[0], monitoringProfile);
        return spec.Period.Ticks / gatheringTime.Ticks < 1 ? new TimeSpan(spec.Period.Ticks)
                : spec.Period.Ticks / gatheringTime.Ticks <= AUTOPLOTPOINT ? gatheringTime : new TimeSpan(spec.Period.Ticks / AUTOPLOTPOINT);
    }

    /// <summary>
    /// 性能情報の収集間隔を取得する。該当する設定がない場合は1分を返す。
    /// </summary>
    /// <param name="perfTitle"></param>
    /// <param name="monitoringProfile"></param>
    /// <returns></returns>
    private static TimeSpan GetGatherigTimeSpan(string perfTitle, MonitoringProfile monitoringProfile)
    {
        // The first setting whose name exactly equals the indicator title wins.
        foreach (MonitoringSetting ms in monitoringProfile.MonitoringSettings)
        {
            if (perfTitle == ms.Name)
            {
                //scale from seconds to timespan type
                return new TimeSpan(0, 0, ms.Interval);
            }
        }
        return new TimeSpan(0, 1, 0);
    }

    /// <summary>
    /// Resolves the manager, overrides the default host and port with non-empty profile parameters,
    /// logs on, and returns the logged-on manager. The profile's ExtendedParameters must be
    /// present.
    /// </summary>
    public static ISysmonPfmManager ConnectSysmonPfm(MonitoringProfile monitoringProfile)
    {
        ISysmonPfmManager performance = TALTANORUtility.GetManagerByType(typeof(ISysmonPfmManager).Name) as ISysmonPfmManager;

        string svrname = SYSMONSERVICEIP;
        string user = SYSMONPFMUSER;
        string pwd = SYSMONPFMPWD;
        int port = SYSMONSERVICEPORT;

        Dictionary<string, string> param = monitoringProfile.ExtendedParameters;
        if (param.ContainsKey("SysmonPerfManagerName") && !string.IsNullOrEmpty(param["SysmonPerfManagerName"]))
        {
            svrname = param["SysmonPerfManagerName"];
        }

        if (param.ContainsKey("SysmonPerfPortNo") && !string.IsNullOrEmpty(param["SysmonPerfPortNo"]))
        {
            if (!int.TryParse(param["SysmonPerfPortNo"], out port))
            {
                // int.TryParse leaves 0 in port when parsing fails, so the default has to be
                // restored explicitly.
                port = SYSMONSERVICEPORT;
            }

        }

        performance.LogOnSysmonPfm(svrname, user, pwd, port);
        return performance;
    }

    /// <summary>
    /// A Container group is located through its parent, and any other group through itself. The
    /// group's full path is then prefixed with the service host. Example: host "srv" and full path
    /// "\A\B" give "srv\A\B" with the platform separator.
    /// </summary>
    public static string GetGroupPath(ServerGroup model, MonitoringProfile monitoringProfile)
    {
        Guid parentGroupId = Guid.Empty;
        if (model.SubType == ServerGroupSubType.Container)
        {
            parentGroupId = model.ParentGroupId;
        }
        else
        {
            parentGroupId = model.Identifier;
        }
        IVMManager ivmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        string path = ivmManager.GetGroupFullPath(parentGroupId);

        Dictionary<string, string> param = monitoringProfile.ExtendedParameters;
        string svrname = SYSMONSERVICEIP;
        if (param.ContainsKey("SysmonPerfManagerName") && !string.IsNullOrEmpty(param["SysmonPerfManagerName"]))
        {
            svrname = param["SysmonPerfManagerName"];
        }
        // TrimStart removes every leading separator, so exactly one separator joins host and path.
        path = svrname + Convert.ToString(Path.DirectorySeparatorChar) + path.TrimStart(Path.DirectorySeparatorChar);
        return path;
    }

    /// <summary>
    /// The pool name is appended as given, without the leading-separator trimming the other path
    /// builders apply.
    /// </summary>
    public static string GetResourcePoolPath(string resourcepoolName, MonitoringProfile monitoringProfile)
    {
        Dictionary<string, string> param = monitoringProfile.ExtendedParameters;
        string svrname = SYSMONSERVICEIP;
        if (param.ContainsKey("SysmonPerfManagerName") && !string.IsNullOrEmpty(param["SysmonPerfManagerName"]))
        {
            svrname = param["SysmonPerfManagerName"];
        }
        return svrname + Convert.ToString(Path.DirectorySeparatorChar) + resourcepoolName;
    }

    /// <summary>
    /// Returns null when the manager has no profile. A profile with an empty settings array is
    /// swapped for the four-setting placeholder.
    /// </summary>
    public static MonitoringProfile GetMonitoringProfileByModel(Guid modelId)
    {
        IGroupManager isms = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        MonitoringProfile monitoringProfile = isms.GetMonitoringProfile(ElementType.ServerGroup, modelId);
        if (monitoringProfile != null && monitoringProfile.MonitoringSettings != null && monitoringProfile.MonitoringSettings.Length == 0)
        {
            monitoringProfile = CreateDummyMonitoringProfile();
        }
        return monitoringProfile;
    }

    /// <summary>
    /// X values are timezone-adjusted OLE automation dates, and Y values are value times scale.
    /// Where two neighbouring samples are further apart than the series interval, a midpoint with a
    /// NaN Y value is inserted to mark the gap. Example: interval 1 min, samples at 10:00 and 10:05
    /// give an extra point at 10:02:30. Samples are taken to be in ascending time order.
    /// </summary>
    public static void MakeSeperateData(PerformanceDataSeries perfSeries, Series series, double scale, string requestTimezoneOffset)
    {
        PerformanceData[] perfData = perfSeries.DataList;
        List<double> posX = new List<double>();
        List<double> posY = new List<double>();

        TimeSpan interval = perfSeries.Interval;
        PerformanceData oldData;
        PerformanceData nowData;

        for (int i = 0; i < perfData.Length; i++)
        {
            TimeSpan delta;
            // Reset on every pass. For the last sample no delta is computed, since it has no
            // successor.
            delta=new TimeSpan();

            posX.Add(AjustTimeByTimezone(perfData[i].Time, requestTimezoneOffset).ToOADate());
            posY.Add(perfData[i].Value * scale);
            if (i < perfData.Length - 1)
            {
                oldData = perfData[i];
                nowData = perfData[i + 1];

                delta = nowData.Time - oldData.Time;
                if (delta > interval)
                {
                    // Midpoint is the earlier time plus half the gap, adjusted with the same
                    // offset as the real points so it lies between them on the axis.
                    posX.Add(AjustTimeByTimezone(perfData[i].Time + (new TimeSpan(delta.Ticks / 2)), requestTimezoneOffset).ToOADate());
                    posY.Add(double.NaN);
                }
            }
        }
        series.Points.DataBindXY(posX, posY);
    }

    /// <summary>
    /// ProPC Server の Util.GetMonitorType 相当
    /// ※サーバモニタページでは、選択されるのは MonitorType.Performance であることは保証されている
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static MonitorType GetMonitorType(string type)
    {
        if (type == "perfInfo")
        {
            return MonitorType.Performance;
        }
        else
        {
            return MonitorType.Node;
        }
    }

    /// <summary>
    /// The default is grouped fixed-point with up to N optional decimals (N from GetDecimalFormat).
    /// With default settings (threshold 1e8, floor 0.0001, N = 4), max 250 gives "#,##0.####",
    /// while max 3e8 or a positive min of 0.00005 gives "0.####E+00". Zero or negative minimums
    /// never trigger E-notation.
    /// </summary>
    public static string GetAxisYFormat(double maxVal, double minVal)
    {
        double enotationMax = GetENotitionMax();
        double enotationMin = GetENotitionMin();
        string decimalFormatStr = GetDecimalFormat();
        string format = "#,##0." + decimalFormatStr;
        if (enotationMax <= maxVal || (minVal < enotationMin && minVal > 0))
        {
            format = "0." + decimalFormatStr + "E+00";
        }
        return format;
    }

    /// <summary>
    /// Follows the axis into E-notation when its format has an exponent. Otherwise the value's own
    /// thresholds decide. The fixed-point branch rounds to N+1 significant digits. Example with N =
    /// 4: 123456.789 becomes 1.23456789, rounds to 1.2346, and scales back to 123460, printed
    /// "123,460". Negative values skip the loop and keep N decimals. The result passes through
    /// ReplaceDisplayFormat.
    /// </summary>
    public static string GetDataOutputString(double val, string yAxisFormat)
    {
        double enotationMax = GetENotitionMax();
        double enotationMin = GetENotitionMin();
        string decimalFormatStr = GetDecimalFormat();
        string format = string.Empty;
        // Checks for the exponent text so legend values use the same notation as the axis format
        // passed in.
        if (yAxisFormat.Contains("E+00") || yAxisFormat.Contains("E-00"))
        {
            format = string.Format("{0:0." + decimalFormatStr + "E+00}", val);
        }
        else if (enotationMax <= val || (val < enotationMin && val > 0))
        {
            format = string.Format("{0:0." + decimalFormatStr + "E+00}", val);
        }
        else
        {
            double multiple = 1;
            // Shifts the value into [1, 10) so the rounding below keeps a fixed number of
            // significant digits. Values under 10 keep exactly N decimals.
            while (val >= 10)
            {
                val = val / 10;
                multiple = multiple * 10;
            }
            // Rounds by formatting to N optional decimals and parsing back, both in the current
            // culture.
            val = double.Parse(string.Format("{0:0." + decimalFormatStr + "}", val));

            val = val * multiple;
            string outPutFormat = "#,##0." + decimalFormatStr;
            format = string.Format("{0:" + outPutFormat + "}", val);
        }
        return ReplaceDisplayFormat(format);
    }

    /// <summary>
    /// Splits on '.', swaps the grouping commas of the integer part for the configured separator,
    /// and rejoins with the configured decimal point. Example: separator "." and point "," turn
    /// "1,234.5" into "1.234,5". Text without '.' returns only the converted integer part.
    /// </summary>
    private static string ReplaceDisplayFormat(string originalString)
    {
        string[] strs = originalString.Split('.');
        string tempStr = strs[0].Replace(",", GetThousandSeparator());
        if (strs.Length > 1)
        {
            return tempStr + GetDecimalPoint() + strs[1];
        }
        else
        {
            return tempStr;
        }       
    }

    /// <summary>
    /// Chart customize event handler: the sender must be a Chart. It rewrites the custom Y-axis
    /// labels of the first chart area with the configured separators.
    /// </summary>
    public static void Chart_Customize(object sender, EventArgs args)
    {
        Chart chart = (Chart)sender;
       
        CustomLabelsCollection cc = chart.ChartAreas[0].AxisY.CustomLabels;
        for (int i = 0; i < cc.Count; i++)
        {
            cc[i].Text = ReplaceDisplayFormat(cc[i].Text);
        }    
    }
  
    /// <summary>
    /// Enotition表示へ切り替える際の最大値
    /// </summary>
    /// <returns></returns>
    private static double GetENotitionMax()
    {
        // Only a negative configured value is reset to 1e8. A configured 0 is kept, and then every
        // non-negative maximum switches to E-notation.
        double value = CustomConfigManager.Instance.GetDoubleValue(
            "Operting", "PerformanceGraphDigitalFormatSetting.E-Notation.Max", 100000000.0);

        if (value < 0)
        {
            value = 100000000.0;
        }

        return value;
    }

    /// <summary>
    /// Enotition表示へ切り替える際の最小値
    /// </summary>
    /// <returns></returns>
    private static double GetENotitionMin()
    {
        // Only a negative configured value is reset to 0.0001. A configured 0 is kept, and the
        // small-value E-notation branch can then never fire.
        double value = CustomConfigManager.Instance.GetDoubleValue(
            "Operting", "PerformanceGraphDigitalFormatSetting.E-Notation.Min", 0.0001);

        if (value < 0)
        {
            value = 0.0001;
        }

        return value;
    }

    /// <summary>
    /// 有効桁数
    /// </summary>
    /// <returns></returns>
    public static string GetDecimalFormat()
    {
        // Returns one '#' per decimal place, e.g. "####" for the default 4. A configured 0 gives
        // an empty string, so the formats end in a bare point and print no decimals.
        int value = CustomConfigManager.Instance.GetIntValue(
            "Operting", "PerformanceGraphDigitalFormatSetting.DecimalPlace", 4);

        if (value<0)
        {
            value = 4;
        }

        StringBuilder decimalFormat = new StringBuilder("");
        for (int i = 0; i < value; i++)
        {
            decimalFormat.Append("#");
        }

        return decimalFormat.ToString();
    }

    /// <summary>
    /// 桁区切り文字
    /// </summary>
    /// <returns></returns>
    private static string GetThousandSeparator()
    {
        // There is no empty check here, unlike GetDecimalPoint. A configured empty value makes
        // ReplaceDisplayFormat drop the grouping characters altogether.
        string value = CustomConfigManager.Instance.GetStringValue(
            "Operting", "PerformanceGraphDigitalFormatSetting.ThousandSeparator", ",");

        return value;
    }

    /// <summary>
    /// 小数点
    /// </summary>
    /// <returns></returns>
    private static string GetDecimalPoint()
    {
        // Blank or whitespace-only configuration falls back to ".", so the decimal part always
        // stays separated.
        string value = CustomConfigManager.Instance.GetStringValue(
            "Operting", "PerformanceGraphDigitalFormatSetting.DecimalPoint", ".");

        if (string.IsNullOrWhiteSpace(value))
        {
            value = ".";
        }

        return value;
    }

    /// <summary>
    /// Without an offset, the server's local time is used via ToLocalTime. With one, the offset in
    /// minutes is subtracted. Example: "-540" adds nine hours, which matches the sign convention of
    /// JavaScript's getTimezoneOffset. A non-numeric offset throws FormatException.
    /// </summary>
    public static DateTime AjustTimeByTimezone(DateTime time, string requestTimezoneOffset)
    {
        if (string.IsNullOrEmpty(requestTimezoneOffset))
        {
            return time.ToLocalTime();
        }
        else
        {
            int offset = int.Parse(requestTimezoneOffset);
            TimeSpan totalOffset = new TimeSpan(0, offset, 0);
            return time - totalOffset;
        }
    }

    /// <summary>
    /// Periods over 24 hours use the long label format. Exactly 24 hours still uses the short one.
    /// </summary>
    public static void SetHorizontalAxis(Chart chart, TimeSpan Period)
    {
        if (Period.TotalHours > 24)
        {
            chart.ChartAreas[0].AxisX.LabelStyle.Format = Performance.TimeLongFormat;
        }
        else
        {
            chart.ChartAreas[0].AxisX.LabelStyle.Format = Performance.TimeShortFormat;
        }
        chart.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.FromArgb(192, 192, 192);
    }   

    /// <summary>
    /// Sets the X range from the adjusted start to start plus period, in the same OLE date units
    /// MakeSeperateData uses for points. A negative period is handled by swapping the bounds. The
    /// chart area here is looked up by the name "ChartArea", whereas other methods use index 0.
    /// </summary>
    public static void AdjustAxisX(PerformanceDataSeries dataSeries, Chart chart, string timezoneOffset)
    {
        DateTime firstDateTime = 
            AjustTimeByTimezone(dataSeries.StartTime, timezoneOffset);
        double firstDouble = firstDateTime.ToOADate();
        DateTime lastDateTime = 
            AjustTimeByTimezone(dataSeries.StartTime, timezoneOffset) + dataSeries.Period;
        double lastDouble = lastDateTime.ToOADate();
        
        if (firstDouble > lastDouble)
        {
            chart.ChartAreas["ChartArea"].AxisX.Minimum = lastDouble;
            chart.ChartAreas["ChartArea"].AxisX.Maximum = firstDouble;
            return;
        }

        chart.ChartAreas["ChartArea"].AxisX.Minimum = firstDouble;
        chart.ChartAreas["ChartArea"].AxisX.Maximum = lastDouble;
    }

    /// <summary>
    /// Builds "host \ group path \ host name" for a machine. It throws the no-machine error when
    /// the machine has no running group, and locates a Container group through its parent, as
    /// GetGroupPath does.
    /// </summary>
    public static string GetMachinePath(Guid machineId, MonitoringProfile monitoringProfile)
    {
        IGroupManager iGroupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerDefinition serverDefinition = iGroupManager.QueryServerDefinitionById(machineId);
        if (serverDefinition.RunningGroupId == Guid.Empty)
        {
            throw new TALTANORException(new TALTANORException(Messages.Msg_Error_InvalidateSelect_NoMachine));
        }
        ServerGroup srvGrp = iGroupManager.QueryGroupById(serverDefinition.RunningGroupId);

        Guid parentGroupId = Guid.Empty;
        if (srvGrp.SubType == ServerGroupSubType.Container)
        {
            parentGroupId = srvGrp.ParentGroupId;
        }
        else
        {
            parentGroupId = srvGrp.Identifier;
        }
        IVMManager ivmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        string path = ivmManager.GetGroupFullPath(parentGroupId);
        // The host name is appended before the service host is prefixed, so the TrimStart below
        // acts only on the group path's leading separators.
        path = path + Convert.ToString(Path.DirectorySeparatorChar) + serverDefinition.HostName;

        Dictionary<string, string> param = monitoringProfile.ExtendedParameters;
        string svrname = SYSMONSERVICEIP;
        if (param.ContainsKey("SysmonPerfManagerName") && !string.IsNullOrEmpty(param["SysmonPerfManagerName"]))
        {
            svrname = param["SysmonPerfManagerName"];
        }

        path = svrname + Convert.ToString(Path.DirectorySeparatorChar) + path.TrimStart(Path.DirectorySeparatorChar);
        return path;
    }

    public static string GetDiskVolumePath(DiskVolumeDetail diskVolume, MonitoringProfile monitoringProfile)
    {
        // Disk array name plus volume unique id. The later TrimStart only matters if the array
        // name itself starts with a separator.
        string path = diskVolume.DiskArrayName + Convert.ToString(Path.DirectorySeparatorChar) + diskVolume.UniqueId;

        Dictionary<string, string> param = monitoringProfile.ExtendedParameters;
        string svrname = SYSMONSERVICEIP;
        if (param.ContainsKey("SysmonPerfManagerName") && !string.IsNullOrEmpty(param["SysmonPerfManagerName"]))
        {
            svrname = param["SysmonPerfManagerName"];
        }

        path = svrname + Convert.ToString(Path.DirectorySeparatorChar) + path.TrimStart(Path.DirectorySeparatorChar);
        return path;
    }

    /// <summary>
    /// Unlike SetPerfTitlesByMachineProfile, which only counts non-running hosts, this throws for
    /// them before any profile is queried.
    /// </summary>
    public static MonitoringProfile GetMonitoringProfile(Guid hostId)
    {
        MonitoringProfile monitoringProfile = null;
        IGroupManager iGroupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerDefinition serverDefinition = iGroupManager.QueryServerDefinitionById(hostId);
        //Stop状態は除外する。
        //待分系で待機系のHostは性能グラフを表示しない！！
        if (serverDefinition.RunningGroupId == Guid.Empty)
        {
            throw new TALTANORException(new TALTANORException(Messages.Msg_Error_InvalidateSelect_NoMachine));
        }
        monitoringProfile = iGroupManager.GetMonitoringProfile(ElementType.ServerDefinition, hostId);
        if (monitoringProfile != null && monitoringProfile.MonitoringSettings != null && monitoringProfile.MonitoringSettings.Length == 0)
        {
            monitoringProfile = CreateDummyMonitoringProfile();
        }
        return monitoringProfile;
    }

    /// <summary>
    /// Pools the data points of all series into one LegendData so every series can be drawn with
    /// the Scale computed over the combined data.
    /// </summary>
    public static double GetSameScale(PerformanceDataSeries[] dataSeries)
    {
        List<PerformanceData> perfDataList = new List<PerformanceData>();
        foreach (PerformanceDataSeries dataserie in dataSeries)
        {
            perfDataList.AddRange(dataserie.DataList);
        }
        LegendData allLegendData = new LegendData();
        allLegendData.Calculate(perfDataList.ToArray());
        return allLegendData.Scale;
    }

    /// <summary>
    /// The settings are fixed as coded. ScaleSettings is an empty array rather than null, so
    /// callers can iterate it directly.
    /// </summary>
    public static GraphSetting CreateDummySetting()
    {
        GraphSetting graphSetting = new GraphSetting();

        graphSetting.Setting = new Setting();
        graphSetting.Setting.Statistic = 2;
        graphSetting.Setting.GraphType = 0;
        graphSetting.Setting.UpdateInterval = 1;
        graphSetting.Setting.Period = 1;
        graphSetting.Setting.PeriodUnit = 2;
        graphSetting.Setting.AutoSetPlotInterval = true;
        graphSetting.Setting.ThresholdCheckBox = false;
        graphSetting.Setting.UpperLimit = 100.0;
        graphSetting.Setting.LowerLimit = 0.0;
        graphSetting.Setting.ScaleSettings = new ScaleSetting[0];

     return graphSetting;

    }

    /// <summary>
    /// Sortの終わりにdefaultなモデルを、置くを保証するメソッドだ
    /// 
    /// ※ReLean後の仕様よりsubtypeが、Container OR Model OR SpecialModel 
    /// のタイプがあるので ps_tuneup 後の仕様から流用しました
    /// </summary>
    /// <param name="modelList">並び替える配列</param>
    public static void SortDefaultModelToTail(ServerGroupCollection modelList)
    {
        ServerGroup defaultModel = null;
        int i = 0;
        int cnt = modelList.Count;
        if (1 < cnt)
        {
            foreach (ServerGroup grp in modelList)
            {
                i++;
                if ((i != cnt) && (grp.SubType == ServerGroupSubType.Container))
                {
                    defaultModel = grp;
                    break;
                }
            }
            if (defaultModel != null)
            {
                modelList.Remove(defaultModel);
                modelList.Add(defaultModel);
            }
        }
    }

    /// <summary>
    /// Clears all legends and builds a single table-style legend with Latest, Max, Ave and Min
    /// columns in that display order. Each cell reads a series custom property named like a LEGEND*
    /// constant, so SetLegendData must run on each series for the cells to show values.
    /// </summary>
    public static void InitLegend(PerformanceDataSeries dataSeries, Chart chart)
    {
        chart.Legends.Clear();
        chart.Legends.Add("Default");
        chart.Legends["Default"].LegendStyle = LegendStyle.Table;
        chart.Legends["Default"].IsTextAutoFit = false;
        chart.Legends["Default"].Font = new Font("Arial", 9.0f); ;
        chart.Legends["Default"].HeaderSeparator = LegendSeparatorStyle.Line;
        chart.Legends["Default"].HeaderSeparatorColor = Color.FromArgb(64, 64, 64, 64);
        chart.Legends["Default"].ItemColumnSeparator = LegendSeparatorStyle.Line;
        chart.Legends["Default"].ItemColumnSeparatorColor = Color.FromArgb(64, 64, 64, 64);
        chart.Legends["Default"].Alignment = StringAlignment.Center;
        chart.Legends["Default"].Docking = Docking.Bottom;

        LegendCellColumn latestColumn = new LegendCellColumn();
        latestColumn.Text = "#CUSTOMPROPERTY(Last)";
        latestColumn.HeaderText = Performance.LatestValue;
        latestColumn.Name = "LatestColumn";
        latestColumn.Alignment = ContentAlignment.MiddleRight;
        latestColumn.HeaderBackColor = Color.WhiteSmoke;
        chart.Legends["Default"].CellColumns.Add(latestColumn);

        LegendCellColumn maxColumn = new LegendCellColumn();
        maxColumn.Text = "#CUSTOMPROPERTY(Max)";
        maxColumn.HeaderText = Performance.MaxValue;
        maxColumn.Name = "MaxColumn";
        maxColumn.Alignment = ContentAlignment.MiddleRight;
        maxColumn.HeaderBackColor = Color.WhiteSmoke;
        chart.Legends["Default"].CellColumns.Add(maxColumn);

        LegendCellColumn avgColumn = new LegendCellColumn();
        avgColumn.Text = "#CUSTOMPROPERTY(Ave)";
        avgColumn.HeaderText = Performance.AveValue;
        avgColumn.Name = "AvgColumn";
        avgColumn.Alignment = ContentAlignment.MiddleRight;
        avgColumn.HeaderBackColor = Color.WhiteSmoke;
        chart.Legends["Default"].CellColumns.Add(avgColumn);

        LegendCellColumn minColumn = new LegendCellColumn();
        minColumn.Text = "#CUSTOMPROPERTY(Min)";
        minColumn.HeaderText = Performance.MinValue;
        minColumn.Name = "MinColumn";
        minColumn.Alignment = ContentAlignment.MiddleRight;
        minColumn.HeaderBackColor = Color.WhiteSmoke;
        chart.Legends["Default"].CellColumns.Add(minColumn);

    }

    /// <summary>
    /// Pass the Y-axis label format so the legend values switch to E-notation together with the
    /// axis.
    /// </summary>
    public static void SetLegendData(Series series, LegendData legendData, string format)
    {
        series.SetCustomProperty(LEGENDMAX, GetDataOutputString(legendData.Maximum, format));
        series.SetCustomProperty(LEGENDMIN, GetDataOutputString(legendData.Minimum, format));
        series.SetCustomProperty(LEGENDAVE, GetDataOutputString(legendData.Average, format));
        series.SetCustomProperty(LEGENDLAST, GetDataOutputString(legendData.Latest, format));
    }

    /// <summary>
    /// 縦軸を設定する。
    /// </summary>
    /// <param name="chart"></param>
    /// <param name="perfSeries"></param>
    /// <param name="legendData"></param> 
    public static void SetVerticalAxis(Chart chart, PerformanceDataSeries perfSeries, LegendData legendData)
    {
        chart.ChartAreas[0].AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(192, 192, 192);
        decimal maximum = 100;
        decimal minimum = 0;
        decimal Max = (decimal)(legendData.Maximum * legendData.Scale);
        decimal Min = (decimal)(legendData.Minimum * legendData.Scale);
        decimal aveMaxMin = (Max + Min) / new decimal(2);
        decimal selectedMax = new decimal(0);
        decimal dec1 = new decimal(0);

        decimal[] selectedMaximumIntervals = { new decimal(20), new decimal(10), new decimal(5),
            new decimal(2), new decimal(1), new decimal(0.2), new decimal(0.1)};
        int selectedIndex = 0;

        // The equality test uses the unscaled legend values, while the range uses the scaled ones.
        if (legendData.Maximum == legendData.Minimum)
        {
            selectedMax = Min;
        }
        else
        {
            selectedMax = Max - Min;
        }

        // A range above 100 or below 0 matches no branch, so the index stays 0. The step is then
        // 20 and the axis keeps its 0 to 100 defaults.
        if (new decimal(50) <= selectedMax && selectedMax <= new decimal(100))
        {
            selectedIndex = 0;
        }
        else if (new decimal(25) <= selectedMax && selectedMax < new decimal(50))
        {
            selectedIndex = 1;
        }
        else if (new decimal(10) <= selectedMax && selectedMax < new decimal(25))
        {
            selectedIndex = 2;
        }
        else if (new decimal(5) <= selectedMax && selectedMax < new decimal(10))
        {
            selectedIndex = 3;
        }
        else if (new decimal(1) <= selectedMax && selectedMax < new decimal(5))
        {
            selectedIndex = 4;
        }
        else if (new decimal(0.5) <= selectedMax && selectedMax < new decimal(1))
        {
            selectedIndex = 5;
        }
        else if (new decimal(0) <= selectedMax && selectedMax < new decimal(0.5))
        {
            selectedIndex = 6;
        }

        // With step 20 the default 0 to 100 range is used unchanged, whatever the data.
        if (selectedMaximumIntervals[selectedIndex] != new decimal(20))
        {
            if (legendData.Maximum == legendData.Minimum)
            {
                maximum = selectedMaximumIntervals[selectedIndex] * new decimal(5);
            }
            else
            {
                // The midpoint of Max and Min is snapped to the nearest multiple of the step. The
                // bounds then start two steps above and three steps below it.
                dec1 = Math.Round(aveMaxMin / selectedMaximumIntervals[selectedIndex], 0, MidpointRounding.AwayFromZero) * selectedMaximumIntervals[selectedIndex];
                maximum = dec1 + (selectedMaximumIntervals[selectedIndex] * 2);
                minimum = dec1 - (selectedMaximumIntervals[selectedIndex] * 3);
                // The loops widen the bounds one step at a time until max is strictly above the
                // data maximum and min strictly below the data minimum.
                while (maximum <= Max)
                {
                    maximum += selectedMaximumIntervals[selectedIndex];

                }
                while (minimum >= Min)
                {
                    minimum -= selectedMaximumIntervals[selectedIndex];
                }

                // The axis never starts below zero, even when the data is negative.
                if (minimum <= 0)
                {
                    minimum = 0;
                }
            }
        }

        maximum = System.Math.Round(maximum, 1, MidpointRounding.AwayFromZero);
        minimum = System.Math.Round(minimum, 1, MidpointRounding.AwayFromZero);

        // Step and bounds are divided by Scale to bring them from scaled values back to the units
        // of the legend data.
        chart.ChartAreas[0].AxisY.Interval = (double)selectedMaximumIntervals[selectedIndex] / legendData.Scale;
        chart.ChartAreas[0].AxisY.Maximum = (double)maximum / legendData.Scale;
        chart.ChartAreas[0].AxisY.Minimum = (double)minimum / legendData.Scale;

        // The label format is chosen from the final axis bounds, so E-notation depends on the axis
        // range rather than the raw data.
        chart.ChartAreas[0].AxisY.LabelStyle.Format = GetAxisYFormat(chart.ChartAreas[0].AxisY.Maximum, chart.ChartAreas[0].AxisY.Minimum);
        chart.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Arial", 9.0f);
    }

    /// <summary>
    /// Returns true when the counts differ or any table object's ToString text is missing from the
    /// list. Duplicates are not detected: a table {a, a} against the list {a, b} reports no change.
    /// </summary>
    public static bool IsPerfIndicatorChanged(TALTANORTableView perfListTable, List<string> perfTitleList)
    {
        if (perfListTable.tableModel.GetObjects().Length != perfTitleList.Count)
        {
            return true;
        }
        foreach (object lunName in perfListTable.tableModel.GetObjects())
        {
            if (!perfTitleList.Contains(lunName.ToString()))
            {
                return true;
            }
        }

        return false;
    }
}
