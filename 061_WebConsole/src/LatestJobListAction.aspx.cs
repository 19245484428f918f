/*
 * Answers a request for the latest jobs with JSON. It queries IJobLogManager, turns every event
 * action of every returned job into a six-column table row, and reports counts, the table and an
 * update time. Session links successive requests: updatetimeJob and actionupdatetime hold the last
 * reported dates and are reused only when action is "autoUpdate", and jobtableview keeps the built
 * table. updatetimeLog is always cleared here, and LatestLogListAction clears the two job dates in
 * turn, so switching lists restarts each from null dates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.Profile;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.UniversalConnector;
using ASP;
using Util = WebConsole.Web.Util;

public partial class Common_MainPage_Action_LatestJobListAction : TALTANORPage
{
    /// <summary>
    /// Collects response keys during GetLatestJobInfo; Hashtable.Add throws on a duplicate key, so
    /// that method must run only once per page instance.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    protected DefaultProfile Profile
    {

        get{return (DefaultProfile)this.Context.Profile;}
    }

    protected global_asax ApplicationInstance
    {

        get{return (global_asax)this.Context.ApplicationInstance;}
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        GetLatestJobInfo();
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void GetLatestJobInfo()
    {
        IJobLogManager manager = Util.TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        // Both start null and stay null unless an autoUpdate request finds earlier dates in
        // session.
        DateTime? time = new DateTime?();
        DateTime? aTime = new DateTime?();

        // Clearing this makes the next LatestLogListAction request pass a null date to
        // EnumerateLatestLogHistory, even when that request is an autoUpdate poll.
        Session["updatetimeLog"] = null;

        // Any action other than "autoUpdate", including a missing one, drops the stored job and
        // action dates, so the query below runs with null dates.
        if (Request["action"] != "autoUpdate")
        {
            Session["updatetimeJob"] = null;
            Session["actionupdatetime"] = null;
        }

        if (Session["updatetimeJob"] != null)
        {
            time = Convert.ToDateTime(Session["updatetimeJob"]);
        }

        if (Session["actionupdatetime"] != null)
        {
            aTime = Convert.ToDateTime(Session["actionupdatetime"]);
        }

        // Passes a one-hour TimeSpan, the number 100 and the two dates read from session above.
        LatestJobInformation latestJobInformation = manager.EnumerateLatestJob(new TimeSpan(1, 0, 0), 100, time, aTime);
        JobDetail[] jobArray = latestJobInformation.JobList;
        // Sorts the array in place with CompareJobDetailByAcceptDate, which sets the order in
        // which rows are built; a null JobList makes Array.Sort throw ArgumentNullException.
        Array.Sort(jobArray, TALTANORComparison.CompareJobDetailByAcceptDate);

        //find-out the last update time.
        if (latestJobInformation.JobUpdateDate != null || latestJobInformation.ActionUpdateDate != null)
        {
            // This runs before session is updated below, so UpdateTime's fallback for a null
            // argument reads the date stored by the previous request. Example: JobUpdateDate
            // 10:00, ActionUpdateDate null and a stored 09:00 give 10:00. With nothing stored,
            // Convert.ToDateTime(null) yields DateTime.MinValue, and 10:00 still wins.
            time = UpdateTime(latestJobInformation.JobUpdateDate, latestJobInformation.ActionUpdateDate);
        }

        // Only non-null dates overwrite the stored ones, so a poll that reports no dates keeps the
        // previous ones for the next poll.
        if (latestJobInformation.JobUpdateDate != null)
        {
            Session["updatetimeJob"] = latestJobInformation.JobUpdateDate;
        }
        if (latestJobInformation.ActionUpdateDate != null)
        {
            aTime = latestJobInformation.ActionUpdateDate;
            Session["actionupdatetime"] = latestJobInformation.ActionUpdateDate;
        }

        // hasdata reflects the job count, not the row count: jobs whose action lists are empty
        // still give "yes" with an empty table.
        if (jobArray.Length == 0)
        {
            serializerData.Add("hasdata", "no");
        }
        else
        {
            serializerData.Add("hasdata", "yes");
        }

        serializerData.Add("latestjoblist", CreateEventActionistTableView(jobArray));
        Session["JobLogcurrentTab"] = "jobtab";
        serializerData.Add("inProcess",latestJobInformation.InProcessJobCount);
        serializerData.Add("failedJob", latestJobInformation.FailedJobCount);
        serializerData.Add("warningJob", latestJobInformation.WarningJobCount);
        // This is the later of the two reported dates. When neither is reported, it is the date
        // read from session at the start, or null on a fresh request.
        serializerData.Add("updateTime", time);
        serializerData.Add("refreshLatestLogOrJobTableKey", Request["refreshLatestLogOrJobTableKey"]);
    }

    /// <summary>
    /// Returns the later of two dates, replacing each null argument with Session["updatetimeJob"];
    /// equal dates return the second.
    /// </summary>
    private DateTime UpdateTime(DateTime? time, DateTime? actionTime)
    {
        DateTime t1 = time == null ? Convert.ToDateTime(Session["updatetimeJob"]) : Convert.ToDateTime(time);
        DateTime t2 = actionTime == null ? Convert.ToDateTime(Session["updatetimeJob"]) : Convert.ToDateTime(actionTime);
        //compare
        if (DateTime.Compare(t1, t2) > 0)
        {
            return t1;
        }
        return t2;
    }

    /// <summary>
    /// Produces one row per EventAction, paired with its job's TargetInformation; for example, jobs
    /// with 3 and 0 actions give 3 rows. The view is also kept in Session["jobtableview"].
    /// </summary>
    private WebConsole.Serialize.TALTANORTableView CreateEventActionistTableView(JobDetail[] jobArray)
    {
        List<SourceEventAction> source = new List<SourceEventAction>();
        for (int i = 0; i < jobArray.Length; i++)
        {
            EventActionCollection actions = jobArray[i].EventActionList;
            foreach (EventAction action in actions)
            {
                SourceEventAction sourceAction = new SourceEventAction(action, jobArray[i].TargetInformation);
                source.Add(sourceAction);
            }
        }

        WebConsole.Serialize.TALTANORTableView taltanorTableView = new WebConsole.Serialize.TALTANORTableView();
        LatestJobListTableModel latestJobListTableModel = new LatestJobListTableModel(6);
        latestJobListTableModel.SetObjects(source.ToArray());
        taltanorTableView.tableModel = latestJobListTableModel;

        Session["jobtableview"] = taltanorTableView;
        return taltanorTableView;

    }

    private class LatestJobListTableModel : WebConsole.Serialize.TALTANORTableModel
    {
        public LatestJobListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Maps a row object and a column index to a cell; objects other than SourceEventAction,
        /// and column indexes outside 0 to 5, get an empty default cell.
        /// </summary>
        public override WebConsole.Serialize.TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            WebConsole.Serialize.TALTANORTableCell taltanorTableCell = new WebConsole.Serialize.TALTANORTableCell();
            if (obj is SourceEventAction)
            {
                SourceEventAction sourceEventAction = obj as SourceEventAction;
                switch (column)
                {
                    case 0:
                        String javascript = "javascript:openEventDetail('" + sourceEventAction.EventAction.EventNumber + "')";
                        taltanorTableCell = TALTANORTableCell.CreateImageLinkCell("",
                                                                           javascript,
                                                                           "Images/tree_job_disable.gif",
                                                                           sourceEventAction.EventAction.JobNumber);
                        taltanorTableCell.css = "center";
                        break;
                    case 1:
                        // An in-process action shows a progress cell of ProgressRate out of 100;
                        // every other status shows its globalized status text.
                        if (EventActionStatus.InProcess.Equals(sourceEventAction.EventAction.ActionStatus))
                        {
                            taltanorTableCell = TALTANORTableCell.CreateProgressCell(sourceEventAction.EventAction.ProgressRate, 100);
                        }
                        else
                        {
                            String strStatus = JobLogUtility.GetGlobalizedActionStatus(sourceEventAction.EventAction);
                            taltanorTableCell = TALTANORTableCell.CreateTextCell(strStatus, strStatus);
                        }
                        break;
                    case 2:
                        String strSummary = JobLogUtility.GetSummaryText(sourceEventAction.EventAction);
                        taltanorTableCell = TALTANORTableCell.CreateTextCell(strSummary, strSummary);
                        taltanorTableCell.css = "breakword";
                        break;
                    case 3:
                        taltanorTableCell = TALTANORTableCell.CreateTextCell(sourceEventAction.Source, sourceEventAction.Source);
                        break;
                    case 4:
                        taltanorTableCell = TALTANORTableCell.CreateDateTimeCell(sourceEventAction.EventAction.StartDate);
                        break;
                    case 5:
                        taltanorTableCell = TALTANORTableCell.CreateDateTimeCell(sourceEventAction.EventAction.EndDate);
                        // For these four statuses the date cell is kept but its text is emptied,
                        // so no end date is displayed.
                        if (sourceEventAction.EventAction.ActionStatus.Equals(EventActionStatus.Unknown) ||
                            sourceEventAction.EventAction.ActionStatus.Equals(EventActionStatus.BeforeStart) ||
                            sourceEventAction.EventAction.ActionStatus.Equals(EventActionStatus.InProcess) ||
                            sourceEventAction.EventAction.ActionStatus.Equals(EventActionStatus.Cancel))
                        {
                            taltanorTableCell.text = string.Empty;
                        }
                        break;
                    default:
                        break;
                }

            }
            return taltanorTableCell;
        }
    }

    /// <summary>
    /// Row object that pairs an action with its job's TargetInformation, which column 3 shows as
    /// Source.
    /// </summary>
    private class SourceEventAction
    {
        private EventAction eventActionField;

        private String sourceField;

        public SourceEventAction(EventAction eventAction, String source)
        {
            this.eventActionField = eventAction;
            this.sourceField = source;
        }

        public EventAction EventAction
        {
            get { return eventActionField; }
            set { eventActionField = value; }
        }

        public String Source
        {
            get { return sourceField; }
            set { sourceField = value; }
        }
    }
}
