/*
 * Serves JSON for a resource-pool performance graph and picks its work from the "action" request
 * value. Saving builds an individual setting for the current user and pool, plus a common one that
 * shares the same Setting object when commonSetting is "true". Resetting deletes the individual
 * setting and reloads with the individual slot left null. "check" validates dates, period and plot
 * interval and builds the indicator table. Any other action returns the node path, the pool
 * identity and the stored or default settings. All branches fill one Hashtable that is serialized
 * and written once at the end, except the date-error paths, which write and return early.
 */
using System;
using System.Collections;
using System.Web;
using System.Collections.Generic;

using WebConsole.Business;
using WebConsole.Plugins;
using WebConsole.Web;
using WebConsole.Web.Util;
using WebConsole.Serialize;

using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;

using System.ServiceModel;

public partial class Operating_Action_ResourcePerfmanceGraphAction_ResourcePoolPerfGraphAction : TALTANORPage
{
    /// <summary>
    /// Logger named after this page class; it records date parsing failures in the check action.
    /// </summary>
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Operating_Action_ResourcePerfmanceGraphAction_ResourcePoolPerfGraphAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        // Holds every value sent back to the browser; Hashtable.Add throws on a repeated key, so
        // each key may be added only once per request.
        Hashtable serializerData = new Hashtable();
        System.Collections.Generic.List<string> euiList = new System.Collections.Generic.List<string>();
        if (Request["action"] == "saveGraphSetting") {
            List<GraphSetting> graphSettingList = new List<GraphSetting>();
            GraphSetting individualGraphSetting = new GraphSetting();
            // The pool comes from resourcepoolId in the request; the empty default applies only
            // when that value is missing.
            individualGraphSetting.SettingCondition = CreateIndividualSettingCondition(string.Empty);
            individualGraphSetting.Setting = SetGraphSetting();
            graphSettingList.Add(individualGraphSetting);
            string commonSetting = Request["commonSetting"];
            if (commonSetting == "true") {
                GraphSetting commonGraphSetting = new GraphSetting();
                commonGraphSetting.SettingCondition = CreateCommonSettingCondition();
                // The common entry references the same Setting instance, so both saved entries
                // carry identical values.
                commonGraphSetting.Setting = individualGraphSetting.Setting;
                graphSettingList.Add(commonGraphSetting);
            }

            ISysmonPfmManager pfmManager = TALTANORUtility.GetManagerByType(typeof(ISysmonPfmManager).Name) as ISysmonPfmManager;
            // Both entries are saved in one call, with the individual entry first and the common
            // one second when it exists.
            pfmManager.SaveGraphSetting(graphSettingList.ToArray());
        } else if (Request["action"] == "resetGraphSetting") {
            ISysmonPfmManager pfmManager = TALTANORUtility.GetManagerByType(typeof(ISysmonPfmManager).Name) as ISysmonPfmManager;
            SettingCondition conditionIndividual = CreateIndividualSettingCondition(string.Empty);
            // Only this user's entry for this pool is deleted and the common entry is kept; the
            // reload below passes a null individual slot, so it shows the common setting or,
            // failing that, the defaults.
            pfmManager.DeleteGraphSetting(new SettingCondition[] { conditionIndividual });

            GraphSetting settings = GetGraphSetting(true, string.Empty);
            InitGraphSetting(serializerData, settings, euiList);

        } else if (Request["action"] == "check") {
            // MinValue survives only if parsing throws, and in that case the method returns before
            // the value is used.
            DateTime startDateTime = DateTime.MinValue;
            try {
                // The start arrives as a JavaScript millisecond value. A format or argument
                // failure is reported as startdateerror with the value Format or Argument, and the
                // response is written here, skipping the shared write at the end.
                startDateTime = TALTANORUtility.ConvertJSDateValueToUTCDateTime(Request["startDateTime"]);
            } catch (System.FormatException ex) {
                logger.Error("The format of start date is incorrect", ex);
                serializerData.Add("startdateerror", "Format");
                Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            } catch(System.ArgumentException ex) {
                logger.Error("The start date is incorrect", ex);
                serializerData.Add("startdateerror", "Argument");
                Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            }
            TimeSpan totalPeriod = TimeSpan.MinValue;
            // isSpecifiedEndTime must be an integer string, because int.Parse throws on a missing
            // or non-numeric value; 1 means the client sent an explicit end.
            if (int.Parse(Request["isSpecifiedEndTime"]) == 1) {
                DateTime endDateTime = DateTime.MinValue;
                try {
                    endDateTime = TALTANORUtility.ConvertJSDateValueToUTCDateTime(Request["endDateTime"]);
                } catch (FormatException ex) {
                    logger.Error("The format of end date is incorrect", ex);
                    serializerData.Add("enddateerror", "Format");
                    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                } catch (ArgumentException ex) {
                    logger.Error("The end date is incorrect", ex);
                    serializerData.Add("enddateerror", "Argument");
                    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                }
                // The period is taken from the raw millisecond values, each multiplied by 10000 to
                // get ticks. Example: start 0 and end 3600000 give 36000000000 ticks, which is one
                // hour.
                totalPeriod = new TimeSpan(long.Parse(Request["endDateTime"]) * 10000) - new TimeSpan(long.Parse(Request["startDateTime"]) * 10000);
            } else {
                string period = Request["period"];
                string periodUnit = Request["periodUnit"];
                // Without an explicit end, the period is derived from the posted period value and
                // its unit code.
                totalPeriod = SysmonPfmUtility.GetPeriodTimeSpan(period, periodUnit);
            }

            TimeSpan plotIntervalTimeSpan = TimeSpan.MinValue;
            string autoPlotInterval = Request["autoPlotInterval"];
            if (autoPlotInterval != "true") {
                plotIntervalTimeSpan = SysmonPfmUtility.GetIntervalTimeSpan(Request["plotInterval"]);
            } else {
                // Automatic plotting splits the period into 40 points; a one-hour period gives a
                // 90-second interval.
                plotIntervalTimeSpan = new TimeSpan(totalPeriod.Ticks / 40);
            }

            // Mode 1 graphs run from a fixed start date; any other mode measures its period back
            // from the current UTC time.
            int graphMode = int.Parse(Request["graphMode"]);
            if (graphMode == 1) {
                if (int.Parse(Request["isSpecifiedEndTime"]) != 1) {
                    // Guards against DateTime overflow: when the start plus the period plus one
                    // interval would pass DateTime.MaxValue, isErrorPeriod is flagged instead.
                    // Flags do not stop processing, so the rest of the check still runs.
                    if (startDateTime >= DateTime.MaxValue.Subtract(totalPeriod).Subtract(plotIntervalTimeSpan))
                        serializerData.Add("isErrorPeriod", true);
                }
                // The start minus one plot interval must not fall before 1753-01-01; an earlier
                // value sets isErrorStartTime.
                if (startDateTime.Subtract(plotIntervalTimeSpan) < new DateTime(1753, 1, 1)) {
                    serializerData.Add("isErrorStartTime", true);
                }
            } else {
                // Here the window ends now, so a period reaching back before 1753-01-01 sets
                // isErrorPeriod.
                if (DateTime.UtcNow.Subtract(totalPeriod) < new DateTime(1753, 1, 1))
                    serializerData.Add("isErrorPeriod", true);
            }

            if (!string.IsNullOrEmpty(Request["resourcePoolid"])) {
                List<string> encodePerfTitleList = new List<string>();
                // The titles come from the client's machinePerfIndicatorList, not from any stored
                // filter.
                List<string> perfTitleList = GetPerfTitlesFromFilterSetting(ref encodePerfTitleList);

                // An empty page size falls back to the configured default, or "20" when none is
                // configured. The same value preselects the combo box entry and sets the maximum
                // rows of the table.
                string graphPageSize = string.IsNullOrEmpty(Request["graphpagesize"]) ?
                    CustomConfigManager.Instance.GetStringValue("Operting", "PerformanceGraph.MachineSummary.DefaultPageSize", "20") : Request["graphpagesize"];
                serializerData.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", graphPageSize, "Operting", "PerformanceGraph.MachineSummary.PageSizes"));
                // InitPerfTitleTable may replace the contents of perfTitleList with the row ids of
                // a cached table, so the lists added below must be built after this call.
                serializerData.Add("perfTitleListTable", InitPerfTitleTable(TALTANORUtility.ParseStringToInt(graphPageSize), perfTitleList));

                System.Collections.Generic.List<string> encodeFilterInfoList = getEncodePerfTitleList(perfTitleList);
                serializerData.Add("perfTitleList", perfTitleList);
                serializerData.Add("encodePerfTitleList", encodeFilterInfoList);
            }
        } else {
            // Any other action value, including none, returns the node path, the pool identity and
            // the current graph settings.
            string nodePath = Resources.Performance.Text_ResourecPoolSummary;

            // Requests from topology build the node path from parentId; all others build it from
            // groupid.
            if (Request["frompage"] == "topology") {
                serializerData.Add("nodepath", TopologyPopupUtility.GetNodepath(Request["parentId"], nodePath));
            } else {
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["groupid"], nodePath, null));
            }

            string resourcePoolId = Request["resourcepoolId"];
            serializerData.Add("resourcepoolId", resourcePoolId);
            serializerData.Add("resourcepoolName", Request["resourcepoolName"]);

            // Asks for both the individual and the common condition; if the manager throws or
            // returns null, default settings are used.
            GraphSetting settings = GetGraphSetting(false, resourcePoolId);
            InitGraphSetting(serializerData, settings, euiList);
        }
        // Single write point for the save, reset, check and default branches.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Builds the lookup key for one user's settings on one pool: the user id, the fixed graph id
    /// resourcePoolSum, and the pool GUID in N format (32 hex digits, no hyphens), stored in both
    /// GUID and ResourcePoolId. Host, performance info and model are set to null. A missing request
    /// pool id falls back to defaultSelectedTarget; callers pass either an empty string or the
    /// request's pool id.
    /// </summary>
    private SettingCondition CreateIndividualSettingCondition(string defaultSelectedTarget)
    {
        SettingCondition setCondition = new SettingCondition();
        setCondition.UserID = GetCurrentUserId();
        setCondition.GraphID = "resourcePoolSum";
        if (string.IsNullOrEmpty(Request["resourcepoolId"])) {
            setCondition.GUID = setCondition.ResourcePoolId = defaultSelectedTarget;
        } else {
            setCondition.GUID = setCondition.ResourcePoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]).ToString("N");
        }
        setCondition.HostID = null;
        setCondition.PerfInfo = null;
        setCondition.ModelID = null;

        return setCondition;
    }

    /// <summary>
    /// The common condition carries only the graph id, with no user and a null GUID.
    /// </summary>
    private SettingCondition CreateCommonSettingCondition() {
        SettingCondition setCondition = new SettingCondition();
        setCondition.GraphID = "resourcePoolSum";
        setCondition.GUID = null;

        return setCondition;
    }

    /// <summary>
    /// Always returns two slots: index 0 holds the individual condition, or null when commonOnly is
    /// set, and index 1 holds the common condition.
    /// </summary>
    private SettingCondition[] GetSettingCondition(bool commonOnly, string selectedTarget)
    {
        List<SettingCondition> setConditions = new List<SettingCondition>();
        if (!commonOnly) {
            SettingCondition individualSettingCondition = CreateIndividualSettingCondition(selectedTarget);
            setConditions.Add(individualSettingCondition);
        } else {
            setConditions.Add(null);
        }
        SettingCondition commonSettingCondition = CreateCommonSettingCondition();
        setConditions.Add(commonSettingCondition);

        return setConditions.ToArray();
    }

    /// <summary>
    /// Any exception from the manager is swallowed and treated like a null result. That falls back
    /// to a dummy setting with UpdateInterval 2 and PeriodUnit 3.
    /// </summary>
    private GraphSetting GetGraphSetting(bool commonOnly, string selectedTarget)
    {
        SettingCondition[] setConditions = GetSettingCondition(commonOnly, selectedTarget);

        GraphSetting graphSettings = null;
        try
        {
            ISysmonPfmManager pfmManager = TALTANORUtility.GetManagerByType(typeof(ISysmonPfmManager).Name) as ISysmonPfmManager;
            graphSettings = pfmManager.GetGraphSetting(setConditions);
        }
        catch
        {
        }
        if (graphSettings == null)
        {
            graphSettings = SysmonPfmUtility.CreateDummySetting();
            graphSettings.Setting.UpdateInterval = 2;
            graphSettings.Setting.PeriodUnit = 3;
        }

        return graphSettings;
    }

    /// <summary>
    /// Copies a Setting into response keys. Graph type 0 gives a window ending now and includes the
    /// update interval; any other type starts at the stored StartTime, ending at either the stored
    /// end or the start plus the period.
    /// </summary>
    private void InitGraphSetting(Hashtable serializerData, GraphSetting setting, List<string> perfTitleList)
    {
        serializerData.Add("statInfo", setting.Setting.Statistic);
        serializerData.Add("type", setting.Setting.GraphType);
        if (setting.Setting.GraphType == 0)
        {
            serializerData.Add("updateInterval", setting.Setting.UpdateInterval);
            // The start is the current UTC time minus the stored period.
            serializerData.Add("initSearchStartDateTime", DateTime.UtcNow - SysmonPfmUtility.GetPeriodTimeSpan(setting.Setting.Period.ToString(), setting.Setting.PeriodUnit.ToString()));
            serializerData.Add("initSearchEndDateTime", DateTime.UtcNow);
        }
        else
        {
            serializerData.Add("initSearchStartDateTime", TALTANORUtility.ConvertJSDateValueToUTCDateTime(setting.Setting.StartTime));
            if (string.IsNullOrWhiteSpace(setting.Setting.EndTime))
            {
                serializerData.Add("isSpecifiedEndTime", 0);
                // With no stored end, the end is the start plus the period, using the period's
                // ticks divided by 10000 as milliseconds added to the JavaScript start value.
                // Example: start 1000 and a one-minute period (600000000 ticks) give an end of
                // 61000.
                serializerData.Add("initSearchEndDateTime", TALTANORUtility.ConvertJSDateValueToUTCDateTime((long.Parse(setting.Setting.StartTime) +
                    SysmonPfmUtility.GetPeriodTimeSpan(setting.Setting.Period.ToString(), setting.Setting.PeriodUnit.ToString()).Ticks / 10000).ToString()));
            }
            else
            {
                serializerData.Add("isSpecifiedEndTime", 1);
                serializerData.Add("initSearchEndDateTime", TALTANORUtility.ConvertJSDateValueToUTCDateTime(setting.Setting.EndTime));
            }
        }
        serializerData.Add("period", setting.Setting.Period);
        serializerData.Add("periodUnit", setting.Setting.PeriodUnit);
        serializerData.Add("autoPlotInterval", setting.Setting.AutoSetPlotInterval);
        // plotInterval is sent only when automatic plotting is off, matching how SetGraphSetting
        // stores it.
        if (!setting.Setting.AutoSetPlotInterval)
        {
            serializerData.Add("plotInterval", setting.Setting.PlotInterval);
        }
        InitFilterSetting(serializerData, setting.Setting.FilterSetting);
        // A stored page size of 0 counts as unset and is replaced by the configured default, or 20
        // when none is configured.
        int pageSize = CustomConfigManager.Instance.GetIntValue("Operting", "PerformanceGraph.MachineSummary.DefaultPageSize", 20);
        serializerData.Add("pagesize", setting.Setting.PageSize == 0 ? pageSize : setting.Setting.PageSize);
    }

    /// <summary>
    /// Builds the one-column indicator checklist; the filter, encoded-label and selection sequences
    /// must be parallel, with the same length and order.
    /// </summary>
    private TALTANORTableView InitFilterSettingTable(List<PerformanceFilter> performanceFilter, List<string> encodeFilterInfoList, bool[] isSelectedArray)
    {
        GraphFilterTableModel model = new GraphFilterTableModel(this, 1);
        model.SetObjects(performanceFilter.ToArray(), encodeFilterInfoList.ToArray(), null, isSelectedArray);
        TALTANORTableView mainView = TALTANORUtility.CreateTALTANORTableView(model);
        return mainView;
    }

    /// <summary>
    /// Splits the client's indicator list; a null or empty split result yields an empty list.
    /// </summary>
    private List<string> GetPerfTitlesFromFilterSetting(ref List<string> euiList)
    {
        List<string> perfTitleList = new List<string>();
        string[] stringSplits = TALTANORUtility.StringSplit(Request["machinePerfIndicatorList"]);
        if (stringSplits != null && stringSplits.Length > 0) {
            perfTitleList.AddRange(stringSplits);
        }

        return perfTitleList;
    }

    /// <summary>
    /// Lists every indicator label available for the request's pool, including sub-pools when
    /// isSubPool is "true", and decides whether each label is checked. With no stored filter, every
    /// label is checked; a filter with no indicators checks none; otherwise a label is checked when
    /// its URL-encoded form is among the stored indicators. isSubPool must be present, since Equals
    /// is called on it.
    /// </summary>
    private void InitFilterSetting(Hashtable serializerData, FilterSetting filterSetting)
    {
        List<string> performanceFilterLabelList = SysmonPfmUtility.GetPerfTitlesByResourcePoolId(TALTANORUtility.StringToGuid(Request["resourcepoolId"]), Request["isSubPool"].Equals("true"));

        List<bool> isSelectedList = new List<bool>();
        List<PerformanceFilter> performanceFilterList = new List<PerformanceFilter>();
        List<string> encodeFilterInfoList = new List<string>();

        if (filterSetting != null)
        {
            if (filterSetting.MachinePerfIndicators != null && filterSetting.MachinePerfIndicators.Length > 0)
            {
                List<string> machinePerfIndicatorSelected = new List<string>();
                foreach (string indicator in filterSetting.MachinePerfIndicators)
                {
                    machinePerfIndicatorSelected.Add(indicator);
                }

                foreach (string performanceFilterLabel in performanceFilterLabelList)
                {
                    // Stored indicators were URL-encoded when saved, so the comparison uses the
                    // encoded label; a label containing a space matches a stored value with "+" in
                    // its place.
                    string encodeFilterInfo = HttpUtility.UrlEncode(performanceFilterLabel);
                    encodeFilterInfoList.Add(encodeFilterInfo);
                    PerformanceFilter performanceFilterInfo = new PerformanceFilter(performanceFilterLabel, "MachinePerfIndicator");
                    performanceFilterList.Add(performanceFilterInfo);

                    SetSelectedStatus(isSelectedList, machinePerfIndicatorSelected, encodeFilterInfo);
                }
            }
            else
            {
                foreach (string performanceFilterLabel in performanceFilterLabelList)
                {
                    encodeFilterInfoList.Add(HttpUtility.UrlEncode(performanceFilterLabel));
                    PerformanceFilter performanceFilterInfo = new PerformanceFilter(performanceFilterLabel, "MachinePerfIndicator");
                    performanceFilterList.Add(performanceFilterInfo);

                    isSelectedList.Add(false);
                }
            }
        }
        else
        {
            foreach (string performanceFilterLabel in performanceFilterLabelList)
            {
                encodeFilterInfoList.Add(HttpUtility.UrlEncode(performanceFilterLabel));
                PerformanceFilter performanceFilterInfo = new PerformanceFilter(performanceFilterLabel, "MachinePerfIndicator");
                performanceFilterList.Add(performanceFilterInfo);

                isSelectedList.Add(true);
            }
        }

        serializerData.Add("perfindicatortable", InitFilterSettingTable(performanceFilterList, encodeFilterInfoList, isSelectedList.ToArray()));
    }

    /// <summary>
    /// Appends exactly one flag per call, keeping the selection list parallel with the label lists.
    /// </summary>
    private void SetSelectedStatus(List<bool> selectedStatus, List<string> existStringList, string targetString) {
        if (existStringList.Contains(targetString)) {
            selectedStatus.Add(true);
        } else {
            selectedStatus.Add(false);
        }
    }

    /// <summary>
    /// URL-encodes each title in order, giving a list parallel to the input.
    /// </summary>
    private List<string> getEncodePerfTitleList(List<string> perfTitleList) {
        List<string> encodePerfTitleList = new List<string>();
        foreach (var item in perfTitleList) {
            encodePerfTitleList.Add(HttpUtility.UrlEncode(item));
        }
        return encodePerfTitleList;
    }

    /// <summary>
    /// Builds a Setting from the posted form; statInfo and graphMode must be integers. Mode 0
    /// stores a refresh interval (1 when none is posted) and the posted period. Mode 1 stores the
    /// start and either an explicit end or the posted period. Other modes store neither.
    /// </summary>
    private Setting SetGraphSetting()
    {
        Setting setting = new Setting();
        setting.Statistic = int.Parse(Request["statInfo"]);
        setting.GraphType = int.Parse(Request["graphMode"]);
        if (setting.GraphType == 0)
        {
            setting.UpdateInterval = 1;
            if (!string.IsNullOrEmpty(Request["updateInterval"]))
            {
                setting.UpdateInterval = int.Parse(Request["updateInterval"]);
            }
            setting.Period = int.Parse(Request["period"]);
            setting.PeriodUnit = int.Parse(Request["periodUnit"]);
        }
        else if (setting.GraphType == 1)
        {
            setting.StartTime = Request["startDateTime"];
            if (int.Parse(Request["isSpecifiedEndTime"]) == 1)
            {
                setting.EndTime = Request["endDateTime"];
                // With an explicit end, Period and PeriodUnit are set to the fixed values 1 and 2;
                // on reload, InitGraphSetting uses the non-blank end time instead.
                setting.Period = 1;
                setting.PeriodUnit = 2;
            }
            else
            {
                // An empty end marks a start-plus-period window, which InitGraphSetting detects
                // with IsNullOrWhiteSpace.
                setting.EndTime = string.Empty;
                setting.Period = int.Parse(Request["period"]);
                setting.PeriodUnit = int.Parse(Request["periodUnit"]);
            }
        }

        string autoPlotInterval = Request["autoPlotInterval"];
        if (autoPlotInterval == "true")
        {
            setting.AutoSetPlotInterval = true;
        }
        else
        {
            setting.AutoSetPlotInterval = false;
            // plotInterval must parse as an integer whenever automatic plotting is off.
            setting.PlotInterval = int.Parse(Request["plotInterval"]);
        }

        // Stores the selected indicators URL-encoded, the form that InitFilterSetting later
        // compares labels against.
        SetFilterSettings(setting);

        // A stored 0 is later replaced by the configured default in InitGraphSetting.
        setting.PageSize = TALTANORUtility.ParseStringToInt(Request["pageSize"]);
        return setting;
    }

    /// <summary>
    /// Without machinePerfIndicatorList, MachinePerfIndicators is not assigned; if it stays null,
    /// InitFilterSetting shows every label unchecked.
    /// </summary>
    private void SetFilterSettings(Setting graphSetting)
    {
        FilterSetting filterSetting = new FilterSetting();

        if (Request["machinePerfIndicatorList"] != null)
        {
            string[] perfIndicatorList = TALTANORUtility.StringSplit(Request["machinePerfIndicatorList"]);
            List<string> machinePerfIndicators = new List<string>();
            for (int i = 0; i < perfIndicatorList.Length; i++)
            {
                machinePerfIndicators.Add(HttpUtility.UrlEncode(perfIndicatorList[i]));
            }
            filterSetting.MachinePerfIndicators = machinePerfIndicators.ToArray();

        }
        graphSetting.FilterSetting = filterSetting;
    }

    /// <summary>
    /// Looks up the logged-in user's account by name and returns its id as text, or an empty string
    /// when the id is Guid.Empty.
    /// </summary>
    private string GetCurrentUserId()
    {
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        UserAccount user = userManager.QueryUserAccountByName(LoginManager.UserName);
        Guid id = user.Identifier;
        if (id != Guid.Empty)
        {
            return TALTANORUtility.GuidToString(id);
        }
        else
        {
            return string.Empty;
        }
    }
    
    /// <summary>
    /// Reuses the table view cached under perftitlelisttable unless there is none or the indicator
    /// set has changed; in those cases it builds a new view with maxRow and caches it under the
    /// same name.
    /// </summary>
    private TALTANORTableView InitPerfTitleTable(int maxRow, List<string> perfTitleList) {
        DefaultView detailTableView = TALTANORUtility.GetDefaultDetailView();
        TALTANORTableView mainView = (TALTANORTableView)detailTableView["perftitlelisttable"];

        if (mainView == null || (mainView != null && SysmonPfmUtility.IsPerfIndicatorChanged(mainView, perfTitleList))) {
            GraphTableModel model = new GraphTableModel(this, 1);
            model.SetObjects(
                perfTitleList.ToArray(),
                perfTitleList.ToArray()
            );
            mainView = TALTANORUtility.CreateTALTANORTableView(model, maxRow);
            TALTANORUtility.SaveDetailTableView(mainView, "perftitlelisttable");
        }

        // Rewrites the caller's list with the view's row ids, so the caller sees the cached
        // table's set and order.
        perfTitleList.Clear();
        for (int i = 0; i < mainView.tableModel.rows.Length; i++) {
            perfTitleList.Add(mainView.tableModel.rows[i].rowId);
        }

        return mainView;
    }

}

