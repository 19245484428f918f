/*
 * Serves a resource-pool performance view in two modes chosen by the action parameter. With action
 * "show", MakeCharts creates one chart per URL-decoded performance name in chartDic, and InitGraph
 * then queries the data through GetDataSeries and adds each filled chart to the page's controls.
 * Any other action parses the exportParameters query string, and ExportPerfData streams the values
 * of one indicator as a tab- or comma-separated download. GetDataSeries turns request fields into
 * one QuerySpec per matching monitoring setting and fetches every series in a single call.
 * Page_Error renders show-mode errors through the base page and all other errors as a JSON array.
 */
using System;
using Caltetix.SystemMonitor.Performance;
using WebConsole.Web.Util;
using log4net;
using System.Web.UI;
using System.Collections.Generic;
using ZenvoNor.Model;
using System.Web.UI.WebControls;
using System.Text;
using System.Collections.Specialized;
using WebConsole.Business;
using WebConsole.Serialize;
using System.Collections;
using System.Web;
using Resources;
using System.Web.Services.Protocols;
using System.ServiceModel;
using System.Web.UI.DataVisualization.Charting;

public partial class Operating_ResourcePerfmanceGraph_ResourcePoolSummaryView : TALTANORPage
{
    /// <summary>
    /// Shared by all instances; in this class it writes only debug messages about missing series.
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(Operating_ResourcePerfmanceGraph_ResourcePoolSummaryView).Name);

    /// <summary>
    /// Maps each URL-decoded performance name to its chart. MakeCharts fills it and InitGraph reads
    /// it, so MakeCharts must run first within the same request.
    /// </summary>
    Dictionary<string, Chart> chartDic = new Dictionary<string, Chart>();
    
    protected void Page_Load(object sender, EventArgs e)
    {
        IGroupManager groupManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        // Any value other than "show", including a missing action, takes the export path.
        if ("show" == Request["action"])
        {
            // An empty or missing name list leaves nothing to draw, so the request fails with a
            // web exception that Page_Error passes on to the base handler.
            if (!String.IsNullOrEmpty(Request["encodeperfnames"]))
            {
                MakeCharts(Request["encodeperfnames"]);
            }
            else
            {
                throw new TALTANORWebException(Messages.Text_ErrorMessage_NoDisplayObject);
            }
            // Runs after MakeCharts because it iterates chartDic; with an empty dictionary no
            // chart would be added.
            InitGraph();
        }
        else
        {
            // Export parameters arrive as one encoded query string inside the exportParameters
            // field. They are parsed into their own collection, which every export helper then
            // reads in place of the request.
            NameValueCollection request = HttpUtility.ParseQueryString(Request["exportParameters"]);
            ExportPerfData(request);
        }
    }

    /// <summary>
    /// Charts get IDs by their position in the list, so "cpu,mem" yields image_0 and image_1. Each
    /// chart has a single area named ChartArea, which InitSeries reaches as ChartAreas[0].
    /// </summary>
    private void MakeCharts(string encodeperfnames)
    {
        string [] perfNames = encodeperfnames.Split(',');

        for (int i = 0; i < perfNames.Length; i++)
        {
            // Decoded in place, so the dictionary key matches the decoded names that GetDataSeries
            // and InitGraph compare against.
            perfNames[i] = HttpUtility.UrlDecode(perfNames[i]);
            Chart chart = new Chart();
            chart.ID = "image_" + i;
            chart.ChartAreas.Add(new ChartArea("ChartArea"));
            chart.Customize += new EventHandler(SysmonPfmUtility.Chart_Customize);

            // For a repeated name the new chart is built but dropped, so the first chart and its
            // ID stay in use.
            if (!chartDic.ContainsKey(perfNames[i]))
            {
                chartDic.Add(perfNames[i], chart);
            }
            
            // The width is parsed as a double and truncated, so "640.9" gives 640. A missing
            // graphWidth throws ArgumentNullException, and a non-numeric one throws
            // FormatException.
            chart.Width = (int)Double.Parse(Request["graphWidth"]);
        }
    }

    private void ExportPerfData(NameValueCollection request)
    {
        // Get data series
        List<QuerySpec> querySpecs = null;
        TimeSpan periodSpan;
        PerformanceDataSeries[] dataSeries;
        // Throws before anything is written to the response if no monitoring setting matches the
        // requested names.
        GetDataSeries(request, out periodSpan, out querySpecs, out dataSeries);

        // Prepare separator and extension string
        string separator = "\t";
        string appendStr = ".txt";
        // Only "csv" switches to commas. "utf8txt" and any other type keep tabs and the .txt
        // extension and differ only in the encoding chosen in ExportData.
        if ("csv" == request["filetype"])
        {
            separator = ",";
            appendStr = ".csv";
        }

        // Export data
        ExportData(request, querySpecs, dataSeries, separator, appendStr);
    }

    private void ExportData(NameValueCollection request, List<QuerySpec> querySpecs, PerformanceDataSeries[] dataSeries,
        string separator, string appendStr)
    {
        // Keyed by local time formatted to the second. Each value is a one-element row because
        // dataCount is 1, matching the single exported indicator.
        Hashtable exportHash = new Hashtable();
        int dataCount = 1;
        List<DateTime> dataKeyList = new List<System.DateTime>();

        //Object falgs
        string period = request["period"];
        string periodUnit = request["periodUnit"];

        // Make ExportHash and dataKeyList
        foreach (PerformanceDataSeries data in dataSeries)
        {
            string perfIndicator = data.Indicator;
            // Only the series named by the decoded perfIndicator is exported; any other series
            // returned by the query is skipped.
            if (perfIndicator == HttpUtility.UrlDecode(request["perfIndicator"]))
            {
                foreach (PerformanceData perfData in data.DataList)
                {
                    string perfTimeString = perfData.Time.ToLocalTime()
                        .ToString("yyyy/MM/dd HH:mm:ss");
                    // Two points that fall in the same second share one key. The later value
                    // overwrites the earlier one and no second timestamp is listed, so each row
                    // appears once.
                    if (exportHash.ContainsKey(perfTimeString))
                    {
                        string[] perfDatas = (string[])exportHash[perfTimeString];
                        perfDatas[0] = perfData.Value.ToString();
                        exportHash[perfTimeString] = perfDatas;
                    }
                    else
                    {
                        string[] perfDatas = new string[dataCount];
                        perfDatas[0] = perfData.Value.ToString();
                        exportHash.Add(perfTimeString, perfDatas);
                        // The DateTime is kept rather than the formatted string, so the later sort
                        // orders rows by time instead of by text.
                        dataKeyList.Add(perfData.Time.ToLocalTime());
                    }
                }
            }
        }
        // Sorted before output so that rows follow time order, whatever order the query or the
        // hash table produced.
        dataKeyList.Sort();

        // Prepare the graph title.
        StringBuilder builder = new StringBuilder();
        // Output order is fixed: the description line first, then the column titles, then the data
        // rows.
        CreateDescription(request, builder, querySpecs, separator);
        CreateTitle(request, builder, querySpecs, separator);
        SysmonPfmUtility.CreatePerfData(builder, exportHash, dataKeyList, separator);
        String result = builder.ToString();
        {
            // response message
            byte[] txt = null;
            // For "utf8txt" a UTF-8 byte-order mark is written ahead of the body. Content-Length
            // includes its three bytes, so a 200-byte body is announced as 203.
            if ("utf8txt" == request["filetype"])
            {
                txt = Encoding.UTF8.GetBytes(result);
                Response.ContentEncoding = Encoding.UTF8;
                Response.BinaryWrite(new Byte[] { 0xEF, 0xBB, 0xBF });
                Response.AppendHeader("Content-Length", (txt.Length + 3).ToString());
            }
            else
            {
                // Every other type is encoded with Encoding.Default and gets no byte-order mark.
                txt = Encoding.Default.GetBytes(result);
                Response.ContentEncoding = Encoding.Default;
                Response.AppendHeader("Content-Length", (txt.Length).ToString());
            }

            Response.ContentType = "application/x-download";
            // The file name is built from the query specs and the period values, with the
            // extension chosen in ExportPerfData.
            Response.AppendHeader("Content-Disposition", "attachment;filename=" +
                SysmonPfmUtility.GetFileName(querySpecs, period, periodUnit) + appendStr);
            Response.BinaryWrite(txt);
            // Response.End stops the page by raising ThreadAbortException, which Page_Error
            // ignores so that a finished download is not reported as an error.
            Response.End();
        }
    }

    private void CreateTitle(NameValueCollection request, StringBuilder builder, List<QuerySpec> querySpecs, String separator)
    {
        // Prepare the graph title.
        ArrayList titleList = new ArrayList();

        // Header row: the time column label, then the decoded indicator name as the single value
        // column, matching the one-element rows built in ExportData.
        titleList.Add(Performance.Text_TitleTime);

        titleList.Add(HttpUtility.UrlDecode(request["perfIndicator"]));


        SysmonPfmUtility.WriteLine(builder, separator, titleList.ToArray());
    }

    /// <summary>
    /// Builds the single summary line from the first query spec only. GetDataSeries throws when no
    /// spec exists, so querySpecs[0] is always present here. The end shown is start plus period, so
    /// a 10:00 start with a one-hour period prints 10:00 to 11:00.
    /// </summary>
    private void CreateDescription(NameValueCollection request, StringBuilder builder, List<QuerySpec> querySpecs, String separator)
    {
        // Prepare the graph description.
        DateTime startTime = querySpecs[0].StartTime.ToLocalTime();
        string datetimeFormat = "yyyy/MM/dd HH:mm:ss";
        string startTimeString = startTime.ToString(datetimeFormat);
        string endTimeString = (querySpecs[0].StartTime + querySpecs[0].Period).ToLocalTime().ToString(datetimeFormat);

        string period = String.Format("{0}:{1} - {2}  {3}{4}", Performance.Text_Period, startTimeString, endTimeString, request["period"],
            SysmonPfmUtility.GetPeriodUnit(request["periodUnit"]));

        String description = null;
        string[] nodePathLists = querySpecs[0].PVMNodePaths[0].Split('\\');
        string resourcepoolName = String.Empty;
        // A missing resourcepoolName prints as an empty name instead of failing.
        if (request["resourcepoolName"] != null)
        {
            resourcepoolName = request["resourcepoolName"];
        }
        // The statistic shown is the first one of the first spec; GetQuerySpec gives every spec
        // exactly one.
        description = String.Format("{0}  {1}{2}  {3}:{4}", period, Performance.Text_ResourcePool, resourcepoolName,         
            Performance.Text_Statistics, SysmonPfmUtility.ConvertStatisticToStr(querySpecs[0].Statistics[0]));

        ArrayList descriptionlist = new ArrayList();
        descriptionlist.Add(description);
        // Passed as a one-item array, so the whole description lands in the first column of its
        // row.
        SysmonPfmUtility.WriteLine(builder, separator, descriptionlist.ToArray());
    }

    /// <summary>
    /// Export requests get a JSON reply instead of an error page, so only show-mode errors reach
    /// the base handler.
    /// </summary>
    protected void Page_Error(object sender, EventArgs e)
    {
        if ("show".Equals(Request["action"]))
        {
            base.Page_Error(sender, e);
            return;
        }
        Exception exception = Server.GetLastError();
        if (exception == null)
        {
            return;
        }

        // This exception is raised by Response.End after a successful export; returning early
        // keeps the download intact.
        if (exception is System.Threading.ThreadAbortException)
        {
            return;
        }

        // The exception is converted to its client form and queued on the shared handler, from
        // which it is read back below.
        TALTANORExceptionHandler.GetInstance().Push(TALTANORUtility.ConvertToClientException(exception));

        // Clearing the server error keeps ASP.NET from replacing the JSON reply with its own error
        // page.
        Server.ClearError();

        Hashtable target = new Hashtable();

        TALTANORException[] exceptions = TALTANORExceptionHandler.GetInstance().ToArray();
        // The reply holds the handler's first exception. When that exception has an inner
        // exception, its message is added as a second entry, so the array has one or two elements.
        TALTANORException[] responceExceptions = new TALTANORException[2];

        //Modify InnerException when the messages is too more.
        if (exceptions[0].InnerException != null)
        {
            responceExceptions = new TALTANORException[2];
            responceExceptions[1] = new TALTANORException(exceptions[0].InnerException.Message);
        }
        else
        {
            responceExceptions = new TALTANORException[1];
        }
        responceExceptions[0] = exceptions[0];

        // The handler is emptied once its first entry has been taken.
        TALTANORExceptionHandler.GetInstance().Clear();

        String response = JsonSerializer.GetInstance().ToJson(responceExceptions);

        HttpContext.Current.Response.ContentType = "text/html";
        HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.UTF8;
        HttpContext.Current.Response.Write(response);

        Response.End();
    }

    protected void InitGraph()
    {
        List<QuerySpec> querySpecs = null;
        // Show mode reads its query parameters from the posted form, unlike the export path, which
        // reads them from exportParameters.
        NameValueCollection request = Request.Form;

        TimeSpan periodSpan;
        PerformanceDataSeries[] dataSeries;
        GetDataSeries(request, out periodSpan, out querySpecs, out dataSeries);

        // Each chart is matched to the series whose Indicator equals its name. The inner loop has
        // no break, so if two series share a name, the last one wins.
        foreach (string perfName in chartDic.Keys)
        {
            PerformanceDataSeries perfDataSeries = null;
            foreach (PerformanceDataSeries data in dataSeries)
            {
                string perfIndicator = data.Indicator;
                if (perfName == perfIndicator)
                {
                    perfDataSeries = data;
                }
            }

            // A name with no returned data still gets a chart. An empty placeholder series takes
            // its start and interval from the first spec, or from now and one day when there is no
            // spec.
            if (perfDataSeries == null)
            {
                perfDataSeries = new PerformanceDataSeries();
                if (querySpecs.Count > 0)
                {
                    perfDataSeries.StartTime = querySpecs[0].StartTime;
                    perfDataSeries.Interval = querySpecs[0].Interval;
                }
                else
                {
                    perfDataSeries.StartTime = System.DateTime.UtcNow;
                    perfDataSeries.Interval = new TimeSpan(1, 0, 0, 0);
                }
                perfDataSeries.DataList = new PerformanceData[0];
            }

            // InitSeries fills the chart's series, then the horizontal axis is set to the
            // requested period span, and after that the legend is built.
            InitSeries(perfDataSeries, chartDic[perfName]);
            SysmonPfmUtility.SetHorizontalAxis(chartDic[perfName], periodSpan);

            if (perfDataSeries == null)
            {
                logger.Debug(" dataSeries is null or empty");
                return;
            }

            SysmonPfmUtility.InitLegend(perfDataSeries, chartDic[perfName]);

            // Only charts added here are rendered on the page.
            this.Controls.Add(chartDic[perfName]);
        }
    }

    /// <summary>
    /// GetDataSeries.
    /// </summary>
    /// <param name="periodSpan">PeriodSpan.(out)</param>
    /// <param name="querySpecs">QuerySpecs.(out)</param>
    /// <param name="dataSeries">dataSeries.(out)</param>
    private void GetDataSeries(NameValueCollection request, out TimeSpan periodSpan, out List<QuerySpec> querySpecs, out PerformanceDataSeries[] dataSeries)
    {

        // Numeric fields are parsed without a fallback, so a missing graphMode or
        // isSpecifiedEndTime throws before any query is made.
        int graphMode = int.Parse(request["graphMode"]);
        String autoPlotInterval = request["autoPlotInterval"];
        String plotInterval = request["plotInterval"];
        TimeSpan plotSpan = TimeSpan.MinValue;
        // With autoPlotInterval "true", plotSpan stays at TimeSpan.MinValue and is not used;
        // GetQuerySpec asks GetPlotSpan for the interval instead.
        if (autoPlotInterval != "true")
        {
            plotSpan = SysmonPfmUtility.GetIntervalTimeSpan(plotInterval);
        }

        if (int.Parse(request["isSpecifiedEndTime"]) == 1)
        {
            // endDateTime and startDateTime are millisecond counts, turned into ticks at 10,000
            // per millisecond. A start of 1,000,000 and an end of 4,600,000 give a period of
            // 3,600,000 ms, which is one hour.
            long endTime = long.Parse(request["endDateTime"]) * TimeSpan.TicksPerMillisecond;
            long startTime = long.Parse(request["startDateTime"]) * TimeSpan.TicksPerMillisecond;
            periodSpan = new TimeSpan(endTime) - new TimeSpan(startTime);
        }
        else
        {
            String period = request["period"];
            String periodUnit = request["periodUnit"];

            // Otherwise the span comes from a count and a unit. The start time is set later for
            // each spec by InitQueryStartTime.
            periodSpan = SysmonPfmUtility.GetPeriodTimeSpan(period, periodUnit);
        }

        querySpecs = new List<QuerySpec>();
        String selectStatInfoIndex = request["statInfo"];

        ISysmonPfmManager sysmonPfmManager = null;

        MonitoringProfile monitoringProfile = null;
        monitoringProfile = SysmonPfmUtility.GetResourcePoolMonitoringProfile();
        // A profile that is missing or has no settings is replaced by a dummy one, so the lookup
        // below still has settings to scan.
        if (monitoringProfile == null || monitoringProfile.MonitoringSettings == null)
        {
            monitoringProfile = SysmonPfmUtility.CreateDummyResourcePoolProfile();
        }

        sysmonPfmManager = SysmonPfmUtility.ConnectSysmonPfm(monitoringProfile);

        // Every spec built below targets this one resource-pool node.
        string nodePath = "ResourcePool:" + SysmonPfmUtility.GetResourcePoolPath(
            request["resourcepoolName"], monitoringProfile);
        string[] perfNames = TALTANORUtility.StringSplit(request["encodeperfnames"]);
        for (int i = 0; i < perfNames.Length; i++)
        {
            // For each requested name, the first setting with the same decoded name is used and
            // the inner loop then breaks. Names that match no setting are skipped without error.
            for (int j = 0; j < monitoringProfile.MonitoringSettings.Length; j++)
            {
                if (monitoringProfile.MonitoringSettings[j].Name.Equals(HttpUtility.UrlDecode(perfNames[i])))
                {

                    // When perfIndicator is set, as it is for export, only requested names equal
                    // to it yield a spec, so only that indicator is queried.
                    if (!String.IsNullOrWhiteSpace(request["perfIndicator"]))
                    {
                        string perfIndicator = HttpUtility.UrlDecode(request["perfIndicator"]);
                        if (perfIndicator != monitoringProfile.MonitoringSettings[j].Name)
                        {
                            break;
                        }
                        
                        QuerySpec querySpec = GetQuerySpec(request, periodSpan, graphMode, autoPlotInterval, plotSpan, selectStatInfoIndex, monitoringProfile, nodePath, perfIndicator);
                        querySpecs.Add(querySpec);
                        break;

                    }
                    else
                    {
                        QuerySpec querySpec = GetQuerySpec(request, periodSpan, graphMode, autoPlotInterval, plotSpan, selectStatInfoIndex, monitoringProfile, nodePath, monitoringProfile.MonitoringSettings[j].Name);
                        querySpecs.Add(querySpec);
                        break;
                        
                    }
                }
            }
        }

        // An empty list means none of the names matched a setting, which is reported as a
        // tree-node-not-found error.
        if (querySpecs.Count == 0)
        {
            throw new TALTANORWebException(Messages.Text_TreeNode_Not_Find);
        }

        // All specs go to the monitoring service in one call. The returned series are matched back
        // by Indicator in InitGraph and ExportData.
        dataSeries = sysmonPfmManager.GetDataFromSysmonPfm(querySpecs.ToArray());
    }

    private QuerySpec GetQuerySpec(NameValueCollection request, TimeSpan periodSpan, int graphMode, String autoPlotInterval, TimeSpan plotSpan, String selectStatInfoIndex, MonitoringProfile monitoringProfile, string nodePath, string perfIndicator)
    {
        // Each spec carries exactly one node path, one indicator and one statistic, which
        // CreateDescription and the per-indicator matching rely on.
        QuerySpec querySpec = new QuerySpec();
        querySpec.Period = periodSpan;
        querySpec.Type = MonitorType.Node;
        querySpec.PVMNodePaths = new string[] { nodePath };
        querySpec.Indicators = new string[] { perfIndicator };
        // Interval is assigned after Period, node path and indicator, so GetPlotSpan receives a
        // spec that already carries them.
        querySpec.Interval = (autoPlotInterval != "true" ? plotSpan : SysmonPfmUtility.GetPlotSpan(querySpec, monitoringProfile));
        querySpec.Statistics = new StatisticalMode[] { SysmonPfmUtility.GetStatistic(selectStatInfoIndex) };

        // The start time is filled in last, from graphMode and the raw startDateTime field.
        SysmonPfmUtility.InitQueryStartTime(graphMode, querySpec, request["startDateTime"]);

        return querySpec;
    }

    private void InitSeries(PerformanceDataSeries dataSeries, Chart chart)
    {
        if (dataSeries == null)
        {
            logger.Debug(" dataSeries is null or empty");
        }

        // Named from the node path plus the chart's current series count, so the first series gets
        // the path followed by 0.
        Series series = new Series(dataSeries.PVMNodePath + chart.Series.Count);
        chart.Series.Add(series);

        //
        // Areas that are displayed when the value does not exist. 
        //
        if (dataSeries.DataList.Length <= 0 && chart.Series.Count > 0)
        {
            // With no data, two points at the period's start and end are added, each shifted by
            // the client's timezone offset. They span the time axis at value -1, below the fixed
            // vertical range of 0 to 100.
            var startTime = dataSeries.StartTime;
            var endTime = startTime + dataSeries.Period;

            chart.Series[0].Points.Add(new DataPoint(
                SysmonPfmUtility.AjustTimeByTimezone(startTime, Request["timezoneOffset"]).ToOADate(), -1));
            chart.Series[0].Points.Add(new DataPoint(
                SysmonPfmUtility.AjustTimeByTimezone(endTime, Request["timezoneOffset"]).ToOADate(), -1));

            chart.ChartAreas[0].AxisY.Maximum = 100d;
            chart.ChartAreas[0].AxisY.Minimum = 00d;
        }
        else
        {
            // Statistics over the data drive the vertical axis and the legend; SetLegendData reads
            // the axis label format after SetVerticalAxis has run.
            LegendData legend = new LegendData();
            legend.Calculate(dataSeries.DataList);

            //
            // AXIS SETTING
            //
            SysmonPfmUtility.SetVerticalAxis(chart, dataSeries, legend);

            //
            // LEGEND SETTING
            //
            SysmonPfmUtility.SetLegendData(series, legend, chart.ChartAreas[0].AxisY.LabelStyle.Format);

            //
            // DATA SETTING
            //
            SysmonPfmUtility.MakeSeperateData(dataSeries, series, 1.0d, Request["timezoneOffset"]);

            // Must follow MakeSeperateData because it sets a tooltip on each point that already
            // exists.
            SetSeriesProperty(dataSeries, series, legend.Scale, chart.ChartAreas[0].AxisY.LabelStyle.Format);
            SysmonPfmUtility.AdjustAxisX(dataSeries, chart, Request["timezoneOffset"]);
        }
    }

    private void SetSeriesProperty(PerformanceDataSeries perfSeries, Series series, double scale, string format)
    {
        series.ChartType = SeriesChartType.Line;
        series.XValueType = ChartValueType.Time;
        series.BorderWidth = 2;
        string timeformat = Performance.TimeShortFormat;
        // Periods longer than 24 hours switch the tooltip time to the long format: a 48-hour
        // period uses TimeLongFormat, while exactly 24 hours keeps the short one.
        if (perfSeries.Period.TotalHours > 24)
        {
            timeformat = Performance.TimeLongFormat;
        }

        string tooltipFormat = string.Empty;
        string resourcepoolName = string.Empty;
        if (Request["resourcepoolName"] != null)
        {
            resourcepoolName = Request["resourcepoolName"];
        }
        // #VALX{...} is a Chart keyword that is replaced by each point's X value in the given time
        // format. The Y value is appended to each point below as fixed text.
        tooltipFormat = Performance.Text_ResourcePool + resourcepoolName + " " +
            Performance.Text_Perf + perfSeries.Indicator + " " +
            Performance.Text_Time + "#VALX{" +
            timeformat + "}  " + Performance.Text_Value;
        for (int i = 0; i < series.Points.Count; i++)
        {
            series.Points[i].ToolTip = tooltipFormat + SysmonPfmUtility.GetDataOutputString(series.Points[i].YValues[0], format);
        }

        series.MarkerSize = 3;
        series.MarkerStyle = MarkerStyle.Circle;
        // #SERIESNAME makes a click on the series post back the name of that series.
        series.PostBackValue = "#SERIESNAME";
    }
}
