/*
 * Draws performance charts for a server group or a single host, or exports one indicator's data as
 * a downloadable text file. Page_Load picks the mode from the "action" value and loads the group,
 * or the host with its disk volumes and their monitoring profile, into fields. It then calls
 * InitGraph to draw or ExportPerfData to download. Both paths use GetDataSeries, which turns
 * request values into query specs and fetches the series, and GetLunPerfName, which gives volume
 * indicators the same display name the request uses. Page_Error answers export failures with a
 * JSON error array and passes chart requests to the base handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Caltetix.SystemMonitor.Performance;
using ZenvoNor.Model;
using Resources;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Threading;
using System.Collections.Specialized;
using System.Web.UI.DataVisualization.Charting;

public partial class Operating_GraphSummaryView : TALTANORPage
{
    /// <summary>
    /// Maps each URL-decoded performance name to its chart, and InitGraph walks these keys to match
    /// series. When a name is listed twice, the dictionary keeps the chart from its first position.
    /// </summary>
    private Dictionary<string, Chart> chartDic = new Dictionary<string, Chart>();
    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Operating_GraphSummaryView).Name);
    /// <summary>
    /// Loaded for "perfsum" requests. GetDataSeries dereferences it for that monitor type, so such
    /// a request has to carry a "modelid".
    /// </summary>
    private ServerGroup model;
    private ServerDefinition host;
    private List<DiskVolumeDetail> diskVolumes;
    /// <summary>
    /// Set only when the host has at least one disk volume. A non-null value is what turns on the
    /// volume queries in GetDataSeries and the name expansion wherever isLunMonitoringPerformance
    /// is checked.
    /// </summary>
    private MonitoringProfile lunMonitoringProfile;

    protected void Page_Load(object sender, EventArgs e)
    {
        IGroupManager mgr = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IGroupManager).Name) as IGroupManager;
        // "show" builds charts. Any other value, including none, is handled as an export whose
        // parameters arrive packed as a query string in "exportParameters".
        if ("show" == Request["action"])
        {
            if ("perfsum" == Request["monitorType"])
            {
                // An empty name list raises an error before any chart is built.
                if (!string.IsNullOrEmpty(Request["encodeperfnames"]))
                {
                    if (!string.IsNullOrEmpty(Request["modelid"]))
                    {
                        this.model = mgr.QueryGroupById(TALTANORUtility.StringToGuid(Request["modelid"]));
                    }

                    // Names are split on commas before each one is URL-decoded, so an encoded
                    // comma stays inside its name. For example, "A%2CB,C" yields the two names
                    // "A,B" and "C".
                    string[] encodePerfNames = Request["encodeperfnames"].Split(',');
                    for (int i = 0; i < encodePerfNames.Length; i++)
                    {
                        encodePerfNames[i] = HttpUtility.UrlDecode(encodePerfNames[i]);
                        Chart chart = new Chart();
                        // Chart IDs follow list position, for example image_0 and image_1.
                        chart.ID = "image_" + i;
                        chart.ChartAreas.Add(new ChartArea("ChartArea"));
                        chart.Customize += new EventHandler(SysmonPfmUtility.Chart_Customize);
                        if (!chartDic.ContainsKey(encodePerfNames[i]))
                        {
                            chartDic.Add(encodePerfNames[i], chart);
                        }

                        // The width is parsed as a double and truncated, so "640.7" gives 640. A
                        // missing or non-numeric value throws.
                        chart.Width = (int)Double.Parse(Request["graphWidth"]);
                    }
                }
                else
                {
                    throw new TALTANORWebException(Resources.Messages.Text_ErrorMessage_NoDisplayObject);
                }
            }
            else if ("hostSum" == Request["monitorType"])
            {
                if (!string.IsNullOrEmpty(Request["encodeperfnames"]))
                {
                    // Without a hostid the host fields stay null. The description and tooltips
                    // then show an empty host name.
                    if (!string.IsNullOrEmpty(Request["hostid"]))
                    {
                        Guid hostId = TALTANORUtility.StringToGuid(Request["hostid"]);
                        this.host = mgr.QueryServerDefinitionById(hostId);
                        // The volumes are kept because GetLunPerfName and the volume queries in
                        // GetDataSeries iterate over them later.
                        this.diskVolumes = SysmonPfmUtility.EnumerateDiskVolumeDetailByServerDefinitionId(hostId);
                        if (this.diskVolumes != null && this.diskVolumes.Count > 0)
                        {
                            this.lunMonitoringProfile = SysmonPfmUtility.GetiStorageMonitoringProfile();
                        }
                    }

                    string[] encodePerfNames = Request["encodeperfnames"].Split(',');
                    for (int i = 0; i < encodePerfNames.Length; i++)
                    {
                        encodePerfNames[i] = HttpUtility.UrlDecode(encodePerfNames[i]);
                        Chart chart = new Chart();
                        chart.ID = "image_" + i;
                        chart.ChartAreas.Add(new ChartArea("ChartArea"));
                        chart.Customize += new EventHandler(SysmonPfmUtility.Chart_Customize);
                        if (!chartDic.ContainsKey(encodePerfNames[i]))
                        {
                            chartDic.Add(encodePerfNames[i], chart);
                        }

                        chart.Width = (int)Double.Parse(Request["graphWidth"]);
                    }
                }
                else
                {
                    throw new TALTANORWebException(Resources.Messages.Text_ErrorMessage_NoDisplayObject);
                }
            }

            // With a monitorType other than the two above, chartDic stays empty and no chart is
            // added.
            InitGraph();
        }
        else
        {
            // The packed export parameters are decoded once, and the resulting map takes the place
            // of Request in every later export step.
            NameValueCollection exportParameterMap = HttpUtility.ParseQueryString(Request["exportParameters"]);

            if ("perfsum" == exportParameterMap["monitorType"])
            {
                if (!string.IsNullOrEmpty(exportParameterMap["modelid"]))
                {
                    this.model = mgr.QueryGroupById(TALTANORUtility.StringToGuid(exportParameterMap["modelid"]));
                }
            }
            else if ("hostSum" == exportParameterMap["monitorType"] && !string.IsNullOrEmpty(exportParameterMap["hostid"]))
            {
                Guid hostId = TALTANORUtility.StringToGuid(exportParameterMap["hostid"]);
                this.host = mgr.QueryServerDefinitionById(hostId);
                this.diskVolumes = SysmonPfmUtility.EnumerateDiskVolumeDetailByServerDefinitionId(hostId);
                if (this.diskVolumes != null && this.diskVolumes.Count > 0)
                {
                    this.lunMonitoringProfile = SysmonPfmUtility.GetiStorageMonitoringProfile();
                }
            }

            ExportPerfData(exportParameterMap);
        }
    }

    /// <summary>
    /// Defaults to tab-separated ".txt". "csv" switches to commas and ".csv". "utf8txt" stays
    /// tab-separated ".txt" and changes only the byte encoding in ExportData.
    /// </summary>
    private void ExportPerfData(System.Collections.Specialized.NameValueCollection request)
    {
        List<Caltetix.SystemMonitor.Performance.QuerySpec> querySpecs = null;
        TimeSpan periodSpan;
        Caltetix.SystemMonitor.Performance.PerformanceDataSeries[] dataSeries;
        this.GetDataSeries(request, out periodSpan, out querySpecs, out dataSeries);
        string separator = "\t";
        string appendStr = ".txt";
        if ("csv" == request["filetype"])
        {
            separator = ",";
            appendStr = ".csv";
        }

        ExportData(request, querySpecs, dataSeries, separator, appendStr);
    }

    private void ExportData(NameValueCollection request, List<QuerySpec> querySpecs, PerformanceDataSeries[] dataSeries, string separator, string appendStr)
    {
        // Rows are keyed by the local time text at one-second precision, and each row holds
        // colCount values, which is one here.
        Hashtable dataTable = new Hashtable();
        int colCount = 1;

        List<DateTime> xLable = new List<DateTime>();
        string period = request["period"];
        string periodUnit = request["periodUnit"];
        foreach (PerformanceDataSeries perfData in dataSeries)
        {
            string perfName = perfData.Indicator;
            // Volume series are renamed before comparison, so the exported indicator is matched
            // under the same "Indicator\id(name)" form the page uses.
            bool isLunPerf = SysmonPfmUtility.isLunMonitoringPerformance(perfData.Indicator, this.lunMonitoringProfile);
            if (isLunPerf)
            {
                perfName = GetLunPerfName(perfData);
            }
            // Only series whose display name equals the decoded perfIndicator contribute rows, so
            // the file holds a single indicator.
            if (perfName == HttpUtility.UrlDecode(request["perfIndicator"]))
            {
                foreach (PerformanceData data in perfData.DataList)
                {
                    DateTime time = data.Time.ToLocalTime();
                    string strTime = time.ToString("yyyy/MM/dd HH:mm:ss");
                    // Two points in the same second, for example 10:00:00.2 and 10:00:00.7, share
                    // one key. The later value overwrites the earlier one, and the time is listed
                    // only once.
                    if (dataTable.ContainsKey(strTime))
                    {
                        string[] value = (string[])dataTable[strTime];
                        value[0] = data.Value.ToString();
                        dataTable[strTime] = value;
                    }
                    else
                    {
                        string[] value = new string[colCount];
                        value[0] = data.Value.ToString();
                        dataTable.Add(strTime, value);
                        // A time is added here only for a new key, so xLable has exactly one entry
                        // per row.
                        xLable.Add(data.Time.ToLocalTime());
                    }
                }
            }
        }

        // The Hashtable has no order, so the sorted times fix the row order when the data lines
        // are written.
        xLable.Sort();
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // The file is written in this order: the description line, then the column titles, then
        // the data rows.
        this.CreateDescription(request, builder, querySpecs, separator);
        this.CreateTitle(request, builder, querySpecs, separator);
        SysmonPfmUtility.CreatePerfData(builder, dataTable, xLable, separator);
        String csv = builder.ToString();
        byte[] buffer = null;
        // For "utf8txt", three extra bytes are written before the body. Content-Length adds 3 so
        // the header covers both writes.
        if ("utf8txt" == request["filetype"])
        {
            buffer = System.Text.Encoding.UTF8.GetBytes(csv);
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            byte[] bom = new byte[] { 0xEF, 0xBB, 0xBF };
            Response.BinaryWrite(bom);
            Response.AppendHeader("Content-Length", (buffer.Length + 3).ToString());
        }
        else
        {
            // Every other file type uses the server's default encoding and sends no prefix.
            buffer = System.Text.Encoding.Default.GetBytes(csv);
            Response.ContentEncoding = System.Text.Encoding.Default;
            Response.AppendHeader("Content-Length", buffer.Length.ToString());
        }

        Response.ContentType = "application/x-download";
        // The file name is built from the query specs and the period, and appendStr supplies the
        // extension.
        Response.AppendHeader("Content-Disposition", "attachment;filename=" + SysmonPfmUtility.GetFileName(querySpecs, period, periodUnit) + appendStr);
        Response.BinaryWrite(buffer);
        // In ASP.NET, Response.End aborts the thread with ThreadAbortException, which Page_Error
        // lets pass.
        Response.End();
    }

    /// <summary>
    /// Writes the header row: the time column label, then the selected indicator name.
    /// </summary>
    private void CreateTitle(NameValueCollection request, StringBuilder builder, List<QuerySpec> querySpecs, string separator)
    {
        ArrayList titleList = new ArrayList();
        titleList.Add(Performance.Text_TitleTime);
        titleList.Add(HttpUtility.UrlDecode(request["perfIndicator"]));
        SysmonPfmUtility.WriteLine(builder, separator, titleList.ToArray());
    }

    /// <summary>
    /// All values come from querySpecs[0], which is never empty because GetDataSeries throws
    /// otherwise. The end time is start plus Period: a start of 09:00 UTC with a two-hour period
    /// ends at 11:00 UTC, and both are shown in server local time.
    /// </summary>
    private void CreateDescription(NameValueCollection request, StringBuilder builder, List<QuerySpec> querySpecs, string separator)
    {
        DateTime startTimeUTC = querySpecs[0].StartTime;
        DateTime startTimeLocal = startTimeUTC.ToLocalTime();
        string startTime = startTimeLocal.ToString("yyyy/MM/dd HH:mm:ss");
        DateTime endTimeUTC = (querySpecs[0].StartTime + querySpecs[0].Period);
        DateTime endTimeLocal = endTimeUTC.ToLocalTime();
        string endTime = endTimeLocal.ToString("yyyy/MM/dd HH:mm:ss");
        // The period count and its unit label are appended from the request, for example "2" plus
        // the label for hours.
        string timeInfo = string.Format("{0}:{1} - {2}  {3}{4}", Performance.Text_Period, startTime, endTime, request["period"], SysmonPfmUtility.GetPeriodUnit(request["periodUnit"]));
        string description = null;

        if ("perfsum" == request["monitorType"])
        {
            string modelName = string.Empty;
            if (this.model != null)
            {
                modelName = this.model.Name;
            }

            description = string.Format("{0}  {1}{2}  {3}:{4}", timeInfo, Performance.Text_Model, modelName, Performance.Text_Statistics, SysmonPfmUtility.ConvertStatisticToStr(querySpecs[0].Statistics[0]));
        }
        else
        {
            string hostName = string.Empty;
            if (this.host != null)
            {
                hostName = this.host.HostName;
            }

            description = string.Format("{0}  {1}{2}  {3}:{4}", timeInfo, Performance.Text_Host, hostName, Performance.Text_Statistics, SysmonPfmUtility.ConvertStatisticToStr(querySpecs[0].Statistics[0]));
        }

        ArrayList descriptionList = new ArrayList();
        descriptionList.Add(description);
        SysmonPfmUtility.WriteLine(builder, separator, descriptionList.ToArray());
    }

    /// <summary>
    /// Hides the base handler with "new". Chart requests still go to it, while exports answer with
    /// JSON instead of a page.
    /// </summary>
    protected new void Page_Error(object sender, EventArgs e)
    {
        if ("show".Equals(Request["action"]))
        {
            base.Page_Error(sender, e);
            return;
        }

        Exception error = Server.GetLastError();
        if (error == null)
        {
            return;
        }

        // Response.End in ExportData raises this exception, so it is ignored and a finished
        // download is not turned into an error.
        if (error is System.Threading.ThreadAbortException)
        {
            return;
        }

        // The error is pushed and the handler's contents read back. Only the first entry is used
        // afterwards.
        TALTANORExceptionHandler.GetInstance().Push(TALTANORUtility.ConvertToClientException(error));

        Server.ClearError();

        TALTANORException[] exceptionArray = TALTANORExceptionHandler.GetInstance().ToArray();
        TALTANORException[] exceptionDetailArray = new TALTANORException[2];
        // The reply holds one element, or two when the first entry has an inner exception; the
        // second then carries only that inner message.
        if (exceptionArray[0].InnerException != null)
        {
            exceptionDetailArray = new TALTANORException[2];
            exceptionDetailArray[1] = new TALTANORException(exceptionArray[0].InnerException.Message);
        }
        else
        {
            exceptionDetailArray = new TALTANORException[1];
        }

        exceptionDetailArray[0] = exceptionArray[0];
        // Clears the handler so the entry pushed above is not reported again.
        TALTANORExceptionHandler.GetInstance().Clear();
        string json = WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(exceptionDetailArray);
        HttpContext.Current.Response.ContentType = "text/html";
        HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.UTF8;
        HttpContext.Current.Response.Write(json);
        Response.End();
    }

    /// <summary>
    /// Reads only posted form fields, whereas Page_Load checks the combined Request collection. The
    /// chart parameters must therefore be sent in the POST body.
    /// </summary>
    protected void InitGraph()
    {
        List<Caltetix.SystemMonitor.Performance.QuerySpec> querySpecs = null;
        NameValueCollection request = this.Request.Form;
        TimeSpan periodSpan;
        Caltetix.SystemMonitor.Performance.PerformanceDataSeries[] dataSeries;
        this.GetDataSeries(request, out periodSpan, out querySpecs, out dataSeries);

        // The inner loop has no break, so when several series share a display name, the last one
        // wins.
        foreach (string perfName in chartDic.Keys)
        {
            Caltetix.SystemMonitor.Performance.PerformanceDataSeries perfSeries = null;
            foreach (PerformanceDataSeries data in dataSeries)
            {
                bool isLunPerf = SysmonPfmUtility.isLunMonitoringPerformance(data.Indicator, this.lunMonitoringProfile);
                string perfIndicator = data.Indicator;
                if (isLunPerf)
                {
                    perfIndicator = GetLunPerfName(data);
                }

                if (perfName == perfIndicator)
                {
                    perfSeries = data;
                }
            }

            // A series with no data is still charted, so the chart keeps its axes and legend.
            if (perfSeries == null)
            {
                perfSeries = new PerformanceDataSeries();
                if (querySpecs.Count > 0)
                {
                    perfSeries.StartTime = querySpecs[0].StartTime;
                    perfSeries.Interval = querySpecs[0].Interval;
                }
                else
                {
                    perfSeries.StartTime = DateTime.UtcNow;
                    perfSeries.Interval = new TimeSpan(1, 0, 0, 0);
                }

                perfSeries.DataList = new PerformanceData[0];
            }

            InitSeries(perfSeries, chartDic[perfName]);
            SysmonPfmUtility.SetHorizontalAxis(chartDic[perfName], periodSpan);
            SysmonPfmUtility.InitLegend(perfSeries, chartDic[perfName]);
            // Charts join the page's controls in dictionary enumeration order.
            this.Controls.Add(chartDic[perfName]);
        }
    }

    private string GetLunPerfName(PerformanceDataSeries perfSeries)
    {
        string perfName = perfSeries.Indicator;
        string[] paths = perfSeries.PVMNodePath.Split(new char[] { '\\' });
        string uniqueId = paths[paths.Length - 1];
        foreach (DiskVolumeDetail volume in this.diskVolumes)
        {
            if (volume.UniqueId == uniqueId)
            {
                perfName = perfSeries.Indicator + "\\" + uniqueId + "(" + volume.Name + ")";
                break;
            }
        }

        return perfName;
    }

    /// <summary>
    /// Builds one query spec for each requested name that matches a monitoring setting, connects to
    /// the matching monitor, and fetches all series in one call. When perfIndicator is set, only
    /// that indicator is queried.
    /// </summary>
    private void GetDataSeries(NameValueCollection request, out TimeSpan periodSpan, out List<Caltetix.SystemMonitor.Performance.QuerySpec> querySpecs, out Caltetix.SystemMonitor.Performance.PerformanceDataSeries[] dataSeries)
    {
        // graphMode and isSpecifiedEndTime are parsed as integers, so a missing value throws.
        int graphMode = int.Parse(request["graphMode"]);
        string autoPlotInterval = request["autoPlotInterval"];
        string plotIntervalType = request["plotInterval"];
        // MinValue stays when the interval is automatic, and GetQuerySpec then ignores it.
        TimeSpan plotSpan = TimeSpan.MinValue;
        if (autoPlotInterval != "true")
        {
            plotSpan = SysmonPfmUtility.GetIntervalTimeSpan(plotIntervalType);
        }

        // Start and end arrive in milliseconds. For example, 1000 and 61000 give a period of 60000
        // ms, one minute.
        if (int.Parse(request["isSpecifiedEndTime"]) == 1)
        {
            TimeSpan startTimeInSpan = new TimeSpan(long.Parse(request["startDateTime"]) * TimeSpan.TicksPerMillisecond);
            TimeSpan endTimeInSpan = new TimeSpan(long.Parse(request["endDateTime"]) * TimeSpan.TicksPerMillisecond);
            periodSpan = endTimeInSpan - startTimeInSpan;
        }
        else
        {
            string periodNum = request["period"];
            string periodUnit = request["periodUnit"];
            periodSpan = SysmonPfmUtility.GetPeriodTimeSpan(periodNum, periodUnit);
        }

        querySpecs = new List<Caltetix.SystemMonitor.Performance.QuerySpec>();
        string statinfo = request["statInfo"];
        ISysmonPfmManager sysMon = null;
        MonitoringProfile monitoringProfile = null;
        if ("perfsum" == request["monitorType"])
        {
            // Dereferences model, which is loaded only when "modelid" was supplied.
            monitoringProfile = SysmonPfmUtility.GetMonitoringProfileByModel(model.Identifier);
            sysMon = SysmonPfmUtility.ConnectSysmonPfm(monitoringProfile);
            string parentPath = "Group:" + SysmonPfmUtility.GetGroupPath(model, monitoringProfile);
            string[] encodePerfNames = TALTANORUtility.StringSplit(request["encodeperfnames"]);
            // For example, with names "A,B" and perfIndicator "B": "A" matches a setting but is
            // skipped, and "B" adds the only spec.
            for (int i = 0; i < encodePerfNames.Length; i++)
            {
                for (int j = 0; j < monitoringProfile.MonitoringSettings.Length; j++)
                {
                    if (monitoringProfile.MonitoringSettings[j].Name.Equals(HttpUtility.UrlDecode(encodePerfNames[i])))
                    {
                        if (!string.IsNullOrWhiteSpace(request["perfIndicator"]))
                        {
                            string selectedPerfName = HttpUtility.UrlDecode(request["perfIndicator"]);
                            if (selectedPerfName != monitoringProfile.MonitoringSettings[j].Name)
                            {
                                // This break leaves only the settings loop, so the next requested
                                // name is still tried.
                                break;
                            }

                            Caltetix.SystemMonitor.Performance.QuerySpec querySpec = GetQuerySpec(request, periodSpan, graphMode, autoPlotInterval, plotSpan, statinfo, monitoringProfile, parentPath, selectedPerfName);
                            querySpecs.Add(querySpec);
                            break;
                        }

                        Caltetix.SystemMonitor.Performance.QuerySpec queryspec = GetQuerySpec(request, periodSpan, graphMode, autoPlotInterval, plotSpan, statinfo, monitoringProfile, parentPath, monitoringProfile.MonitoringSettings[j].Name);
                        querySpecs.Add(queryspec);
                        break;
                    }
                }
            }
        }
        else
        {
            Guid id = TALTANORUtility.StringToGuid(request["hostid"]);

            if (!string.IsNullOrEmpty(request["hostid"]))
            {
                monitoringProfile = SysmonPfmUtility.GetMonitoringProfile(id);
                sysMon = SysmonPfmUtility.ConnectSysmonPfm(monitoringProfile);
                string parentPath = "Server:" + SysmonPfmUtility.GetMachinePath(id, monitoringProfile);
                // Set once the selected indicator has a spec, which skips the volume search below.
                bool isOut = false;
                string[] encodePerfNames = TALTANORUtility.StringSplit(request["encodeperfnames"]);
                for (int i = 0; i < encodePerfNames.Length; i++)
                {
                    for (int j = 0; j < monitoringProfile.MonitoringSettings.Length; j++)
                    {
                        if (monitoringProfile.MonitoringSettings[j].Name.Equals(HttpUtility.UrlDecode(encodePerfNames[i])))
                        {
                            if (!string.IsNullOrWhiteSpace(request["perfIndicator"]))
                            {
                                string selectedPerfName = HttpUtility.UrlDecode(request["perfIndicator"]);
                                if (selectedPerfName != monitoringProfile.MonitoringSettings[j].Name)
                                {
                                    break;
                                }

                                Caltetix.SystemMonitor.Performance.QuerySpec querySpec = GetQuerySpec(request, periodSpan, graphMode, autoPlotInterval, plotSpan, statinfo, monitoringProfile, parentPath, selectedPerfName);
                                querySpecs.Add(querySpec);
                                isOut = true;
                                break;
                            }

                            Caltetix.SystemMonitor.Performance.QuerySpec queryspec = GetQuerySpec(request, periodSpan, graphMode, autoPlotInterval, plotSpan, statinfo, monitoringProfile, parentPath, monitoringProfile.MonitoringSettings[j].Name);
                            querySpecs.Add(queryspec);
                            break;
                        }
                    }
                }

                // Volume settings are searched only if the selection was not already found among
                // host settings and the host has volumes.
                if (!isOut && this.lunMonitoringProfile != null)
                {
                    sysMon = SysmonPfmUtility.ConnectSysmonPfm(this.lunMonitoringProfile);
                    foreach (DiskVolumeDetail volumeDetail in this.diskVolumes)
                    {
                        string lunParentPath = "DiskVolume:" + SysmonPfmUtility.GetDiskVolumePath(volumeDetail, this.lunMonitoringProfile);
                        foreach (MonitoringSetting setting in this.lunMonitoringProfile.MonitoringSettings)
                        {
                            // Built in the same form as GetLunPerfName, so request names, chart
                            // keys and export matching agree.
                            string name = setting.Name + "\\" + volumeDetail.UniqueId + "(" + volumeDetail.Name + ")";
                            for (int i = 0; i < encodePerfNames.Length; i++)
                            {
                                if (name.Equals(HttpUtility.UrlDecode(encodePerfNames[i])))
                                {
                                    if (!string.IsNullOrWhiteSpace(request["perfIndicator"]))
                                    {
                                        string selectedPerfName = HttpUtility.UrlDecode(request["perfIndicator"]);
                                        if (selectedPerfName != name)
                                        {
                                            // This break leaves the name loop for this setting,
                                            // and the next setting is tried.
                                            break;
                                        }

                                        Caltetix.SystemMonitor.Performance.QuerySpec querySpec = GetQuerySpec(request, periodSpan, graphMode, autoPlotInterval, plotSpan, statinfo, this.lunMonitoringProfile, lunParentPath, setting.Name);
                                        querySpecs.Add(querySpec);
                                        isOut = true;
                                        break;
                                    }

                                    Caltetix.SystemMonitor.Performance.QuerySpec queryspec = GetQuerySpec(request, periodSpan, graphMode, autoPlotInterval, plotSpan, statinfo, this.lunMonitoringProfile, lunParentPath, setting.Name);
                                    querySpecs.Add(queryspec);
                                    break;
                                }
                            }
                        }

                        // Stops visiting further volumes once the selected indicator is found.
                        if (isOut)
                        {
                            break;
                        }
                    }
                }
            }
        }

        // No matching name throws here, which guarantees querySpecs[0] exists for every caller.
        if (querySpecs.Count == 0)
        {
            throw new TALTANORWebException(Resources.Messages.Text_TreeNode_Not_Find);
        }

        // The returned series are later matched by display name, not by position.
        dataSeries = sysMon.GetDataFromSysmonPfm(querySpecs.ToArray());
    }

    /// <summary>
    /// Each spec covers one node path, one indicator and one statistic.
    /// </summary>
    private Caltetix.SystemMonitor.Performance.QuerySpec GetQuerySpec(NameValueCollection request, TimeSpan periodSpan, int graphMode, string autoPlotInterval, TimeSpan plotSpan, string selectStatInfoIndex, MonitoringProfile monitoringProfile, string nodePath, string perfIndicator)
    {
        Caltetix.SystemMonitor.Performance.QuerySpec querySpec = new Caltetix.SystemMonitor.Performance.QuerySpec();
        querySpec.Period = periodSpan;
        querySpec.Type = SysmonPfmUtility.GetMonitorType(request["monitorType"]);
        querySpec.PVMNodePaths = new string[] { nodePath };
        querySpec.Indicators = new string[] { perfIndicator };
        // With automatic plotting, the interval is derived from the spec and the profile;
        // otherwise the fixed plotSpan is used.
        querySpec.Interval = autoPlotInterval != "true" ? plotSpan : SysmonPfmUtility.GetPlotSpan(querySpec, monitoringProfile);
        querySpec.Statistics = new StatisticalMode[] { SysmonPfmUtility.GetStatistic(selectStatInfoIndex) };
        // The start time is set last, from graphMode and startDateTime.
        SysmonPfmUtility.InitQueryStartTime(graphMode, querySpec, request["startDateTime"]);
        return querySpec;
    }

    private void InitSeries(PerformanceDataSeries dataSeries, Chart chart)
    {
        if (dataSeries == null)
        {
            logger.Debug(" dataSeries is null or empty");
        }

        // The series name is the node path plus the current series count, for example "Server:x0".
        Series series = new Series(dataSeries.PVMNodePath + chart.Series.Count);
        chart.Series.Add(series);
        // With no data, two points at the start and end of the period at Y = -1 lie below the
        // 0–100 axis. The X range covers the period while no line is visible.
        if (dataSeries.DataList.Length <= 0 && chart.Series.Count > 0)
        {
            DateTime startTimeUTC = dataSeries.StartTime;
            DateTime endTimeUTC = startTimeUTC + dataSeries.Period;
            chart.Series[0].Points.Add(new DataPoint(SysmonPfmUtility.AjustTimeByTimezone(startTimeUTC, Request["timezoneOffset"]).ToOADate(), -1));
            chart.Series[0].Points.Add(new DataPoint(SysmonPfmUtility.AjustTimeByTimezone(endTimeUTC, Request["timezoneOffset"]).ToOADate(), -1));
            chart.ChartAreas[0].AxisY.Maximum = 100;
            chart.ChartAreas[0].AxisY.Minimum = 0;
        }
        else
        {
            // With data, the legend statistics are computed first because the vertical axis, the
            // legend text and the tooltips all use their scale and format.
            LegendData data = new LegendData();
            data.Calculate(dataSeries.DataList);
            SysmonPfmUtility.SetVerticalAxis(chart, dataSeries, data);
            SysmonPfmUtility.SetLegendData(series, data, chart.ChartAreas[0].AxisY.LabelStyle.Format);
            SysmonPfmUtility.MakeSeperateData(dataSeries, series, 1, Request["timezoneOffset"]);
            SetSeriesProperty(dataSeries, series, data.Scale, chart.ChartAreas[0].AxisY.LabelStyle.Format);
            SysmonPfmUtility.AdjustAxisX(dataSeries, chart, Request["timezoneOffset"]);
        }
    }

    private void SetSeriesProperty(PerformanceDataSeries perfSeries, Series series, double scale, string format)
    {
        series.ChartType = SeriesChartType.Line;
        series.XValueType = ChartValueType.Time;
        series.BorderWidth = 2;
        string timeFormat = Resources.Performance.TimeShortFormat;
        TimeSpan time = perfSeries.Period;
        // Periods over 24 hours, for example two days, use the long time format so tooltips show
        // dates.
        if (time.TotalHours > 24)
        {
            timeFormat = Resources.Performance.TimeLongFormat;
        }

        string toolTip = string.Empty;
        if ("perfsum" == Request["monitorType"])
        {
            string modelName = string.Empty;
            if (this.model != null)
            {
                modelName = this.model.Name;
            }

            // The chart replaces "#VALX{...}" in each tooltip with the point's X value in that
            // format.
            toolTip = Performance.Text_Model + modelName + " " + Performance.Text_Perf + perfSeries.Indicator + " " + Performance.Text_Time + "#VALX{" + timeFormat + "}  " + Performance.Text_Value;
        }
        else
        {
            string hostName = string.Empty;
            if (this.host != null)
            {
                hostName = this.host.HostName;
            }

            string perfName = perfSeries.Indicator;
            bool isLunPerf = SysmonPfmUtility.isLunMonitoringPerformance(perfName, this.lunMonitoringProfile);
            if (isLunPerf)
            {
                perfName = GetLunPerfName(perfSeries);
            }

            toolTip = Performance.Text_Host + hostName + " " + Performance.Text_Perf + perfName + " " + Performance.Text_Time + "#VALX{" + timeFormat + "}  " + Performance.Text_Value;
        }

        // Each point's tooltip ends with its own Y value, formatted like the axis labels.
        for (int i = 0; i < series.Points.Count; i++)
        {
            series.Points[i].ToolTip = toolTip + SysmonPfmUtility.GetDataOutputString(series.Points[i].YValues[0], format);
        }

        series.MarkerSize = 3;
        series.MarkerStyle = MarkerStyle.Circle;
        // Clicking a point posts back the series name.
        series.PostBackValue = "#SERIESNAME";
    }
}
