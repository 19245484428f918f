/*
 * Answers a request with JSON describing one machine's basic information. It reads the machine id
 * from the "vmsId" request value, asks the machine manager for a standard-scope summary, and
 * writes a hashtable holding a node path, an update timestamp and a table view built from the
 * summary. The nested table model turns the summary into label/value rows for name, power status,
 * processor, CPU usage, memory size, memory usage and boot time, taking its format strings from
 * the owning page's local resources. If fetching the summary throws, an error payload with
 * isSuccess set to false is written instead and no table is built.
 */
using System;
using System.Collections.Generic;
using System.Web.Profile;
using System.Web.UI.HtmlControls;

using log4net;
using WebConsole.Web.Util;
using WebConsole.Business;
using WebConsole.Serialize;

using ZenvoNor.Model;

using System.Collections;
using System.Web.UI;

public partial class BaseInfoAction : TALTANORPage
{
   
    /// <summary>
    /// ログ出力用のログ インスタンスです。
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(typeof(BaseInfoAction).Name);
    /// <summary>
    /// ページの初期化。
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // パラメータの取得
        Hashtable table = new Hashtable();
        // The manager is looked up by its interface name; the "as" cast yields null if the
        // returned object is not an IMachineManager. The second semicolon is an empty statement.
        IMachineManager machinemanager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager; ;
        // The parsed id is used twice: converted back to a string for the node path and passed to
        // GetMachineSummary.
        Guid id = TALTANORUtility.StringToGuid(Request["vmsId"]);

        // nodepathを取得する
        table.Add("nodepath", TALTANORUtility.GetNodepath(TALTANORUtility.GuidToString(id), GetLocalResourceObject("Text_VMPerformance_Info") as string, "javascript:return void(0);"));

        //マシンIdからサマリー情報を取得する
        MachineSummary summary = new MachineSummary();
        // Only the summary fetch is inside this try block; building the table afterwards is not.
        try
        {
            summary = machinemanager.GetMachineSummary(id, ZenvoNor.MachineSummaryScope.Standard);
        }
        catch (Exception ex)
        {
            //エラー通知した場合、リターン。
            table.Add("isSuccess", false);
            // The client gets a generic localized message under ExceptionMessage and a detail
            // message under InnerExceptionMessage.
            table.Add("ExceptionMessage", GetLocalResourceObject("Text_Failed_GetBasicInfo") as string);
            // The inner exception's message is preferred when present; otherwise a fixed fallback
            // text from the shared resources is sent.
            if (ex.InnerException != null)
            {
                table.Add("InnerExceptionMessage", ex.InnerException.Message);
            }
            else
            {
                table.Add("InnerExceptionMessage", Resources.Messages.Text_GetSummary_Failed);
            }
            // Writing the error JSON and returning here means no timestamp or table keys reach the
            // client on failure.
            Response.Write(JsonSerializer.GetInstance().ToJson(table));
            return;
        }

        // The timestamp comes from QuickStats.GetTime. The current UTC time is used instead when
        // QuickStats is null or GetTime was never set.
        if (summary.QuickStats != null)
        {
            DateTime dt = new DateTime();
            // A default-constructed DateTime equals DateTime.MinValue, so this tests whether
            // GetTime holds a real value.
            if (!dt.Equals(summary.QuickStats.GetTime))
            {
                //取得日時
                table.Add("summaryInfoTableUpdate", summary.QuickStats.GetTime);
            }
            else
            {
                //「今」
                table.Add("summaryInfoTableUpdate", DateTime.Now.ToUniversalTime());
            }
        }
        else
        {
            //「今」
            table.Add("summaryInfoTableUpdate", DateTime.Now.ToUniversalTime());
        }

        //summary中の機器基本情報　TALTANORObjectTableViewオブジェクトを作成
        table.Add("summaryInfoTable", InitBaseInfoTable(summary));
        
