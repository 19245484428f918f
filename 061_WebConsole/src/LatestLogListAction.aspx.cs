/*
 * Answers a request for the latest management log entries with JSON. Page_Load echoes the refresh
 * key and clears Session["updatetimeLog"] unless action is "autoUpdate". ShowLogList then fetches
 * the entries through GetDefaultLogList, records the first and last entries in session, and builds
 * a sorted four-column table. GetDefaultLogList also clears the job dates kept by
 * LatestJobListAction and sets JobLogcurrentTab to "logtab".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.Profile;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ASP;
using Util = WebConsole.Web.Util;
using ZenvoNor.UniversalConnector;

public partial class Common_MainPage_Action_LatestLogListAction : TALTANORPage
{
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
        // The key is added only when the request carries a non-empty value.
        if (!string.IsNullOrEmpty(Request["refreshLatestLogOrJobTableKey"]))
        {
            serializerData.Add("refreshLatestLogOrJobTableKey", Request["refreshLatestLogOrJobTableKey"]);
        }

        // Must run before ShowLogList, because GetDefaultLogList reads this session value to
        // choose the date it passes to the manager.
        if (Request["action"] != "autoUpdate")
        {
            Session["updatetimeLog"] = null;
        }

        ShowLogList(serializerData);

        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// A field initializer, so it exists before Page_Load runs despite its position; Hashtable.Add
    /// throws on a repeated key, so ShowLogList must run once per request.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    private LatestJobInformation GetDefaultLogList()
    {
        IJobLogManager manager = Util.TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
        DateTime? time = new DateTime?();
        if (Session["updatetimeLog"] != null)
        {
            time = Convert.ToDateTime(Session["updatetimeLog"]);
        }
        LatestJobInformation info = manager.EnumerateLatestLogHistory(100, time);
        if (info.LogUpdateDate != null)
        {
            // Keeps the later of the previous session date and LogUpdateDate for the response:
            // 10:05 stored and 10:00 returned gives 10:05. Session, however, always stores the
            // returned LogUpdateDate.
            time = time != null ? DateTime.Compare(Convert.ToDateTime(time), Convert.ToDateTime(info.LogUpdateDate)) > 0 ? time : info.LogUpdateDate : info.LogUpdateDate;
            Session["updatetimeLog"] = info.LogUpdateDate;
        }
        Session["JobLogcurrentTab"] = "logtab";
        Session["updatetimeJob"] = null;
        Session["actionupdatetime"] = null;
        serializerData.Add("updateTime", time);

        return info;
    }

    private void ShowLogList(Hashtable serializerData)
    {
        serializerData.Add("initSearchDateTime", DateTime.UtcNow);

        LatestJobInformation info = GetDefaultLogList();
        ManagementLogHistory[] logs = info.LogList;

        // A null or empty result still builds a table, because GetRoleIdArray returns an empty
        // array for null input.
        if (logs != null && logs.Length > 0)
        {
            // First and last elements in the order the manager returned them, taken before the
            // table model is built and sorted.
            Session["newestlog"] = logs[0];
            Session["oldestlog"] = logs[logs.Length - 1];
            Session["haslogs"] = "yes";

            serializerData.Add("hasdata", "yes");
        }
        else
        {
            serializerData.Add("hasdata", "no");
            Session["haslogs"] = "no";
        }


        WebConsole.Serialize.TALTANORTableView loglist = CreateLogListTableView(logs);
        serializerData.Add("inProcess", info.InProcessJobCount);
        serializerData.Add("failedJob", info.FailedJobCount);
        serializerData.Add("warningJob", info.WarningJobCount);
        serializerData.Add("loglist", loglist);
    }

    private WebConsole.Serialize.TALTANORTableView CreateLogListTableView(ManagementLogHistory[] logs)
    {
        WebConsole.Serialize.TALTANORTableView taltanorTableView = null;
        LogListTableModel logListTableModel = new LogListTableModel(this, 4);
        logListTableModel.SetObjects(logs, GetRoleIdArray(logs));
        // Sorts on column 0, whose sort value is EntryDate.Ticks, with the ascending flag set to
        // false.
        logListTableModel.Sort(0, false);
        taltanorTableView = TALTANORUtility.CreateTALTANORTableView(logListTableModel);
        return taltanorTableView;
    }

    /// <summary>
    /// Returns each log's Identifier formatted with "N", in log order, or an empty array for null
    /// input.
    /// </summary>
    private string[] GetRoleIdArray(ManagementLogHistory[] logArray)
    {
        List<string> roleIds = new List<string>();
        if (logArray != null)
        {
            foreach (ManagementLogHistory log in logArray)
            {
                roleIds.Add(log.Identifier.ToString("N"));
            }
        }
        return roleIds.ToArray();
    }


    private class LogListTableModel : WebConsole.Serialize.TALTANORTableModel
    {
        private TALTANORPage page;

        public LogListTableModel(TALTANORPage page, int columnCount)
            : base(columnCount)
        {
            this.page = page;
        }

        public override WebConsole.Serialize.TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            WebConsole.Serialize.TALTANORTableCell taltanorTableCell = new WebConsole.Serialize.TALTANORTableCell();
            // The as-cast yields null for any other object type, and every case then throws
            // NullReferenceException, so every row object must be a ManagementLogHistory.
            ManagementLogHistory log = obj as ManagementLogHistory;
            switch (column)
            {
                case 0:
                    taltanorTableCell = TALTANORTableCell.CreateDateTimeCell(log.EntryDate);
                    taltanorTableCell.SetSortValue(log.EntryDate.Ticks);
                    break;
                case 1:
                    taltanorTableCell.text = JobLogUtility.GetGlobalizedLogLevel(log);
                    taltanorTableCell.SetSortValue(taltanorTableCell.text);
                    taltanorTableCell.type = "text";
                    break;
                case 2:
                    // Entries without an event number get empty text and an empty sort value; the
                    // others become links that call openEventDetail.
                    if (string.IsNullOrEmpty(log.EventIndividualNumber))
                    {
                        taltanorTableCell.text = "";
                        taltanorTableCell.type = "text";
                    }
                    else
                    {
                        taltanorTableCell.text = log.EventIndividualNumber;
                        taltanorTableCell.type = "link";

                        string selectTreeNodeId = (string)page.Session["selectedTreeNodeId"];
                        String javaScript = "javascript:openEventDetail('" + log.EventIndividualNumber + "')";
                        taltanorTableCell.href = javaScript;
                    }

                    taltanorTableCell.SetSortValue(taltanorTableCell.text);

                    break;
                case 3:
                    taltanorTableCell.text = log.Message;
                    taltanorTableCell.SetSortValue(log.Message);
                    taltanorTableCell.type = "text";
                    taltanorTableCell.css = "breakword";
                    taltanorTableCell.title = log.Message;
                    break;
            }
            return taltanorTableCell;
        }
    }

}