/// <summary>
/// Label and type pair for one row of the filter table; every instance created in this file uses
/// the type MachinePerfIndicator.
/// </summary>
class PerformanceFilter
{
    private string name;
    private string type;

    public PerformanceFilter(string name, string type)
    {
        Name = name;
        Type = type;
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string Type
    {
        get { return type; }
        set { type = value; }
    }
}

/// <summary>
/// Renders PerformanceFilter objects as text cells in column 0, with the name as the title and the
/// type as displayValue; the Lun types get the css class blue. Any other column gets an empty cell.
/// </summary>
class GraphFilterTableModel : TALTANORTableModel
{
    private TALTANORPage page;

    public GraphFilterTableModel(TALTANORPage page, int columnCount) : base(columnCount) {
        this.page = page;
    }
    public override TALTANORTableCell ConvertToCell(object obj, int column)
    {
        TALTANORTableCell cell = new TALTANORTableCell();
        PerformanceFilter filter = obj as PerformanceFilter;
        switch (column)
        {
            case 0:
                cell = TALTANORTableCell.CreateTextCell(filter.Name);
                cell.title = filter.Name;
                cell.displayValue = filter.Type;
                if(filter.Type == "LunPerfIndicator" || filter.Type == "Lun")
                {
                    cell.css = "blue";
                }
                break;
        }
        return cell;
    }
}
/// <summary>
/// Renders string rows as URL-encoded text cells in column 0.
/// </summary>
class GraphTableModel : TALTANORTableModel
{
    private TALTANORPage page;

    public GraphTableModel(TALTANORPage page, int columnCount) : base(columnCount) {
        this.page = page;
    }
    public override TALTANORTableCell ConvertToCell(object obj, int column)
    {
        TALTANORTableCell cell = new TALTANORTableCell();
        string item = obj as string;
        switch (column)
        {
            case 0:
                cell = TALTANORTableCell.CreateTextCell(HttpUtility.UrlEncode(item));
                break;
        }
        return cell;
    }
}
