/*
 * Serves the event detail screen as a JSON endpoint. Page_Load reads the "action" request value
 * and hands a fresh Hashtable to exactly one handler. The handler fills it with named view models
 * (breadcrumb menu, base information table, job and log tables, combo boxes) and then serializes
 * it once to the response. Every handler fetches the job-log manager through TALTANORUtility,
 * which supplies the event history, its event actions (jobs) and its management logs. Job filters
 * arrive as strings split by TALTANORUtility.StringSplit and are parsed into number pairs for log
 * queries. The nested table models turn events, jobs and logs into rows and cells, and
 * CompareEvent orders event histories by a signed column code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using WebConsole.Business;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.UniversalConnector;
using WebConsole.Perspective.Resource;

public partial class Monitor_Action_EventDetailAction : TALTANORPage
{
    /// <summary>
    /// Dispatches on Request["action"]; a missing or unrecognized action matches no case, so
    /// nothing is written and the response body is empty. Each handler writes its own JSON, so the
    /// switch must call only one of them per request. The keys a handler adds go into one
    /// Hashtable, and Hashtable.Add throws on a repeated key, so a handler must not add the same
    /// key twice.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();

        switch (Request["action"])
        {
            case "show":
                ShowEventDetail(serializerData, Request["id"]);
                break;
            case "showSelectedJobs":
                ShowSelectedJobs(serializerData);
                break;
            case "showAllJobs":
                ShowAllJobs(serializerData);
                break;
            case "setConfirmStatus":
                SetConfirmStatus(serializerData);
                break;
            case "showLogsByLevel":
                ShowLogsByLevel(Request["Level"], serializerData);
                break;
            case "update":
                UpdateTheEvent(Request["Level"], serializerData);
                break;
            // upEvent and downEvent share UpOrDownEvent and differ only in the boolean passed.
            case "upEvent":
                UpOrDownEvent(serializerData, true);
                break;
            case "downEvent":
                UpOrDownEvent(serializerData, false);
                break;
            // Cancels a job and then re-renders the full detail view, so the client gets the same
            // keys as for "show".
            case "jobcancle":
                JobCancle(serializerData);
                break;
        }
    }

    /// <summary>
    /// Builds the full detail payload for one event number: breadcrumb, base table, both combo
    /// boxes, the page size selector, the job list, the log list at Normal level, and the event id,
    /// situation and job number as plain values. JobCancle reuses it after cancelling, so any key
    /// added here also appears in that response.
    /// </summary>
    private void ShowEventDetail(Hashtable serializerData, string id)
    {
        // parentId stays empty when the request omits it; the breadcrumb helpers receive that
        // empty string as the parent.
        string parentId = "";
        if (!string.IsNullOrEmpty(Request["parentId"]))
        {
            parentId = Request["parentId"];
        }
        // The id must name an existing event, because Identifier is read on the next line with no
        // check.
        EventHistory eventHistory = GetEventHistory(id);
        Guid eventHistoryId = eventHistory.Identifier;

        IJobLogManager jobLogManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        
        // Opening the detail from the event list marks the event as confirmed, using a one-element
        // array of (identifier, true).
        if ("eventlist".Equals(Request["from"]))
        {
            KeyValuePair<Guid, bool>[] pairs = new KeyValuePair<Guid, bool>[1];
            pairs[0] = new KeyValuePair<Guid, bool>(eventHistoryId, true);
            jobLogManager.UpdateEventConfirmed(pairs);
            // The history is read again so the base table below shows the confirmed state written
            // just now, not the one loaded before the update.
            eventHistory = GetEventHistory(id);
        }

        //from EventList or not
        serializerData.Add("from", Request["from"]);

        //nodepath
        if (!string.IsNullOrEmpty(Request["event"]))
        {
            // When an "event" value is present, the breadcrumb is a single item with no action,
            // labelled by list type plus the id. For example, event=log and id=E100 give "<latest
            // log label> : E100", and any other event value uses the latest job label.
            TALTANORMenu menu = new TALTANORMenu();
            TALTANORMenuItem item = new TALTANORMenuItem();
            if ("log".Equals(Request["event"]))
            {
                item.name = Resources.Messages.Text_Tab_LatestLogList + " : " + Request["id"];
            }
            else
            {
                item.name = Resources.Messages.Text_Tab_LatestJobList + " : " + Request["id"];
            }
            menu.Add(item);
            serializerData.Add("nodepath", menu);
        }
        else
        {
            // Without an "event" value the breadcrumb depends on the page the user came from; see
            // GetNodepath.
            serializerData.Add("nodepath", GetNodepath(parentId, id));
        }

        //baseinformationtable
        serializerData.Add("baseinformationtable", InitBaseInfoTable(eventHistory));

        //loglevelcombobox
        serializerData.Add("loglevelcombobox", CreateLogLevelComboBox(EventHistoryLevel.Normal));

        //joblistcombobox
        serializerData.Add("joblistcombobox", CreateJobListComboBox());
        // These are all jobs attached to the event; the initial view shows them unfiltered.
        EventAction[] jobs = jobLogManager.EnumerateEventActionByEventHistoryId(eventHistoryId);

        // Uses the page size from the request, or one chosen by the utility from the "Monitor" /
        // "EventDetail.PageSizes" setting, and the selector below marks that size as current.
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Monitor", "EventDetail.PageSizes");
        TALTANORMenu select = TALTANORUtility.CreatePageSizeSelectComboBox("logpagesizescombobox", maxRow.ToString(), "Monitor", "EventDetail.PageSizes");
        serializerData.Add("logpagesizescombobox", select);
        serializerData.Add("joblist", InitJobListTable(jobs));
        // Logs are fetched at Normal level so the first list matches the default selected in the
        // log level combo box.
        ManagementLogHistory[] logs = jobLogManager.EnumerateLogHistoryByEventNumber(EventHistoryLevel.Normal, id);

        serializerData.Add("loglist", InitLogListTable(logs, maxRow));
        serializerData.Add("eventId", id);
        // Situation and job number are also sent raw, outside the base table, so the client can
        // read them directly.
        serializerData.Add("situation", eventHistory.Situation);
        serializerData.Add("jobnumber", eventHistory.JobNumber);
        this.Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Chooses the breadcrumb trail from the caller's page markers. frompage=machine builds a crumb
    /// back to the job list or operating log. eventFromPage selects a storage pool,
    /// pool-then-volume, or disk volume trail, and anything else falls back to a plain parent/id
    /// path. Every request value placed inside a javascript: link goes through JsArg first.
    /// </summary>
    private TALTANORMenu GetNodepath(string parentId, string id)
    {
        if ("machine".Equals(Request["frompage"]))
        {
            string href;
            string actionPath;
            string crumbName;
            // from=joblist returns to the job list; every other "from" value, including a missing
            // one, returns to the operating log.
            if ("joblist".Equals(Request["from"]))
            {
                href = "Monitor/JobList.aspx";
                actionPath = "Monitor/Action/JobListAction.aspx";
                crumbName = Resources.Messages.Text_Job;
            }
            else
            {
                href = "Monitor/OperatingLog.aspx";
                actionPath = "Monitor/Action/OperatingLogAction.aspx";
                crumbName = Resources.Messages.TreeNode_Monitor_OperatingLog;
            }
            // The link re-opens the previous view with action "show" for the parent id, passing
            // the same values both as view parameters and as action parameters.
            string crumbPath = "javascript:openSettingView('" + href + "','" + actionPath + "', {parameters: {action:'show', id:'" + JsArg(Request["parentId"]) + "', frompage:'" + JsArg(Request["frompage"]) + "'},actionParameters: {action:'show', id:'" + JsArg(Request["parentId"]) + "', 'frompage':'" + JsArg(Request["frompage"]) + "'}});";
            return TALTANORUtility.GetNodepath(parentId, crumbName, crumbPath, id, "");
        }
        
        //eventFromPage
        if ("storagePool".Equals(Request["eventFromPage"])) {
            // For an event opened from a storage pool, the pool detail is the middle crumb, and
            // the last crumb, the event id, has a no-op action.
            string poolPath = "javascript:openSettingView('Resource/Storage/StoragePoolDetail.aspx','Resource/Storage/Action/StoragePoolDetailAction.aspx',{parameters:{action : 'show',id :'" + JsArg(parentId) + "',parentId:'" + JsArg(Request["poolParentId"]) + "'},actionParameters:{action : 'show',id :'" + JsArg(parentId) + "',parentId:'" + JsArg(Request["poolParentId"]) + "'}})";
            return TALTANORUtility.GetNodepath(Request["poolParentId"], Request["parentName"], poolPath, id, "javascript:return void(0);");
        } else if ("storagePoolDiskVolume".Equals(Request["eventFromPage"])) {
            // This trail has three levels: the pool, built here by the three-argument overload,
            // then the volume and the event added below.
            string poolPath = "javascript:openSettingView('Resource/Storage/StoragePoolDetail.aspx','Resource/Storage/Action/StoragePoolDetailAction.aspx',{parameters:{action : 'show',id :'" + JsArg(Request["storagepoolid"]) + "',parentId:'" + JsArg(Request["volumeParentId"]) + "'},actionParameters:{action : 'show',id :'" + JsArg(Request["storagepoolid"]) + "',parentId:'" + JsArg(Request["volumeParentId"]) + "'}})";
            TALTANORMenu menu = TALTANORUtility.GetNodepath(Request["volumeParentId"], Request["storagepoolname"], poolPath);
            // If the utility cannot build the pool crumb the whole breadcrumb is null, and that
            // null value is stored under "nodepath".
            if (menu == null) {
                return null;
            }

            TALTANORMenuItem subMenuItem1 = new TALTANORMenuItem();
            subMenuItem1.name = Request["parentName"];
            // The volume link carries the pool name and id and frompage 'storagepool', so the
            // volume detail can rebuild its own pool breadcrumb.
            string volumePath = "javascript:openSettingView('Resource/Storage/DiskVolumeDetail.aspx','Resource/Storage/Action/DiskVolumeDetailAction.aspx',{parameters:{action : 'show',id :'" + JsArg(parentId) + "',diskarrayid:'" + JsArg(Request["diskarrayid"]) + "',parentId:'" + JsArg(Request["volumeParentId"]) + "',storagepoolname:'" + JsArg(Request["storagepoolname"]) + "',storagepoolid:'" + JsArg(Request["storagepoolid"]) + "', frompage:'storagepool'},actionParameters:{action : 'show',id :'" + JsArg(parentId) + "',diskarrayid:'" + JsArg(Request["diskarrayid"]) + "',parentId:'" + JsArg(Request["volumeParentId"]) + "',storagepoolname:'" + JsArg(Request["storagepoolname"]) + "',storagepoolid:'" + JsArg(Request["storagepoolid"]) + "', frompage:'storagepool'}})";
            subMenuItem1.action = volumePath;
            menu.Add(subMenuItem1);

            // The final crumb is the event id, shown without navigation.
            TALTANORMenuItem subMenuItem2 = new TALTANORMenuItem();
            subMenuItem2.name = Request["id"];
            string actionPath = "javascript:return void(0);";
            subMenuItem2.action = actionPath;
            menu.Add(subMenuItem2);
            return menu;
        } else if ("diskVolume".Equals(Request["eventFromPage"])) {
            // For an event opened from a disk volume, the volume is the crumb before the event,
            // and its link passes the disk array and the volume's parent.
            string volumePath = "javascript:openSettingView('Resource/Storage/DiskVolumeDetail.aspx','Resource/Storage/Action/DiskVolumeDetailAction.aspx',{parameters:{action : 'show',id :'" + JsArg(parentId) + "',diskarrayid:'" + JsArg(Request["diskarrayid"]) + "',parentId:'" + JsArg(Request["volumeParentId"]) + "'},actionParameters:{action : 'show',id :'" + JsArg(parentId) + "',diskarrayid:'" + JsArg(Request["diskarrayid"]) + "',parentId:'" + JsArg(Request["volumeParentId"]) + "'}})";
            return TALTANORUtility.GetNodepath(Request["volumeParentId"], Request["parentName"], volumePath, id, "javascript:return void(0);");
        } else {
            // Default path: the parent id and the event id, with an empty action string.
            return TALTANORUtility.GetNodepath(parentId, id, "");
        }
    }

    private static string JsArg(string value)
    {
        return HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025");
    }

    /// <summary>
    /// Cancels the job named by jobCancleid when one is given; an empty or missing value skips the
    /// cancel. In both cases the event detail for Request["id"] is rebuilt and written.
    /// </summary>
    private void JobCancle(Hashtable serializerData)
    {
        string jobCancleid = Request["jobCancleid"];
        string id = Request["id"];
        IJobLogManager jobLogManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        if (!string.IsNullOrEmpty(jobCancleid))
        {
            jobLogManager.CancelJob(jobCancleid);
        }
        
        ShowEventDetail(serializerData, id);
    }

    /// <summary>
    /// Wraps the event in a single-object table view whose rows come from
    /// BaseInfoTableModel.ConvertToRows.
    /// </summary>
    private TALTANORObjectTableView InitBaseInfoTable(EventHistory eventHistory)
    {
        TALTANORObjectTableView objectView = new TALTANORObjectTableView();
        BaseInfoTableModel model = new BaseInfoTableModel(this);
        model.SetObject(eventHistory);
        objectView.tableModel = model;
        return objectView;
    }

    /// <summary>
    /// Looks up the event by its event number through the job-log manager; callers read its
    /// Identifier directly.
    /// </summary>
    private EventHistory GetEventHistory(string id)
    {
        EventHistory eventHistory = null;
        IJobLogManager jobLogManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        eventHistory = jobLogManager.GetEventHistoryByEventNumber(id);
        return eventHistory;
    }

    /// <summary>
    /// Turns one EventHistory into label/value rows. It keeps the page so it can resolve local and
    /// global resource strings and read Request["from"] while the rows are built.
    /// </summary>
    class BaseInfoTableModel : TALTANORObjectTableModel
    {
        TALTANORPage page;
        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Builds each row from a resource label and a value cell. Date rows use date-time cells,
        /// the source row may be a link (see GetEventSourceCell), and the report IP is filled only
        /// for universal connector events.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            EventHistory eventHistory = obj as EventHistory;

            TALTANORTableRow confirmRow = new TALTANORTableRow(1);
            TALTANORTableCell confirmCell1 = new TALTANORTableCell();
            TALTANORTableCell confirmCell2 = new TALTANORTableCell();
            confirmCell1.width = "50%";
            confirmCell2.width = "50%";
            confirmCell1 = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_Confirm") as string);
            // The confirmed flag is shown as the bool's text, "True" or "False".
            bool isConfirmed = eventHistory.Confirmed;
            confirmCell2 = TALTANORTableCell.CreateTextCell(isConfirmed.ToString());
            confirmRow.cells = new TALTANORTableCell[2] { confirmCell1, confirmCell2 };
     		
            TALTANORTableRow idRow = new TALTANORTableRow(1);
            TALTANORTableCell idCell1 = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_Number") as string);
            TALTANORTableCell idCell2 = TALTANORTableCell.CreateTextCell(eventHistory.EventNumber);
            idCell1.width = "50%";
            idCell2.width = "50%";
            idRow.cells = new TALTANORTableCell[2] { idCell1, idCell2 };

            TALTANORTableRow acceptDateRow = new TALTANORTableRow(1);
            TALTANORTableCell acceptDateCell1 = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_AcceptDateTime") as string);
            TALTANORTableCell acceptDateCell2 = TALTANORTableCell.CreateDateTimeCell(eventHistory.AcceptDate);
            acceptDateRow.cells = new TALTANORTableCell[2] { acceptDateCell1, acceptDateCell2 };

            TALTANORTableRow occurredDateRow = new TALTANORTableRow(1);
            TALTANORTableCell occurredDateCell1 = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_StartDateTime") as string);
            TALTANORTableCell occurredDateCell2 = TALTANORTableCell.CreateDateTimeCell(eventHistory.OccurredDate);
            occurredDateRow.cells = new TALTANORTableCell[2] { occurredDateCell1, occurredDateCell2 };
            
            TALTANORTableRow situationRow = new TALTANORTableRow(1);
            TALTANORTableCell situationCell1 = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_Situation") as string);
            TALTANORTableCell situationCell2 = TALTANORTableCell.CreateTextCell(eventHistory.Situation);
            situationRow.cells = new TALTANORTableCell[2] { situationCell1, situationCell2 };

            TALTANORTableRow providerIdRow = new TALTANORTableRow(1);
            TALTANORTableCell providerIdCell1 = TALTANORTableCell.CreateTextCell(page.GetGlobalResourceObject("Messages", "Text_ReportSource") as string);
            TALTANORTableCell providerIdCell2 = TALTANORTableCell.CreateTextCell(eventHistory.ProviderId);
            providerIdRow.cells = new TALTANORTableCell[2] { providerIdCell1, providerIdCell2 };

            TALTANORTableRow sourceRow = new TALTANORTableRow(1);
            TALTANORTableCell sourceCell1 = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_Source") as string);
            // The source cell needs the target's id, type and display text to decide between a
            // link and plain text.
            TALTANORTableCell sourceCell2 = GetEventSourceCell(eventHistory.TargetId, eventHistory.TargetType, eventHistory.TargetInformation);
            sourceRow.cells = new TALTANORTableCell[2] { sourceCell1, sourceCell2 };

            TALTANORTableRow hostIpRow = new TALTANORTableRow(1);
            TALTANORTableCell hostIpCell1 = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_ReportIPAddress") as string);
            TALTANORTableCell hostIpCell2 = new TALTANORTableCell();
            // Only universal connector events show a report IP; every other type, and a connector
            // event with no address, gets an empty cell.
            if (eventHistory.EventType == EventHistoryNumberType.UniversalConnectorEvent)
            {
                if (eventHistory.TargetIPAddress != null)
                {
                    hostIpCell2 = TALTANORTableCell.CreateTextCell(eventHistory.TargetIPAddress.ToString());
                }
                else
                {
                    hostIpCell2 = TALTANORTableCell.CreateTextCell("");
                }
            }
            else
            {
                hostIpCell2 = TALTANORTableCell.CreateTextCell("");
            }

            hostIpRow.cells = new TALTANORTableCell[2] { hostIpCell1, hostIpCell2 };

            TALTANORTableRow categoryRow = new TALTANORTableRow(1);
            TALTANORTableCell scategoryCell1 = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_Category") as string);
            // The category code is turned into display text by PolicyUtility.
            TALTANORTableCell scategoryCell2 = TALTANORTableCell.CreateTextCell(PolicyUtility.GetCategory(eventHistory.EventCategory));
            categoryRow.cells = new TALTANORTableCell[2] { scategoryCell1, scategoryCell2 };

            TALTANORTableRow categoryScRow = new TALTANORTableRow(1);
            TALTANORTableCell categoryScCell1 = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_Event") as string);
            TALTANORTableCell categoryScCell2 = TALTANORTableCell.CreateTextCell(eventHistory.DetailId);
            categoryScRow.cells = new TALTANORTableCell[2] { categoryScCell1, categoryScCell2 };

            TALTANORTableRow jobNumberRow = new TALTANORTableRow(1);
            TALTANORTableCell jobNumberCell1 = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_JobId") as string);
            TALTANORTableCell jobNumberCell2 = TALTANORTableCell.CreateTextCell(eventHistory.JobNumber);
            jobNumberRow.cells = new TALTANORTableCell[2] { jobNumberCell1, jobNumberCell2 };
            
            TALTANORTableRow messageRow = new TALTANORTableRow(1);
            TALTANORTableCell messageCell1  = TALTANORTableCell.CreateTextCell(page.GetLocalResourceObject("Text_Message")as string);
            TALTANORTableCell messageCell2 = TALTANORTableCell.CreateTextCell(eventHistory.Message);
            messageRow.cells = new TALTANORTableCell[2] { messageCell1, messageCell2 };

            TALTANORTableRow[] cells = null;
            // The Confirm row appears only when the page was opened from the event list, where
            // ShowEventDetail has just set it. That gives 12 rows there and 11 elsewhere, and the
            // order of the arrays is the display order.
            if ("eventlist".Equals(page.Request["from"]))
            {
                cells = new TALTANORTableRow[12] { confirmRow, idRow, acceptDateRow, occurredDateRow, situationRow, providerIdRow, sourceRow, hostIpRow, categoryRow, categoryScRow, jobNumberRow, messageRow };
            }
            else
            {
                cells = new TALTANORTableRow[11] { idRow, acceptDateRow, occurredDateRow, situationRow, providerIdRow, sourceRow, hostIpRow, categoryRow, categoryScRow, jobNumberRow, messageRow };
            }
            return cells;
        }

        /// <summary>
        /// Makes the source cell a navigation link only when the target id is set, the target can
        /// be loaded, and the target is Managed; in every other case the cell is plain text of
        /// sourceTargetInfo. Machines, network devices, custom objects and disk arrays open the
        /// Resource perspective on the target id. Disk volumes and storage pools use
        /// linkToDiskVolumeStoragePoolPage instead.
        /// </summary>
        private TALTANORTableCell GetEventSourceCell(Guid sourceTargetId, ElementType sourceTargetType, string sourceTargetInfo)
        {
            TALTANORTableCell sourceCell = new TALTANORTableCell();
            // An empty Guid means no resource is linked, so the stored description is shown as is.
            if (sourceTargetId == Guid.Empty)
            {
                sourceCell = TALTANORTableCell.CreateTextCell(sourceTargetInfo);
            }
            else
            {
                // The node id of the machine status tree is computed for every type, but only the
                // disk volume and storage pool links use it.
                string strResourcePerspective = TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeMachineStatus);
                switch (sourceTargetType)
                {
                    case ElementType.Machine:
                        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
                        Machine machine = machineManager.QueryMachine(sourceTargetId);
                        // A machine that was not found or is not Managed gets no link.
                        if (machine != null && machine.ManagedStatus == ManagedStatus.Managed)
                        {
                            string js = "javascript:changePerspectiveAndOpenDetailView('Resource', '" + TALTANORUtility.GuidToString(sourceTargetId) + "','" + TALTANORUtility.GuidToString(sourceTargetId) + "', true, { 'parameters': { 'action': 'show', 'id':'" + TALTANORUtility.GuidToString(sourceTargetId) + "'}});";
                            sourceCell = TALTANORTableCell.CreateLinkCell(sourceTargetInfo, js);
                        }
                        else
                        {
                            sourceCell = TALTANORTableCell.CreateTextCell(sourceTargetInfo);
                        }
                        break;
                    case ElementType.NetworkDevice:
                        INetworkDeviceManager networkDeviceManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
                        NetworkDeviceCollection networkDevices = networkDeviceManager.QueryNetworkDevice(new Guid[] {sourceTargetId});
                        // QueryNetworkDevice takes an array of ids; only the first result is
                        // checked, and an empty or null result means no link.
                        if (networkDevices != null && networkDevices.Count > 0 && networkDevices[0].ManagedStatus == ManagedStatus.Managed)
                        {
                            string js = "javascript:changePerspectiveAndOpenDetailView('Resource', '" + TALTANORUtility.GuidToString(sourceTargetId) + "','" + TALTANORUtility.GuidToString(sourceTargetId) + "', true, { 'parameters': { 'action': 'show', 'id':'" + TALTANORUtility.GuidToString(sourceTargetId) + "'}});";
                            sourceCell = TALTANORTableCell.CreateLinkCell(sourceTargetInfo, js);
                        }
                        else {
                            sourceCell = TALTANORTableCell.CreateTextCell(sourceTargetInfo);
                        }
                        break;
                    case ElementType.CustomObject:
                        ICustomObjectManager customObjectManager = TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name) as ICustomObjectManager;
                        CustomObjectDetail customObject = customObjectManager.QueryCustomObjectDetail(sourceTargetId);
                        // Both the detail and its inner CustomObject must be present before the
                        // managed status is read.
                        if (customObject != null && customObject.CustomObject != null && customObject.CustomObject.ManagedStatus == ManagedStatus.Managed) {
                            string js = "javascript:changePerspectiveAndOpenDetailView('Resource', '" + TALTANORUtility.GuidToString(sourceTargetId) + "','" + TALTANORUtility.GuidToString(sourceTargetId) + "', true, { 'parameters': { 'action': 'show', 'id':'" + TALTANORUtility.GuidToString(sourceTargetId) + "'}});";
                            sourceCell = TALTANORTableCell.CreateLinkCell(sourceTargetInfo, js);
                        } else {
                            sourceCell = TALTANORTableCell.CreateTextCell(sourceTargetInfo);
                        }
    					break;
                    case ElementType.DiskArray:
                        IStorageManager storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
                        DiskArrayDetail diskArray = storageManager.GetDiskArrayDetail(sourceTargetId);
                        if (diskArray != null && diskArray.ManagedStatus == ManagedStatus.Managed)
                        {
                            string js = "javascript:changePerspectiveAndOpenDetailView('Resource', '" + TALTANORUtility.GuidToString(sourceTargetId) + "','" + TALTANORUtility.GuidToString(sourceTargetId) + "', true, { 'parameters': { 'action': 'show', 'id':'" + TALTANORUtility.GuidToString(sourceTargetId) + "'}});";
                            sourceCell = TALTANORTableCell.CreateLinkCell(sourceTargetInfo, js);
                        }
                        else
                        {
                            sourceCell = TALTANORTableCell.CreateTextCell(sourceTargetInfo);
                        }
                        break;
                    case ElementType.DiskVolume:
                        IStorageManager volumeManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
                        DiskVolume volume = volumeManager.QueryDiskVolume(sourceTargetId);
                        if (volume != null && volume.ManagedStatus == ManagedStatus.Managed)
                        {
                            Guid diskArrayId = volume.DiskArrayId;
                            // The volume link also passes the owning disk array id and the element
                            // type name, so the client function can tell a volume from a pool.
                            string js = "javascript:linkToDiskVolumeStoragePoolPage('" + TALTANORUtility.GuidToString(sourceTargetId) + "','" + strResourcePerspective + "','" + TALTANORUtility.GuidToString(diskArrayId) + "','" + sourceTargetType.ToString() + "');";
                            sourceCell = TALTANORTableCell.CreateLinkCell(sourceTargetInfo, js);
                        }
                        else
                        {
                            sourceCell = TALTANORTableCell.CreateTextCell(sourceTargetInfo);
                        }
                        break;
                    case ElementType.StoragePool:
                        IStorageManager poolStorageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
                        StoragePool pool = poolStorageManager.GetStoragePoolForResource(sourceTargetId);
                        // The pool has no managed status of its own, so the pool's disk array is
                        // loaded to decide whether the pool is linkable.
                        if (pool != null)
                        {
                            DiskArrayDetail poolDiskArray = poolStorageManager.GetDiskArrayDetail(pool.DiskArrayId);
                            if (poolDiskArray != null && poolDiskArray.ManagedStatus == ManagedStatus.Managed)
                            {
                                Guid diskArrayId = Guid.Empty;
                                string js = "javascript:linkToDiskVolumeStoragePoolPage('" + TALTANORUtility.GuidToString(sourceTargetId) + "','" + strResourcePerspective + "','" + TALTANORUtility.GuidToString(diskArrayId) + "','" + sourceTargetType.ToString() + "');";
                                sourceCell = TALTANORTableCell.CreateLinkCell(sourceTargetInfo, js);
                            }
                            else
                            {
                                sourceCell = TALTANORTableCell.CreateTextCell(sourceTargetInfo);
                            }

                        }
                        else
                        {
                            sourceCell = TALTANORTableCell.CreateTextCell(sourceTargetInfo);
                        }
                        break;
                    // Any other element type with a target id is shown as plain text.
                    default:
                        sourceCell = TALTANORTableCell.CreateTextCell(sourceTargetInfo);
                        break;
                }
            }
            return sourceCell;
        }
    }

    /// <summary>
    /// Builds the five-column job table. A null array leaves the model without rows, and the view
    /// is still returned so the client always gets a "joblist" entry.
    /// </summary>
    private TALTANORTableView InitJobListTable(EventAction[] jobs)
    {
        TALTANORTableView view = new TALTANORTableView();
        JobListTableModel model = new JobListTableModel(5);
        if (jobs != null)
        {
            model.SetObjects(jobs, setJobRowId(jobs));
        }
        view = TALTANORUtility.CreateTALTANORTableView(model);
        return view;
    }
    /// <summary>
    /// Row ids are the job numbers, in the same order as the jobs; a null input gives null.
    /// </summary>
    private static string[] setJobRowId(EventAction[] jobs)
    {
        string[] rowIds = null;
        if (jobs != null)
        {
            rowIds = new string[jobs.Length];
            for (int i = 0; i < jobs.Length; i++)
            {
                rowIds[i] = jobs[i].JobNumber;
            }
        }
        return rowIds;
    }

    /// <summary>
    /// Columns are: 0 job number, 1 start date, 2 end date, 3 localized status, 4 summary.
    /// </summary>
    class JobListTableModel : TALTANORTableModel
    {
        public JobListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            EventAction eventAction = obj as EventAction;

            TALTANORTableCell cell = new TALTANORTableCell();

            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(eventAction.JobNumber);
                    cell.SetSortValue(eventAction.JobNumber);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateDateTimeCell(eventAction.StartDate);
                    // Date columns sort by Ticks, so ordering is chronological rather than by the
                    // formatted text.
                    cell.SetSortValue(eventAction.StartDate.Ticks);
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateDateTimeCell(eventAction.EndDate);
                    // Jobs that are unknown, not started, running or cancelled show a blank end
                    // date. Their sort value is still the EndDate ticks, so they sort by that
                    // value even though nothing is displayed.
                    if (eventAction.ActionStatus.Equals(EventActionStatus.Unknown)
                        || eventAction.ActionStatus.Equals(EventActionStatus.BeforeStart)
                        || eventAction.ActionStatus.Equals(EventActionStatus.InProcess)
                        || eventAction.ActionStatus.Equals(EventActionStatus.Cancel))
                    {
                        cell.text = string.Empty;
                    }
                    cell.SetSortValue(eventAction.EndDate.Ticks);
                    break;
                case 3:
                    cell = TALTANORTableCell.CreateTextCell(JobLogUtility.GetGlobalizedActionStatus(eventAction));
                    // Status sorts by its localized text, so the order follows the display
                    // language.
                    cell.SetSortValue(cell.text);
                    cell.css = "breakword";
                    break;
                case 4:
                    // The summary column gets no sort value.
                    cell = TALTANORTableCell.CreateTextCell(JobLogUtility.GetSummaryText(eventAction));
                    cell.css = "breakword";
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// Builds the four-column log table paged at maxRow. It attaches a row sorter and sorts on
    /// column 0, the entry-date ticks, with the flag false. The finished view is then saved through
    /// the utility under "loglisttable".
    /// </summary>
    private TALTANORTableView InitLogListTable(ManagementLogHistory[] logs, int maxRow)
    {
        TALTANORTableView view = new TALTANORTableView();
        LogListTableModel model = new LogListTableModel(4);
        if (logs != null)
        {
            model.SetObjects(logs, setLogRowId(logs));
        }
        view = TALTANORUtility.CreateTALTANORTableView(model, maxRow);
        TALTANORTableModel viewSortModel = view.tableModel;
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(viewSortModel);
        viewSortModel.SetSorter(sorter);
        // The sort runs after the view is created so it applies to the model the view actually
        // holds.
        viewSortModel.Sort(0, false);

        TALTANORUtility.SaveDetailTableView(view, "loglisttable");

        return view;
    }

    /// <summary>
    /// Log row ids are each log's Identifier as a string, in array order; a null input gives null.
    /// </summary>
    private static string[] setLogRowId(ManagementLogHistory[] logs)
    {
        string[] rowIds = null;
        if (logs != null)
        {
            rowIds = new string[logs.Length];
            for (int i = 0; i < logs.Length; i++)
            {
                rowIds[i] = logs[i].Identifier.ToString();
            }
        }

        return rowIds;
    }
    /// <summary>
    /// Columns are: 0 entry date, 1 localized level, 2 job number, 3 message.
    /// </summary>
    class LogListTableModel : TALTANORTableModel
    {
        public LogListTableModel(int columnCount)
            : base(columnCount)
        {
        }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            ManagementLogHistory log = obj as ManagementLogHistory;

            TALTANORTableCell cell = new TALTANORTableCell();

            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateDateTimeCell(log.EntryDate);
                    cell.SetSortValue(log.EntryDate.Ticks);
                    break;
                case 1:
                    // Columns 1 and 2 set text and type on the plain cell directly instead of
                    // using a factory method.
                    cell.text = JobLogUtility.GetGlobalizedLogLevel(log);
                    cell.SetSortValue(cell.text);
                    cell.type = "text";
                    break;
                case 2:
                    // A null or empty job number becomes "", so the cell text and sort value are
                    // never null.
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
                case 3:
                    cell = TALTANORTableCell.CreateTextCell(log.Message);
                    cell.css = "breakword";
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// Lists every log level returned by JobLogUtility, sorted, and marks only the one equal to
    /// defaultLevel as selected.
    /// </summary>
    private TALTANORMenu CreateLogLevelComboBox(EventHistoryLevel defaultLevel)
    {
        TALTANORMenu select = new TALTANORMenu();
        select.id = "loglevelcombobox";
        select.name = "loglevelcombobox";
        Array levels = JobLogUtility.GetLogLevels();
        // Array.Sort on enum values orders them by their underlying numbers, so the menu runs from
        // the lowest level value to the highest.
        Array.Sort(levels);
        if (levels != null)
        {
            for (int i = 0; i < levels.Length; i++)
            {
                EventHistoryLevel level = (EventHistoryLevel)levels.GetValue(i);
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = JobLogUtility.GetGlobalizedLogLevel(level);
                // The action is the level's integer value, which is the form the log handlers
                // parse back with int.Parse. For example, a level with value 2 gives action "2"
                // and id "level2".
                item.action = ((int)level).ToString();
                item.id = "level" + item.action;
                if (defaultLevel == level)
                {
                    item.selected = true;
                }
                else
                {
                    item.selected = false;
                }
                select.Add(item);
            }
        }
        return select;
    }

    /// <summary>
    /// Builds the job filter menu with the items default (preselected), alljobs and selectedjobs.
    /// Their ids become leveldefault, levelalljobs and levelselectedjobs.
    /// </summary>
    private TALTANORMenu CreateJobListComboBox()
    {
        TALTANORMenu select = new TALTANORMenu();
        select.id = "joblistcombobox";
        select.name = "joblistcombobox";
        string showDefaultString = (string)GetLocalResourceObject("Text_ShowDefault");
        string showAll = (string)GetLocalResourceObject("Text_ShowAllJobs");
        string showSelected = (string)GetLocalResourceObject("Text_ShowTheSelectedJobs");
        // If either the all-jobs or the selected-jobs resource string is missing, the menu is
        // returned with no items; a missing default string alone only leaves that item's name
        // null.
        if (showAll != null && showSelected != null)
        {
            TALTANORMenuItem defaultItem = new TALTANORMenuItem();
            defaultItem.name = showDefaultString;
            defaultItem.action = "default";
            defaultItem.id = "level" + defaultItem.action;
            defaultItem.selected = true;
            select.Add(defaultItem);

            TALTANORMenuItem allItem = new TALTANORMenuItem();
            allItem.name = showAll;
            allItem.action = "alljobs";
            allItem.id = "level" + allItem.action;
            select.Add(allItem);

            TALTANORMenuItem selectedItem = new TALTANORMenuItem();
            selectedItem.name = showSelected;
            selectedItem.action = "selectedjobs";
            selectedItem.id = "level" + selectedItem.action;
            select.Add(selectedItem);
        }
        return select;
    }

    /// <summary>
    /// Shows only the jobs whose numbers appear in Request["jobid"], together with logs for those
    /// job numbers at Request["level"]. Both "jobid" and "level" are required, because int.Parse
    /// throws on a missing or non-numeric value.
    /// </summary>
    private void ShowSelectedJobs(Hashtable serializerData)
    {
        string id = Request["id"];

        List<EventAction> actionsList = new List<EventAction>();

        string[] jobId = TALTANORUtility.StringSplit(Request["jobid"]);

        IJobLogManager jobLogManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        Guid eventHistoryId = jobLogManager.GetEventHistoryByEventNumber(id).Identifier;

        EventAction[] actions = jobLogManager.EnumerateEventActionByEventHistoryId(eventHistoryId);
        // Each action is added at most once, even when a job number is repeated, because the inner
        // loop breaks on the first match. Actions keep the manager's order, not the request's.
        foreach (EventAction action in actions)
        {
            foreach (string job in jobId)
            {
                if (action.JobNumber.Equals(job))
                {
                    actionsList.Add(action);
                    break;
                }
            }
        }

        EventAction[] newActions = actionsList.ToArray();

        // Each requested job number becomes a (major, minor) pair: "12-3" gives (12, 3) and "12"
        // gives (12, 0). A value with more than one dash matches neither branch and leaves the
        // default (0, 0) in its slot.
        KeyValuePair<int, int>[] jobIds = new KeyValuePair<int, int>[jobId.Length];
        for (int i = 0; i < jobId.Length; i++)
        {
            if (jobId[i].Split('-').Length == 2)
            {
                jobIds[i] = new KeyValuePair<int, int>(int.Parse(jobId[i].Split('-')[0]), int.Parse(jobId[i].Split('-')[1]));
            }
            else if (jobId[i].Split('-').Length == 1)
            {
                jobIds[i] = new KeyValuePair<int, int>(int.Parse(jobId[i]), 0);
            }
        }

        // The log query uses the requested numbers themselves, so a number that matched no job can
        // still return logs.
        ManagementLogHistory[] logs = jobLogManager.EnumerateLogHistoryByJobNumber((EventHistoryLevel)int.Parse(Request["level"]), jobIds);
        serializerData.Add("joblist", InitJobListTable(newActions));
        serializerData.Add("loglist", InitLogListTable(logs, TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Monitor", "EventDetail.PageSizes")));
        this.Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Resets the filter to every job of the event and its logs at Request["level"], which must
    /// parse as an integer.
    /// </summary>
    private void ShowAllJobs(Hashtable serializerData)
    {
        string id = Request["id"];
        IJobLogManager jobLogManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        Guid eventHistoryId = jobLogManager.GetEventHistoryByEventNumber(id).Identifier;
        EventAction[] jobs = jobLogManager.EnumerateEventActionByEventHistoryId(eventHistoryId);
        serializerData.Add("joblist", InitJobListTable(jobs));
        ManagementLogHistory[] logs = jobLogManager.EnumerateLogHistoryByEventNumber((EventHistoryLevel)int.Parse(Request["level"]), id);
        serializerData.Add("loglist", InitLogListTable(logs, TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Monitor", "EventDetail.PageSizes")));
        this.Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Refreshes only the log list at the given level. jobSelected=all queries the whole event, and
    /// any other value parses Request["jobNumber"] into (major, minor) pairs the same way as
    /// ShowSelectedJobs.
    /// </summary>
    private void ShowLogsByLevel(string level, Hashtable serializerData)
    {
        string id = Request["id"];
        ManagementLogHistory[] logs = null;
        IJobLogManager jobLogManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;

        if ("all".Equals(Request["jobSelected"]))
        {
            logs = jobLogManager.EnumerateLogHistoryByEventNumber((EventHistoryLevel)int.Parse(level), id);
        }
        else
        {
            string[] jobId = TALTANORUtility.StringSplit(Request["jobNumber"]);
            KeyValuePair<int, int>[] jobIds = new KeyValuePair<int, int>[jobId.Length];
            for (int i = 0; i < jobId.Length; i++)
            {
                // "7-1" gives (7, 1), "7" gives (7, 0), and a value with more than one dash stays
                // (0, 0).
                if (jobId[i].Split('-').Length == 2)
                {
                    jobIds[i] = new KeyValuePair<int, int>(int.Parse(jobId[i].Split('-')[0]), int.Parse(jobId[i].Split('-')[1]));
                }
                else if (jobId[i].Split('-').Length == 1)
                {
                    jobIds[i] = new KeyValuePair<int, int>(int.Parse(jobId[i]), 0);
                }
            }

            logs = jobLogManager.EnumerateLogHistoryByJobNumber((EventHistoryLevel)int.Parse(level), jobIds);
        }
        serializerData.Add("loglist", InitLogListTable(logs, TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Monitor", "EventDetail.PageSizes")));
        this.Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Rebuilds the base table, job list and log list for the current filter and level. The
    /// response has no breadcrumb or combo boxes, so the client keeps its existing ones.
    /// </summary>
    private void UpdateTheEvent(string level, Hashtable serializerData)
    {
        string id = Request["id"];
        IJobLogManager jobLogManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        Guid eventHistoryId = jobLogManager.GetEventHistoryByEventNumber(id).Identifier;
        
        serializerData.Add("baseinformationtable", InitBaseInfoTable(GetEventHistory(id)));
        
        List<EventAction> actionList = new List<EventAction>();
        EventAction[] jobs = jobLogManager.EnumerateEventActionByEventHistoryId(eventHistoryId);

        // Both operands are strings, so == compares their contents.
        if ("all" == Request["jobSelected"])
        {
            for(int i = 0 ; i < jobs.Length; i++) {
                actionList.Add(jobs[i]);
            }
        }
        else
        {
            // Only jobs that belong to this event and appear in the request are kept, each once.
            string[] jobId = TALTANORUtility.StringSplit(Request["jobNumber"]);
            for(int i = 0; i < jobs.Length; i++) {
                for (int j = 0; j < jobId.Length; j++)
                {
                    if (jobId[j].Equals(jobs[i].JobNumber))
                    {
                        actionList.Add(jobs[i]);
                        break;
                    }
                }
            }
        }

        EventAction[] actions = actionList.ToArray();
        serializerData.Add("joblist", InitJobListTable(actions));
        
        ManagementLogHistory[] logs = null;
        if ("all".Equals(Request["jobSelected"]))
        {
            logs = jobLogManager.EnumerateLogHistoryByEventNumber((EventHistoryLevel)int.Parse(level), id);
        }
        else
        {
            // Pairs are built from the matched jobs' own numbers rather than from the request, so
            // numbers that belong to no job of the event are dropped before the log query. For
            // example, a request of "5-2,9" where only 5-2 exists gives one pair, (5, 2).
            KeyValuePair<int, int>[] jobIds = new KeyValuePair<int, int>[actions.Length];
            for (int i = 0; i < actions.Length; i++)
            {
                if (actions[i].JobNumber.Split('-').Length == 2)
                {
                    jobIds[i] = new KeyValuePair<int, int>(int.Parse(actions[i].JobNumber.Split('-')[0]), int.Parse(actions[i].JobNumber.Split('-')[1]));
                }
                else if (actions[i].JobNumber.Split('-').Length == 1)
                {
                    jobIds[i] = new KeyValuePair<int, int>(int.Parse(actions[i].JobNumber), 0);
                }
            }

            logs = jobLogManager.EnumerateLogHistoryByJobNumber((EventHistoryLevel)int.Parse(level), jobIds);
        }
        serializerData.Add("loglist", InitLogListTable(logs, TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Monitor", "EventDetail.PageSizes")));
        serializerData.Add("eventId", id);
        this.Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }
    /// <summary>
    /// Sets the event's confirmed flag from Request["isRead"] and echoes that raw value back under
    /// "eventConfirmed".
    /// </summary>
    private void SetConfirmStatus(Hashtable serializerData)
    {
        string id = Request["id"];
        KeyValuePair<Guid, bool>[] pairs = new KeyValuePair<Guid, bool>[1];
        IJobLogManager jobLogManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        EventHistory history = jobLogManager.GetEventHistoryByEventNumber(id);
        // Only the exact string "True" confirms; "true", empty or missing all clear the flag.
        if ("True" == Request["isRead"])
        {
            pairs[0] = new KeyValuePair<Guid, bool>(history.Identifier, true);          
        }
        else
        {
            pairs[0] = new KeyValuePair<Guid, bool>(history.Identifier, false);           
        }
       jobLogManager.UpdateEventConfirmed(pairs);
       serializerData.Add("eventConfirmed", Request["isRead"]);
        this.Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Returns a new array sorted with CompareEvent and leaves the input array in its original
    /// order.
    /// </summary>
    private EventHistory[] SortEventArray(EventHistory[] eventArray, int sortCol, bool sortDescending)
    {
        List<EventHistory> sortList = new List<EventHistory>();

        int i;
        for (i = 0; i < eventArray.Length; i++)
        {
            sortList.Add(eventArray[i]);
        }

        // The comparer's flag is passed negated, so sortDescending=false gives CompareEvent true
        // and a positive code. For example, column 3 with sortDescending=false sorts by AcceptDate
        // ascending.
        sortList.Sort(new CompareEvent(sortCol, !sortDescending));

        EventHistory[] newEventArray = sortList.ToArray();

        return newEventArray;
    }

    /// <summary>
    /// Compares two events by a column code from 1 to 6. A positive code compares event1 to event2
    /// and a negative code compares them the other way round.
    /// </summary>
    public class CompareEvent : IComparer<EventHistory>
    {
        int sortCol;
        bool sortDescending = true;
        public CompareEvent(int sortCol, bool sortDescending)
        {
            this.sortCol = sortCol;
            this.sortDescending = sortDescending;
        }

        public int Compare(EventHistory event1, EventHistory event2)
        {
            // The signed code joins column and direction: a true flag keeps sortCol as is and a
            // false flag negates it, so column 2 with false becomes -2.
            int sort = 0;
            if (sortDescending)
            {
                sort = sortCol;
            }
            else
            {
                sort = sortCol * -1;
            }
            string value1 = "yes";
            string value2 = "yes";
            
            switch (sort)
            {
                // Column 1 compares only whether a job number exists. "no" sorts before "yes", so
                // code 1 puts events without a job first and -1 puts them last.
                case 1:
                    value1 = "yes";
                    if (string.IsNullOrEmpty(event1.JobNumber))
                    {
                        value1 = "no";
                    }
                    value2 = "yes";
                    if (string.IsNullOrEmpty(event2.JobNumber))
                    {
                        value2 = "no";
                    }
                    return value1.CompareTo(value2);
                case -1:
                    value1 = "yes";
                    if (string.IsNullOrEmpty(event1.JobNumber))
                    {
                        value1 = "no";
                    }
                    value2 = "yes";
                    if (string.IsNullOrEmpty(event2.JobNumber))
                    {
                        value2 = "no";
                    }
                    return value2.CompareTo(value1);
                case 2:
                    // Columns 2 to 6 compare event number, accept date, situation, provider id and
                    // target information; the string columns call CompareTo on event1's value.
                    return event1.EventNumber.CompareTo(event2.EventNumber);
                case -2:
                    return event2.EventNumber.CompareTo(event1.EventNumber);
                case 3:
                    DateTime dateTime1 = event1.AcceptDate;
                    return dateTime1.CompareTo(event2.AcceptDate);
                case -3:
                    return event2.AcceptDate.CompareTo(event1.AcceptDate);
                case 4:
                    return event1.Situation.CompareTo(event2.Situation);
                case -4:
                    return event2.Situation.CompareTo(event1.Situation);
                case 5:
                    return event1.ProviderId.CompareTo(event2.ProviderId);
                case -5:
                    return event2.ProviderId.CompareTo(event1.ProviderId);
                case 6:
                    return event1.TargetInformation.CompareTo(event2.TargetInformation);
                case -6:
                    return event2.TargetInformation.CompareTo(event1.TargetInformation);
                // Any other code, including 0, makes all events compare equal.
                default:
                    return 0;
            }
        }
    }
}
