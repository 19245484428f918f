/*
 * Serves a virtual machine performance tab as JSON. It first issues an optional power action on
 * the machines listed in "vmIds", then builds a table of performance figures for every machine
 * found under the "vmsId" server, sorts it, saves it and writes it with an update time.
 * InitPerformanceInfoTable collects the machine details, fetches all summaries in one call, and
 * sets the updateTime field that Page_Load reads afterwards, so the table must be built before the
 * timestamp is chosen. The nested model maps each summary to seven columns and gives every cell a
 * sort value so the row sorter can order them.
 */
using System;
using System.Collections.Generic;

using log4net;

using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Collections;
using ZenvoNor.Model;
using ZenvoNor;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Virtual_Action_VMPerformanceTab_PerformanceInfoAction : TALTANORPage
{
    /// <summary>
    /// DateTime.MinValue means no timestamp was obtained; only InitPerformanceInfoTable assigns a
    /// real value.
    /// </summary>
    private DateTime updateTime = DateTime.MinValue;

    /// <summary>
    /// ログ出力用のログ インスタンスです。
    /// </summary>
    private static readonly log4net.ILog logger = LogManager.GetLogger(typeof(Virtual_Action_VMPerformanceTab_PerformanceInfoAction).Name);
    protected void Page_Load(object sender, EventArgs e)
    {
        // パラメータの取得
        Hashtable table = new Hashtable();
        IMachineManager machinemanager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager; ;
        Guid vmsmachineId = TALTANORUtility.StringToGuid(Request["vmsId"]);
        // Used only by the power actions; the performance table itself is driven by vmsmachineId.
        Guid[] vmId = TALTANORUtility.StringToGuidArray(Request["vmIds"]);
        string action = Request["action"];

        // Power requests are issued before the table is read. A missing or unrecognized action
        // does nothing.
        switch (action)
        {
            case "show":
                // Only "show" adds the page-size combo box, preselecting the current maximum row
                // count as a string.
                table.Add("displayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("performanceTable-displaycountcombbox", GetMaxRow().ToString(), "Virtual", "VMPerformance.PerformanceInfo.PageSizes"));
                break;
            case "start":
                machinemanager.StartupMachine(vmId);
                break;
            case "restart":
                machinemanager.RebootMachine(vmId);
                break;
            case "shutdown":
                machinemanager.ShutdownMachine(vmId);
                break;
            case "suspend":
                machinemanager.SuspendMachine(vmId);
                break;
            default:
                break;
        }

        TALTANORTableView performanceInfoTable = new TALTANORTableView();
        // Only table building is guarded; a failure there produces the same error payload shape as
        // the basic-info page.
        try {

            // マシンIdから明細情報を取得
            performanceInfoTable = InitPerformanceInfoTable(vmsmachineId, GetMaxRow());

           
                
        }catch(Exception ex){
            //エラー通知した場合、リターン。
            table.Add("isSuccess", false);
            table.Add("ExceptionMessage", GetLocalResourceObject("Text_Failed_GetPerformanceInfo") as string);
            if(ex.InnerException != null){
                table.Add("InnerExceptionMessage", ex.InnerException.Message);
            }else{
                table.Add("InnerExceptionMessage", Resources.Messages.Text_GetSummary_Failed);
            } 
            Response.Write(JsonSerializer.GetInstance().ToJson(table));
            return;  
        }
            
            
        // The sorter and the model are linked in both directions before sorting, and then the rows
        // are sorted with Sort(0, true).
        TALTANORTableRowSorter rowSorter = new TALTANORTableRowSorter();
        //ソータにモデルセット
        rowSorter.SetModel(performanceInfoTable.tableModel);
        //モデルにソータセット
        performanceInfoTable.tableModel.SetSorter(rowSorter);
        performanceInfoTable.tableModel.Sort(0, true);

        table.Add("performanceTable", performanceInfoTable);

        //保存する
        TALTANORUtility.SaveDetailTableView(performanceInfoTable, "performanceTable");

        //updateTimeが定義化していなかった場合は、「今」を文字変化して返す、何かを元に取得できた場合は、変数取得値を返す
        DateTime dt = new DateTime();
        // updateTime is still unset when the VM server had no machine details, so the current UTC
        // time is sent instead.
        if (dt.Equals(updateTime))
        {
            table.Add("performanceTableUpdate", DateTime.Now.ToUniversalTime());
        }
        else
        {
            table.Add("performanceTableUpdate", updateTime);
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(table));
    }
    
    /// <summary>
    /// 性能情報を初期化。
    /// </summary>
    private TALTANORTableView InitPerformanceInfoTable(Guid vmsId, int maxrow)
    {
        IMachineManager machinemanager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager; ;

        MachineDetailCollection machinedetailCollection = machinemanager.EnumerateMachineDetailByVMServerMachineId(vmsId);

        string failed = Resources.Messages.Text_GetSummary_Failed;
        MachineSummaryInfo[] summaryInfos = new MachineSummaryInfo[0];

        // For a null or empty collection, summaryInfos stays an empty array and updateTime stays
        // unset, so the table is built with no rows.
        if (machinedetailCollection != null && machinedetailCollection.Count > 0)
        {
            
            //機器詳細から機器idリストを作成、仮想機器から性能情報取得
            List<Guid> machineids = new List<Guid>();
            // Duplicate identifiers are skipped so that each machine is requested only once.
            // List.Contains makes this a linear scan per detail.
            foreach (MachineDetail mdetail in machinedetailCollection)
            {
                // 重複している場合は追加しない。
                if (!machineids.Contains(mdetail.Machine.Identifier))
                {
                    machineids.Add(mdetail.Machine.Identifier);
                }
            }
            
            //機器IDで検索
            Dictionary<Guid, MachineSummary> machinesummaryDictionary = machinemanager.EnumerateMachineSummary(machineids.ToArray(), MachineSummaryScope.Standard);

            // An empty result becomes a TALTANORWebException whose inner exception carries the
            // failure text. Page_Load catches it and sends that text as InnerExceptionMessage.
            if (machinesummaryDictionary == null || machinesummaryDictionary.Count <= 0)
            {
                throw new TALTANORWebException("", new TALTANORException(failed));
            }

            //MachinesummaryInfoを配列にセット
            summaryInfos = MachineSummaryInfo.GetMachineSummaryInfo(machinesummaryDictionary, machinedetailCollection);

            // The first summary's QuickStats time stands for the whole table; the current UTC time
            // is used when it has no QuickStats.
            if (summaryInfos[0].Summary.QuickStats != null)
            {
                //取得日時
                updateTime = summaryInfos[0].Summary.QuickStats.GetTime;
            }
            else
            {
                //「今」
                updateTime = DateTime.Now.ToUniversalTime();
            }
        }
       
        // Seven columns match the cases 0 to 6 in ConvertToCell.
        VMPerformanceInfoTableModel model = new VMPerformanceInfoTableModel(7, this);
        // The row ids are built from summaryInfos in the same order, so the ids line up with the
        // rows.
        model.SetObjects(summaryInfos, setRowId(summaryInfos));

        return TALTANORUtility.CreateTALTANORTableView(model, maxrow);
    }

    /// <summary>
    /// 行IDの配列を作成します。
    /// </summary>
    /// <returns>行IDの配列。</returns>
    /// <param name="summaryinfos">サマリー情報の配列。</param>
    private static string[] setRowId(MachineSummaryInfo[] summaryinfos)
    {
        // Each row id is the machine's Guid converted to its string form, one per summary in
        // order.
        string[] rowids = new string[summaryinfos.Length];
        for (int i = 0; i < summaryinfos.Length; i++)
        {
            rowids[i] = TALTANORUtility.GuidToString(summaryinfos[i].Id);
        }
        return rowids;
    }
    private class VMPerformanceInfoTableModel : TALTANORTableModel
    {
        private TALTANORPage page;
        public VMPerformanceInfoTableModel(int columnCount, TALTANORPage page)
            : base(columnCount)
        {
            this.page = page;
        }

        /// <summary>
        /// 機器詳細を検索して、取得した結果を「性能情報」テーブルにセットする。
        /// </summary>
        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {

            // The object is expected to be a MachineSummaryInfo; its Machine and Summary feed
            // every column.
            MachineSummaryInfo mdinfo = obj as MachineSummaryInfo;
            Machine machine = mdinfo.Machine;
            MachineSummary summary = mdinfo.Summary;

            // These resource strings are read again on every cell conversion.
            string Text_Format_F0_MHz = this.page.GetLocalResourceObject("Text_Format_F0_MHz") as string;
            string Text_Format_F0 = this.page.GetLocalResourceObject("Text_Format_F0") as string;
            string Text_Format_F0_MB = this.page.GetLocalResourceObject("Text_Format_F0_MB") as string;

            TALTANORTableCell cell = new TALTANORTableCell();
            // A column outside 0 to 6 returns a plain new cell with no sort value set.
            switch (column)
            {
                //仮想機器名
                case 0:
                    cell = MachineUtility.CreateMachineNameImageLinkCell(machine, TALTANORUtility.GetActionSelectedUrlByGuid(machine.Identifier));
                    // The name column sorts by the cell's displayed text.
                    cell.SetSortValue(cell.text);
                    cell.title = machine.Name;
                    break;
                //起動時間
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetTimeSpan(summary.MachineBasic.Uptime));
                    cell.css = "right";
                    // Uptime sorts by the TimeSpan itself, not by the formatted text.
                    cell.SetSortValue(summary.MachineBasic.Uptime);
                    break;
                //CPU使用率
                case 2:
                    if (summary.QuickStats != null
                        && !float.IsNaN(summary.QuickStats.CpuUsage)
                        && !float.IsNaN(summary.QuickStats.CpuUsageMHz))
                    {
                        cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, summary.QuickStats.CpuUsage), 50, string.Format(Text_Format_F0_MHz, summary.QuickStats.CpuUsageMHz));
                        cell.SetSortValue(summary.QuickStats.CpuUsageMHz);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        // A missing reading gets -1 as its sort value, so it orders below any
                        // non-negative usage figure.
                        cell.SetSortValue(-1f);
                    }

                    break;
                //ホストCPU使用率
                case 3:
                    if (summary.QuickStats != null
                        && !float.IsNaN(summary.QuickStats.HostCpuUsage)
                        && !float.IsNaN(summary.QuickStats.HostCpuUsageMHz))
                    {
                        cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, summary.QuickStats.HostCpuUsage), 50, string.Format(Text_Format_F0_MHz, summary.QuickStats.HostCpuUsageMHz));
                         cell.SetSortValue(summary.QuickStats.HostCpuUsageMHz);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");

                        cell.SetSortValue(-1f);
                    }
                    break;
                //仮想機器割り当てメモリ
                case 4:
                    if (summary.Memory != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(string.Format(Text_Format_F0_MB, summary.Memory.VirtualQuantity));
                        cell.css = "right";
                        cell.SetSortValue(summary.Memory.VirtualQuantity);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        // This fallback is the integer -1, while the usage columns use the float
                        // -1f.
                        cell.SetSortValue(-1);
                    }
                    break;

                //メモリ使用率
                case 5:
                    if (summary.QuickStats != null
                        && !float.IsNaN(summary.QuickStats.MemoryUsage)
                        && !float.IsNaN(summary.QuickStats.MemoryUsageMB))
                    {
                        cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, summary.QuickStats.MemoryUsage), 50, string.Format(Text_Format_F0_MB, summary.QuickStats.MemoryUsageMB));
                        cell.SetSortValue(summary.QuickStats.MemoryUsageMB);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(-1f);
                    }
                    break;
                //ホストメモリ使用率
                case 6:
                    if (summary.QuickStats != null
                        && !float.IsNaN(summary.QuickStats.HostMemoryUsage)
                        && !float.IsNaN(summary.QuickStats.HostMemoryUsageMB))
                    {
                        cell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, summary.QuickStats.HostMemoryUsage), 50, string.Format(Text_Format_F0_MB, summary.QuickStats.HostMemoryUsageMB));
                        cell.SetSortValue(summary.QuickStats.HostMemoryUsageMB);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(-1f);
                    }
                    break;
            }
            return cell;
        }
    }
    /// <summary>
    /// The default is 100 rows when no "maxRow" value is sent. Otherwise GetCurrentPageSize
    /// resolves the value against the "Virtual" / "VMPerformance.PerformanceInfo.PageSizes"
    /// setting.
    /// </summary>
    private int GetMaxRow()
    {
        int maxRow = 100;

        if (!string.IsNullOrEmpty(Request["maxRow"]))
        {
            maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Virtual", "VMPerformance.PerformanceInfo.PageSizes");
        }
        return maxRow;
    }
}
