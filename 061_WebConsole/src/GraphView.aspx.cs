/*
 * Turns monitoring data into either an on-page line chart or a downloadable text file, depending
 * on the request's "action" value. Both paths start with GetDataSeries, which builds the query
 * specs for the requested targets and fetches one data series per spec. GetDataSeries also sets
 * the monitorType, hostName, diskVolumes and lunMonitoringProfile fields, and the title, legend,
 * series and threshold code reads them later, so it must run first. For the chart, InitGraph sets
 * the axes, adds the series and the legend table, and then draws threshold bands using the scale
 * that InitSeries returns. For an export, ExportData writes a description line, a header row and
 * time-ordered rows, and Page_Error returns any failure as JSON.
 */
using System;
using System.Drawing;
using Caltetix.SystemMonitor;
using Caltetix.SystemMonitor.Performance;
using System.Collections.Specialized;
using System.Web;
using ZenvoNor;
using System.Collections.Generic;
using System.Text;
using WebConsole.Business;
using ZenvoNor.Model;
using System.Collections;
using log4net;
using WebConsole.Web;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.DataVisualization.Charting;

public partial class Operating_GraphView : TALTANORPage ,IRequiresSessionState
{
    #region Field   
    /// <summary>
    /// Set by GetDataSeries from the request's monitorType string. The Performance value means one
    /// indicator compared across several nodes or groups; any other value means several indicators
    /// or disk volumes of a single host. Export, title, description, series and legend code all
    /// branch on it.
    /// </summary>
    private MonitorType monitorType;
    /// <summary>
    /// Filled only in the single-host view, and only when the request lists both disk volumes and
    /// volume indicators. CreateTitle and GetLunPerfName search it for a volume whose UniqueId
    /// equals the last segment of a series' node path.
    /// </summary>
    private List<DiskVolumeDetail> diskVolumes;
    /// <summary>
    /// Assigned only when the host has disk volumes; otherwise it keeps its previous value.
    /// GetThreshold checks it for null before reading volume thresholds.
    /// </summary>
    private MonitoringProfile lunMonitoringProfile;
    private static ILog logger = LogManager.GetLogger(typeof(Operating_GraphView).Name);
    /// <summary>
    /// Set only in the single-host branch of GetDataSeries, from the first host id. The description
    /// line, the host legend column and the tooltips of volume series show it.
    /// </summary>
    private string hostName;
    #endregion
    #region Private Class
    /// <summary>
    /// Holds up to four threshold values for one chart. Visible is the master switch, and each
    /// per-line flag says whether its value was found. The constructor starts everything hidden and
    /// at zero, so a failure part-way through GetThreshold leaves unset lines undrawn.
    /// </summary>
    class ThresholdDatas
    {
        public bool Visible;
        public bool UpperErrorVisible;
        public bool UpperWarningVisible;
        public bool LowerWarningVisible;
        public bool LowerErrorVisible;
        public float UpperError;
        public float UpperWarning;
        public float LowerWarning;
        public float LowerError;

        public ThresholdDatas()
        {
            this.UpperError = 0;
            this.UpperWarning = 0;
            this.LowerWarning = 0;
            this.LowerError = 0;
            this.Visible = false;
            this.UpperErrorVisible = false;
            this.UpperWarningVisible = false;
            this.LowerErrorVisible = false;
            this.LowerWarningVisible = false;
        }
    }

    /// <summary>
    /// One entry parsed from the scaleSettingInfo request value by GetScaleSettingData. InitSeries
    /// compares PerTitle with an indicator name and uses ScaleValue only when AutoScale is false.
    /// </summary>
    public class ScaleSettingData
    {
        public string PerTitle;
        public bool AutoScale;
        public double ScaleValue;

        /// <summary>
        /// The defaults (no title, automatic scale, factor 1) let an entry with empty fields match
        /// nothing and change no scale.
        /// </summary>
        public ScaleSettingData()
        {
            Init();
        }

        private void Init()
        {
            this.PerTitle = null;
            this.AutoScale = true;
            this.ScaleValue = 1;
        }
    }
    #endregion
    #region Page Event

