/*
 * Serves the monitoring dashboard's JSON requests, with the branch chosen by the action request
 * parameter. Every branch fills the one serializerData table, which Page_Load serializes once at
 * the end and writes as the response body. The content path queries failing machines, failing
 * managers and dashboard jobs, turns each result into a table view and stores them under fixed
 * keys. The message path returns only jobs updated since the previous poll, using a timestamp kept
 * in session, and the cancel path cancels the listed jobs and then rebuilds the same content.
 * Hashtable.Add rejects duplicate keys, so each key may be added only once per request.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public partial class Operating_Action_DashboardAction : TALTANORPage
{
    /// <summary>
    /// Used only by the message branch, to record a failed job message query before the empty
    /// fallback list is sent.
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_DashboardAction).Name);

    /// <summary>
    /// Holds the response for the current request only. Each helper adds its own keys, and since
    /// Hashtable.Add throws on a key already present, CreateDashboardContent or UpdateMessageAction
    /// must run at most once per request.
    /// </summary>
    private Hashtable serializerData = new Hashtable();

    /// <summary>
    /// 遷移先がDashboard以外に変更する際にはページ遷移時に必ずjobmessagelastdatetimeのSessionを破棄して下さい
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // サーバ管理の削除と追加を行う際にエラーハンドリングを行う

        String action = Request["action"];
        // The action value picks the branch; a missing or unknown value falls through to the
        // first-render branch at the end.
        if ("message".Equals(action))
        {
            try
            {
                // ジョブメッセージ表を更新する
                UpdateMessageAction(GetJobDetail());
            }
            // サーバ管理の追加または削除時のエラーハンドリング
            catch (Exception ex)
            {
                // The error is logged and UpdateMessageAction(null) then adds an empty jobmessage
                // list, so the client still gets a well-formed response instead of an error page.
                logger.Error(ex.Message, ex);

                // ジョブメッセージ表を更新する
                UpdateMessageAction(null);
            }
        }
        // ジョブキャンセルの場合(繰り返し無し、及び繰り返しによって生成されたジョブのみ可能)
        else if ("jobcancel".Equals(action))
        {
            // JobCancelAction rebuilds the dashboard content itself, so this branch must not also
            // call CreateDashboardContent or the keys would be added twice.
            JobCancelAction();
        }
        // ダッシュボード更新定期通信時
        else if ("update".Equals(action))
        {
            // Periodic refresh sends only the dashboard tables and update time, without the path
            // and poll settings of the first render.
            CreateDashboardContent();
        }
        // Dashboard初回描画時(タブ切り替え時含む)
        else
        {
            CreateDashboardContent();
            // Breadcrumb for the tree node identified by the id request parameter.
            serializerData.Add("nodepath", WebConsole.Web.Util.TALTANORUtility.GetNodepath(Request["id"]));
            // 通信間隔の設定を取得
            String jmupTime = (String)Session["jobmessageupdatetime"];
            // A poll interval stored in session takes priority; the configured
            // Dashboard.DefaultUpdateTime is used only when the session value is missing or empty,
            // with "5" passed as its default.
            if (string.IsNullOrEmpty(jmupTime))
            {
                // The value stays a string and is passed through to the client unchanged.
                jmupTime = CustomConfigManager.Instance.GetStringValue("Monitor", "Dashboard.DefaultUpdateTime", "5");
            }
            // Dashboardの定期通信時間
            serializerData.Add("monitorsetting", jmupTime);

            // 通信間隔の設定を取得
            String jmupCount = CustomConfigManager.Instance.GetStringValue("Monitor", "Dashboard.DefaultMaxJobCount", "100");
            // Dashboardのジョブメッセージに表示する最大件数
            serializerData.Add("monitorsettingmaxcount", jmupCount);
        }

        // Every branch above has finished adding its keys, so the whole table can now be
        // serialized in one pass.
        String jsonText = null;

        jsonText = JsonSerializer.GetInstance().ToJson(serializerData);
        Response.Write(jsonText);
    }

    //-----------------ジョブメッセージ表を更新する   START-----------------
    /// <summary>
    /// 更新対象のジョブを取得する
    /// </summary>
    /// <returns>更新対象ジョブの合計</returns>
    private JobDetail[] GetJobDetail()
    {

        // Stays null on the first poll of a session, which UpdateMessageAction sends as an empty
        // list.
        JobDetail[] jobDetailArray = null;
        IJobLogManager jobLogManager = (IJobLogManager)TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name);

        // The previous poll time is read before the new one is stored, so each poll asks only for
        // jobs updated after the poll before it.
        Object lastDate = Session["jobmessagelastdatetime"];
        // The new timestamp is stored before the query runs, so if the query throws, the next poll
        // starts from this time and does not ask again for the failed window.
        Session["jobmessagelastdatetime"] = DateTime.UtcNow;

        // Holds only when an earlier poll in this session stored a time; the very first poll
        // returns null and just sets the starting point.
        if (lastDate is DateTime)
        {
            DateTime lastUpdate = (DateTime)lastDate;

            // Returns the jobs whose update time is after lastUpdate, which the caller sorts and
            // serializes.
            jobDetailArray = jobLogManager.EnumerateJobDetailLastUpdate(lastUpdate);
        }

        return jobDetailArray;
    }

    /// <summary>
    /// 更新対象のジョブをシリアライズする
    /// </summary>
    /// <param name="jobDetailArray"></param>
    private void UpdateMessageAction(JobDetail[] jobDetailArray)
    {
        // Left empty when no jobs are passed in, so the jobmessage key is always present in the
        // response.
        List<Hashtable> jobMessageList = new List<Hashtable>();

        if (jobDetailArray != null)
        {
            // Orders the messages by occurred date before they are serialized, so the client gets
            // them in that order.
            Array.Sort(jobDetailArray, TALTANORComparison.CompareJobDetailByOccurredDate);

            foreach (JobDetail jobDetail in jobDetailArray)
            {
                // One hashtable per job, whose key names are the property names the client reads
                // from the JSON.
                Hashtable tempHash = new Hashtable();
                tempHash.Add("message", jobDetail.Message);
                tempHash.Add("jobnumber", jobDetail.JobNumber);
                // スッパーでApplicationDateで値が入っているためKindをUtcに変更している
                tempHash.Add("updatedate", DateTime.SpecifyKind(jobDetail.JobUpdateDate, DateTimeKind.Utc));

                tempHash.Add("situation", jobDetail.Situation);
                // The job's target information goes out under the key source.
                tempHash.Add("source", jobDetail.TargetInformation);

                jobMessageList.Add(tempHash);
            }
        }

        // Sent as an array, empty when jobDetailArray is null.
        serializerData.Add("jobmessage", jobMessageList.ToArray());
    }

    //-----------------ジョブメッセージ表を更新する   END-----------------

    //-----------------ダッシュボードの項目を作成する   START-----------------
    private void CreateDashboardContent()
    {
        // 障害が発生しているリソース
        MachineDetailCollection machineDetailCol = GetMachineDetailCollection();
        // 障害が発生しているマネージャー
        Manager[] troubleManager = GetTroubleManager();
        // 実行が完了したジョブ
        JobDetail[] jobArray = GetJobDetailArray();

        // The three tables are built only after all three queries have finished.
        TALTANORTableView jobListTableView = CreateJobListTableView(jobArray);
        TALTANORTableView machineListTableView = CreateMachineListTable(machineDetailCol);
        TALTANORTableView troubleManagerListTableView = CreateTroubleManagerListTable(troubleManager);


        // The client reads these four key names; updateTime is UTC, the same as the poll timestamp
        // kept in session.
        serializerData.Add("machinelist", machineListTableView);
        serializerData.Add("troublemanagerlist", troubleManagerListTableView);
        serializerData.Add("joblist", jobListTableView);
        serializerData.Add("updateTime", System.DateTime.UtcNow);
    }

    //-----------------障害リソースを取得する   START-----------------
    /// <summary>
    /// 障害マシンの情報を取得する
    /// </summary>
    /// <returns>検索結果の情報</returns>
    private MachineDetailCollection GetMachineDetailCollection()
    {
        // Stays null only if the search call itself returns null.
        MachineDetailCollection machineDetailCol = null;
        // Search condition string passed straight to the machine search; it names the Error and
        // Warning states.
        String condition = "Error Warning";

        // リソース障害と ネットワーク管理の障害状態の Locked && Unlock は取得しない
        bool containsLocked = false;

        // The manager is looked up by its interface name, and the result is cast to that
        // interface.
        IMachineManager machineManager = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
        machineDetailCol = machineManager.Search(condition, containsLocked);

        return machineDetailCol;
    }

    /// <summary>
    /// 障害リソースのテーブルビューを作成する
    /// </summary>
    /// <param name="machineDetailCol">データ</param>
    /// <returns>テーブルビュー</returns>
    private TALTANORTableView CreateMachineListTable(MachineDetailCollection machineDetailCol)
    {
        // Upper limit of rows in the failing resource table; 100 when the setting is missing.
        int maxCount = CustomConfigManager.Instance.GetIntValue("Monitor", "Dashboard.DefaultMaxFailureResourceCount", 100);

        TALTANORTableView machineListTableView = null;
        {
            machineListTableView = new TALTANORTableView();
            // Machine result table model with seven columns.
            SearchResultMachineListTableModel tableModel = new SearchResultMachineListTableModel(7);
            // Sorting by machine name before Take means that when the list is truncated, the rows
            // kept are the first ones by name.
            machineDetailCol.Sort(TALTANORComparison.CompareMachineDetailByMachineName);
            // Example: with 150 failing machines and maxCount 100, only the first 100 by name are
            // shown; with 80, all 80 are shown.
            if (machineDetailCol != null && machineDetailCol.Count > maxCount)
            {
                List<MachineDetail> list = machineDetailCol.Take(maxCount).ToList();
                tableModel.SetObjects(list.ToArray());
            }
            else
            {
                tableModel.SetObjects(machineDetailCol.ToArray());
            }
            // The table view is built from the filled model, replacing the empty view created just
            // above.
            machineListTableView = TALTANORUtility.CreateTALTANORTableView(tableModel);
        }
        return machineListTableView;
    }
    //-----------------障害リソースを取得する   END-----------------

    //-----------------実行が完了したジョブを取得する   START-----------------
    /// <summary>
    /// ジョブリスト用のジョブを取得する
    /// </summary>
    /// <returns></returns>
    private JobDetail[] GetJobDetailArray()
    {
        // Filled by EnumerateJobDetail and then sorted in place.
        JobDetail[] jobArray = null;

        IJobLogManager jobManager = (IJobLogManager)TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name);
        // Number of days of job history to fetch; -1 when the setting is missing, and that value
        // is passed through unchanged.
        int jobsDays = CustomConfigManager.Instance.GetIntValue("Monitor", "JobHistory.JobList.DefaultJobDays", -1);

        Dictionary<string, string> condition = new Dictionary<string, string>();
        // Marks the query as coming from the dashboard; the key and value are passed as plain
        // strings.
        condition.Add("Dashboard", "true");
        // Guid.Empty and DateTime.MaxValue are passed as the job id and end time, and the day
        // count and condition select the jobs.
        jobArray = jobManager.EnumerateJobDetail(System.Guid.Empty, DateTime.MaxValue, jobsDays, condition);

        // Sorts the jobs by accept date, which fixes the order of the parent rows in the job
        // table.
        Array.Sort(jobArray, TALTANORComparison.CompareJobDetailByAcceptDate);

        return jobArray;
    }

    /// <summary>
    /// ジョブリストのテーブルビューを作成する
    /// </summary>
    /// <param name="jobArray">データ</param>
    /// <returns>テーブルビュー</returns>
    private TALTANORTableView CreateJobListTableView(JobDetail[] jobArray)
    {
        TALTANORTableView jobListTableView = null;
        {
            jobListTableView = new TALTANORTableView();
            // Six columns, matching the six cells built for each action row below and the six
            // columns handled by JobListTableModel.
            JobListTableModel tableModel = new JobListTableModel(6);
            // A null job array gives an empty table rather than an error.
            if (jobArray != null)
            {
                for (int i = 0; i < jobArray.Length; i++)
                {
                    JobDetail jobDetail = jobArray[i];

                    EventActionCollection actionList = jobDetail.EventActionList;
                    // Child rows for this job's event actions; the list stays empty when the job
                    // has no actions.
                    List<TALTANORTableRow> actionRowList = new List<TALTANORTableRow>();

                    if (actionList != null)
                    {
                        int actionListLength = actionList.Count;
                        for (int j = 0; j < actionListLength; j++)
                        {
                            // Null entries in the action list are skipped and get no row.
                            if (actionList[j] != null)
                            {
                                TALTANORTableRow actionRow = new TALTANORTableRow(6);
                                // Column layout: job number, start date, status, blank, summary,
                                // then end date or progress.
                                TALTANORTableCell[] cells = new TALTANORTableCell[6];
                                cells[0] = TALTANORTableCell.CreateTextCell(actionList[j].JobNumber);
                                cells[1] = TALTANORTableCell.CreateDateTimeCell(actionList[j].StartDate);
                                cells[2] = TALTANORTableCell.CreateTextCell(JobLogUtility.GetGlobalizedActionStatus(actionList[j]));
                                // The fourth column is left blank for action rows.
                                cells[3] = TALTANORTableCell.CreateTextCell("");
                                cells[4] = TALTANORTableCell.CreateTextCell(JobLogUtility.GetSummaryText(actionList[j]));
                                // Only finished actions, failed or successful, show an end date in
                                // the last column.
                                if (EventActionStatus.Failure.Equals(actionList[j].ActionStatus)
                                    || EventActionStatus.Success.Equals(actionList[j].ActionStatus))
                                {
                                    cells[5] = TALTANORTableCell.CreateDateTimeCell(actionList[j].EndDate);
                                }
                                else if (EventActionStatus.InProcess.Equals(actionList[j].ActionStatus))
                                {
                                    // Running actions show a progress cell on a scale of 100
                                    // instead of an end date.
                                    cells[5] = TALTANORTableCell.CreateProgressCell(actionList[j].ProgressRate, 100);
                                }
                                else
                                {
                                    // Any other status leaves the last column blank.
                                    cells[5] = TALTANORTableCell.CreateTextCell("");
                                }
                                actionRow.cells = cells;
                                // Action rows use the action's own job number as their row id and
                                // show no checkbox.
                                actionRow.rowId = actionList[j].JobNumber;
                                actionRow.showCheckbox = false;

                                actionRowList.Add(actionRow);
                            }
                        }
                    }
                    // The job becomes a parent row keyed by its job number, with its action rows
                    // attached beneath it.
                    tableModel.AddRow(jobDetail, jobDetail.JobNumber, false, actionRowList.ToArray());
                }
            }
            jobListTableView = TALTANORUtility.CreateTALTANORTableView(tableModel);
        }
        return jobListTableView;
    }

    /// <summary>
    /// Turns a JobDetail into the six parent-row cells; action rows are built separately in
    /// CreateJobListTableView.
    /// </summary>
    private class JobListTableModel : TALTANORTableModel
    {
        public JobListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            // The blank text cell is returned for objects that are not JobDetail and for any
            // column outside 0 to 5.
            TALTANORTableCell cell = TALTANORTableCell.CreateTextCell("");

            JobDetail jobDetail = obj as JobDetail;
            if (jobDetail != null)
            {
                switch (column)
                {
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(jobDetail.JobNumber);
                        break;
                    case 1:
                        cell = TALTANORTableCell.CreateDateTimeCell(jobDetail.AcceptDate);
                        break;
                    case 2:
                        cell = TALTANORTableCell.CreateTextCell(jobDetail.Situation);
                        break;
                    case 3:
                        cell = TALTANORTableCell.CreateTextCell(jobDetail.TargetInformation);
                        break;
                    case 4:
                        cell = TALTANORTableCell.CreateTextCell(jobDetail.Message);
                        break;
                    // Column 5 is blank for the job row itself; only its action rows show an end
                    // date or progress there.
                    case 5:
                        cell = TALTANORTableCell.CreateTextCell("");
                        break;
                }
            }

            return cell;
        }
    }
    //-----------------実行が完了したジョブを取得する   END-----------------

    //-----------------ジョブをキャンセルする   START-----------------
    /// <summary>
    /// ジョブをキャンセルする
    /// </summary>
    private void JobCancelAction()
    {
        // Job ids arrive as one comma-separated string.
        String jobIdString = Request["jobidstring"];

        // Empty pieces from leading, trailing or doubled commas are skipped below; for example
        // "12,,34" cancels 12 and 34.
        String[] jobId = jobIdString.Split(',');

        IJobLogManager jobLogManager = (IJobLogManager)TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name);
        {
            if (jobId != null)
            {
                foreach (String id in jobId)
                {
                    if (!string.IsNullOrEmpty(id))
                    {
                        // Each id is cancelled on its own call, one after another.
                        jobLogManager.CancelJob(id);
                    }
                }
            }
            // 処理が終了した際に更新する
            CreateDashboardContent();
        }
    }
    //-----------------ジョブをキャンセルする   END-----------------

    //-----------------異常管理対象（異常率上位＋異常閾値を超えている）を取得する   START-----------------
    /// <summary>
    /// 障害リソースを取得する
    /// </summary>
    private Manager[] GetTroubleManager()
    {
        // Manager for linked managers, looked up by its interface name.
        ILinkManagerManager linkManagerManager = (ILinkManagerManager)TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);

        // All managers in a failure state are returned, with no cap on the count.
        Manager[] allManagers = linkManagerManager.EnumerateFailureManager();

        // 件数制限は行わない
        return allManagers;
    }

    /// <summary>
    /// 障害管理対象のテーブルビューを作成する
    /// </summary>
    /// <param name="troubleManager">データ</param>
    /// <returns>テーブルビュー</returns>
    private TALTANORTableView CreateTroubleManagerListTable(Manager[] troubleManager)
    {
        // Four-column manager table; the second argument is passed to ManagerListTableModel as is.
        ManagerListTableModel tableModel = new ManagerListTableModel(4, true);
        tableModel.SetObjects(troubleManager);
        // Sorts the rows on column 0 before the view is built.
        tableModel.Sort(0, true);

        TALTANORTableView troubleManagerListTableView = TALTANORUtility.CreateTALTANORTableView(tableModel);

        return troubleManagerListTableView;
    }
    //-----------------異常管理対象（異常率上位＋異常閾値を超えている）を取得する   END-----------------

    //-----------------ダッシュボードの項目を作成する   END-----------------
}
