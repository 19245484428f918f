/*
 * Answers the job list page's AJAX requests with JSON. Page_Load picks a handler from the action
 * and frompage request values. Requests from the machine page go to CreateJobListTable, which
 * reads one page of a machine's job history around a base job id. Other requests go to ShowJobList
 * for the default list or to FilterAndShowJobList for a date and category search. Each handler
 * sorts the jobs by accept date, builds a seven-column table through CreateJobListTableView,
 * CreateJobRow and CreateActionRow, and writes one JSON object to the response. ShowJobList and
 * FilterAndShowJobList share paging state in the session: the first and last job shown, whether
 * any were shown, and whether the connector reported a fault.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Business;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using log4net;

public partial class Monitor_Action_JobListAction : TALTANORPage
{
    #region referenced Properties
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    #endregion referenced Properties

    private static ILog logger = LogManager.GetLogger(typeof(Monitor_Action_JobListAction).Name);


    /// <summary>
    /// An absent or unknown action writes nothing to the response.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable data = new Hashtable();
        string action = Request["action"];
        if (action != null)
        {
            switch (action)
            {
                case "show":
                    if ("machine".Equals(Request["frompage"]))
                    {
                        // Only the machine view of show gets a node path, built with the job text
                        // and a no-op javascript link as extra arguments.
                        data.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], Resources.Messages.Text_Job, "javascript:void(0);"));
                        CreateJobListTable(data);
                    }
                    else
                    {
                        ShowJobList(data);    
                    }
                    break;
                case "search":
                    if ("machine".Equals(Request["frompage"]))
                    {
                        CreateJobListTable(data);
                    }
                    else
                    {
                        FilterAndShowJobList(data);
                    }                    
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Reads one page of a machine's job history relative to the job in baseId, and reports the ids
    /// at both ends of the page so the client can ask for the next page in either direction. period
    /// and baseId are read only when both are present. Then period -1 sets fromMe false and any
    /// other value sets it true. Without them the call starts from Guid.Empty with period 1 and
    /// fromMe false.
    /// </summary>
    private void CreateJobListTable(Hashtable serializerData)
    {
        Guid machineId = TALTANORUtility.StringToGuid(Request["id"]);
        int period = 1;
        Guid baseId = Guid.Empty;
        bool fromMe = false;
        if (!string.IsNullOrEmpty(Request["period"]) && !string.IsNullOrEmpty(Request["baseId"]))
        {
            period = Convert.ToInt32(Request["period"]);
            baseId = TALTANORUtility.StringToGuid(Request["baseId"]);
            if (period == -1)
            {
                fromMe = false;
            }
            else
            {
                fromMe = true;
            }
        }

        IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        JobDetail[] jobs = null;
        try
        {
            jobs = manager.EnumerateJobHistoryByModel(machineId, null, ElementType.Machine, baseId, fromMe, 20);
        }
        catch (TALTANORException taltanorEx)
        {
            // This reads InnerException.Message, so an TALTANORException with no inner exception throws
            // a NullReferenceException here, and the finally block still runs after it.
            serializerData.Add("faulterror", taltanorEx.InnerException.Message);
            
        }
        finally
        {
        
            // This runs in finally, so the JSON reply also goes out after a caught fault, with
            // faulterror beside an empty table.
            if (jobs != null && jobs.Length > 0)
            {
                Array.Sort(jobs, TALTANORComparison.CompareJobDetailByAcceptDate);
                // After the sort, the first and last elements give the ids for the next request;
                // "N" formats each one as 32 hex digits without hyphens.
                serializerData.Add("baseNextId", jobs[0].Identifier.ToString("N"));
                serializerData.Add("baseLastId", jobs[jobs.Length - 1].Identifier.ToString("N"));                        
            }
            else
            {
                // With no jobs the two keys hold booleans instead of ids: period -1 gives
                // baseNextId true and baseLastId false, and any other period gives the reverse.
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
            // jobs may still be null here; CreateJobListTableView then returns a table with no
            // rows.
            TALTANORTableView tableView = CreateJobListTableView(jobs);
            serializerData.Add("joblist", tableView);
        
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
        }
    }
    
    /// <summary>
    /// Builds the initial list from GetDefaultJobList and seeds the session paging state that
    /// FilterAndShowJobList reads on the next search; initSearchDateTime hands the client the
    /// current UTC time.
    /// </summary>
    private void ShowJobList(Hashtable serializerData)
    {
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
        serializerData.Add("initSearchDateTime", DateTime.UtcNow);

        // Starts as an empty array so the sort, the table and the session update below still work
        // when the call throws.
        JobDetail[] jobs = new JobDetail[0];
        try
        {
            jobs = GetDefaultJobList();
        }
        catch (TALTANORException taltanorEx)
        {
            // The connector answers "no more data" while the history holds no job: an empty list,
            // with the fault as the search reports it.
            serializerData.Add("faulterror", taltanorEx.InnerException.Message);
        }

        Array.Sort(jobs, TALTANORComparison.CompareJobDetailByAcceptDate);

        TALTANORTableView tableView = CreateJobListTableView(jobs);
        serializerData.Add("joblist", tableView);

        if (jobs != null && jobs.Length > 0)
        {
            // The first and last sorted jobs become the anchors for the next page request with
            // period 1 or -1.
            Session["newestjob"] = jobs[0];
            Session["oldestjob"] = jobs[jobs.Length - 1];
            Session["hasjobs"] = "yes";
        }
        else
        {
            Session["hasjobs"] = "no";
        }

        // Reset so the next paged search continues from the stored anchors.
        Session["nomoredata"] = "no";

        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Searches jobs from a start date over a span of days, filtered by three event categories.
    /// period chooses the mode: 1 or -1 pages forward or back from the last result, and any other
    /// value runs a fresh search of daysPerPage days back from the start date. A date error, a
    /// connector fault or a result each ends in a single JSON write.
    /// </summary>
    private void FilterAndShowJobList(Hashtable serializerData)
    {
        string baseDateStr = Request["startdatetime"];
        // Convert.ToInt32 turns a missing value into 0, which takes the fresh-search branch.
        int pages = Convert.ToInt32(Request["period"]);
        int daysPerPage = Convert.ToInt32(Request["beforedate"]);
        // Any non-empty value turns a category on as "ON"; a missing or empty value passes an
        // empty string.
        string userEvent = string.IsNullOrEmpty(Request["userevent"]) ? "" : "ON";
        string policyEvent = string.IsNullOrEmpty(Request["policyevent"]) ? "" : "ON";
        string systemEvent = string.IsNullOrEmpty(Request["systemevent"]) ? "" : "ON";

        Dictionary<string, string> eventCategories = new Dictionary<string, string>();
        eventCategories.Add("UserEvent", userEvent);
        eventCategories.Add("PolicyEvent", policyEvent);
        eventCategories.Add("SystemEvent", systemEvent);

        DateTime baseDate = DateTime.MinValue;
        
        // Each bad date ends the request with a dateerror code, Format or Argument, and no table.
        try
        {
            baseDate = TALTANORUtility.ConvertJSDateValueToUTCDateTime(baseDateStr);
        }
        catch (FormatException fex)
        {
            logger.Error("The format of start date is incorrect", fex);
            serializerData.Add("dateerror", "Format");
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
            return;
        }
        catch (ArgumentException aex)
        {
            logger.Error("The start date is incorrect", aex);
            serializerData.Add("dateerror", "Argument");
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
            return; 
        }
        
        // save the value of base start datetime
        DateTime startDateStore = baseDate;

        IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        JobDetail[] jobs = null;
        JobDetail baseJob = null;
        Guid baseJobId = Guid.Empty;
        DateTime lastjobDate = DateTime.MinValue;

        // In paging mode the span is pages * daysPerPage, so with daysPerPage 7 a forward page
        // asks for 7 and a backward page for -7.
        if (pages == 1 || pages == -1)
        {
            string hasJobs = Session["hasjobs"] as string;
            string noMoreData = Session["nomoredata"] as string;
            // The stored anchor replaces the typed start date only while the last reply had jobs
            // and no fault; otherwise the search restarts from the start date with no base job.
            if ("yes".Equals(hasJobs) && "no".Equals(noMoreData))
            {
               // Going back (-1) continues from the oldest job shown, and going forward (1) from
               // the newest.
               baseJob = pages < 0 ? Session["oldestjob"] as JobDetail : Session["newestjob"] as JobDetail;
               if (baseJob != null)
               {
                   baseJobId = baseJob.Identifier;
                   baseDate = baseJob.AcceptDate;
               }
            }
            
            try
            {
                jobs = manager.EnumerateJobDetail(baseJobId, baseDate, (pages * daysPerPage), eventCategories);
            }
            catch (TALTANORException taltanorEx)
            {
                // On a fault the reply still carries a boundary date. With no jobs shown it is the
                // start date moved by the span, for example start plus -1 * 7 days; otherwise it
                // is the oldest shown job's accept date. The session anchors are kept, and
                // nomoredata "yes" makes the next page start again from the typed date.
                lastjobDate = "no".Equals(hasJobs) ? startDateStore.AddDays(pages * daysPerPage) : (Session["oldestjob"] as JobDetail).AcceptDate;
                serializerData.Add("lastjobacceptdate", DateTime.SpecifyKind(lastjobDate, DateTimeKind.Utc));
                serializerData.Add("faulterror", taltanorEx.InnerException.Message);
                Session["nomoredata"] = "yes";
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            }
            
            if (jobs != null && jobs.Length > 0)
            {
                // With results, the boundary is the last element for a forward page and the first
                // for a backward one, taken before the sort below.
                lastjobDate = pages > 0 ? jobs[jobs.Length - 1].AcceptDate : jobs[0].AcceptDate;
            }
            else
            {
                // Going back with no results after a page with jobs keeps the anchor date;
                // otherwise the boundary moves by the whole span, so a start date with 1 * 7 days
                // gives a date one week later.
                if ("yes".Equals(hasJobs) && pages == -1)
                {
                    lastjobDate = baseDate;
                }
                else
                {
                    lastjobDate = baseDate.AddDays(pages * daysPerPage);
                }
            }
            // SpecifyKind only marks the value as UTC and leaves its ticks unchanged.
            serializerData.Add("lastjobacceptdate", DateTime.SpecifyKind(lastjobDate, DateTimeKind.Utc));
        }
        else
        {
            try
            {
                // A fresh search goes back by daysPerPage from the start date, ignores the session
                // anchors and sends no lastjobacceptdate.
                jobs = manager.EnumerateJobDetail(Guid.Empty, baseDate, (-1 * daysPerPage), eventCategories);
            }
            catch (TALTANORException taltanorEx)
            {
                serializerData.Add("faulterror", taltanorEx.InnerException.Message);
                Session["nomoredata"] = "yes";
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                return;
            }
        }

        Array.Sort(jobs, TALTANORComparison.CompareJobDetailByAcceptDate);
        
        TALTANORTableView tableView = CreateJobListTableView(jobs);
        serializerData.Add("joblist", tableView);

        // Stores this page's ends as the anchors for the next 1 or -1 request; an empty page sets
        // hasjobs to "no", so the next page starts from the typed date.
        if (jobs != null && jobs.Length > 0)
        {
            Session["newestjob"] = jobs[0];
            Session["oldestjob"] = jobs[jobs.Length - 1];
            Session["hasjobs"] = "yes";
        }
        else
        {
            Session["hasjobs"] = "no";
        }

        Session["nomoredata"] = "no";

        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Lists jobs of all three categories, counted back from DateTime.MaxValue with no base job,
    /// over the number of days set in the Monitor configuration. -1 is passed as the default value,
    /// the same negative sign the fresh search uses for going back.
    /// </summary>
    private JobDetail[] GetDefaultJobList()
    {
        int days = CustomConfigManager.Instance.GetIntValue(
                "Monitor",
                "JobHistory.JobList.DefaultJobDays",
                -1);

        Dictionary<string, string> eventCategories = new Dictionary<string, string>();
        eventCategories.Add("UserEvent", "ON");
        eventCategories.Add("PolicyEvent", "ON");
        eventCategories.Add("SystemEvent", "ON");

        IJobLogManager manager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        return manager.EnumerateJobDetail(Guid.Empty, DateTime.MaxValue, days, eventCategories);
    }

    #region Table Config
    /// <summary>
    /// Builds a seven-column table. A null or empty array yields a table with no rows, and null
    /// elements are skipped.
    /// </summary>
    private TALTANORTableView CreateJobListTableView(JobDetail[] jobs)
    {
        TALTANORTableView jobsListTableView = null;
        JobListTableModel tableModel = new JobListTableModel(this, 7);

        if (jobs != null && jobs.Length > 0)
        {
            for (int i = 0; i < jobs.Length; i++)
            {
                if (jobs[i] != null)
                {
                    CreateJobRow(jobs[i], tableModel);
                }
            }
        }

        jobsListTableView = TALTANORUtility.CreateTALTANORTableView(tableModel);
        return jobsListTableView;
    }

    /// <summary>
    /// Adds the job as one row keyed by its job number, with one child row per non-null event
    /// action; a job without actions gets an empty child array.
    /// </summary>
    private void CreateJobRow(JobDetail job, JobListTableModel model)
    {
        if (null == job)
        {
            return;
        } 

        EventActionCollection actionList = job.EventActionList;
        List<TALTANORTableRow> actionsRow = new List<TALTANORTableRow>();
        if (actionList != null && actionList.Count > 0)
        {
            foreach (EventAction action in actionList)
            {
                if (action != null)
                {
                    TALTANORTableRow actionRow = CreateActionRow(action);
                    actionsRow.Add(actionRow);
                }
            }
        }

        model.AddRow(job, job.JobNumber, false, actionsRow.ToArray());
    }

    /// <summary>
    /// Builds an action's sub-row in the same seven-column layout as a job row: job number, start,
    /// end, status, event link, an empty sixth cell and the summary text.
    /// </summary>
    private TALTANORTableRow CreateActionRow(EventAction action)
    {
        TALTANORTableCell cell1 = TALTANORTableCell.CreateTextCell(action.JobNumber);
        TALTANORTableCell cell2 = TALTANORTableCell.CreateDateTimeCell(action.StartDate);
        TALTANORTableCell cell3 = TALTANORTableCell.CreateDateTimeCell(action.EndDate);
        // These statuses have no finished time, so the end cell is left blank.
        if (action.ActionStatus.Equals(EventActionStatus.Unknown)
            || action.ActionStatus.Equals(EventActionStatus.BeforeStart)
            || action.ActionStatus.Equals(EventActionStatus.InProcess)
            || action.ActionStatus.Equals(EventActionStatus.Cancel))
        {
            cell3.text = string.Empty;
        }

        string globalizedActionStatus = JobLogUtility.GetGlobalizedActionStatus(action);
        TALTANORTableCell cell4 = TALTANORTableCell.CreateTextCell(globalizedActionStatus);
        TALTANORTableCell cell5 = new TALTANORTableCell();
        cell5.text = action.EventNumber;
        cell5.SetSortValue(action.EventNumber);
        cell5.type = "link";
        // On a failed detail load, the machine-page link reopens the job list with this tree node
        // id, and both links pass it as parentId.
        string parentId = (string)Session["selectedTreeNodeId"];
        string url, actionUrl;
        if ("machine".Equals(HttpContext.Current.Request["frompage"]))
        {
            url = "Monitor/JobList.aspx";
            actionUrl = "Monitor/Action/JobListAction.aspx";
            cell5.href = "javascript:openSettingPageForErrorDialog('Monitor/EventDetail.aspx','Monitor/Action/EventDetailAction.aspx',{onDataFailure:function(){ openSettingView('" + url + "','" + actionUrl + "', {parameters: {action:'show', id:'" + parentId + "', frompage:'" + HttpContext.Current.Request["frompage"] + "'},actionParameters: {action:'show', id:'" + parentId + "', frompage:'" + HttpContext.Current.Request["frompage"] + "'}});} ,parameters:{'action':'show','id':'" + action.EventNumber + "',from:'joblist','frompage':'" + HttpContext.Current.Request["frompage"] + "'},actionParameters:{'action':'show','id':'" + action.EventNumber + "','parentId':'" + parentId + "','from':'joblist','frompage':'" + HttpContext.Current.Request["frompage"] + "'}})";
        }
        else
        {
            cell5.href = "javascript:openSettingPageForErrorDialog('Monitor/EventDetail.aspx','Monitor/Action/EventDetailAction.aspx',{onDataFailure : function(){ openDetailView(mainbody.lefttree.selected.id);} ,parameters:{'action':'show','id':'" + action.EventNumber + "',from:'joblist'},actionParameters:{'action':'show','id':'" + action.EventNumber + "','parentId':'" + parentId + "',from:'joblist'}})";
        }

        TALTANORTableCell cell6 = TALTANORTableCell.CreateTextCell("");
        TALTANORTableCell cell7 = TALTANORTableCell.CreateTextCell(JobLogUtility.GetSummaryText(action));
        TALTANORTableCell[] cells = new TALTANORTableCell[] { 
            cell1,
            cell2,
            cell3,
            cell4,
			cell5, 
            cell6, 
            cell7 
        };

        TALTANORTableRow row = new TALTANORTableRow(7);
        row.cells = cells;
        // The sub-row id is the action's job number.
        row.rowId = action.JobNumber;

        return row;
    }

    /// <summary>
    /// Turns a JobDetail into the cells of its row; any other object gives an empty cell, and so
    /// does a column outside 0 to 6. It keeps the page because a nested class has no Session of its
    /// own.
    /// </summary>
    private class JobListTableModel : TALTANORTableModel
    {
        private TALTANORPage page;

        public JobListTableModel(TALTANORPage page, int columnCount)
            : base(columnCount)
        {
            this.page = page;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            if (obj is JobDetail)
            {
                JobDetail job = obj as JobDetail;

                switch (column)
                {
                    case 0:
                        cell.text = job.JobNumber;
                        cell.SetSortValue(job.JobNumber);
                        cell.type = "text";
                        break;
                    case 1:
                        cell = TALTANORTableCell.CreateDateTimeCell(job.AcceptDate);
                        // Using Ticks as the sort value orders this column by time rather than by
                        // the shown text.
                        cell.SetSortValue(job.AcceptDate.Ticks);
                        break;
                    case 2:
                        // A job whose Situation is "Started" shows no update date.
                        if ("Started".Equals(job.Situation))
                        {
                            cell.text = "";
                            cell.type = "text";
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateDateTimeCell(job.JobUpdateDate);
                        }
                        break;
                    case 3:
                        cell.text = job.Situation;
                        cell.SetSortValue(job.Situation);
                        cell.type = "text";
                        break;
                    case 4:
                        {
                            cell.text = job.EventNumber;
                            cell.SetSortValue(job.EventNumber);
                            cell.type = "link";
                            // The link is built the same way as the action row's event link, with
                            // the same machine-page and tree-view variants.
                            string parentId = (string)page.Session["selectedTreeNodeId"];
                            if ("machine".Equals(HttpContext.Current.Request["frompage"]))
                            {
                                string url = "Monitor/JobList.aspx";
                                string actionUrl = "Monitor/Action/JobListAction.aspx";
                                cell.href = "javascript:openSettingPageForErrorDialog('Monitor/EventDetail.aspx','Monitor/Action/EventDetailAction.aspx',{onDataFailure:function(){ openSettingView('" + url + "','" + actionUrl + "', {parameters: {action:'show', id:'" + parentId + "', frompage:'" + HttpContext.Current.Request["frompage"] + "'},actionParameters: {action:'show', id:'" + parentId + "', frompage:'" + HttpContext.Current.Request["frompage"] + "'}});} ,parameters:{'action':'show','id':'" + job.EventNumber + "',from:'joblist','frompage':'" + HttpContext.Current.Request["frompage"] + "'},actionParameters:{'action':'show','id':'" + job.EventNumber + "','parentId':'" + parentId + "','from':'joblist','frompage':'" + HttpContext.Current.Request["frompage"] + "'}})";
                            }
                            else
                            {
                                cell.href = "javascript:openSettingPageForErrorDialog('Monitor/EventDetail.aspx','Monitor/Action/EventDetailAction.aspx',{onDataFailure:function(){openDetailView(mainbody.lefttree.selected.id);} ,parameters:{'action':'show','id':'" + job.EventNumber + "',from:'joblist'},actionParameters:{'action':'show','id':'" + job.EventNumber + "','parentId':'" + parentId + "'}})";
                            }
                            break;
                        }
                    case 5:
                        {
							cell.text = job.TargetInformation;
							cell.SetSortValue(cell.text);
							cell.type = "text";
                            break;
                        }
                    case 6:
                        cell.text = job.Message;
                        cell.SetSortValue(job.Message);
                        cell.type = "text";
                        break;
                }
            }

            return cell;
        }
    }
    #endregion Table Config
}