        // The success payload carries no isSuccess key; only the error path adds one.
        Response.Write(JsonSerializer.GetInstance().ToJson(table));
    }
    
    /// <summary>
    /// サマリー情報を初期化。
    /// </summary>
    private TALTANORObjectTableView InitBaseInfoTable(MachineSummary baseInfo)
    {
        // The model keeps the page so that it can read page-local resource strings while
        // converting.
        BaseInfoTableModel model = new BaseInfoTableModel(this);

        // ConvertToRows below returns null for any object that is not a MachineSummary.
        model.SetObject(baseInfo);

        TALTANORObjectTableView table = new TALTANORObjectTableView();
        table.tableModel = model;
        return table;
    }


    /// <summary>
    /// Table model that lays out a single MachineSummary as rows of a label cell followed by a
    /// value cell.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {

        /// <summary>
        /// Used only for GetLocalResourceObject lookups of format strings and labels.
        /// </summary>
        private TALTANORPage page;
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="page"></param>
        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// TableModelより。
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(Object obj)
        {
            // Any other object, including null, falls through to the null return at the end.
            if (obj is MachineSummary)
            {
                MachineSummary baseInfo = obj as MachineSummary;

                //セル用
                List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
                //ロー用
                List<TALTANORTableRow> rows = new List<TALTANORTableRow>();

                //PageResourceObject
                string Text_Format_F0_MHz = this.page.GetLocalResourceObject("Text_Format_F0_MHz") as string;
                string Text_Format_F0 = this.page.GetLocalResourceObject("Text_Format_F0") as string;
                // These formats are used only on branches where the matching data is present.
                string Text_Format_F0_MB = this.page.GetLocalResourceObject("Text_Format_F0_MB") as string;

                //name　行の１つ目のセル。
                TALTANORTableCell nameCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Name);
                // Only the name row's cells are given explicit widths, splitting them 30% and 70%.
                nameCell.width = "30%";
                cells.Add(nameCell);

                //name　行の２つ目のセル。
                TALTANORTableCell nameValueCell = TALTANORTableCell.CreateTextCell(baseInfo.MachineBasic.Name);
                nameValueCell.width = "70%";
                cells.Add(nameValueCell);

                //機器情報name行
                TALTANORTableRow nameRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(nameRow);

                //powerStatus　行の１つ目のセル。
                TALTANORTableCell powerStatusCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_PowerStatus);
                // The same cells list keeps growing across rows. Each CreateTALTANORTableRow call
                // receives the list with every cell added up to that point.
                cells.Add(powerStatusCell);

                //powerStatus　行の２つ目のセル。
                TALTANORTableCell powerStatusValueCell = MachineUtility.CreateMachinePowerStatusCell(baseInfo.MachineBasic.OperatingSystemStatus, baseInfo.MachineBasic.PowerStatus);
                cells.Add(powerStatusValueCell);

                //機器情報powerStatus行
                TALTANORTableRow powerStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(powerStatusRow);


                //CPU　行の１つ目のセル。
                TALTANORTableCell processorCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Processor);
                cells.Add(processorCell);

                //CPU　行の２つ目のセル。
                TALTANORTableCell processorValueCell;
                // The null check must come before GetStringofProcessor, because that method reads
                // PhysicalCpu fields without checking for null.
                if (baseInfo.PhysicalCpu == null)
                {
                    processorValueCell = TALTANORTableCell.CreateTextCell("");
                }
                else
                {
                    processorValueCell = TALTANORTableCell.CreateTextCell(GetStringofProcessor(baseInfo));
                }
                cells.Add(processorValueCell);

                //機器情報CPU行
                TALTANORTableRow processorRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(processorRow);

                //CPU使用率 行の１つ目のセル。
                TALTANORTableCell cpuUsageCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CPUUsage);
                cells.Add(cpuUsageCell);

                //CPU使用率　行の２つ目のセル。
                TALTANORTableCell cpuUsageValueCell;
                // The cell is left empty if QuickStats is missing or either reading is NaN. That
                // way a NaN is never formatted or converted.
                if (baseInfo.QuickStats == null || float.IsNaN(baseInfo.QuickStats.CpuUsage) || float.IsNaN(baseInfo.QuickStats.CpuUsageMHz))
                {
                    cpuUsageValueCell = TALTANORTableCell.CreateTextCell("");
                }
                else
                {
                    // Convert.ToInt32 rounds halves to even, so 42.5 becomes 42 and 43.5 becomes
                    // 44. The bar is 200 wide, labelled with the MHz figure and coloured "#0f0".
                    cpuUsageValueCell = TALTANORTableCell.CreateProgressCell(Convert.ToInt32(baseInfo.QuickStats.CpuUsage), 200, string.Format(Text_Format_F0_MHz, baseInfo.QuickStats.CpuUsageMHz), "#0f0");
                }
                cells.Add(cpuUsageValueCell);

                //機器情報cpuUsage行
                TALTANORTableRow cpuUsageRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(cpuUsageRow);

                //Memory 行の１つ目のセル。
                TALTANORTableCell memorySizeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MemorySize);
                cells.Add(memorySizeCell);
                //Memory 行の２つ目のセル。
                TALTANORTableCell memorySizeValueCell;
                // Memory being null gives an empty value cell rather than a formatted size.
                if (baseInfo.Memory == null)
                {
                    memorySizeValueCell = TALTANORTableCell.CreateTextCell("");
                }
                else
                {
                    // VirtualQuantity is inserted into the page's MB format string.
                    memorySizeValueCell = TALTANORTableCell.CreateTextCell(string.Format(Text_Format_F0_MB, baseInfo.Memory.VirtualQuantity));
                }
                cells.Add(memorySizeValueCell);

                //機器情報Memory行
                TALTANORTableRow memorySizeRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(memorySizeRow);


                //MemoryUsage 行の１つ目のセル。
                TALTANORTableCell memoryUsageCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MemoryUsage);
                cells.Add(memoryUsageCell);

                //MemoryUsage　行の２つ目のセル。
                TALTANORTableCell memoryUsageValueCell;
                // This uses the same missing/NaN rule as the CPU usage row, applied to MemoryUsage
                // and MemoryUsageMB.
                if (baseInfo.QuickStats == null || float.IsNaN(baseInfo.QuickStats.MemoryUsage) || float.IsNaN(baseInfo.QuickStats.MemoryUsageMB))
                {
                    memoryUsageValueCell = TALTANORTableCell.CreateTextCell("");
                }
                else
                {
                    // Unlike the CPU row, the percentage is passed as a formatted string. The
                    // label uses two decimals with the current culture's separator, so 512.345
                    // becomes "512.35MB".
                    memoryUsageValueCell = TALTANORTableCell.CreateProgressCell(string.Format(Text_Format_F0, baseInfo.QuickStats.MemoryUsage), 200, string.Format("{0:F2}MB", baseInfo.QuickStats.MemoryUsageMB), "#0f0");
                }
                cells.Add(memoryUsageValueCell);

                //機器情報memoryUsage行
                TALTANORTableRow memoryUsageRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                rows.Add(memoryUsageRow);

                //機器情報　起動時刻・最後に起動された日行
                string Text_BootTime = this.page.GetLocalResourceObject("Text_BootTime") as string;
                string Text_LastStartTime = this.page.GetLocalResourceObject("Text_LastStartTime") as string;
                // The boot-time row is built by its own method on a fresh two-cell row, not from
                // the shared cells list.
                rows.Add(CreateBoottimeRow(baseInfo.MachineBasic, Text_BootTime, Text_LastStartTime));

                return rows.ToArray();
            }
            else
            {
                // Callers get null rather than an empty array for non-summary input.
                return null;
            }
        }


        /// <summary>
        /// ラベル、結果行を作る。(MachineGeneralInformationテーブルの「起動時刻」、「最後に起動された日」行)
        /// </summary>
        /// <param name="machinebasic">機器基本情報。</param>
        /// <param name="label_boottime">起動時刻の翻訳値(ラベル名)。</param>
        /// <param name="label_laststart">最後に起動された日の翻訳値(ラベル名)。</param>
        private TALTANORTableRow CreateBoottimeRow(MachineBasic machinebasic, string label_boottime, string label_laststart)
        {
            // The row is created with two cells that are filled by index below.
            TALTANORTableRow tableRow = new TALTANORTableRow(2);

            // Uptime wins when positive: it is shown under the boot-time label via GetBootTime.
            // Otherwise a set BootTime is shown under the last-start label, and if neither is set
            // the boot-time label gets an empty value. For example, zero Uptime with BootTime set
            // takes the second branch.
            if (machinebasic.Uptime.Ticks > 0)
            {
                tableRow.cells[0] = TALTANORTableCell.CreateTextCell(label_boottime);
                tableRow.cells[1] = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTime(machinebasic.Uptime));
            }
            else if (machinebasic.BootTime != DateTime.MinValue)
            {
                tableRow.cells[0] = TALTANORTableCell.CreateTextCell(label_laststart);
                tableRow.cells[1] = TALTANORTableCell.CreateDateTimeCell(machinebasic.BootTime);
            }
            else
            {
                tableRow.cells[0] = TALTANORTableCell.CreateTextCell(label_boottime);
                tableRow.cells[1] = TALTANORTableCell.CreateTextCell(string.Empty);
            }

            return tableRow;
        }


        /// <summary>
        /// プロセッサー情報：結果文字列を戻す。
        /// </summary>
        private string GetStringofProcessor(MachineSummary summary)
        {
            //機器基本情報に入っているCPU情報を取得。
            ZenvoNor.Model.PhysicalProcessor basePhysicalCpu = summary.PhysicalCpu;

            //クロックスピードをGHz単位にするか、MHz単位にするかの閾値もパラメータから。
            int generatedMaxClockSpeedLimit = CustomConfigManager.Instance.GetIntValue("Resource", "Machine.Detail.Processor_Size_Unit", 1000);

            // Example: with the default limit of 1000, a MaxClockSpeed of 2400 gives 2.4 in the G
            // format, while 800 stays 800 in the M format.
            string stringProcessor;
            string base_clockSpeed = "";
            if (basePhysicalCpu.MaxClockSpeed >= generatedMaxClockSpeedLimit)
            {
                // Multiplying by 1.0 forces floating-point division; integer division would turn
                // 2400/1000 into 2.
                base_clockSpeed = string.Format(Resources.Messages.Text_ProcessorDescFormat_G,  basePhysicalCpu.MaxClockSpeed * 1.0 / generatedMaxClockSpeedLimit);
            }
            else
            {
                base_clockSpeed = string.Format(Resources.Messages.Text_ProcessorDescFormat_M,  basePhysicalCpu.MaxClockSpeed);
            }

            // The format depends on which counts are non-zero. Both give a three-value string
            // (clock, threads, sockets); threads alone give threads then clock; sockets alone give
            // the socket count joined with the socket label then clock.
            if (basePhysicalCpu.NumThreads != 0 && basePhysicalCpu.NumSockets != 0)
            {
                stringProcessor = string.Format(Resources.Messages.Text_String_CPU_3Params, base_clockSpeed, basePhysicalCpu.NumThreads, basePhysicalCpu.NumSockets);
            }
            else if (basePhysicalCpu.NumThreads != 0)
            {
                stringProcessor = string.Format(Resources.Messages.Text_String_CPU_2Params, basePhysicalCpu.NumThreads, base_clockSpeed);
            }
            else if (basePhysicalCpu.NumSockets != 0)
            {
                stringProcessor = string.Format(Resources.Messages.Text_String_CPU_2Params, basePhysicalCpu.NumSockets + " " + Resources.Messages.Text_Socket, base_clockSpeed);
            }
            else
            {
                // With neither count set, the result is empty even though the clock text was
                // already computed.
                stringProcessor = "";
            }

            return stringProcessor;

        }
    }
}
