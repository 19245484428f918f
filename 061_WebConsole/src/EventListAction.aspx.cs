/*
 * Answers the event list screen's AJAX calls. Page_Load picks a handler from the action request
 * value, the handler adds named entries to one Hashtable, and that table is written back as JSON.
 * The search handlers keep the current query in session (eventtime, eventfilter, eventmachineid,
 * eventindex), so that paging, status changes, disabling and returning from the detail page can
 * re-run the same search. The separate searchmachineid entry holds the machines picked in the
 * search resource table. Event queries go to the job log manager and machine lookups to the
 * machine manager, and nested table models turn the results into table views one cell per column.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.Model;

public partial class Monitor_Action_EventListAction : TALTANORPage, IRequiresSessionState
{
    /// <summary>
    /// Named after the class's short name; only SearchByTime writes to it, when the posted start
    /// date cannot be converted.
    /// </summary>
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Monitor_Action_EventListAction).Name);

    /// <summary>
    /// Every request ends in one JSON write of serializerData. This holds when no case matches and
    /// when a handler returns early, so an unknown or missing action serializes an empty Hashtable.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        Hashtable serializerData = new Hashtable();

        switch (Request["action"])
        {
            case "show":
                ShowEventList(serializerData);
                break;
            case "showFromEventDetail":
                ShowEventListFromEventDetail(serializerData);
                break;
            case "searchNow":
                SearchNow(serializerData);
                break;
            case "searchByTime":
                SearchByTime(serializerData);
                break;
            case "searchByIndex":
                SearchByIndex(serializerData);
                break;
            case "setStatus":
                SetStatus(serializerData);
                break;
            case "searchByTag":
                SearchByTag(serializerData);
                break;
            // The add and delete actions only change the search resource table and
            // searchmachineid; the stored event search conditions are left alone.
            case "addSearchTableMachine":
                AddMachineToSearchTable(serializerData);
                break;
            case "deleteSearchTableMachine":
                DeleteMachineToSearchTable(serializerData);
                break;
            // The update runs before the re-query, so the returned list already reflects the new
            // disable flags. The re-query uses the stored conditions, not the request.
            case "disable":
                DisableEventLogList();
                SetEventListTable(serializerData);
                break;
        }

        // All handlers use Hashtable.Add, so each key may be added only once per request; a second
        // Add of the same key would throw.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// scenario of showing event list
    /// </summary>
    private void ShowEventList(Hashtable serializerData)
    {
        // Fresh entry to the screen: every combobox starts with nothing selected, and the list
        // shows the newest events with no filter or machine restriction.
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
        serializerData.Add("initSearchDateTime", DateTime.UtcNow);
        serializerData.Add("confirmCombobox", CreateConfirmCombobox(""));
        serializerData.Add("jobStatusCombobox", CreateJobStatusCombobox(""));
        serializerData.Add("providerTypeCombobox", CreateProviderTypeCombobox(""));

        // search event log from current
        IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        // Start index 0 with null filters and null machine ids; these are the same null values
        // stored in session below, so later paging repeats this unrestricted query.
        EventHistory[] eventHistoryList = manager.EnumerateEventHistory(DateTime.UtcNow, 0, null, null);

        // backup current searching conditions
        Session["eventtime"]            = DateTime.UtcNow;
        Session["eventfilter"]          = null;
        Session["eventmachineid"]       = null;
        // The index is stored as a string; SetEventListTable reads it back with int.Parse, so it
        // must always hold numeric text.
        Session["eventindex"]           = "0";
        // Clearing the search set means the next AddMachineToSearchTable starts from only the
        // posted ids.
        Session["searchmachineid"]      = null;

        // create event list table
        TALTANORUtility.SetTagHistories(TALTANORUtility.StringToGuid(Request["id"]), "tagcloud", "");
        serializerData.Add("eventlist", InitEventListTable(eventHistoryList));
        
        // Left null so the search resource table is built with no rows.
        List<MachineDetail> machineDetailList = null;

        // create search resource table
        serializerData.Add("searchresourcelist", InitSearchResourceListTable(machineDetailList));
        // firstTime true lists all managed machines instead of running a tag search.
        CreateTagCloud(serializerData, true);
       
    }


    /// <summary>
    /// scenario of showing event list from evnet detail
    /// </summary>
    private void ShowEventListFromEventDetail(Hashtable serializerData)
    {
        // Rebuilds the screen from the conditions the last search stored in session, restoring the
        // combobox selections and the same result list.
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));

        // create tagcloud's histories
        TALTANORUtility.SetTagHistories(TALTANORUtility.StringToGuid(Request["id"]), "tagcloud", "");

        // Precondition: eventtime must already hold a DateTime, as unboxing a missing value
        // throws; ShowEventList and every search handler set it.
        DateTime searchDateTime = (DateTime)Session["eventtime"];
        Guid[] machineIds = (Guid[])Session["eventmachineid"];
        if (machineIds != null && machineIds.Length > 0)
        {
            // Tells the client that a machine restriction is active.
            serializerData.Add("machineids", "true");
        }
        EventFilter[] eventFilters = (EventFilter[])Session["eventfilter"];

        // The stored start time is sent back so the client shows the time the results are anchored
        // at.
        serializerData.Add("initSearchDateTime", searchDateTime);
        // seach conditions
        if (eventFilters != null)
        {
            // Each stored filter selects its combobox item. A Confirmed value of true becomes
            // "true", which matches the read item's action in CreateConfirmCombobox. Enum values
            // go through ConvertEnumTypeToString and are matched against item names. GetFilter
            // makes at most one filter per target, so no key is added twice here.
            for (int i = 0; i < eventFilters.Length; i++)
            {
                if (eventFilters[i].Target == EventFilterType.Confirmed)
                {
                    serializerData.Add("confirmCombobox", CreateConfirmCombobox(eventFilters[i].Value.ToString().ToLower()));
                }
                else if (eventFilters[i].Target == EventFilterType.JobStatus)
                {
                    serializerData.Add("jobStatusCombobox", CreateJobStatusCombobox(TALTANORUtility.ConvertEnumTypeToString(eventFilters[i].Value)));
                }
                else if (eventFilters[i].Target == EventFilterType.ProviderType)
                {
                    serializerData.Add("providerTypeCombobox", CreateProviderTypeCombobox(TALTANORUtility.ConvertEnumTypeToString(eventFilters[i].Value)));
                }
            }
            // Targets with no stored filter still need a combobox, with no item selected.
            if (!serializerData.ContainsKey("confirmCombobox"))
            {
                serializerData.Add("confirmCombobox", CreateConfirmCombobox(""));
            }
            if (!serializerData.ContainsKey("jobStatusCombobox"))
            {
                serializerData.Add("jobStatusCombobox", CreateJobStatusCombobox(""));
            }
            if (!serializerData.ContainsKey("providerTypeCombobox"))
            {
                serializerData.Add("providerTypeCombobox", CreateProviderTypeCombobox(""));
            }
            // Tells the client that filtering is on. GetFilter stores null rather than an empty
            // array, so a non-null array here always has at least one entry.
            serializerData.Add("filter", "true");
        }
        else
        {
            serializerData.Add("confirmCombobox", CreateConfirmCombobox(""));
            serializerData.Add("jobStatusCombobox", CreateJobStatusCombobox(""));
            serializerData.Add("providerTypeCombobox", CreateProviderTypeCombobox(""));
        }

        // search event log
        IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        // Same time, filters and machines as the stored search, but the index goes back to 0, as
        // set in session below.
        EventHistory[] eventHistoryList = manager.EnumerateEventHistory(searchDateTime, 0, eventFilters, machineIds);
        

        // create event list table
        serializerData.Add("eventlist", InitEventListTable(eventHistoryList));

        // initialize eventindex
        Session["eventindex"] = "0";

        // create search resource table
        MachineDetailCollection machineDetails = new MachineDetailCollection();
        // Machine details are looked up only when a restriction exists; otherwise the empty
        // collection gives a table with no rows.
        if (machineIds != null && machineIds.Length > 0)
        {
            IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            machineDetails = machineManager.QueryMachines(machineIds);            
        }
        // The null-conditional keeps a null result from the manager from throwing;
        // InitSearchResourceListTable turns null into an empty table.
        serializerData.Add("searchresourcelist", InitSearchResourceListTable(machineDetails?.ToList()));

        CreateTagCloud(serializerData, true);
        
    }

    /// <summary>
    /// Searches from the current time. An automatic refresh, other than its first load, reuses the
    /// stored filters and machines so the user's conditions survive each refresh. Any other call
    /// reads new conditions from the request and stores them. Both branches reset the index to 0
    /// and store a new time.
    /// </summary>
    private void SearchNow(Hashtable serializerData)
    {

        EventHistory[] eventHistoryList = null;
        // When firstAutoUpdateLoad is "true", the first automatic call takes the manual branch and
        // reads its conditions from the posted form.
        if ("auto".Equals(Request["type"]) && !"true".Equals(Request["firstAutoUpdateLoad"]))
        {
            // get Machine Id
            Guid[] machineIds = (Guid[])Session["eventmachineid"];

            // Get Filter
            EventFilter[] eventFilters = (EventFilter[])Session["eventfilter"];
            IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;

            // backup current searching time
            Session["eventtime"] = DateTime.UtcNow;

            // Init Index
            Session["eventindex"] = "0";

            // search event log by machine id and filter
            eventHistoryList = manager.EnumerateEventHistory(DateTime.UtcNow, 0, eventFilters, machineIds);
        }
        else
        {
            // Get Filter
            EventFilter[] eventFilters = GetFilter();
            // Get search resource
            Guid[] machineIds = TALTANORUtility.StringToGuidArray(Request["machineid"]);

            // backup current searching conditions
            Session["eventfilter"] = eventFilters;
            // Saved so that paging, status changes and the detail page round trip repeat these
            // conditions.
            Session["eventmachineid"] = machineIds;

            // Init Index
            Session["eventindex"] = "0";

            IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;

            // backup current searching time
            Session["eventtime"] = DateTime.UtcNow;

            // search event log by machine id and filter
            eventHistoryList = manager.EnumerateEventHistory(DateTime.UtcNow, 0, eventFilters, machineIds);
        }

        // create event list table
        serializerData.Add("eventlist", InitEventListTable(eventHistoryList));
    }

    /// <summary>
    /// Searches from a start time chosen on the client. The time is converted before any session
    /// write. A bad value therefore leaves the previous conditions stored and returns only a
    /// dateerror entry ("Format" or "Argument"), with no eventlist.
    /// </summary>
    private void SearchByTime(Hashtable serializerData)
    {
        // Get Filter
        EventFilter[] eventFilters = GetFilter();
        // Get search resource
        Guid[] machineIds = TALTANORUtility.StringToGuidArray(Request["machineid"]);
        // Get search start time
        string startTime = Request["startdatetime"];

        // convert JS DateTime value to UTC DateTime
        DateTime searchStartDate = DateTime.UtcNow;
        // DateTime.UtcNow is only a starting value; on either failure the method returns before
        // using it.
        try
        {
            searchStartDate = TALTANORUtility.ConvertJSDateValueToUTCDateTime(startTime);
        }
        catch (FormatException e)
        {
            logger.Error("The format of start date is incorrect", e);
            serializerData.Add("dateerror", "Format");
            return;
        }
        catch (ArgumentException e)
        {
            logger.Error("The start date is incorrect", e);
            serializerData.Add("dateerror", "Argument");
            return;
        }

        // backup current searching conditions
        Session["eventtime"] = searchStartDate;
        // All four conditions are replaced together, so a later page request or refresh matches
        // this search.
        Session["eventfilter"] = eventFilters;
        Session["eventmachineid"] = machineIds;
        Session["eventindex"] = "0";

        // search event log by machine id and filter
        IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;

        // search
        EventHistory[] eventHistoryList = manager.EnumerateEventHistory(searchStartDate, 0, eventFilters, machineIds);

        // create event list table
        serializerData.Add("eventlist", InitEventListTable(eventHistoryList));
    }

    /// <summary>
    /// Paging keeps the stored time, filters and machines and changes only the start index, so
    /// every page comes from the same query anchored at the same time.
    /// </summary>
    private void SearchByIndex(Hashtable serializerData)
    {
        // Get current date
        DateTime searchStartDate = (DateTime)Session["eventtime"];

        // search event log by machine Id and filter
        Guid[] machineIds = (Guid[])Session["eventmachineid"];
        EventFilter[] eventFilters = (EventFilter[])Session["eventfilter"];

        // Get search start index
        int searchStartIndex = int.Parse(Request["index"]);
        // Stored so that SetStatus and disable re-query the page the user is on. A non-numeric
        // index makes int.Parse throw on the line above, before session changes.
        Session["eventindex"] =  searchStartIndex.ToString();
        
        IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        EventHistory[] eventHistoryList = manager.EnumerateEventHistory(searchStartDate, searchStartIndex, eventFilters, machineIds);

        // create event list table
        serializerData.Add("eventlist", InitEventListTable(eventHistoryList));
    }
    
    /// <summary>
    /// A tag search only refreshes the page size combobox and the machine list; the event list is
    /// not touched.
    /// </summary>
    private void SearchByTag(Hashtable serializerData)
    {
        CreateTagCloud(serializerData, false);
    }

    /// <summary>
    /// Adds the page size combobox and the machine list table. On the first call it lists every
    /// managed machine and loads the tag cloud data. On later calls the machines come from the tags
    /// selected in the request, together with the node in id and maxRow.
    /// </summary>
    private void CreateTagCloud(Hashtable serializerData,bool firstTime)
    {
        // maxRow is resolved from the posted maxRow and the EventList.PageSizes setting, and it is
        // passed both to the tag search and to InitMachineListTable.
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Monitor", "EventList.PageSizes");
        TALTANORMenu pagesizescombobox = TALTANORUtility.CreatePageSizeSelectComboBox(
            "pagesizescombobox", Request["maxRow"],"Monitor", "EventList.PageSizes");
        serializerData.Add("pagesizescombobox", pagesizescombobox);

        List<MachineDetail> machineList = null;
        if (firstTime)
        {
            machineList = GetAllManagedMachine(serializerData);
        }
        else
        {
            machineList = TagCloudUtility.SearchMachine<MachineDetail>(serializerData, TALTANORUtility.StringToGuid(Request["id"]),
                    Request[TagCloudUtility.TAGCLOUD_ID + ".selectedtags"], maxRow, TagCloudUtility.NodeType.resourceMachineNode);
        }


        TALTANORTableView machineListTable = InitMachineListTable(machineList, maxRow);
        serializerData.Add("machinelisttable", machineListTable);
    }

    /// <summary>
    /// Merges the posted machine ids into those already in the search table. New ids come first and
    /// stored ids are appended only when absent. For example, stored {A,B} plus posted {B,C} gives
    /// {B,C,A}.
    /// </summary>
    private void AddMachineToSearchTable(Hashtable serializerData)
    {
        Guid[] nowIds = (Guid[])Session["searchmachineid"];
        Guid[] toBeAddIds = TALTANORUtility.StringToGuidArray(Request["machineid"]);

        // avoid a row to be added twice
        List<Guid> machineIds = null;
        if (toBeAddIds != null)
        {
            machineIds = new List<Guid>(toBeAddIds);
            if (nowIds != null)
            {
                for (int i = 0; i < nowIds.Length; i++)
                {
                    if (!machineIds.Contains(nowIds[i]))
                    {
                        machineIds.Add(nowIds[i]);
                    }
                }
            }
        }

        // With nothing posted the stored set stays as it is, and with neither an empty array is
        // used, so ids is never null.
        Guid[] ids = machineIds != null ? machineIds.ToArray() : (nowIds ?? new Guid[0]);
        MachineDetailCollection machineDetails = new MachineDetailCollection();
        // The manager is called only with a non-empty id list; an empty collection renders a table
        // with no rows.
        if (ids.Length > 0)
        {
            IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            machineDetails = manager.QueryMachines(ids);
        }
        // The merged set is stored so the next add or delete starts from it.
        Session["searchmachineid"] = ids;
        serializerData.Add("searchresourcelist", InitSearchResourceListTable(machineDetails?.ToList()));
    }

    /// <summary>
    /// Removes the posted ids from the stored search set and re-renders the table. Precondition:
    /// searchmachineid must hold an array, since the List constructor rejects null. Ids not present
    /// are ignored.
    /// </summary>
    private void DeleteMachineToSearchTable(Hashtable serializerData)
    {
        Guid[] toBeDeletedId = TALTANORUtility.StringToGuidArray(Request["machineid"]);
        List<Guid> machineIds = new List<Guid>((Guid[])Session["searchmachineid"]);
        if (toBeDeletedId != null)
        {
            for (int i = 0; i < toBeDeletedId.Length; i++)
            {
                if(machineIds.Contains(toBeDeletedId[i]))
                {
                    machineIds.Remove(toBeDeletedId[i]);
                }
            }
        }
        // The reduced set may be empty, in which case no lookup is made and the table has no rows.
        Guid[] ids = machineIds.ToArray();

        MachineDetailCollection machineDetails = new MachineDetailCollection();
        if (ids.Length > 0)
        {
            IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            machineDetails = manager.QueryMachines(ids);
        }

        // The reduced set replaces the stored one, even when no posted id matched.
        Session["searchmachineid"] = ids;
        serializerData.Add("searchresourcelist", InitSearchResourceListTable(machineDetails?.ToList()));
    }

    /// <summary>
    /// Turns the three posted combobox values into equality filters. "all" and "none" are the
    /// action values of the no-condition items set in the Create*Combobox methods. Returns null,
    /// not an empty array, when nothing is chosen; callers store this value and
    /// ShowEventListFromEventDetail tests it against null.
    /// </summary>
    private EventFilter[] GetFilter()
    {

        string strConfirmed = Request["confirmcombobox"];
        string strJobStatus = Request["jobstatuscombobox"];
        string strProvider = Request["providertypecombobox"];

        List<EventFilter> eventFilterList = new List<EventFilter>();
        if (!string.IsNullOrEmpty(strConfirmed) && !"all".Equals(strConfirmed))
        {
            EventFilter eventFilter = new EventFilter();
            eventFilter.Target = EventFilterType.Confirmed;
            eventFilter.Formula = ConditionFormulaType.Equal;
            // Only the exact text "true" filters on read events; any other value filters on
            // unread.
            if ("true".Equals(strConfirmed))
            {
                eventFilter.Value = true;
            }
            else
            {
                eventFilter.Value = false;
            }
            eventFilterList.Add(eventFilter);
        }
        if (!string.IsNullOrEmpty(strJobStatus) && !"none".Equals(strJobStatus))
        {
            EventFilter eventFilter = new EventFilter();
            eventFilter.Target = EventFilterType.JobStatus;
            // The posted value is the numeric action of a combobox item. For example, "2" becomes
            // (EventHistorySituation)2. Non-numeric text makes int.Parse throw.
            eventFilter.Value = (EventHistorySituation)int.Parse(strJobStatus);
            eventFilter.Formula = ConditionFormulaType.Equal;
            eventFilterList.Add(eventFilter);
        }
        if (!string.IsNullOrEmpty(strProvider) && !"none".Equals(strProvider))
        {
            EventFilter eventFilter = new EventFilter();
            eventFilter.Target = EventFilterType.ProviderType;
            // Same rule as the job status value, cast to EventHistoryProviderIdType.
            eventFilter.Value = (EventHistoryProviderIdType)int.Parse(strProvider);
            eventFilter.Formula = ConditionFormulaType.Equal;
            eventFilterList.Add(eventFilter);
        }
        if (eventFilterList.Count == 0)
        {
            return null;
        }
        return eventFilterList.ToArray();
    }

    /// <summary>
    /// Sets the read flag on the posted events, then rebuilds the list from the stored conditions
    /// so the bold styling follows the new flags.
    /// </summary>
    private void SetStatus(Hashtable serializerData)
    {
        IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;

        // get selected event Ids
        Guid[] eventids = TALTANORUtility.StringToGuidArray(Request["eventIds"]);
        // Update Status
        KeyValuePair<Guid, bool>[] paires = new KeyValuePair<Guid, bool>[eventids.Length];

        bool updateBoolean = false;
        // Only the exact text "true" marks the events read; any other value, or no value, marks
        // them unread.
        if ("true".Equals(Request["isRead"]))
        {
            updateBoolean = true;
        }
        // Builds one pair per id, all with the same flag, and sends them in a single update call.
        // eventIds must parse to an array, because its Length is read above with no check.
        for (int i = 0; i < eventids.Length; i++)
        {
            paires[i] = new KeyValuePair<Guid, bool>(eventids[i], updateBoolean);
        }
        manager.UpdateEventConfirmed(paires);

        // reload data list
        SetEventListTable(serializerData);
    }

    /// <summary>
    /// Re-runs the last stored search without reading the request, so the current page comes back
    /// after a change. It needs eventtime and eventindex in session, since the unboxing cast and
    /// int.Parse throw otherwise.
    /// </summary>
    private void SetEventListTable(Hashtable serializerData)
    {
        // retrieve searching condition
        IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        DateTime searchStartDate = (DateTime)Session["eventtime"];
        Guid[] machineIds = (Guid[])Session["eventmachineid"];
        EventFilter[] eventFilters = (EventFilter[])Session["eventfilter"];
        int searchStartIndex = int.Parse((string)(Session["eventindex"]));

        // re-search
        EventHistory[] eventHistoryList = manager.EnumerateEventHistory(searchStartDate, searchStartIndex, eventFilters, machineIds);
        serializerData.Add("eventlist", InitEventListTable(eventHistoryList));
    }

    /// <summary>
    /// Items come in a fixed order: All, Read, Unread. Selection uses indexes 1 and 2, so inserting
    /// an item would shift them. A value of "true" or "false" selects an item; anything else, such
    /// as "", leaves none selected.
    /// </summary>
    private TALTANORMenu CreateConfirmCombobox(String value)
    {
        TALTANORMenu confirmCombobox = new TALTANORMenu();
        confirmCombobox.id = "confirmcombobox";
        confirmCombobox.name = "confirmcombobox";
        TALTANORMenuItem item = new TALTANORMenuItem();
        item.name = (String)GetLocalResourceObject("Text_All");
        item.action = "all";
        item.id = "confirmAll";
        confirmCombobox.Add(item);
        item = new TALTANORMenuItem();
        item.name = (String)GetLocalResourceObject("Text_Read");
        item.action = "true";
        item.id = "read";
        confirmCombobox.Add(item);
        item = new TALTANORMenuItem();
        item.name = (String)GetLocalResourceObject("Text_Unread");
        item.action = "false";
        item.id = "unread";
        confirmCombobox.Add(item);
        if ("true".Equals(value))
        {
            confirmCombobox.menuitems[1].selected = true;
        }
        else if ("false".Equals(value))
        {
            confirmCombobox.menuitems[2].selected = true;
        }
        return confirmCombobox;
    }

    /// <summary>
    /// After the "none" item, lists every EventHistorySituation except None, ordered by numeric
    /// value. The action is the number that GetFilter parses, and the name is what value is
    /// compared against.
    /// </summary>
    private TALTANORMenu CreateJobStatusCombobox(String value)
    {
        TALTANORMenu combobox = new TALTANORMenu();
        combobox.id = "jobstatuscombobox";
        combobox.name = "jobstatuscombobox";
        TALTANORMenuItem item = new TALTANORMenuItem();
        item.name = (String)GetLocalResourceObject("Text_NotSpecify");
        item.action = "none";
        item.id = "jobstatusnone";
        combobox.Add(item);
        Array situationValues = Enum.GetValues(typeof(EventHistorySituation));
        // Array.Sort compares the boxed enum values by their underlying numbers, so items appear
        // in numeric order.
        Array.Sort(situationValues);
        if (situationValues != null)
        {
            for (int i = 0; i < situationValues.Length; i++)
            {
                EventHistorySituation situation = (EventHistorySituation)situationValues.GetValue(i);
                if (situation != EventHistorySituation.None)
                {
                    item = new TALTANORMenuItem();
                    item.name = Enum.GetName(typeof(EventHistorySituation), situation);
                    // Concatenating with "" gives the decimal text of the value, which GetFilter
                    // parses back.
                    item.action = (int)situation + "";
                    item.id = item.name;
                    // An item is selected only when value equals the enum member name; an empty
                    // value selects nothing.
                    if (item.name == value)
                    {
                        item.selected = true;
                    }
                    combobox.Add(item);
                }
            }
        }
        return combobox;
    }

    /// <summary>
    /// Same construction as the job status combobox, over EventHistoryProviderIdType: a "none" item
    /// first, then members by numeric value with the number as action and the name for selection.
    /// </summary>
    private TALTANORMenu CreateProviderTypeCombobox(String value)
    {
        TALTANORMenu combobox = new TALTANORMenu();
        combobox.id = "providertypecombobox";
        combobox.name = "providertypecombobox";
        TALTANORMenuItem item = new TALTANORMenuItem();
        item.name = (String)GetLocalResourceObject("Text_NotSpecify");
        item.action = "none";
        item.id = "providertypenone";
        combobox.Add(item);
        Array typeValues = Enum.GetValues(typeof(EventHistoryProviderIdType));
        Array.Sort(typeValues);
        if (typeValues != null)
        {
            for (int i = 0; i < typeValues.Length; i++)
            {
                EventHistoryProviderIdType type = (EventHistoryProviderIdType)typeValues.GetValue(i);
                if (type != EventHistoryProviderIdType.None)
                {
                    item = new TALTANORMenuItem();
                    item.name = Enum.GetName(typeof(EventHistoryProviderIdType), type);
                    item.action = (int)type + "";
                    item.id = item.name;
                    if (item.name == value)
                    {
                        item.selected = true;
                    }
                    combobox.Add(item);
                }
            }
        }
        return combobox;
    }

    /// <summary>
    /// Sets the disable flag on the events listed by number, with the posted disable type. When the
    /// list is empty or missing, the manager is not called, but Page_Load still re-runs the stored
    /// search afterwards.
    /// </summary>
    private void DisableEventLogList()
    {
        string toBeDisabledLogList = Request["toBeDisabledLogList"];
        string disableEventType = Request["disableeventtype"];
        string[] NumberList = null;
        if (!String.IsNullOrEmpty(toBeDisabledLogList))
        {
            NumberList = TALTANORUtility.StringSplit(toBeDisabledLogList);
            // Update DisableEvent-flag
            IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
            // The number list comes from StringSplit on the posted text, and disableeventtype is
            // converted to DisableEventType by name through ConvertStringToEnum.
            manager.UpdateDisableEventByNumber(NumberList,
                   (DisableEventType)TALTANORUtility.ConvertStringToEnum(typeof(DisableEventType), disableEventType));
        }
    }

    /// <summary>
    /// Returns the machines with Managed status. Along the way it passes serializerData and the
    /// node in id to TagCloudUtility.GetMachineList; the returned list comes only from the managed
    /// status query.
    /// </summary>
    private List<MachineDetail> GetAllManagedMachine(Hashtable serializerData)
    {
        //1. query all managed machine, get MachineDetail[]
        MachineDetailCollection machineDetails = new MachineDetailCollection();
        IMachineManager manager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineDetails = manager.EnumerateMachineDetailByManagedStatus(ManagedStatus.Managed);
        //2. get tagcloud histories

        TagCloudUtility.GetMachineList(TALTANORUtility.StringToGuid(Request["id"]), serializerData, TagCloudUtility.NodeType.resourceMachineNode);
        

        // A null result from the manager gives null, and InitMachineListTable then returns null.
        return machineDetails?.ToList();
    }

    /// <summary>
    /// Wraps the events in a seven column model whose row ids are the event identifiers. A null
    /// array gives a table with no rows.
    /// </summary>
    private TALTANORTableView InitEventListTable(EventHistory[] events)
    {
        TALTANORTableView tableView = new TALTANORTableView();
        EventListTableModel tableModel = new EventListTableModel(this, 7);
        if (events != null)
        {
            tableModel.SetObjects(events, setEventRowId(events));
        }

        tableView = TALTANORUtility.CreateTALTANORTableView(tableModel);

        return tableView;
    }

    /// <summary>
    /// Row id i is events[i].Identifier as text, index for index, so each row maps back to its
    /// event.
    /// </summary>
    private static String[] setEventRowId(EventHistory[] events)
    {
        String[] ids = new String[events.Length];

        if (events != null)
        {
            for (int i = 0; i < events.Length; i++)
            {
                ids[i] = events[i].Identifier.ToString();
            }
        }

        return ids;
    }

    /// <summary>
    /// Six columns, matching SearchResourceListTableModel.ConvertToCell; row ids come from
    /// MachineUtility.setRowId. A null list gives a table with no rows.
    /// </summary>
    private TALTANORTableView InitSearchResourceListTable(List<MachineDetail> machine)
    {
        TALTANORTableView tableView = new TALTANORTableView();
        SearchResourceListTableModel tableModel = new SearchResourceListTableModel(6);
        if (machine != null)
        {
            tableModel.SetObjects(machine.ToArray(), WebConsole.Web.Util.MachineUtility.setRowId(machine));
        }

        tableView = TALTANORUtility.CreateTALTANORTableView(tableModel);

        return tableView;
    }

    /// <summary>
    /// Public and static. It returns null, not an empty table, when no list is given, so the
    /// machinelisttable entry can be null. Otherwise it builds a six column view with maxRow, sorts
    /// it on column 0 (the machine name cell), and saves it under machinelisttable.
    /// </summary>
    public static TALTANORTableView InitMachineListTable(List<MachineDetail> machine, int maxRow)
    {
        if (machine == null)
        {
            return null;
        }

        TALTANORTableView tableView = new TALTANORTableView();
        MachineListTableModel tableModel = null;

        tableModel = new MachineListTableModel(6);
        tableModel.SetObjects(machine.ToArray(), MachineUtility.setRowId(machine));


        tableView = TALTANORUtility.CreateTALTANORTableView(
            tableModel,
            maxRow);

        // The sorter is bound to the model the view holds, and the sort runs before the view is
        // saved and returned.
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(tableView.tableModel);
        tableView.tableModel.SetSorter(sorter);
        tableView.tableModel.Sort(0, true);

        // Saved under the same key used for the response entry.
        TALTANORUtility.SaveDetailTableView(tableView, "machinelisttable");
        return tableView;
    }

    #region EventListTableModel
    /// <summary>
    /// Seven columns: job mark, event number link, accept date, situation, provider, target and
    /// message. Sort values are set per column, so sorting uses date ticks rather than displayed
    /// text; the message column gets none. Unconfirmed events are bold in every column.
    /// </summary>
    private class EventListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Kept so that cells can read the page's session while they are built.
        /// </summary>
        private TALTANORPage page;

        public EventListTableModel(TALTANORPage page, int columnCount)
            : base(columnCount)
        {
            this.page = page;
        }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            EventHistory history = obj as EventHistory;
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    // Events with a job number get an image with sort value "yes" and the rest get
                    // empty text with "no", so sorting on this column groups the two kinds.
                    if (!String.IsNullOrEmpty(history.JobNumber))
                    {
                        cell = new TALTANORTableCell();
                        cell.type = "image";
                        cell.src = Resources.Images.Img_PolicyIdentifier;
                        cell.SetSortValue("yes");
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue("no");
                    }
                    break;
                case 1:
                    cell = new TALTANORTableCell();
                    cell.type = "link";
                    cell.text = history.EventNumber;
                    // The link calls openEventDetailPage on the client with the event number and
                    // the selected tree node id from session, both placed inside quotes.
                    string nodeid = (string)page.Session["selectedTreeNodeId"];
                    cell.href = "javascript:openEventDetailPage('" + history.EventNumber + "','" + nodeid + "');";
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateDateTimeCell(history.AcceptDate);
                    // Ticks sort in time order, whatever the displayed date format.
                    cell.SetSortValue(history.AcceptDate.Ticks);
                    break;
                case 3:
                    cell = TALTANORTableCell.CreateTextCell(history.Situation);
                    cell.SetSortValue(history.Situation);
                    break;
                case 4:
                    cell = TALTANORTableCell.CreateTextCell(history.ProviderId);
                    cell.SetSortValue(history.ProviderId);
                    break;
                case 5:
                    cell = TALTANORTableCell.CreateTextCell(history.TargetInformation);
                    cell.SetSortValue(history.TargetInformation);
                    break;
                case 6:
                    cell = TALTANORTableCell.CreateTextCell(history.Message);
                    cell.css = "breakword";
                    break;
            }

            // if user haven't seen the event, set bold text
            if (!history.Confirmed)
            {
                // The class is appended to whatever the column set. For example, the message cell
                // becomes "breakword boldCell", and a null css becomes " boldCell".
                cell.css += " boldCell";
            }

            return cell;
        }
    }

    #endregion

    #region SearchResourceListTableModel
    /// <summary>
    /// Six columns built from the machine and its detail. Column 4 links to the owner group only
    /// for a running machine with an owner group name; otherwise it is an empty text cell. Both
    /// cases sort by their text.
    /// </summary>
    private class SearchResourceListTableModel : TALTANORTableModel
    {
        public SearchResourceListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            MachineDetail machineDetail = obj as MachineDetail;
            // Every object must be a MachineDetail with a Machine; the as cast yields null for
            // anything else.
            Machine machine = machineDetail.Machine;
            TALTANORTableCell cell = new TALTANORTableCell();
            

            switch (column)
            {
                case 0:
                    cell = WebConsole.Web.Util.MachineUtility.CreateMachineNameImageLinkCell(machine, WebConsole.Web.Util.TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", machine.Identifier, machine.Identifier, true));
                    break;
                case 1:
                    cell = WebConsole.Web.Util.MachineUtility.CreateMachineTypeCell(machine);
                    break;
                case 2:
                    cell = WebConsole.Web.Util.MachineUtility.CreateMachineSummaryStatusCell(machine);
                    break;
                case 3:
                    cell = WebConsole.Web.Util.MachineUtility.CreateMachinePowerStatusCell(machine);
                    break;
                case 4:
                    // Both conditions are needed: a stopped machine, or one with no group name,
                    // shows an empty cell.
                    if (machine.RunningStatus == RunningStatus.On && !string.IsNullOrEmpty(machineDetail.OwnerGroupName))
                    {
                        cell.type = "link";
                        cell.text = machineDetail.OwnerGroupName;
                        cell.href = WebConsole.Web.Util.TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", machineDetail.OwnerGroupId, machineDetail.OwnerGroupId, true);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 5:
                    cell = WebConsole.Web.Util.MachineUtility.CreateMachineMacAddressCell(machineDetail);
                    break;
            }
            return cell;
        }
    }
    #endregion

    #region MachineListTableModel
    /// <summary>
    /// Same six columns and cell rules as SearchResourceListTableModel; it backs the sortable
    /// machine list built by InitMachineListTable.
    /// </summary>
    private class MachineListTableModel : TALTANORTableModel
    {
        public MachineListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            MachineDetail machineDetail = obj as MachineDetail;
            Machine machine = machineDetail.Machine;
            switch (column)
            {
                case 0:
                    cell = WebConsole.Web.Util.MachineUtility.CreateMachineNameImageLinkCell(machine, WebConsole.Web.Util.TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", machine.Identifier, machine.Identifier, true));
                    break;
                case 1:
                    cell = WebConsole.Web.Util.MachineUtility.CreateMachineTypeCell(machine);
                    break;
                case 2:
                    cell = WebConsole.Web.Util.MachineUtility.CreateMachineSummaryStatusCell(machine);
                    break;
                case 3:
                    cell = WebConsole.Web.Util.MachineUtility.CreateMachinePowerStatusCell(machine);
                    break;
                case 4:
                    // The owner group link appears only when the machine is running and has a
                    // group name; other machines get an empty text cell.
                    if (machine.RunningStatus == RunningStatus.On && !string.IsNullOrEmpty(machineDetail.OwnerGroupName))
                    {
                        cell.type = "link";
                        cell.text = machineDetail.OwnerGroupName;
                        cell.href = WebConsole.Web.Util.TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", machineDetail.OwnerGroupId, machineDetail.OwnerGroupId, true);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case 5:
                    cell = WebConsole.Web.Util.MachineUtility.CreateMachineMacAddressCell(machineDetail);
                    break;
            }
            return cell;
        }
    }
    #endregion
}
