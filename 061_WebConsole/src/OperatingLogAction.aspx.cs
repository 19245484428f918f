/*
 * Answers AJAX requests for the operating-log screen, writing a JSON object of table views and
 * paging data to the response. Requests with frompage "machine" page through one device's log
 * history in blocks, using the first and last identifiers of the previous block as bounds. Other
 * requests search the whole log by date range and filters. That search keeps its paging state in
 * session: the newest and oldest log shown, whether the last result had rows, and whether the last
 * query failed; each later period request continues from them. The "disable" action changes the
 * disable type of chosen log numbers and returns the default list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using log4net;

public partial class Monitor_Action_OperatingLogAction : TALTANORPage
{
    /// <summary>
    /// Used only to record start-date parse failures in FilterAndShowLogList.
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(typeof(Monitor_Action_OperatingLogAction).Name);    
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        // Every branch method writes the response itself; an unrecognised action writes nothing at
        // all.
        switch (Request["action"])
        {
            case "show":
                // "machine" selects the per-device block paging; any other value, including none,
                // selects the global date-range view.
                if ("machine".Equals(Request["frompage"]))
                {
                    initLogHistoryPage(serializerData);
                }
                else
                {
                    ShowLogList(serializerData);
                }
                break;
            case "search":
                if ("machine".Equals(Request["frompage"]))
                {
                    initLogListTable(serializerData);
                }
                else
                {
                    FilterAndShowLogList(serializerData);
                }
                break;
            case "disable":
                DisableEventLogList();
                // Returns the default range and filters, not the search the user last ran.
                RefreshLogListtable(serializerData);
                break;
        }
    }

    /// <summary>
    /// Refresh log list table.
    /// </summary>
    /// <param name="serializerData">The hashtable needed to be serializered.</param>
    private void RefreshLogListtable(Hashtable serializerData)
    {       
        ManagementLogHistoryCollection logs = GetDefaultLogList();
        TALTANORTableView logListTableView = CreateLogListTableView(logs);
        serializerData.Add("loglist", logListTableView);
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Initialize log history page.
    /// </summary>
    /// <param name="serializerData">The hashtable needed to be serializered.</param>
    private void initLogHistoryPage(Hashtable serializerData)
    {
        // The extra arguments add a label and a link target that does nothing when clicked.
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], Resources.Messages.TreeNode_Monitor_OperatingLog, "javascript:void(0);"));
        // Normal is preselected, matching the level initLogListTable uses when none is posted.
        serializerData.Add("loglevelcombobox", CreateLogLevelComboBox(EventHistoryLevel.Normal));
        initLogListTable(serializerData);
    }

    /// <summary>
    /// Initialize log list table.
    /// </summary>
    /// <param name="serializerData">The hashtable needed to be serializered.</param>
    private void initLogListTable(Hashtable serializerData)
    {
        // Parsed case-insensitively from the combo box item action; a name that is not an
        // EventHistoryLevel member makes Enum.Parse throw.
        string level = Request["loglevelcombobox"];
        EventHistoryLevel loglevel;
        if (string.IsNullOrEmpty(level))
        {
            loglevel = EventHistoryLevel.Normal;
        }
        else
        {
            loglevel = (EventHistoryLevel)Enum.Parse(typeof(EventHistoryLevel), level, true);
        }

        Guid deviceId = TALTANORUtility.StringToGuid(Request["id"]);
        // These defaults request the first block when the view is opened without paging data.
        int period = 1;
        Guid baseID = Guid.Empty;
        bool isIncluded = false;

        
        //以下情報はツリーからこの画面に遷移した場合は存在しない
        if (!string.IsNullOrEmpty(Request["period"]) && !string.IsNullOrEmpty(Request["baseId"]))
        { 
            period = Convert.ToInt32(Request["period"]);
            baseID = TALTANORUtility.StringToGuid(Request["baseId"]);
            // Only a period of -1 sets isIncluded to false; any other value, including 0, sets it
            // to true. Both the flag and baseID are passed unchanged to
            // EnumerateLogHistoryByModel.
            if (period == -1)
            {                
                isIncluded = false;
            }
            else
            {                
                isIncluded = true;
            }
        }

         IJobLogManager logManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
         ManagementLogHistory[] sortingLogs = null;
         try
         {
             sortingLogs = logManager.EnumerateLogHistoryByModel(deviceId, null, ZenvoNor.ElementType.Machine, baseID, isIncluded, 20, loglevel);       
               
               
         }
         catch (TALTANORException ex)
         {
             // The query failure goes to the client under "faulterror"; the finally block below
             // still adds the table and writes the response.
             serializerData.Add("faulterror", ex.InnerException.Message);            
         }
         finally
         {            

             // After sorting by accept date, the first and last identifiers become the bounds for
             // the next request, in the "N" form of 32 hex digits without hyphens.
             if (sortingLogs != null && sortingLogs.Length > 0)
             {
                 Array.Sort<ManagementLogHistory>(sortingLogs, TALTANORComparison.CompareLogDetailByAcceptDate);
                 serializerData.Add("baseNextId", sortingLogs[0].Identifier.ToString("N"));
                 serializerData.Add("baseLastId", sortingLogs[sortingLogs.Length - 1].Identifier.ToString("N"));
             }
             else
             {                 
                 // With no rows, booleans replace the ids: after a -1 step baseNextId is true and
                 // baseLastId false; any other period gives the reverse.
                 if (period == -1) 
                 {
                     serializerData.Add("baseNextId", true);
                     serializerData.Add("baseLastId", false);
                 }
                 else 
                 {
                     serializerData.Add("baseNextId", false);
                     serializerData.Add("baseLastId", true);
                 }
             }
             ManagementLogHistoryCollection collection = new ManagementLogHistoryCollection();
             collection.AddRange(sortingLogs);
             TALTANORTableView logListTableView = CreateLogListTableView(collection);
             serializerData.Add("loglist", logListTableView);
             // Written inside finally so the response goes out whether or not the query threw.
             Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
         }
        
    }

    /// <summary>
    /// Create log list table.
    /// </summary>
    /// <param name="logs">The log history list.</param>
    /// <returns>The log list table.</returns>
    private TALTANORTableView CreateLogListTable(ManagementLogHistory[] logs)
    {
        LogListTableModel loglisttablemodel =
            new LogListTableModel(this, 5);     
        loglisttablemodel.SetObjects(logs);        
        loglisttablemodel.Sort(0, false);

        int currentPageSize = TALTANORUtility.ParseStringToInt(CustomConfigManager.Instance.GetStringValue("Monitor", "OperatingLog.MaxLogCount", "100"));
        TALTANORTableView logTableView =
            TALTANORUtility.CreateTALTANORTableView(loglisttablemodel, currentPageSize);
        return logTableView;            
    }
    /// <summary>
    /// Show log list.
    /// </summary>
    /// <param name="serializerData">The hashtable needed to be serializered.</param>
    private void ShowLogList(Hashtable serializerData)
    {
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
        // Current UTC time, sent as the search date the screen starts with.
        serializerData.Add("initSearchDateTime", DateTime.UtcNow);
        serializerData.Add("loglevelcombobox", CreateLogLevelComboBox(EventHistoryLevel.Normal));
        ManagementLogHistoryCollection logs = GetDefaultLogList();
        TALTANORTableView logListTableView = CreateLogListTableView(logs);
        serializerData.Add("loglist", logListTableView);
        //update new and oldest date, if no data, show the same date with search button.
        if (logs != null && logs.Count > 0)
        {
            // The first entry of the default list is stored as newest and the last as oldest;
            // FilterAndShowLogList starts its next page from these.
            Session["newestlog"] = logs[0];
            Session["oldestlog"] = logs[logs.Count - 1];
            Session["haslogs"] = "yes";
        }
        else
        {
            // "no" makes the next period request start from the posted start date instead of a
            // stored log.
            Session["haslogs"] = "no";
        }
               
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Runs the date-range search. A period of 1 or -1 pages forward or back from the previous
    /// result; any other value starts a new search back from the posted start date. The manager
    /// receives period times beforedate as the day range.
    /// </summary>
    private void FilterAndShowLogList(Hashtable serializerData)
    {
        string startDate = Request["startdatetime"];
        string logLevel = Request["loglevelcombobox"];
        // Convert.ToInt32 returns 0 for a null string, so a request without "period" takes the
        // new-search branch.
        int period = Convert.ToInt32(Request["period"]);
        int beforedate = Convert.ToInt32(Request["beforedate"]);
        string userName = string.IsNullOrEmpty(Request["username"])?"":Request["username"];
        string loginIPaddress = string.IsNullOrEmpty(Request["loginIPaddress"])?"":Request["loginIPaddress"];
        string searchKey = string.IsNullOrEmpty(Request["searchkey"])?"":Request["searchkey"];
        // Each checkbox becomes "ON" when any value is posted and an empty string when not.
        string userEvent = string.IsNullOrEmpty(Request["userevent"])?"":"ON";
        string policyEvent = string.IsNullOrEmpty(Request["policyevent"])?"":"ON";
        string systemEvent = string.IsNullOrEmpty(Request["systemevent"])?"":"ON";

        // Same key names that GetDefaultLogList sends, here with the user's values.
        Dictionary<string, string> logCondition = new Dictionary<string, string>();
        logCondition.Add("TargetInformation", userName);
        logCondition.Add("TargetIPAddress", loginIPaddress);
        logCondition.Add("SearchKey", searchKey);
        logCondition.Add("UserEvent", userEvent);
        logCondition.Add("PolicyEvent", policyEvent);
        logCondition.Add("SystemEvent", systemEvent);

        // No default level here; a missing or unknown name makes Enum.Parse throw.
        EventHistoryLevel loglevel = (EventHistoryLevel)Enum.Parse(typeof(EventHistoryLevel), logLevel, true);
        DateTime startDatetime = DateTime.MinValue;
        try
        {
            // Either parse failure ends the request with "dateerror" set to "Format" or
            // "Argument", so the client can tell which one occurred.
            startDatetime = TALTANORUtility.ConvertJSDateValueToUTCDateTime((startDate));
        }
        catch (FormatException ex)
        {
            logger.Error("The format of start date is incorrect", ex);
            serializerData.Add("dateerror", "Format");
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
            return;
        }
        catch (ArgumentException ex)
        {
            logger.Error("The start date is incorrect", ex);
            serializerData.Add("dateerror", "Argument");
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
            return;
        }

        // startDatetime may be replaced by a stored log's date below, but the failure path needs
        // the date the user posted.
        DateTime initStartDatetime = startDatetime;

        IJobLogManager logManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        ManagementLogHistoryCollection logs = null;
        ManagementLogHistory baseLog = null;
        Guid modelId = Guid.Empty;
        DateTime lastlogentrydate = new DateTime();
        if (period == 1 || period == -1)
        {
            string first_query = Session["haslogs"] as string;
            string no_data = Session["nomoredata"] as string;
            // A stored log is used only when the previous search had rows and did not fail;
            // otherwise the posted date is used with an empty model id. For period -1 the oldest
            // stored log is the base, for 1 the newest, and its identifier becomes modelId.
            if ("yes".Equals(first_query) && "no".Equals(no_data))
            {
                baseLog = period < 0 ? Session["oldestlog"] as ManagementLogHistory : Session["newestlog"] as ManagementLogHistory;
                if (baseLog != null)
                {
                    modelId = baseLog.Identifier;
                    startDatetime = baseLog.EntryDate;
                }
            }

            try
            {
                // The range is signed by direction: with beforedate 3, period -1 passes -3 and
                // period 1 passes 3.
                logs = logManager.EnumerateLogHistory(modelId, startDatetime, period * beforedate,
                    (EventHistoryLevel)loglevel, logCondition);
            }
            catch (TALTANORException ex)
            {

                // If the previous search had no rows, the reported date is the posted start moved
                // by period times beforedate days, so -1 and 3 give three days earlier; otherwise
                // it is the stored oldest log's date.
                if ("no".Equals(first_query))
                {
                    lastlogentrydate = initStartDatetime.AddDays(period * beforedate);
                }
                else
                {
                    ManagementLogHistory oldlog = Session["oldestlog"] as ManagementLogHistory;
                    lastlogentrydate = oldlog.EntryDate;
                }

                serializerData.Add("faulterror", ex.InnerException.Message);
                serializerData.Add("lastlogentrydate", DateTime.SpecifyKind(lastlogentrydate, DateTimeKind.Utc));
                // Stops the next paging request from using the stored logs until a successful
                // search sets this back to "no".
                Session["nomoredata"] = "yes";
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            }

            if (logs != null && logs.Count > 0)
            {
                // Forward paging reports the last entry's date, backward paging the first entry's.
                lastlogentrydate = (period > 0) ? logs[logs.Count - 1].EntryDate : logs[0].EntryDate;
                
            }
            else
            {
                // An empty backward page from a stored log reports that log's own date; any other
                // empty page reports the start moved by period times beforedate days.
                if ("yes".Equals(first_query) && period == -1)
                {
                    lastlogentrydate = startDatetime;   
                }
                else
                {
                    lastlogentrydate = startDatetime.AddDays(period * beforedate);   
                }
                
            }

            // SpecifyKind labels the value UTC without changing its ticks.
            serializerData.Add("lastlogentrydate", DateTime.SpecifyKind(lastlogentrydate, DateTimeKind.Utc));
        }
        else
        {
            try
            {
                // A new search always looks back beforedate days from the posted start with an
                // empty model id, and sends no lastlogentrydate.
                logs = logManager.EnumerateLogHistory(modelId, startDatetime, (-1) * beforedate,
                     (EventHistoryLevel)loglevel, logCondition);
            }
            catch (TALTANORException ex)
            {
                serializerData.Add("faulterror", ex.InnerException.Message);
                Session["nomoredata"] = "yes";
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            }
        }

        TALTANORTableView logListTableView = CreateLogListTableView(logs);
        serializerData.Add("loglist", logListTableView);

        //update new and oldest date, if no data, show the same date with search button.
        if (logs != null && logs.Count > 0)
        {
            // Which end counts as newest depends on direction: positive periods store the last
            // entry as newest, all others the first.
            if (period > 0)
            {
                Session["newestlog"] = logs[logs.Count - 1];
                Session["oldestlog"] = logs[0];
            }
            else
            {
                Session["newestlog"] = logs[0];
                Session["oldestlog"] = logs[logs.Count - 1];
            }
                      
            Session["haslogs"] = "yes";
        }
        else
        {
            Session["haslogs"] = "no";
        }

        // Any query that did not throw clears the flag set by the failure paths.
        Session["nomoredata"] = "no";
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Create log level combo box.
    /// </summary>
    /// <param name="defaultLevel">Default option level.</param>
    /// <returns>The log level combo box.</returns>
    private TALTANORMenu CreateLogLevelComboBox(EventHistoryLevel defaultLevel)
    {
        TALTANORMenu eventlevelcombobox = new TALTANORMenu();
        eventlevelcombobox.id = "loglevelcombobox";
        eventlevelcombobox.name = eventlevelcombobox.id;
        Array levelArray = JobLogUtility.GetLogLevels();
        Array.Sort(levelArray);
        if (levelArray != null)
        {
            for (int i = 0; i < levelArray.Length; i++)
            {
                EventHistoryLevel level = (EventHistoryLevel)levelArray.GetValue(i);
                TALTANORMenuItem item = new TALTANORMenuItem();               
                item.name = JobLogUtility.GetGlobalizedLogLevel(level);
                item.action = Enum.GetName(typeof(EventHistoryLevel), level);
                item.id = "level" + item.action;
                if (defaultLevel == level)
                {
                    item.selected = true;
                }
                else
                {
                    item.selected = false;
                }

                eventlevelcombobox.Add(item);
            }
        }   

        return eventlevelcombobox;
    }

    /// <summary>
    /// Seven columns sorted descending on column 0, so the newest entry comes first. Row ids come
    /// from GetRoleIdArray, and no page size is passed.
    /// </summary>
    private TALTANORTableView CreateLogListTableView(ManagementLogHistoryCollection logs)
    {
        TALTANORTableView logListviewTable = null;
       

        LogListTableModel loglisttablemodel = new LogListTableModel(this, 7);
        ManagementLogHistory[] logArray = logs.ToArray();//TableModelがConvertToCellやSortの処理で参照するので、内容を変更するとエラーの元。        
        loglisttablemodel.SetObjects(logArray, GetRoleIdArray(logArray));        
        loglisttablemodel.Sort(0, false);
        logListviewTable = TALTANORUtility.CreateTALTANORTableView(loglisttablemodel);
                            
        return logListviewTable;            

    }
   
    /// <summary>
    /// Asks for all three event categories at Normal level from DateTime.MaxValue over the
    /// configured day count, -3 when unset; unlike FilterAndShowLogList it adds no user or IP
    /// filter.
    /// </summary>
    private ManagementLogHistoryCollection GetDefaultLogList()
    {
        int day = CustomConfigManager.Instance.GetIntValue("Monitor", "ManagementLogHistory.LogList.DefaultLogDays", -3);
        Dictionary<string, string> logCondition = new Dictionary<string, string>();
        logCondition.Add("UserEvent", "ON");
        logCondition.Add("PolicyEvent", "ON");
        logCondition.Add("SystemEvent", "ON");        
        logCondition.Add("SearchKey", "");

        IJobLogManager logManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        ManagementLogHistoryCollection logs = logManager.EnumerateLogHistory(Guid.Empty, DateTime.MaxValue, day, EventHistoryLevel.Normal, logCondition);
        return logs;
      
    }

    /// <summary>
    /// Does nothing for an empty list; the posted type must name a DisableEventType member or the
    /// conversion fails.
    /// </summary>
    private void DisableEventLogList()
    {
        string tobedisable = Request["toBeDisabledLogList"];
        string tobeType = Request["disableeventtype"];
        string[] arrayTobeDisabled = null;
        if (!string.IsNullOrEmpty(tobedisable))
        {
            arrayTobeDisabled = TALTANORUtility.StringSplit(tobedisable);
            IJobLogManager logManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
            logManager.UpdateDisableEventByNumber(arrayTobeDisabled, (ZenvoNor.DisableEventType)TALTANORUtility.ConvertStringToEnum(typeof(ZenvoNor.DisableEventType), tobeType));
                    
        }

    }

    /// <summary>
    /// Identifiers in "N" form, in the same order as logArray; a null array yields an empty one.
    /// </summary>
    private string[] GetRoleIdArray(ManagementLogHistory[] logArray)
    {
        List<string> roleIdList = new List<string>();        
        if (logArray != null)
        {
            foreach (ManagementLogHistory log in logArray) 
            {
                roleIdList.Add(log.Identifier.ToString("N"));
            }
        }
        
        return roleIdList.ToArray();
    }


    /// <summary>
    /// Keeps the page so ConvertToCell can read the selected tree node id from its session when
    /// building detail links.
    /// </summary>
    private class LogListTableModel : TALTANORTableModel
    {
        private TALTANORPage page;

        public LogListTableModel(TALTANORPage page, int columnCount)
            : base(columnCount)
        {
            this.page = page;
        }

        /// <summary>
        /// obj must be a ManagementLogHistory; an unknown column index returns an empty cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {   
            TALTANORTableCell cell = new TALTANORTableCell();        
            ManagementLogHistory log = obj as ManagementLogHistory;
            switch (column)
            {
                case 0: //Time
                    cell = TALTANORTableCell.CreateDateTimeCell(log.EntryDate);
                    // Sorting on ticks keeps the order chronological rather than by the formatted
                    // text.
                    cell.SetSortValue(log.EntryDate.Ticks);
                    break;
                case 1: //Level
                    cell.text = JobLogUtility.GetGlobalizedLogLevel(log);
                    cell.SetSortValue(cell.text);
                    cell.type = "text";
                    break;
                case 2: //Log Number
                    if (string.IsNullOrEmpty(log.JobNumber))
                    {
                        cell.text = "";
                    }
                    else
                    {
                        cell.text = log.JobNumber;
                    }
                    cell.SetSortValue(cell.text);
                    cell.type = "text";        
                    break;
                case 3: //Detail
                    if (string.IsNullOrEmpty(log.EventIndividualNumber))
                    {
                        cell.text = "";
                        cell.type = "text";
                    }
                    else
                    {
                        cell.text = log.EventIndividualNumber;
                        cell.type = "link";
                        
                        // The session's selected tree node id becomes parentId in the detail link
                        // and, on the machine path, the id used to reopen this view.
                        string parentNodeId = (string)page.Session["selectedTreeNodeId"];
                        // On a load failure, machine-view links reopen this operating-log view
                        // with the same frompage, while other links reopen the detail view of the
                        // left tree's selected node.
                        if ("machine".Equals(HttpContext.Current.Request["frompage"]))
                        {
                            string fromUrl = "Monitor/OperatingLog.aspx";
                            string toUrl = "Monitor/Action/OperatingLogAction.aspx";
                            cell.href = "javascript:openSettingPageForErrorDialog('Monitor/EventDetail.aspx','Monitor/Action/EventDetailAction.aspx',"
                                + "{onDataFailure:function(){ openSettingView('" + fromUrl + "','" + toUrl + "', {parameters: "
                                + "{action:'show', id:'" + parentNodeId + "', frompage:'" + HttpContext.Current.Request["frompage"] + "'},actionParameters: "
                                + "{action:'show', id:'" + parentNodeId + "', 'frompage':'" + HttpContext.Current.Request["frompage"] + "'}});} "
                                + ",parameters:{'action':'show','id':'" + log.EventIndividualNumber
                                + "',from:'operatinglog','frompage':'" + HttpContext.Current.Request["frompage"] + "'},actionParameters:{'action':'"
                                + "show','id':'" + log.EventIndividualNumber + "','parentId':'" + parentNodeId + "',"
                                + "from:'operatinglog','frompage':'" + HttpContext.Current.Request["frompage"] + "'}})";  
                        }
                        else
                        {
                            cell.href = "javascript:openSettingPageForErrorDialog('Monitor/EventDetail.aspx','Monitor/Action/EventDetailAction.aspx',"
                                        + "{onDataFailure:function(){openDetailView(mainbody.lefttree.selected.id);},parameters:{'action':'show','id':'" + log.EventIndividualNumber
                                        + "',from:'operatinglog'},actionParameters:{'action':'"
                                        + "show','id':'" + log.EventIndividualNumber + "','parentId':'" + parentNodeId + "',"
                                        + "from:'operatinglog'}})";   
                         }
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 4: //Ip Address
                    string detail = "";
                    // IP address and user are filled only for UniversalConnectorEvent entries; all
                    // other types get empty cells and empty sort values.
                    if (log.EventType == EventHistoryNumberType.UniversalConnectorEvent)
                    {
                        if (log.TargetIPAddress != null)
                        {
                            detail = log.TargetIPAddress.ToString();
                            cell = TALTANORTableCell.CreateTextCell(detail, detail);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                        }
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    // detail stays empty when the address is null, so those rows sort as empty
                    // text.
                    cell.SetSortValue(detail); 
                    break;
                case 5: //User
                    string user = "";
                    if (log.EventType == EventHistoryNumberType.UniversalConnectorEvent)
                    {
                        user = log.TargetInformation;
                        cell = TALTANORTableCell.CreateTextCell(user, user);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    cell.SetSortValue(user);
                    break;
                case 6: //Message
                    cell.text = log.Message;
                    cell.SetSortValue(log.Message);
                    cell.type = "text";  
                    cell.css = "breakword";
                    break;
                default:
                    break;
            }

            return cell;
        }
    }    
}