    /// <summary>
    /// Update to ajax for render chart.
    /// </summary>
    /// <param name="sender">System object</param>
    /// <param name="e">System eventargs.</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the exact string "show" renders the chart from posted form values. Any other value,
        // including a missing one, exports data described by the exportParameters query string.
        // Page_Error uses the same test to choose its error format.
        if ("show" == Request["action"])
        {
            this.InitGraph();
        }
        else
        {
            this.ExportPerfData();
        }
    }

    /// <summary>
    /// Export parameters arrive packed as one URL-encoded string, so they are parsed into their own
    /// collection instead of being read from Request directly.
    /// </summary>
    private void ExportPerfData()
    {
        List<QuerySpec> querySpecs = null;

        // If exportParameters is absent, ParseQueryString throws ArgumentNullException, and
        // Page_Error then reports that exception as JSON.
        NameValueCollection request = HttpUtility.ParseQueryString(Request["exportParameters"]);

        TimeSpan periodSpan;
        PerformanceDataSeries[] dataSeries;

        this.GetDataSeries(request, out periodSpan, out querySpecs, out dataSeries);

        // Tab-separated ".txt" is the default for every filetype other than "csv". The "utf8txt"
        // type keeps tab and ".txt" and differs only in the encoding ExportData picks.
        string separator = "\t";
        string appendStr = ".txt";
        if ("csv" == request["filetype"])
        {
            separator = ",";
            appendStr = ".csv";
        }
        this.ExportData(request, querySpecs, dataSeries, separator, appendStr);
    }

    /// <summary>
    /// Builds a table keyed by local timestamp string. Each row is an array with one slot per query
    /// spec, and a series writes into the slot of the spec it came from. Example: with specs A and
    /// B, a point of B at 10:00:00 with value 5 gives the row [null, "5"], and a point of A at the
    /// same second later fills slot 0. timeList records each distinct time once, so the rows can be
    /// ordered.
    /// </summary>
    private void ExportData(NameValueCollection request, List<QuerySpec> querySpecs, PerformanceDataSeries[] dataSeries, string separator, string appendStr)
    {
        Hashtable hashTable = new Hashtable();
        // The row width equals the spec count, so each column matches the header cell CreateTitle
        // writes for the spec at that position.
        int perCount = querySpecs.Count;
        List<DateTime> timeList = new List<DateTime>();
        if (monitorType == MonitorType.Performance)
        {
            foreach (PerformanceDataSeries perSeries in dataSeries)
            {
                // The slot index is the position of the first spec whose node path equals the
                // series' path. This is unique in comparison mode because every target has its own
                // path.
                int index = 0;
                foreach (QuerySpec querySpec in querySpecs)
                {
                    if (perSeries.PVMNodePath == querySpec.PVMNodePaths[0])
                    {
                        break;
                    }
                    index++;
                }
                // The key is cut to whole seconds in local time. Two points of one series that
                // fall in the same second share a row, and the later point overwrites the earlier
                // value.
                foreach (PerformanceData perData in perSeries.DataList)
                {
                    //将格林时间转换为本地时间显示
                    string key = perData.Time.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
                    // The row array is a reference, so writing into it already updates the table.
                    // The reassignment that follows changes nothing.
                    if (hashTable.ContainsKey(key))
                    {
                        string[] value = (string[])hashTable[key];
                        value[index] = perData.Value.ToString();
                        hashTable[key] = value;
                    }
                    else
                    {
                        string[] value = new string[perCount];
                        value[index] = perData.Value.ToString();
                        hashTable.Add(key, value);
                        // The time is added only when its key is first created, so each row
                        // appears once in timeList.
                        timeList.Add(perData.Time.ToLocalTime());
                    }
                }
            }
        }
        else
        {
            // In the single-host view several specs share one node path (one host, many
            // indicators), so the indicator must match as well to find the right column.
            foreach (PerformanceDataSeries perSeries in dataSeries)
            {
                int index = 0;
                foreach (QuerySpec querySpec in querySpecs)
                {
                    if (perSeries.Indicator == querySpec.Indicators[0] && perSeries.PVMNodePath == querySpec.PVMNodePaths[0])
                    {
                        break;
                    }
                    index++;
                }
                foreach (PerformanceData perData in perSeries.DataList)
                {
                    //将格林时间转换为本地时间显示
                    string key = perData.Time.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
                    if (hashTable.ContainsKey(key))
                    {
                        string[] value = (string[])hashTable[key];
                        value[index] = perData.Value.ToString();
                        hashTable[key] = value;
                    }
                    else
                    {
                        string[] value = new string[perCount];
                        value[index] = perData.Value.ToString();
                        hashTable.Add(key, value);
                        timeList.Add(perData.Time.ToLocalTime());
                    }
                }
            }
        }
        // Hashtable keeps no order, so the sorted list is what gives CreatePerfData the rows in
        // time order.
        timeList.Sort();
        {
            StringBuilder data = new StringBuilder();
            // The order of these three calls fixes the file layout: a description line, then the
            // header row, then the data rows.
            this.CreateDescription(request, data, querySpecs, separator);
            this.CreateTitle(request, data, querySpecs, separator);
            SysmonPfmUtility.CreatePerfData(data, hashTable, timeList, separator);
            {
                string strData = data.ToString();

                byte[] dataBin = null;
                // For "utf8txt" the three UTF-8 byte-order-mark bytes are written ahead of the
                // data. Content-Length therefore adds 3 to the encoded size. Every other filetype
                // uses the system default encoding with no mark.
                if ("utf8txt" == request["filetype"])
                {
                    dataBin = System.Text.Encoding.UTF8.GetBytes(strData);
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.BinaryWrite(new byte[] { 0xef, 0xbb, 0xbf });
                    Response.AppendHeader("Content-Length", (dataBin.Length + 3).ToString());
                }
                else
                {
                    dataBin = System.Text.Encoding.Default.GetBytes(strData);
                    Response.ContentEncoding = System.Text.Encoding.Default;
                    Response.AppendHeader("Content-Length", (dataBin.Length).ToString());
                }
                // A generic download content type, together with the attachment disposition, makes
                // the browser save the file rather than display it.
                Response.ContentType = "application/x-download";

                // The file name is built from the specs and the period values, with the extension
                // chosen in ExportPerfData appended.
                Response.AppendHeader("Content-Disposition", "attachment;filename=" + SysmonPfmUtility.GetFileName(querySpecs, request["period"], request["periodUnit"]) + appendStr);
                Response.BinaryWrite(dataBin);
                // Response.End stops the request by raising ThreadAbortException. Page_Error
                // returns early on that exception type, so a finished download is not reported as
                // an error.
                Response.End();
            }
        }
    }

    /// <summary>
    /// Writes the header row: a time label, then one cell per query spec in the same order as the
    /// data slots. In comparison mode the cell is the node name. For a group node that name is the
    /// group resolved from its path; otherwise it is the last path segment. In the single-host view
    /// the cell is the indicator name, extended with the volume id and name when the indicator
    /// belongs to the volume profile.
    /// </summary>
    private void CreateTitle(NameValueCollection request, StringBuilder builder, List<QuerySpec> querySpecs, string separator)
    {
        ArrayList value = new ArrayList();
        value.Add(Resources.Performance.Text_TitleTime);
        foreach (QuerySpec querySpec in querySpecs)
        {
            if (monitorType == MonitorType.Performance)
            {
                string nodeName = string.Empty;
                if (request["monitorType"] == "groupnode")
                {
                    // Surrounding backslashes are trimmed and everything up to the first backslash
                    // is dropped. Example: "\a\b\c\" becomes "a\b\c" and then "b\c". A path with
                    // no backslash gives IndexOf -1, so Substring(0) keeps it whole.
                    string path = querySpec.PVMNodePaths[0].Trim('\\');
                    string serverGroupPath = path.Substring(path.IndexOf('\\') + 1);
                    IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                    ServerGroup group = groupManager.GetCategoryOrModelByPath(serverGroupPath);
                    if (group != null)
                    {
                        nodeName = group.Name;
                    }
                }
                else
                {
                    // Only the last backslash segment is kept. Example: "a\b\host1" gives "host1".
                    string[] pvmInstanceNames = querySpec.PVMNodePaths[0].Split('\\');
                    nodeName = pvmInstanceNames[pvmInstanceNames.Length - 1];
                }
                value.Add(nodeName);
            }
            else
            {
                string per = querySpec.Indicators[0];
                // Only indicators defined in the volume monitoring profile get the volume suffix.
                // Machine indicators keep their plain name.
                bool isappend = SysmonPfmUtility.isLunMonitoringPerformance(per, lunMonitoringProfile);
                if (isappend)
                {
                    // The last path segment is the volume's unique id. It is matched against the
                    // volumes loaded by GetDataSeries, and the first match appends "\id(name)".
                    string[] nodepath = querySpec.PVMNodePaths[0].Split('\\');
                    string noduuid = nodepath[nodepath.Length - 1];
                    foreach (DiskVolumeDetail diskVolume in diskVolumes)
                    {
                        if (diskVolume.UniqueId == noduuid)
                        {
                            per = per + "\\" + noduuid + "(" + diskVolume.Name + ")";
                            break;
                        }
                    }
                }
                value.Add(per);
            }
        }
        SysmonPfmUtility.WriteLine(builder, separator, value.ToArray());
    }

    /// <summary>
    /// Writes one single-cell line stating the time range, the period and the statistic. The range
    /// starts at the first spec's start time and ends at that start plus the period, both in local
    /// time. All specs in a request share the period and statistic that GetDataSeries gave them.
    /// </summary>
    private void CreateDescription(NameValueCollection request, StringBuilder builder, List<QuerySpec> querySpecs, string separator)
    {
        string begin = querySpecs[0].StartTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
        string end = (querySpecs[0].StartTime + querySpecs[0].Period).ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
        string periodInfo = string.Format("{0}:{1} - {2}  {3}{4}",Resources.Performance.Text_Period, begin, end, request["period"], SysmonPfmUtility.GetPeriodUnit(request["periodUnit"]));
        string description = null;
        string perName;
        if (monitorType == MonitorType.Performance)
        {
            // In comparison mode every spec carries the same indicator, so the first one names the
            // whole file.
            perName = querySpecs[0].Indicators[0];
            description = string.Format("{0}  {1}:{2}  {3}:{4}", periodInfo,Resources.Performance.Text_PerformanceInfo, perName, Resources.Performance.Text_Statistics, SysmonPfmUtility.ConvertStatisticToStr(querySpecs[0].Statistics[0]));
        }
        else
        {
            // In the single-host view the indicators differ per column, so the description names
            // the host instead.
            description = string.Format("{0}  {1}{2}  {3}:{4}", periodInfo, Resources.Performance.Text_Node, hostName, Resources.Performance.Text_Statistics, SysmonPfmUtility.ConvertStatisticToStr(querySpecs[0].Statistics[0]));
        }
        ArrayList value = new ArrayList();
        value.Add(description);
        SysmonPfmUtility.WriteLine(builder, separator, value.ToArray());
    }

    /// <summary>
    /// Error  page if not ajax.
    /// </summary>
    /// <param name="sender">Object.</param>
    /// <param name="e">Event argsl</param>
    protected void Page_Error(object sender, EventArgs e)
    {
        // A chart request uses the base page's error handling. An export request instead returns
        // the error as JSON text, because its response was meant to be a file.
        if ("show".Equals(Request["action"]))
        {
            base.Page_Error(sender, e);
        }
        else
        {
            Exception exception = Server.GetLastError();
            if (exception == null)
            {
                return;
            }
            // The ThreadAbortException raised by Response.End after a successful export is normal,
            // so nothing is reported.
            if (exception is System.Threading.ThreadAbortException)
            {
                return;
            }
            else
            {
                // The exception is pushed into the shared handler and read back as the first
                // entry, and the error is cleared so ASP.NET shows no error page.
                WebConsole.Web.Util.TALTANORExceptionHandler.GetInstance().Push(WebConsole.Web.Util.TALTANORUtility.ConvertToClientException(exception));
                this.Server.ClearError();
                Hashtable hashTable = new Hashtable();

                WebConsole.Web.Util.TALTANORException[] args = WebConsole.Web.Util.TALTANORExceptionHandler.GetInstance().ToArray();
                // This two-element array is replaced in both branches. The final array has two
                // entries when the first error has an inner exception, whose message becomes the
                // second entry, and one entry otherwise.
                WebConsole.Web.Util.TALTANORException[] taltanor = new WebConsole.Web.Util.TALTANORException[2];
                if (args[0].InnerException != null)
                {
                    taltanor = new WebConsole.Web.Util.TALTANORException[2];
                    taltanor[1] = new WebConsole.Web.Util.TALTANORException(args[0].InnerException.Message);
                }
                else
                {
                    taltanor = new WebConsole.Web.Util.TALTANORException[1];
                }
                taltanor[0] = args[0];
                // The shared handler is cleared after reading, so the next push does not find this
                // entry still at index 0.
                WebConsole.Web.Util.TALTANORExceptionHandler.GetInstance().Clear();
                string dataMessage = WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(taltanor);


                // The JSON goes out as UTF-8 text/html, and the response ends here so no page
                // markup follows it.
                HttpContext.Current.Response.ContentType = "text/html";
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.UTF8;


                HttpContext.Current.Response.Write(dataMessage);
                HttpContext.Current.Response.End();
            }
        }
    }

    #endregion
    #region Private Function 

    /// <summary>
    ///  Init graph.
    /// </summary>
    protected void InitGraph()
    {
        // Chart parameters come from the posted form. Only graphWidth and the values read later
        // through Request may also come from the query string.
        List<QuerySpec> querySpecs = null;
        NameValueCollection request = Request.Form;

        TimeSpan periodSpan;
        PerformanceDataSeries[] dataSeries;
        this.GetDataSeries(request, out periodSpan, out querySpecs, out dataSeries);
        // The horizontal axis depends only on the period span that GetDataSeries computed.
        SysmonPfmUtility.SetHorizontalAxis(this.chart, periodSpan);
        // The vertical axis must be set before InitSeries, because SetLegendData and
        // SetSeriesProperty read its label format, and SetThreshold uses its minimum and maximum.
        this.SetVerticalAxis();

        //Auto resize the height of chart
        int height = 450;
        // The chart height is 450 pixels for the plot plus one legend row per series. An indicator
        // longer than 26 characters is treated as wrapping: one extra row per 27 characters, with
        // rows of 15 pixels instead of 16. Example: indicators of 10 and 30 characters add 16 and
        // 15×2=30, and with the fixed 20 and 10 added below, the height becomes 450+16+30+30=526.
        foreach (PerformanceDataSeries dataSeri in dataSeries)
        {
            int oneRowHeight = 16;

            //If there are more than 26 legend data characters in one row, and this row will wrap to the next row,
            //the height should be added.
            int wrapCount = 0;
            // The assignment inside the condition both sets wrapCount and tests it.
            if ((wrapCount=dataSeri.Indicator.Length / 27) > 0)
            {
                oneRowHeight = 15;
            }
            height += oneRowHeight * (wrapCount + 1);
        }
        // Fixed extra space below the legend rows, added after the per-series loop.
        height += 20;

        height += 10;

        
        //Wrap the legend data if it is too wildness
        int graphWidth = 700;
        try
        {
            // A missing or unparsable width leaves the 700 default. The parsed value is truncated
            // toward zero, so 812.9 becomes 812.
            graphWidth = (int)(double.Parse(Request["graphWidth"]));
        }
        catch { }
        // Widths below 700 are raised to 700, which keeps the 650-pixel legend computed below
        // inside the chart.
        if (graphWidth < 700)
        {
            graphWidth = 700;
        }
        this.chart.Width = graphWidth;
        this.chart.Height = height;
        // The shared customize handler is attached here and runs when the chart control raises its
        // Customize event.
        this.chart.Customize += new EventHandler(SysmonPfmUtility.Chart_Customize);

        // Order matters: InitSeries returns the scale that SetThreshold needs, and InitLegend
        // rebuilds the legend collection that the positioning code below addresses as Legends[0].
        double scale = this.InitSeries(request, dataSeries);
        this.InitLegend(dataSeries);
        this.SetThreshold(this.GetThreshold(), scale);


        // windowPro is the percentage of the chart height given to the plot. Example: height 526
        // gives 450/526*100 ≈ 85.6, so the legend fills the lower 14.4 percent.
        float windowPro = 450.0f/height*100;
        this.chart.ChartAreas["ChartArea"].Position.Y = 0;
        this.chart.ChartAreas["ChartArea"].Position.Height = windowPro;
        this.chart.ChartAreas["ChartArea"].Position.Width = 100;
        this.chart.ChartAreas["ChartArea"].Position.X = 0;
        // The inner plot offsets are percentages of the chart area. They leave room on the left
        // for the axis labels and at the bottom for the time labels.
        this.chart.ChartAreas["ChartArea"].InnerPlotPosition.X = 7;
        this.chart.ChartAreas["ChartArea"].InnerPlotPosition.Width = 90;
        this.chart.ChartAreas["ChartArea"].InnerPlotPosition.Y = 2;
        this.chart.ChartAreas["ChartArea"].InnerPlotPosition.Height = 80;
        this.chart.Legends[0].Position.Y = windowPro;
        this.chart.Legends[0].Position.Height = 100 - windowPro;
        // The legend is held to 650 pixels and centred. Example: width 1000 gives a legend width
        // of 65 percent and X = (1000-650)/2/1000*100 = 17.5 percent.
        this.chart.Legends[0].Position.Width = 650f/graphWidth*100;
        this.chart.Legends[0].Position.X = ((float)graphWidth - 650) / 2 / graphWidth * 100;
        
    }

    /// <summary>
    /// Generate group the performance/statistics's parameters.
    /// </summary>
    /// <param name="request">The form request parameters.</param>
    /// <param name="periodSpan">Period span.</param>
    /// <param name="querySpecs">Query spec of performance/statistics paramters.</param>
    private void GetDataSeries(NameValueCollection request, out TimeSpan periodSpan, out List<QuerySpec> querySpecs, out PerformanceDataSeries[] dataSeries)
    {
        // Builds one QuerySpec per target and fetches the matching data series. It also returns
        // the period span and sets the fields that later title and legend code read. The int.Parse
        // calls on graphMode and isSpecifiedEndTime throw when those values are missing.
        string perfInfo = request["perfInfo"];
        int graphMode = int.Parse(request["graphMode"]);
        string autoPlotInterval = request["autoPlotInterval"];
        string plotInterval = request["plotInterval"];
        // MinValue is only a placeholder. Every spec uses this interval only when autoPlotInterval
        // is not "true"; otherwise the plot span comes from the monitoring profile.
        TimeSpan timeSpanInterval = TimeSpan.MinValue;
        if (autoPlotInterval != "true")
        {
            timeSpanInterval = SysmonPfmUtility.GetIntervalTimeSpan(plotInterval);
        }

        // With an explicit end time, only the difference between the two values matters. Otherwise
        // the span comes from the period count and its unit.
        if (int.Parse(request["isSpecifiedEndTime"]) == 1)
        {
            // The values are milliseconds, and multiplying by 10000 gives 100-nanosecond ticks.
            // Example: 60000 ms becomes 600,000,000 ticks, which is one minute.
            TimeSpan startTime = new TimeSpan(long.Parse(request["startDateTime"]) * 10000);
            TimeSpan endTime = new TimeSpan(long.Parse(request["endDateTime"]) * 10000);
            periodSpan = endTime - startTime;
        }
        else
        {
            string period = request["period"];
            string periodUnit = request["periodUnit"];
            periodSpan = SysmonPfmUtility.GetPeriodTimeSpan(period, periodUnit);
        }

        // Three comparison variants are told apart by the raw request string ("node", "groupnode",
        // "drilldown"), while the field holds the enum that the rest of the page tests.
        this.monitorType = SysmonPfmUtility.GetMonitorType(request["monitorType"]);
        querySpecs = new List<QuerySpec>();
        Guid[] hostIds = TALTANORUtility.StringToGuidArray(request["hostid"]);
        string statInfo = request["statInfo"];
        ISysmonPfmManager sysmonPfmManage = null;
        dataSeries = null;

        // Comparison mode gives one spec per target, all sharing indicator, statistic, period and
        // interval rule. A target whose profile or connection fails is dropped and counted. Only
        // when every target fails is the last exception rethrown, so a partial failure just
        // shortens the chart.
        if (this.monitorType == MonitorType.Performance)
        {
            //Count of failure nodes while gathering performance.
            int failCount = 0;
            Exception exception = null;
            #region Node detail performance comparison
            // Each host id gives a spec on its own machine path, using that host's own monitoring
            // profile.
            if (request["monitorType"] == "node")
            {
                for (int i = 0; i < hostIds.Length; i++)
                {
                    QuerySpec query = new QuerySpec();
                    query.Period = periodSpan;
                    query.Type = monitorType;
                    try
                    {
                        MonitoringProfile profile = SysmonPfmUtility.GetMonitoringProfile(hostIds[i]);
                        sysmonPfmManage = SysmonPfmUtility.ConnectSysmonPfm(profile);
                        query.Indicators = new string[] { perfInfo };
                        // The automatic plot span is worked out per spec from the target's
                        // profile, so targets with different profiles can get different intervals.
                        query.Interval = autoPlotInterval == "true" ? SysmonPfmUtility.GetPlotSpan(query, profile) : timeSpanInterval;
                        query.PVMNodePaths = new string[] { "Server:" + SysmonPfmUtility.GetMachinePath(hostIds[i], profile) };
                        query.Statistics = new StatisticalMode[] { SysmonPfmUtility.GetStatistic(statInfo) };
                        SysmonPfmUtility.InitQueryStartTime(graphMode, query, request["startDateTime"]);
                        querySpecs.Add(query);
                    }
                    catch (Exception e)
                    {
                        failCount++;
                        exception = e;
                    }
                }
                if (failCount == hostIds.Length)
                {
                    throw exception;
                }
            }
            #endregion
            #region Model node performace comparison 
            else if (request["monitorType"] == "groupnode")
            {
                // Each subgroup of the requested group gives a spec on its group path, using the
                // profile of that model.
                IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                ServerGroupCollection groups = groupManager.EnumerateSubGroup(TALTANORUtility.StringToGuid(request["groupid"]));
                // The groups are reordered before the specs are built, so the spec order, and with
                // it the series and export column order, follows the sorted collection.
                SysmonPfmUtility.SortDefaultModelToTail(groups);
                for (int i = 0; i < groups.Count; i++)
                {
                    QuerySpec query = new QuerySpec();
                    query.Period = periodSpan;
                    query.Type = monitorType;
                    try
                    {
                        MonitoringProfile profile = SysmonPfmUtility.GetMonitoringProfileByModel(groups[i].Identifier);
                        sysmonPfmManage = SysmonPfmUtility.ConnectSysmonPfm(profile);
                        query.Indicators = new string[] { perfInfo };
                        query.Interval = autoPlotInterval == "true" ? SysmonPfmUtility.GetPlotSpan(query, profile) : timeSpanInterval;
                        query.PVMNodePaths = new string[] { "Group:" + SysmonPfmUtility.GetGroupPath(groups[i], profile) };
                        query.Statistics = new StatisticalMode[] { SysmonPfmUtility.GetStatistic(statInfo) };
                        SysmonPfmUtility.InitQueryStartTime(graphMode, query, request["startDateTime"]);
                        querySpecs.Add(query);
                    }
                    catch (Exception e)
                    {
                        failCount++;
                        exception = e;
                    }
                }
                if (failCount == groups.Count)
                {
                    throw exception;
                }
            }
            #endregion
            #region Drill down performance comparison
            else if (request["monitorType"] == "drilldown")
            {
                // Drill-down shows only hosts that belong to the given group, whose machine detail
                // names the given model, and whose id string appears in hostList. An empty
                // hostList is rejected at once with the no-display-object message.
                string[] hostNames = TALTANORUtility.StringSplit(request["hostList"]);
                if (hostNames == null || hostNames.Length == 0)
                {
                    throw new TALTANORWebException(Resources.Messages.Text_ErrorMessage_NoDisplayObject);
                }
                IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                Dictionary<ServerDefinition, ZenvoNor.Model.MachineDetail> hostDic = groupManager.EnumerateHostDetailByGroupId(TALTANORUtility.StringToGuid(request["groupid"]));
                ServerGroup model = groupManager.QueryGroupById(TALTANORUtility.StringToGuid(request["modelid"]));
                List<Guid> displayHostList = new List<Guid>();
                List<string> hostNameList = new List<string>(hostNames);
                //筛选展示节点
                foreach (ServerDefinition serverDefinition in hostDic.Keys)
                {
                    MachineDetail detail = hostDic[serverDefinition];
                    // Hosts with no machine detail are skipped. The id is compared in string form
                    // because hostList carries id strings.
                    if (detail != null && detail.ServerGroupId == model.Identifier && hostNameList.Contains(TALTANORUtility.GuidToString(serverDefinition.Identifier)))
                    {
                        displayHostList.Add(serverDefinition.Identifier);
                    }
                }

                foreach (Guid hostId in displayHostList)
                {
                    QuerySpec query = new QuerySpec();
                    query.Period = periodSpan;
                    query.Type = monitorType;
                    try
                    {
                        // Every drilled-down host is queried with the model's profile rather than
                        // its own, and that profile is fetched and connected again inside the loop
                        // for each host.
                        MonitoringProfile stdProfile = SysmonPfmUtility.GetMonitoringProfileByModel(TALTANORUtility.StringToGuid(request["modelid"]));
                        sysmonPfmManage = SysmonPfmUtility.ConnectSysmonPfm(stdProfile);
                        // Only this branch URL-decodes the indicator name before querying.
                        query.Indicators = new string[] { HttpUtility.UrlDecode(perfInfo) };
                        query.Interval = autoPlotInterval == "true" ? SysmonPfmUtility.GetPlotSpan(query, stdProfile) : timeSpanInterval;
                        query.PVMNodePaths = new string[] { "Server:" + SysmonPfmUtility.GetMachinePath(hostId, stdProfile) };
                        query.Statistics = new StatisticalMode[] { SysmonPfmUtility.GetStatistic(statInfo) };
                        SysmonPfmUtility.InitQueryStartTime(graphMode, query, request["startDateTime"]);
                        querySpecs.Add(query);
                    }
                    catch (Exception e)
                    {
                        failCount++;
                        exception = e;
                    }
                }
                if (failCount == displayHostList.Count)
                {
                    throw exception;
                }
            }
            #endregion
            // All specs go through the manager from the last ConnectSysmonPfm call, that is, the
            // connection of the last target that succeeded.
            dataSeries = sysmonPfmManage.GetDataFromSysmonPfm(querySpecs.ToArray());
        }
        else
        {
            // The single-host view uses only the first host id. Machine indicators and disk-volume
            // indicators are gathered into one spec list, and either group may be absent.
            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            this.hostName = groupManager.QueryServerDefinitionById(hostIds[0]).HostName;
            string[] pers = TALTANORUtility.StringSplit(request["machinePerfIndicatorList"]);
            string[] nodes = TALTANORUtility.StringSplit(request["hostList"]);
            bool isPerUnable = false;
            // One spec is made per profile setting whose name is in the requested list. The specs
            // follow the profile's setting order, not the request order, and requested names
            // missing from the profile are ignored.
            if (nodes != null && nodes.Length > 0 && pers != null && pers.Length > 0)
            {
                List<string> listPer = new List<string>(pers);
                MonitoringProfile profile = SysmonPfmUtility.GetMonitoringProfile(hostIds[0]);
                sysmonPfmManage = SysmonPfmUtility.ConnectSysmonPfm(profile);
                string nodPath = "Server:" + SysmonPfmUtility.GetMachinePath(hostIds[0], profile);
                for (int i = 0; i < profile.MonitoringSettings.Length; i++)
                {
                    if (listPer.Contains(profile.MonitoringSettings[i].Name))
                    {
                        QuerySpec query = new QuerySpec();
                        query.Period = periodSpan;
                        query.Type = monitorType;
                        query.PVMNodePaths = new string[] { nodPath };
                        query.Indicators = new string[] { profile.MonitoringSettings[i].Name };
                        query.Interval = autoPlotInterval == "true" ? SysmonPfmUtility.GetPlotSpan(query, profile) : timeSpanInterval;
                        query.Statistics = new StatisticalMode[] { SysmonPfmUtility.GetStatistic(statInfo) };
                        SysmonPfmUtility.InitQueryStartTime(graphMode, query, request["startDateTime"]);
                        querySpecs.Add(query);
                    }
                }
            }
            else
            {
                isPerUnable = true;
            }

            // Volumes are selected by the string "uniqueId(name)". For each selected volume, one
            // spec is made per volume-profile setting named in lunPerfIndicatorList, so two
            // volumes and three indicators give six specs.
            string[] lunPers = TALTANORUtility.StringSplit(request["lunPerfIndicatorList"]);
            string[] luns = TALTANORUtility.StringSplit(request["lunList"]);
            bool isLunUnable = false;
            if (luns != null && luns.Length > 0 && lunPers != null && lunPers.Length > 0)
            {
                List<string> listLun = new List<string>(luns);
                List<string> listLunPer = new List<string>(lunPers);

                diskVolumes = SysmonPfmUtility.EnumerateDiskVolumeDetailByServerDefinitionId(hostIds[0]);

                // If the host has no volumes, or the volume profile has no settings, no volume
                // specs are added. Together with the checks below, that can end in the not-found
                // error.
                if (diskVolumes != null && diskVolumes.Count > 0)
                {
                    //get standard iStoragePro monitoring profile
                    lunMonitoringProfile = SysmonPfmUtility.GetiStorageMonitoringProfile();
                    if (lunMonitoringProfile != null && lunMonitoringProfile.MonitoringSettings != null && lunMonitoringProfile.MonitoringSettings.Length > 0)
                    {
                        foreach (DiskVolumeDetail diskVolume in diskVolumes)
                        {
                            if (listLun.Contains(diskVolume.UniqueId + "(" + diskVolume.Name + ")"))
                            {
                                foreach (MonitoringSetting setting in lunMonitoringProfile.MonitoringSettings)
                                {
                                    if (listLunPer.Contains(setting.Name))
                                    {
                                        QuerySpec query = new QuerySpec();
                                        query.Period = periodSpan;
                                        query.Type = monitorType;
                                        // The connection is reassigned for every volume spec. When
                                        // volume specs exist, the final fetch therefore uses the
                                        // volume profile's connection for the machine specs as
                                        // well.
                                        sysmonPfmManage = SysmonPfmUtility.ConnectSysmonPfm(lunMonitoringProfile);
                                        query.Indicators = new string[] { setting.Name };
                                        query.Interval = autoPlotInterval == "true" ? SysmonPfmUtility.GetPlotSpan(query, lunMonitoringProfile) : timeSpanInterval;
                                        query.PVMNodePaths = new string[] { "DiskVolume:" + SysmonPfmUtility.GetDiskVolumePath(diskVolume, lunMonitoringProfile) };
                                        query.Statistics = new StatisticalMode[] { SysmonPfmUtility.GetStatistic(statInfo) };
                                        SysmonPfmUtility.InitQueryStartTime(graphMode, query, request["startDateTime"]);
                                        querySpecs.Add(query);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                isLunUnable = true;
            }

            // The no-display-object error is raised only when both lists were empty. Lists that
            // were given but matched nothing reach the not-found error instead.
            if (isPerUnable)
            {
                if (isLunUnable)
                {
                    throw new TALTANORWebException(Resources.Messages.Text_ErrorMessage_NoDisplayObject);
                }
            }
            if (querySpecs.Count == 0)
            {
                throw new TALTANORWebException(Resources.Messages.Text_TreeNode_Not_Find);
            }
            dataSeries = sysmonPfmManage.GetDataFromSysmonPfm(querySpecs.ToArray());
        }
    }

    /// <summary>
    /// Set vertical axis.
    /// </summary>
    private void SetVerticalAxis()
    {
        // The axis defaults to 0–100. A manual limit is rounded by formatting it with the
        // configured decimals and parsing it back. Example: if GetDecimalFormat gave "00", then
        // 1234.567 formats as "1,234.57" and parses back to 1234.57, because double.Parse accepts
        // group separators by default.
        double maximum = 100;
        double minimum = 0;
        string manualUpperLimit = Request["manualUpperLimit"];
        string manualLowerLimit = Request["manualLowerLimit"];
        string axisDecimalFormat = SysmonPfmUtility.GetDecimalFormat();
        string decimalFormat = "#,##0." + axisDecimalFormat;
        if (manualUpperLimit != null)
        {
            double value = double.Parse(manualUpperLimit);
            maximum = double.Parse(String.Format("{0:" + decimalFormat + "}", value));
        }
        if (manualLowerLimit != null)
        {
            double value = double.Parse(manualLowerLimit);
            minimum = double.Parse(String.Format("{0:" + decimalFormat + "}", value));
        }
        this.chart.ChartAreas["ChartArea"].AxisY.Maximum = maximum;
        this.chart.ChartAreas["ChartArea"].AxisY.Minimum = minimum;
        // This label format is the one SetLegendData and SetSeriesProperty later use for legend
        // values and tooltips.
        this.chart.ChartAreas[0].AxisY.LabelStyle.Format = SysmonPfmUtility.GetAxisYFormat(maximum, minimum);
        this.chart.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.FromArgb(192, 192, 192);
        this.chart.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Arial", 9f);
    }

    /// <summary>
    /// Init series of chart.
    /// </summary>
    /// <param name="request">The name value collection.</param>
    /// <param name="dataSeries">This series data array.</param>
    private double InitSeries(NameValueCollection request, PerformanceDataSeries[] dataSeries)
    {
        // Adds one chart series per data series and returns the scale for the threshold bands. A
        // return of 0 tells SetThreshold to draw nothing. Null or empty input returns 0 and leaves
        // the chart's series untouched.
        double scaleOfThresholdIMage = 0;
        if (dataSeries == null || dataSeries.Length < 1)
        {
            logger.Debug(" dataSeries is null or empty");
            return scaleOfThresholdIMage;
        }
        this.chart.Series.Clear();
        // Comparison mode uses one scale shared by every series, from GetSameScale. A manual scale
        // entry whose title equals the requested indicator overrides it, and the last matching
        // entry wins.
        double sameScale = 1;
        //Get the important edited scale data of chart.
        List<ScaleSettingData> scaleSettingDataList = new List<ScaleSettingData>();
        scaleSettingDataList = GetScaleSettingData();
        if (monitorType == MonitorType.Performance)
        {
            sameScale = SysmonPfmUtility.GetSameScale(dataSeries);
            foreach (ScaleSettingData _scaleSettingData in scaleSettingDataList)
            {
                string perTitle = request["perfInfo"];
                if (perTitle == _scaleSettingData.PerTitle && _scaleSettingData.AutoScale == false)
                {
                    sameScale = _scaleSettingData.ScaleValue;
                }
            }
        }
        bool isEmptyData = true;
        foreach (PerformanceDataSeries perfSeries in dataSeries)
        {
            // The series name is the node path followed by the current series count, so one path
            // used for several indicators still gives unique names. Example: path P with two
            // series already added gives "P2".
            System.Web.UI.DataVisualization.Charting.Series series = new System.Web.UI.DataVisualization.Charting.Series(perfSeries.PVMNodePath + this.chart.Series.Count);
            string modelName = string.Empty;
            // For a group node the model name is resolved once here, and later serves as both the
            // legend text and part of the tooltip.
            if (Request["monitorType"] == "groupnode")
            {
                string path = perfSeries.PVMNodePath.Trim('\\');
                string serverGroupPath = path.Substring(path.IndexOf('\\') + 1);
                IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                ServerGroup group = groupManager.GetCategoryOrModelByPath(serverGroupPath);
                if (group != null)
                {
                    modelName = group.Name;
                }
            }
            // The single-host view labels each series by indicator, with the volume suffix for
            // volume indicators. Group comparison uses the model name, and other comparisons use
            // the last path segment.
            if (monitorType != MonitorType.Performance)
            {
                string lunPerfName = perfSeries.Indicator;
                if (SysmonPfmUtility.isLunMonitoringPerformance(lunPerfName, lunMonitoringProfile))
                {
                    lunPerfName = GetLunPerfName(perfSeries);
                }
                series.LegendText = lunPerfName;
            }
            else if (Request["monitorType"] == "groupnode")
            {
                series.LegendText = modelName;
            }
            else
            {
                string[] pvmInstanceNames = perfSeries.PVMNodePath.Split('\\');
                string nodeName = pvmInstanceNames[pvmInstanceNames.Length - 1];
                series.LegendText = nodeName;
            }
            this.chart.Series.Add(series);
            // A series with no points is still added, which keeps its legend row, but it gets no
            // legend values or points. isEmptyData stays true only when every series is empty.
            if (perfSeries.DataList.Length > 0)
            {
                isEmptyData = false;
                LegendData legendData = new LegendData();
                //计算最大最小值
                legendData.Calculate(perfSeries.DataList);
                //设置比例因子,指标图的比例因子需要根据编辑的比例设置类型进行计算，单个指标只使用编辑的比例设置的缩放比例
                if (monitorType == MonitorType.Performance)
                {
                    // In the single-host view a series keeps LegendData's own scale unless a
                    // manual entry for its indicator overrides it. The last matching entry wins.
                    legendData.Scale = sameScale;
                }
                else
                {
                    foreach (ScaleSettingData _scaleSettingData in scaleSettingDataList)
                    {
                        if (perfSeries.Indicator == _scaleSettingData.PerTitle && _scaleSettingData.AutoScale == false)
                        {
                            legendData.Scale = _scaleSettingData.ScaleValue;
                        }
                    }
                }

                // For node and group comparison the threshold scale is the last non-empty series'
                // scale, which in comparison mode is the shared one. In the single-host view only
                // the series whose indicator equals thresholdValue sets it. Drill-down never sets
                // it, so no thresholds are drawn there.
                if (Request["monitorType"] == "node" || Request["monitorType"] == "groupnode")
                {
                    scaleOfThresholdIMage = legendData.Scale;
                }
                else if (Request["monitorType"] == "perfInfo" && perfSeries.Indicator == Request["thresholdValue"])
                {
                    scaleOfThresholdIMage = legendData.Scale;
                }

                //将性能数据展示到图上
                SetLegendData(series, legendData);
                // The plotted Y values are the data multiplied by the scale. SetSeriesProperty
                // divides by the same scale again, so tooltips show the unscaled value.
                SysmonPfmUtility.MakeSeperateData(perfSeries, series, legendData.Scale, Request["timezoneOffset"]);
                //设置series属性
                this.SetSeriesProperty(perfSeries, series, legendData.Scale, modelName);
            }
        }
        //设置坐标轴
        SysmonPfmUtility.AdjustAxisX(dataSeries[0], chart, Request["timezoneOffset"]);
        //如果没有数据则已一个白点绘制图形
        if (isEmptyData == true && this.chart.Series.Count > 0)
        {
            // When every series is empty, two points at -1 are placed at the start and end of the
            // period on the first series. That keeps the time axis spanning the full range, while
            // -1 stays below the default minimum of 0.
            DateTime startTime = dataSeries[0].StartTime;
            DateTime endTime = dataSeries[0].StartTime + dataSeries[0].Period;
            this.chart.Series[0].Points.Add(new DataPoint(SysmonPfmUtility.AjustTimeByTimezone(startTime, Request["timezoneOffset"]).ToOADate(), -1));
            this.chart.Series[0].Points.Add(new DataPoint(SysmonPfmUtility.AjustTimeByTimezone(endTime, Request["timezoneOffset"]).ToOADate(), -1));
        }
        return scaleOfThresholdIMage;
    }

    /// <summary>
    /// Returns the indicator followed by "\volumeId(volumeName)" for the volume whose unique id is
    /// the last path segment. If no volume matches, the bare indicator is returned.
    /// </summary>
    private string GetLunPerfName(PerformanceDataSeries perfSeries)
    {
        string perName = perfSeries.Indicator;
        string[] nodepath = perfSeries.PVMNodePath.Split('\\');
        string noduuid = nodepath[nodepath.Length - 1];
        foreach (DiskVolumeDetail diskVolume in diskVolumes)
        {
            if (diskVolume.UniqueId == noduuid)
            {
                perName = perfSeries.Indicator + "\\" + noduuid + "(" + diskVolume.Name + ")";
                break;
            }
        }
        return perName;
    }

    /// <summary>
    /// Set the property of series. 
    /// </summary>
    /// <param name="modelName">The name of model.</param>
    /// <param name="perfSeries">Performance series.</param>
    /// <param name="series">The series to set.</param>
    /// <param name="scale">The scale for translating value.</param>
    private void SetSeriesProperty(PerformanceDataSeries perfSeries, System.Web.UI.DataVisualization.Charting.Series series, double scale, string modelName)
    {
        // Makes every series a 2-pixel time line, and gives each point a tooltip built from a
        // title prefix and the point's unscaled value.
        series.ChartType = SeriesChartType.Line;
        series.XValueType = System.Web.UI.DataVisualization.Charting.ChartValueType.Time;
        series.BorderWidth = 2;
        string time = Resources.Performance.TimeShortFormat;
        // Periods longer than a day use the long time format, so the date appears in the tooltip.
        // Example: a 48-hour period uses TimeLongFormat and a 12-hour one uses TimeShortFormat.
        if (perfSeries.Period.TotalHours>24)
        {
            time = Resources.Performance.TimeLongFormat;
        }
        string perTitle = string.Empty;
        if (Request["monitorType"] == "groupnode")
        {
            // "#VALX{format}" is a chart keyword that the control replaces with each point's X
            // value, shown in the chosen time format.
            perTitle = Resources.Performance.Text_Model + modelName + " " + Resources.Performance.Text_Perf + perfSeries.Indicator + " " + Resources.Performance.Text_Time + "#VALX{" + time + "}  " + Resources.Performance.Text_Value;
        }
        else if (Request["monitorType"] == "perfInfo")
        {
            // Volume series show the page's host name, because their last path segment is a volume
            // id rather than a host.
            bool isLun = SysmonPfmUtility.isLunMonitoringPerformance(perfSeries.Indicator, lunMonitoringProfile);
            if (isLun)
            {
                string perName = GetLunPerfName(perfSeries);
                perTitle = Resources.Performance.Text_Host + hostName + " " + Resources.Performance.Text_Perf + perName + " " + Resources.Performance.Text_Time + "#VALX{" + time + "}  " + Resources.Performance.Text_Value;
            }
            else
            {
                string[] pvmInstanceNames = perfSeries.PVMNodePath.Split('\\');
                string nodeName = pvmInstanceNames[pvmInstanceNames.Length - 1];
                perTitle = Resources.Performance.Text_Host + nodeName + " " + Resources.Performance.Text_Perf + perfSeries.Indicator + " " + Resources.Performance.Text_Time + "#VALX{" + time + "}  " + Resources.Performance.Text_Value;
            }
        }
        else
        {
            string[] pvmInstanceNames = perfSeries.PVMNodePath.Split('\\');
            string nodeName = pvmInstanceNames[pvmInstanceNames.Length - 1];
            perTitle = Resources.Performance.Text_Host + nodeName + " " + Resources.Performance.Text_Perf + perfSeries.Indicator + " " + Resources.Performance.Text_Time + "#VALX{" + time + "}  " + Resources.Performance.Text_Value;
        }
        for (int i = 0; i < series.Points.Count; i++)
        {
            // Dividing by the scale undoes the multiplication applied when the points were added.
            // Example: scale 10 and Y 250 show 25, formatted like the axis labels.
            series.Points[i].ToolTip = perTitle + SysmonPfmUtility.GetDataOutputString(series.Points[i].YValues[0] / scale, chart.ChartAreas[0].AxisY.LabelStyle.Format);
        }
        series.MarkerSize = 3;
        series.MarkerStyle = MarkerStyle.Circle;
        // "#SERIESNAME" makes a click on a point post back the name of its series.
        series.PostBackValue = "#SERIESNAME";
    }

    /// <summary>
    /// Set the legend data.
    /// </summary>
    /// <param name="series">The series to set.</param>
    /// <param name="legendData">The legend data.</param>
    private void SetLegendData(System.Web.UI.DataVisualization.Charting.Series series, LegendData legendData)
    {
        // Stores the unscaled statistics as custom properties that the legend columns read through
        // "#CUSTOMPROPERTY(...)". The scale is shown as "x" followed by its value, for example
        // "x10".
        string format = chart.ChartAreas[0].AxisY.LabelStyle.Format;
        series.SetCustomProperty("Max", SysmonPfmUtility.GetDataOutputString(legendData.Maximum, format));
        series.SetCustomProperty("Min", SysmonPfmUtility.GetDataOutputString(legendData.Minimum, format));
        series.SetCustomProperty("Ave", SysmonPfmUtility.GetDataOutputString(legendData.Average, format));
        series.SetCustomProperty("Last", SysmonPfmUtility.GetDataOutputString(legendData.Latest, format));
        series.SetCustomProperty("Scale", "x" + legendData.Scale.ToString());
    }

    /// <summary>
    /// Init legend of chart.
    /// </summary>
    /// <param name="dataSeries">The data series array.</param>
    private void InitLegend(PerformanceDataSeries[] dataSeries)
    {
        // Rebuilds the legend as a table docked at the bottom. Its columns are target, indicator,
        // statistic, colour symbol, latest, maximum, average, minimum and scale. Cells holding
        // "#LEGENDTEXT" or "#CUSTOMPROPERTY" keywords are filled per series from the legend text
        // set in InitSeries and the properties set in SetLegendData.
        if (dataSeries == null || dataSeries.Length < 1)
        {
            logger.Debug(" dataSeries is null or empty");
            return;
        }
        // Clearing first makes "Default" the only legend, which is why InitGraph can later
        // position it as Legends[0].
        this.chart.Legends.Clear();
        this.chart.Legends.Add("Default");
        this.chart.Legends["Default"].LegendStyle = LegendStyle.Table;
        this.chart.Legends["Default"].IsTextAutoFit = false;
        this.chart.Legends["Default"].HeaderSeparator = LegendSeparatorStyle.Line;
        this.chart.Legends["Default"].HeaderSeparatorColor = Color.FromArgb(64, 64, 64, 64);
        this.chart.Legends["Default"].ItemColumnSeparator = LegendSeparatorStyle.Line;
        this.chart.Legends["Default"].ItemColumnSeparatorColor = Color.FromArgb(64, 64, 64, 64);
        this.chart.Legends["Default"].Alignment = System.Drawing.StringAlignment.Center;
        this.chart.Legends["Default"].Docking = Docking.Bottom;
        this.chart.Legends["Default"].TableStyle = LegendTableStyle.Tall;
        this.chart.Legends["Default"].Font = new Font("Arial", 9f);

        LegendCellColumn hostNameColumn = new LegendCellColumn();
        hostNameColumn.ColumnType = LegendCellColumnType.Text;
        // Only group comparison titles the first column as a model; every other mode titles it as
        // a host.
        if (Request["monitorType"] == "groupnode")
        {
            hostNameColumn.HeaderText = Resources.Messages.Text_Model;
        }
        else
        {
            hostNameColumn.HeaderText = Resources.Messages.Text_Host; 
        }
        hostNameColumn.HeaderBackColor = Color.WhiteSmoke;
        hostNameColumn.Alignment = ContentAlignment.MiddleLeft;
        hostNameColumn.MaximumWidth = 1000;
        chart.Legends["Default"].CellColumns.Add(hostNameColumn);

        LegendCellColumn performanceInfoColumn = new LegendCellColumn();
        performanceInfoColumn.ColumnType = LegendCellColumnType.Text;
        performanceInfoColumn.HeaderText = Resources.Performance.Text_PerformanceInfo;
        performanceInfoColumn.HeaderBackColor = Color.WhiteSmoke;
        performanceInfoColumn.Alignment = ContentAlignment.MiddleLeft;
        performanceInfoColumn.MaximumWidth = 1500;

        chart.Legends["Default"].CellColumns.Add(performanceInfoColumn);

        LegendCellColumn statisticsColumn = new LegendCellColumn();
        statisticsColumn.ColumnType = LegendCellColumnType.Text;
        statisticsColumn.HeaderText = Resources.Performance.Text_Statistics;
        statisticsColumn.HeaderBackColor = Color.WhiteSmoke;
        statisticsColumn.Alignment = ContentAlignment.MiddleLeft;
        chart.Legends["Default"].CellColumns.Add(statisticsColumn);

        // In comparison mode the indicator and statistic are the same for all rows, and the series
        // legend text carries the per-series label. In the indicator view the roles are reversed.
        // Both use the first series' statistic for every row.
        if (monitorType != MonitorType.Performance)
        {
            //If want to get host name, the [LEGENDTEXT] shouldn't be null while load chart.
            hostNameColumn.ToolTip = hostNameColumn.Text = hostName;
            performanceInfoColumn.ToolTip = performanceInfoColumn.Text = "#LEGENDTEXT";
            statisticsColumn.ToolTip = statisticsColumn.Text = SysmonPfmUtility.ConvertStatisticToStr(dataSeries[0].Statistic);
        }
        else
        {
            hostNameColumn.ToolTip = hostNameColumn.Text = "#LEGENDTEXT";
            //If want to get host name, the [LEGENDTEXT] shouldn't be null while load chart.
            performanceInfoColumn.ToolTip = performanceInfoColumn.Text = dataSeries[0].Indicator;
            statisticsColumn.ToolTip = statisticsColumn.Text = SysmonPfmUtility.ConvertStatisticToStr(dataSeries[0].Statistic);
        }

        // The colour column shows each series' line symbol, so a legend row can be matched to its
        // line.
        LegendCellColumn colorCol = new LegendCellColumn();
        colorCol.ColumnType = LegendCellColumnType.SeriesSymbol;
        colorCol.HeaderText = Resources.Performance.Color;
        colorCol.HeaderBackColor = Color.WhiteSmoke;
        chart.Legends["Default"].CellColumns.Add(colorCol);

        LegendCellColumn lastestData = new LegendCellColumn();
        // The column names given here and in the blocks below label the value columns. Their text
        // comes from the custom properties written by SetLegendData.
        lastestData.ToolTip = lastestData.Text = "#CUSTOMPROPERTY(Last)";
        lastestData.HeaderText = Resources.Performance.LatestValue;
        lastestData.Name = "LatestColumn";
        lastestData.Alignment = System.Drawing.ContentAlignment.MiddleRight;
        lastestData.MaximumWidth = 1000;
        lastestData.MinimumWidth = 100;
        lastestData.HeaderBackColor = Color.WhiteSmoke;
        chart.Legends["Default"].CellColumns.Add(lastestData);

        LegendCellColumn maxData = new LegendCellColumn();
        maxData.ToolTip = maxData.Text = "#CUSTOMPROPERTY(Max)";
        maxData.HeaderText = Resources.Performance.MaxValue;
        maxData.Name = "MaxColumn";
        maxData.Alignment = System.Drawing.ContentAlignment.MiddleRight;
        maxData.MaximumWidth = 1000;
        maxData.MinimumWidth = 100;
        maxData.HeaderBackColor = System.Drawing.Color.WhiteSmoke;
        chart.Legends["Default"].CellColumns.Add(maxData);

        LegendCellColumn averageData = new LegendCellColumn();
        averageData.ToolTip = averageData.Text = "#CUSTOMPROPERTY(Ave)";
        averageData.HeaderText = Resources.Performance.AveValue;
        averageData.Name = "AvgColumn";
        averageData.Alignment = System.Drawing.ContentAlignment.MiddleRight;
        averageData.MaximumWidth = 1000;
        averageData.MinimumWidth = 100;
        averageData.HeaderBackColor = Color.WhiteSmoke;
        chart.Legends["Default"].CellColumns.Add(averageData);

        LegendCellColumn minData = new LegendCellColumn();
        minData.ToolTip = minData.Text = "#CUSTOMPROPERTY(Min)";
        minData.HeaderText = Resources.Performance.MinValue;
        minData.Name = "MinColumn";
        minData.Alignment = System.Drawing.ContentAlignment.MiddleRight;
        minData.MaximumWidth = 1000;
        minData.MinimumWidth = 100;
        minData.HeaderBackColor = System.Drawing.Color.WhiteSmoke;
        chart.Legends["Default"].CellColumns.Add(minData);

        LegendCellColumn scaleData = new LegendCellColumn();
        scaleData.ToolTip = scaleData.Text = "#CUSTOMPROPERTY(Scale)";
        scaleData.HeaderText = Resources.Performance.Scale;
        scaleData.Name = "ScaleColumn";
        scaleData.Alignment = System.Drawing.ContentAlignment.MiddleRight;
        scaleData.MaximumWidth = 1000;
        scaleData.MinimumWidth = 100;
        scaleData.HeaderBackColor = System.Drawing.Color.WhiteSmoke;
        chart.Legends["Default"].CellColumns.Add(scaleData);
    }

    #region 閾値グラフ表示機能
    /// <summary>
    /// Collects threshold values only when thresholdCheck is "true"; otherwise it returns the
    /// hidden defaults. Any exception is swallowed, so the result then holds whatever was set
    /// before the failure.
    /// </summary>
    private ThresholdDatas GetThreshold()
    {
        ThresholdDatas thresholdData = new ThresholdDatas();
        
        try
        {
            //閾値表示チェックボックスにチェックされている場合
            if (Request["thresholdCheck"] == "true")
            {
                // This local string hides the monitorType field, so every test in this method
                // compares the raw request value ("perfInfo", "node" or "groupnode").
                string monitorType = Request["monitorType"];
                string perfInfo = string.Empty;
                string nodeId = string.Empty;
                IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                Guid modelId = Guid.Empty;
                string statMethod = Request["statInfo"];

                // Each mode reads thresholdValue differently. For "perfInfo" it is the indicator
                // name and the model is the host's running group. For "node" it is the host id.
                // For "groupnode" it is the model id itself.
                if (monitorType == "perfInfo")
                {
                    perfInfo = Request["thresholdValue"];
                    Guid hostId = TALTANORUtility.StringToGuid(Request["hostid"]);
                    ZenvoNor.Model.ServerDefinition serverDefinition = groupManager.QueryServerDefinitionById(hostId);
                    modelId = serverDefinition.RunningGroupId;
                }
                else if (monitorType == "node")
                {
                    nodeId = Request["thresholdValue"];
                    perfInfo = Request["perfInfo"];
                    ZenvoNor.Model.ServerDefinition serverDefinition = groupManager.QueryServerDefinitionById(TALTANORUtility.StringToGuid(nodeId));
                    modelId = serverDefinition.RunningGroupId;
                }
                else if (monitorType == "groupnode")
                {
                    perfInfo = Request["perfInfo"];
                    modelId = TALTANORUtility.StringToGuid(Request["thresholdValue"]);
                }
                ServerGroup modelProfile = groupManager.QueryGroupById(modelId);
                if (monitorType == "node" || monitorType == "perfInfo")
                {
                    // On a VM-server model, CPU usage takes its bounds from the model's extended
                    // parameters instead of the monitoring profile. Both bounds become error lines
                    // when VM optimization is available.
                    if (modelProfile.Type.Equals(ZenvoNor.ServerGroupType.VMServer) && perfInfo == Resources.Performance.Text_PerfInfo_CpuUsage)
                    {
                        Dictionary<string, string> list = modelProfile.ExtendedParameters;
                        if (list != null)
                        {
                            // The keys must match exactly. A value that float.Parse or bool.Parse
                            // rejects jumps to the catch below.
                            foreach (string key in list.Keys)
                            {
                                switch (key)
                                {
                                    case "HighLoadBound":
                                        thresholdData.UpperError = float.Parse(list[key]);
                                        break;
                                    case "LowLoadBound":
                                        thresholdData.LowerError = float.Parse(list[key]);
                                        break;
                                    case "VMOptimizationIsAvailable":
                                        thresholdData.Visible = bool.Parse(list[key]);
                                        break;
                                }
                            }
                            if (thresholdData.Visible)
                            {
                                thresholdData.UpperErrorVisible = true;
                                thresholdData.LowerErrorVisible = true;

                            }
                            else
                            {
                                // When VM optimization is off, the bounds are cleared and Visible
                                // stays false, so the profile lookup below still runs.
                                thresholdData.UpperError = 0;
                                thresholdData.LowerError = 0;
                            }
                        }

                    }
                }
               
                // The profile comes from the model for group comparison and from the host for the
                // other two modes. Its thresholds are used only when the profile is enabled.
                if (!thresholdData.Visible)
                {
                    MonitoringProfile profile = new MonitoringProfile();
                    if (monitorType == "groupnode")
                    {
                        profile = groupManager.GetMonitoringProfile(ZenvoNor.ElementType.ServerGroup, modelId);
                    }
                    else if (monitorType == "node")
                    {
                        Guid hostId = TALTANORUtility.StringToGuid(Request["thresholdValue"]);
                        profile = groupManager.GetMonitoringProfile(ZenvoNor.ElementType.ServerDefinition, hostId);
                    }
                    else if (monitorType == "perfInfo")
                    {
                        Guid hostId = TALTANORUtility.StringToGuid(Request["hostid"]);

                        profile = groupManager.GetMonitoringProfile(ZenvoNor.ElementType.ServerDefinition, hostId);
                    }
                    if (profile.Enabled)
                    {
                        MonitoringSetting[] mSetting = profile.MonitoringSettings;
                        // Only the first setting named like the indicator is examined, because of
                        // the break after it. Within it, every enabled threshold with the
                        // requested statistic and matching target type is used, and a later
                        // threshold of the same type overwrites an earlier one.
                        for (int i = 0; i < mSetting.Length; i++)
                        {
                            if (mSetting[i].Name == perfInfo)
                            {
                                MonitoringThreshold[] mThreshold = mSetting[i].MonitoringThresholds;
                                for (int h = 0; h < mThreshold.Length; h++)
                                {
                                    ZenvoNor.TargetNodeType type = mThreshold[h].TargetNodeType;
                                    // statInfo is compared as the numeric value of the
                                    // statistical-method enum.
                                    if (mThreshold[h].Enabled && (int)mThreshold[h].StatisticalMethod == int.Parse(statMethod))
                                    {
                                        // && binds tighter than ||, so this reads as: a group
                                        // threshold for group comparison, or a node threshold for
                                        // node and single-host views.
                                        if (monitorType == "groupnode" && type == ZenvoNor.TargetNodeType.Group || (monitorType == "node" || monitorType == "perfInfo") && type == ZenvoNor.TargetNodeType.Node)
                                        {
                                            thresholdData.Visible = true;
                                            ZenvoNor.ThresholdType thType = mThreshold[h].Type;
                                            switch (thType)
                                            {
                                                case ZenvoNor.ThresholdType.UpperWarning:
                                                    thresholdData.UpperWarningVisible = true;
                                                    thresholdData.UpperWarning = mThreshold[h].ThresholdValue;
                                                    break;
                                                case ZenvoNor.ThresholdType.UpperError:
                                                    thresholdData.UpperErrorVisible = true;
                                                    thresholdData.UpperError = mThreshold[h].ThresholdValue;
                                                    break;
                                                case ZenvoNor.ThresholdType.LowerWarning:
                                                    thresholdData.LowerWarningVisible = true;
                                                    thresholdData.LowerWarning = mThreshold[h].ThresholdValue;
                                                    break;
                                                case ZenvoNor.ThresholdType.LowerError:
                                                    thresholdData.LowerErrorVisible = true;
                                                    thresholdData.LowerError = mThreshold[h].ThresholdValue;
                                                    break;
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }

                    // The single-host view also checks the volume profile, which is loaded only
                    // when GetDataSeries found disk volumes. Its thresholds overwrite same-type
                    // values taken from the host profile.
                    if (monitorType == "perfInfo" && lunMonitoringProfile!=null && lunMonitoringProfile.Enabled)
                    {
                        MonitoringSetting[] lunSetting = lunMonitoringProfile.MonitoringSettings;
                        for (int i = 0; i < lunSetting.Length; i++)
                        {
                            if (lunSetting[i].Name == perfInfo)
                            {
                                MonitoringThreshold[] lunThreshold = lunSetting[i].MonitoringThresholds;
                                for (int h = 0; h < lunThreshold.Length; h++)
                                {
                                    if (lunThreshold[h].Enabled && (int)lunThreshold[h].StatisticalMethod == int.Parse(statMethod) && lunThreshold[h].TargetNodeType==TargetNodeType.Node)
                                    {
                                        thresholdData.Visible = true;
                                        ZenvoNor.ThresholdType thType = lunThreshold[h].Type;
                                        switch (thType)
                                        {
                                            case ZenvoNor.ThresholdType.UpperWarning:
                                                thresholdData.UpperWarningVisible = true;
                                                thresholdData.UpperWarning = lunThreshold[h].ThresholdValue;
                                                break;
                                            case ZenvoNor.ThresholdType.UpperError:
                                                thresholdData.UpperErrorVisible = true;
                                                thresholdData.UpperError = lunThreshold[h].ThresholdValue;
                                                break;
                                            case ZenvoNor.ThresholdType.LowerWarning:
                                                thresholdData.LowerWarningVisible = true;
                                                thresholdData.LowerWarning = lunThreshold[h].ThresholdValue;
                                                break;
                                            case ZenvoNor.ThresholdType.LowerError:
                                                thresholdData.LowerErrorVisible = true;
                                                thresholdData.LowerError = lunThreshold[h].ThresholdValue;
                                                break;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        catch
        {
            //do noting if get threshold datas failed, chart show without thresholds
        }
        return thresholdData;
    }

    /// <summary>
    /// Draws up to four bands on the Y axis, with threshold values multiplied by the same scale as
    /// the plotted data. A scale of 0 means no series qualified, so nothing is drawn.
    /// </summary>
    private void SetThreshold(ThresholdDatas thresholdData, double scale)
    {
        if (scale == 0)
        {
            return;
        }
        if (thresholdData.Visible)
        {
            // Four strip lines are always added in a fixed order: lower warning, lower error,
            // upper warning, upper error. Each starts with zero width, so an unused one stays
            // invisible. Indexing StripLines[i] relies on the axis holding no strip lines before
            // this.
            StripLine[] stripLine = new StripLine[4];
            for (int i = 0; i < 4; i++)
            {
                stripLine[i] = new StripLine();
                this.chart.ChartAreas[0].AxisY.StripLines.Add(stripLine[i]);
                this.chart.ChartAreas[0].AxisY.StripLines[i].StripWidth = 0;
                if (i < 2)
                {
                    this.chart.ChartAreas[0].AxisY.StripLines[i].IntervalOffset = this.chart.ChartAreas[0].AxisY.Minimum;
                }
                else
                {
                    this.chart.ChartAreas[0].AxisY.StripLines[i].IntervalOffset = this.chart.ChartAreas[0].AxisY.Maximum;
                }

            }
            if (thresholdData.LowerWarningVisible)
            {
                // The warning bands use half-transparent colours (alpha 128) and the error bands
                // opaque ones (alpha 255). Each lower band is drawn after its warning counterpart,
                // so a band added later paints over an overlapping earlier one.
                AddLowerThresholdArea(chart.ChartAreas[0].AxisY.StripLines[0], thresholdData.LowerWarning, Color.FromArgb(128, 236, 245, 255), chart.ChartAreas[0].AxisY.Minimum, scale);
            }
            if (thresholdData.LowerErrorVisible)
            {
                AddLowerThresholdArea(chart.ChartAreas[0].AxisY.StripLines[1], thresholdData.LowerError, Color.FromArgb(255, 225, 225, 255), chart.ChartAreas[0].AxisY.Minimum, scale);
            }
            if (thresholdData.UpperWarningVisible)
            {
                AddUpperThresholdArea(chart.ChartAreas[0].AxisY.StripLines[2], thresholdData.UpperWarning, Color.FromArgb(128, 255, 250, 205), chart.ChartAreas[0].AxisY.Maximum, scale);
            }
            if (thresholdData.UpperErrorVisible)
            {
                AddUpperThresholdArea(chart.ChartAreas[0].AxisY.StripLines[3], thresholdData.UpperError, Color.FromArgb(255, 255, 228, 225), chart.ChartAreas[0].AxisY.Maximum, scale);
            }

        }
    }

    /// <summary>
    /// A lower band runs from the axis minimum up to the scaled threshold. Example: minimum 0,
    /// threshold 20 and scale 2 give a band from 0 to 40. A threshold at or below the minimum
    /// leaves the width at 0, so no band shows.
    /// </summary>
    private void AddLowerThresholdArea(StripLine stripLine, float value, Color color, double intervalOffset, double scale)
    {
        stripLine.BackColor = color;
        stripLine.IntervalOffset = intervalOffset;
        double width = value*scale - intervalOffset;
        if (width > 0)
        {
            stripLine.StripWidth = width;
        }
    }

    /// <summary>
    /// An upper band starts at the scaled threshold and runs up to the axis maximum. Example:
    /// maximum 100, threshold 80 and scale 1 give a band from 80 to 100. A threshold at or above
    /// the maximum leaves the width at 0, so no band shows.
    /// </summary>
    private void AddUpperThresholdArea(StripLine stripLine, float value, Color color, double intervalOffset, double scale)
    {
        stripLine.BackColor = color;
        stripLine.IntervalOffset = value*scale;
        double width = intervalOffset - stripLine.IntervalOffset;
        if (width > 0)
        {
            stripLine.StripWidth = width;
        }
    }
    #endregion

    /// <summary>
    /// Read the edited scale settings of the chart from the request.
    /// </summary>
    private List<ScaleSettingData> GetScaleSettingData()
    {
        // Parses scaleSettingInfo, a comma-separated list of "title|mode|value" items with a
        // URL-encoded title. Example: "CPU%20Usage|OFF|10" gives the title "CPU Usage", manual
        // scaling and a factor of 10. A missing parameter gives an empty list.
        List<ScaleSettingData> ScaleSettingDataList = new List<ScaleSettingData>();
        string[] scaleSettingInfoArr = new string[0];
        if (Request["scaleSettingInfo"] != null)
        {
            scaleSettingInfoArr = Request["scaleSettingInfo"].Split(',');
        }
        for (int i = 0; i < scaleSettingInfoArr.Length; i++)
        {
            ScaleSettingData _scaleSettingData = new ScaleSettingData();
            // Each item must contain at least one '|', and a manual item also needs its third
            // field; otherwise indexing or double.Parse throws.
            string[] itemData = scaleSettingInfoArr[i].Split('|');
            _scaleSettingData.ScaleValue = 1;
            if (!string.IsNullOrEmpty(itemData[0]))
            {
                _scaleSettingData.PerTitle = HttpUtility.UrlDecode(itemData[0]);
            }
            if (!string.IsNullOrEmpty(itemData[1]))
            {
                // Only the exact text "ON" keeps automatic scaling. Any other non-empty mode is
                // treated as manual and reads the factor, while an empty mode keeps the defaults.
                if (itemData[1] == "ON")
                {
                    _scaleSettingData.AutoScale = true;
                }
                else
                {
                    _scaleSettingData.AutoScale = false;
                    _scaleSettingData.ScaleValue = double.Parse(itemData[2]);
                }
            }
            ScaleSettingDataList.Add(_scaleSettingData);
        }
        return ScaleSettingDataList;
    }
    
    #endregion
}
