/*
 * Answers AJAX requests for the disabled-event management screen by writing one JSON object to the
 * response. On "show" it adds the node path and a page-size combo box. On the four operation
 * actions it first applies the posted change through the IJobLogManager. In every case it then
 * lists all disabled-event entries as a sorted, paged table view. The log manager is fetched at
 * the start of Page_Load and kept in a field, so OperatingEvent and CreateDisabledEventTableView
 * share it, and the table is built after the operation so the response shows the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using WebConsole.Business;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor.UniversalConnector;

public partial class Monitor_Action_DisabledEventManagementAction : TALTANORPage
{
    /// <summary>
    /// Assigned at the start of every Page_Load, before OperatingEvent or
    /// CreateDisabledEventTableView reads it; both depend on that order.
    /// </summary>
    private IJobLogManager logManager;
    protected void Page_Load(object sender, EventArgs e)
    {
        logManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        Hashtable serializerData = new Hashtable();
        // A missing or unknown action adds no extra keys, but the disabled-event table is still
        // built and written.
        switch (Request["action"])
        {
            case "show":
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                serializerData.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", Request["maxRow"], "Monitor", "DisabledEventManagement.EventList.PageSizes"));
                break;
            case "Disable":
            case "OnlyRecordingLog":
            case "Enable":
            case "delete":
                // All four actions share one path; the posted "disableeventtype" value, not
                // "action", decides between delete and update.
                OperatingEvent();
                break;
        }
        // Built after OperatingEvent so the list already contains the change just made.
        serializerData.Add("disabledeventlist", CreateDisabledEventTableView());
        
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void OperatingEvent()
    {
        string disabletype = Request["disableeventtype"];
        string providerId = Request["eventproviderlist"];
        string eventIdArray = Request["eventidlist"];
        if (!string.IsNullOrEmpty(providerId))
        {
            // The provider and event lists are parallel: entry i of each forms one EventInfo. The
            // loop runs over the provider count, so the event list needs at least as many entries.
            string[] providerArray = TALTANORUtility.StringSplit(providerId);
            string[] eventArray = TALTANORUtility.StringSplit(eventIdArray);
            List<EventInfo> eventInfoArray = new List<EventInfo>();
            for (int i = 0; i < providerArray.Length; ++i)
            {
                EventInfo eventInfo = new EventInfo();
                eventInfo.ProviderId = providerArray[i];
                // An empty event id is stored as null, which the table shows as all events of that
                // provider.
                eventInfo.EventId = string.IsNullOrEmpty(eventArray[i]) ? null : eventArray[i];
                eventInfoArray.Add(eventInfo);
            }
            // Only the exact string "delete" deletes; any other value is converted to a
            // DisableEventType and so must name one of its members.
            if ("delete".Equals(disabletype))
            {
                logManager.DeleteDisableEvent(eventInfoArray);
            }
            else
            {
                logManager.UpdateDisableEvent(eventInfoArray,
                                        (ZenvoNor.DisableEventType)TALTANORUtility.ConvertStringToEnum(typeof(ZenvoNor.DisableEventType), disabletype));
            }
        }
    }

    private TALTANORTableView CreateDisabledEventTableView()
    {
        // A null result is replaced by an empty array below, so an empty table is still returned.
        Dictionary<EventInfo, ZenvoNor.DisableEventType> summarys = logManager.EnumerateDisableEvents();
        // Uses the same request value and configuration key as the combo box built on "show", so
        // the selected size and the table's paging agree.
        int pageSize = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Monitor", "DisabledEventManagement.EventList.PageSizes");
        EventListTableModel eventListTableModel = new EventListTableModel(4); 
        DisableEventInfomation[] eventInfomationArray = new DisableEventInfomation[0]; 
        if (summarys != null) 
        {
            eventInfomationArray = GetEvevtInfo(summarys);
        }

        // Row ids are the event ids, so a provider-wide entry gets a null id and two providers
        // with the same event id share an id.
        eventListTableModel.SetObjects(eventInfomationArray, SetRowId(eventInfomationArray));  
        // Ascending on column 0, the provider id.
        eventListTableModel.Sort(0, true);
        TALTANORTableView eventListTableView = TALTANORUtility.CreateTALTANORTableView(eventListTableModel, pageSize);
        // Saved under "managementeventlisttable"; the saved view is the same object that is
        // returned.
        TALTANORUtility.SaveDetailTableView(eventListTableView, "managementeventlisttable"); 
        return eventListTableView; 
    }
    /// <summary>
    /// Flattens the dictionary into row objects in key enumeration order; that order does not
    /// matter because the model is sorted afterwards.
    /// </summary>
    private static DisableEventInfomation[] GetEvevtInfo(Dictionary<EventInfo, ZenvoNor.DisableEventType> summarys)
    {
        List<DisableEventInfomation> eventInfomationList = new List<DisableEventInfomation>();
        foreach (EventInfo eventInfo in summarys.Keys)
        {
            DisableEventInfomation eventInfomation = new DisableEventInfomation();
            eventInfomation.EventId = eventInfo.EventId;
            eventInfomation.EventSource = eventInfo.EventSource;
            eventInfomation.ProviderId = eventInfo.ProviderId;
            eventInfomation.DisableEventType = summarys[eventInfo];
            eventInfomationList.Add(eventInfomation);
        }

        return eventInfomationList.ToArray();
    }

    /// <summary>
    /// Index i of the result belongs to index i of eventArray, so each row and its id share a
    /// position.
    /// </summary>
    private static string[] SetRowId(DisableEventInfomation[] eventArray)
    {
        string[] rowIdArray = new string[eventArray.Length];
        for (int i = 0; i < eventArray.Length; i++)
        {
            rowIdArray[i] = eventArray[i].EventId;
        }
        return rowIdArray;
    }

    /// <summary>
    /// Matches the enum member name to a localized label; any other member leaves the result null,
    /// which is passed on as the cell text.
    /// </summary>
    private static string GetDisableEventType(ZenvoNor.DisableEventType eventType)
    {
        string disableEventType = null;
        switch (eventType.ToString())
        {
            case "Disable":
                disableEventType = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_Ignor");
                break;
            case "OnlyRecordingLog":
                disableEventType = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_RecordEventLog");
                break;
            case "Enable":
                disableEventType = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_EnableEventStatus");
                break;
            default: break;
        }
        return disableEventType;

    }

    /// <summary>
    /// Row object holding one dictionary entry: the key's three fields plus its disable type.
    /// </summary>
    private class DisableEventInfomation
    {
        string eventId;
        string eventSource;
        string providerId;
        ZenvoNor.DisableEventType disableEventType;
        public string EventId
        {
            get { return eventId; }
            set { eventId = value; }
        }
        public string EventSource
        {
            get { return eventSource; }
            set { eventSource = value; }
        }
        public string ProviderId
        {
            get { return providerId; }
            set { providerId = value; }
        }
        public ZenvoNor.DisableEventType DisableEventType
        {
            get { return disableEventType; }
            set { disableEventType = value; }
        }
    }   

    /// <summary>
    /// Four columns: provider id, event id, event source and disable type; every sort value is the
    /// displayed text.
    /// </summary>
    private class EventListTableModel : TALTANORTableModel
    {

        public EventListTableModel(int columnCount) : base(columnCount)
        {            
        }

        /// <summary>
        /// obj must be a DisableEventInfomation; a column index outside 0 to 3 returns an empty
        /// cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            //Get table row object
            DisableEventInfomation eventInformation = obj as DisableEventInfomation;
            switch (column)
            {
                case 0: //Provider ID
                    cell = TALTANORTableCell.CreateTextCell(eventInformation.ProviderId);
                    cell.title = eventInformation.ProviderId;
                    cell.SetSortValue(cell.text);
                    break;
                case 1: //Event ID
                    // A null or empty event id covers every event of the provider, so the
                    // localized "all events" text is shown and sorted on.
                    if (string.IsNullOrEmpty(eventInformation.EventId))
                    {
                        cell = TALTANORTableCell.CreateTextCell((string)HttpContext.GetGlobalResourceObject("Messages", "Text_AllEvent"));
                        cell.title = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_AllEvent");
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(eventInformation.EventId);
                        cell.title = eventInformation.EventId;
                    }
                    cell.SetSortValue(cell.text);                   
                    break;
                case 2: //Event source
                    if (string.IsNullOrEmpty(eventInformation.EventSource))
                    {
                        cell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(eventInformation.EventSource);
                    }
                    // Source text can be long, so the cell gets the "breakword" class.
                    cell.css = "breakword";
                    cell.SetSortValue(cell.text);
                    break;
                case 3: //Disable type
                    string disabletype = GetDisableEventType(eventInformation.DisableEventType);
                    cell = TALTANORTableCell.CreateTextCell(disabletype);                   
                    cell.SetSortValue(cell.text);
                    cell.title = disabletype;
                    break;
                default:
                    break;
            }
            return cell;
        }
    }
}
