/*
 * Answers the performance tab's "show" request with JSON holding the machine performance table and
 * a page-size combo box, and saves the table under "portal-performance-machinelisttable".
 * CreateMachineListTableView asks the VM manager for a map from MachineDetail to MachineSummary,
 * and GetVMPerformanceInfo wraps each pair as a VMPerformanceInfo row. MachineListTableModel
 * renders seven columns, using format strings read from the page's local resources through the
 * page reference it holds. After the initial sort by host name, a sorter with custom comparators
 * for the uptime and IP columns is attached to the view's model. Any other action serializes an
 * empty table.
 */
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public partial class Portal_Action_PortalMainPageTabAction_PortalPerformanceInfoAction : TALTANORPage
{
    /// <summary>
    /// Columns of the machine table, in the order ConvertToCell handles them.
    /// </summary>
    private enum TableColumn { HOST_NAME, VM_NAME, UPTIME, CPU_USAGE, MEMORY, MEMORY_USAGE, IP_ADDRESS }
    /// <summary>
    /// Pairs one MachineDetail with its MachineSummary; GetVMPerformanceInfo always sets
    /// MachineSummary, using a default instance when the manager returned null.
    /// </summary>
    private class VMPerformanceInfo {
        private MachineDetail MachineDetailField;

        private MachineSummary MachineSummaryField;
        
        public MachineDetail MachineDetail {
            get {
                return this.MachineDetailField;
            }
            set {
                this.MachineDetailField = value;
            }
        }

        public MachineSummary MachineSummary {
            get {
                return this.MachineSummaryField;
            }
            set {
                this.MachineSummaryField = value;
            }
        }
    }

    private class MachineListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// The page is kept only to read local resource format strings in ConvertToCell.
        /// </summary>
        private TALTANORPage page;

        public MachineListTableModel(TALTANORPage page, int columnCount)
            : base(columnCount)
        {
            this.page = page;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            VMPerformanceInfo vmPerformance = obj as VMPerformanceInfo;
            // The three format strings are read again for every cell; if a resource is missing,
            // "as string" gives null, and string.Format then throws ArgumentNullException.
            string Format_F0_MHz = page.GetLocalResourceObject("Text_Format_F0_MHz") as string;
            string Format_F0 = page.GetLocalResourceObject("Text_Format_F0") as string;
            string Format_F0_MB = page.GetLocalResourceObject("Text_Format_F0_MB") as string;

            switch (column)
            {
                case (int)TableColumn.HOST_NAME:
                    cell = CreateHostNameCell(vmPerformance);
                    break;
                case (int)TableColumn.VM_NAME:
                    cell = CreateVMNameCell(vmPerformance);
                    break;
                case (int)TableColumn.UPTIME:
                    cell = CreateUptimeCell(vmPerformance);
                    break;
                case (int)TableColumn.CPU_USAGE:
                    cell = CreateCpuUsageCell(vmPerformance, Format_F0, Format_F0_MHz);
                    break;
                case (int)TableColumn.MEMORY:
                    cell = CreateMemorySizeCell(vmPerformance, Format_F0_MB);
                    break;
                case (int)TableColumn.MEMORY_USAGE:
                    cell = CreateMemoryUsageCell(vmPerformance, Format_F0, Format_F0_MB);
                    break;
                case (int)TableColumn.IP_ADDRESS:
                    cell = CreateIpAddressCell(vmPerformance);
                    break;
            }
            return cell;
        }

        private TALTANORTableCell CreateHostNameCell(VMPerformanceInfo vmPerformance)
        {
            TALTANORTableCell cell = null;
            // MachineDetail is read without a check, so every row must have one.
            cell = TALTANORTableCell.CreateTextCell(vmPerformance.MachineDetail.HostName);
            cell.title = vmPerformance.MachineDetail.HostName;
            cell.SetSortValue(cell.text);
            return cell;
        }

        private TALTANORTableCell CreateVMNameCell(VMPerformanceInfo vmPerformance)
        {
            TALTANORTableCell cell = null;
            // The link is built whenever the machine has a name; the Identifier is not checked for
            // Guid.Empty here.
            if (vmPerformance != null
                && vmPerformance.MachineDetail != null
                && vmPerformance.MachineDetail.Machine != null
                && !string.IsNullOrEmpty(vmPerformance.MachineDetail.Machine.Name))
            {
                string cellText = vmPerformance.MachineDetail.Machine.Name;
                cell = TALTANORTableCell.CreateLinkCell(cellText, "javascript:openVMDetail('" + TALTANORUtility.GuidToString(vmPerformance.MachineDetail.Machine.Identifier) + "')");
                cell.title = cellText;
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
            }

            cell.SetSortValue(cell.text);
            return cell;
        }

        private TALTANORTableCell CreateUptimeCell(VMPerformanceInfo vmPerformance)
        {
            TALTANORTableCell cell = null;
            if (vmPerformance != null
                && vmPerformance.MachineSummary != null
                && vmPerformance.MachineSummary.MachineBasic != null)
            {
                // Text comes from GetTimeSpan, but the sort value is the raw Uptime, which the
                // TimeSpanCompare set on this column compares.
                cell = TALTANORTableCell.CreateNumberCell(TALTANORUtility.GetTimeSpan(vmPerformance.MachineSummary.MachineBasic.Uptime));
                cell.title = TALTANORUtility.GetTimeSpan(vmPerformance.MachineSummary.MachineBasic.Uptime);
                cell.SetSortValue(vmPerformance.MachineSummary.MachineBasic.Uptime);
            }
            else
            {
                cell = TALTANORTableCell.CreateNumberCell(string.Empty);
                cell.SetSortValue(cell.text);
            }
            return cell;
        }

        private TALTANORTableCell CreateCpuUsageCell(VMPerformanceInfo vmPerformance, string Format_F0, string Format_F0_MHz)
        {
            TALTANORTableCell cell = null;
            // A NaN percentage or MHz reading counts as missing data.
            if (vmPerformance != null
                && vmPerformance.MachineSummary != null
                && vmPerformance.MachineSummary.QuickStats != null
                && !float.IsNaN(vmPerformance.MachineSummary.QuickStats.CpuUsage)
                && !float.IsNaN(vmPerformance.MachineSummary.QuickStats.CpuUsageMHz))
            {
                cell = TALTANORTableCell.CreateProgressCell(string.Format(Format_F0, vmPerformance.MachineSummary.QuickStats.CpuUsage), 50,
                    string.Format(Format_F0_MHz, vmPerformance.MachineSummary.QuickStats.CpuUsageMHz));
                cell.title = string.Format(Format_F0_MHz, vmPerformance.MachineSummary.QuickStats.CpuUsageMHz);
                // Rows sort by MHz, not by percentage; rows with missing data sort as -1, below
                // any non-negative reading.
                cell.SetSortValue(vmPerformance.MachineSummary.QuickStats.CpuUsageMHz);
            }
            else
            {
                cell = TALTANORTableCell.CreateNumberCell(string.Empty);
                cell.SetSortValue(-1f);
            }
            return cell;
        }

        private TALTANORTableCell CreateMemorySizeCell(VMPerformanceInfo vmPerformance, string Format_F0_MB)
        {
            TALTANORTableCell cell = null;
            if (vmPerformance != null
                && vmPerformance.MachineSummary != null
                && vmPerformance.MachineSummary.Memory != null)
            {
                // Memory size is VirtualQuantity formatted with the MB resource and right-aligned;
                // missing data sorts as -1.
                cell = TALTANORTableCell.CreateTextCell(string.Format(Format_F0_MB, vmPerformance.MachineSummary.Memory.VirtualQuantity));
                cell.title = string.Format(Format_F0_MB, vmPerformance.MachineSummary.Memory.VirtualQuantity);
                cell.css = "right";
                cell.SetSortValue(vmPerformance.MachineSummary.Memory.VirtualQuantity);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1);
            }
            return cell;
        }

        private TALTANORTableCell CreateMemoryUsageCell(VMPerformanceInfo vmPerformance, string Format_F0, string Format_F0_MB)
        {
            TALTANORTableCell cell = null;
            // Same rule as the CPU column: a NaN value means missing data, the sort is by MB, and
            // missing data sorts as -1.
            if (vmPerformance != null
                && vmPerformance.MachineSummary != null
                && vmPerformance.MachineSummary.QuickStats != null
                && !float.IsNaN(vmPerformance.MachineSummary.QuickStats.MemoryUsage)
                && !float.IsNaN(vmPerformance.MachineSummary.QuickStats.MemoryUsageMB))
            {
                cell = TALTANORTableCell.CreateProgressCell(string.Format(Format_F0, vmPerformance.MachineSummary.QuickStats.MemoryUsage), 50,
                    string.Format(Format_F0_MB, vmPerformance.MachineSummary.QuickStats.MemoryUsageMB));
                cell.title = string.Format(Format_F0_MB, vmPerformance.MachineSummary.QuickStats.MemoryUsageMB);
                cell.SetSortValue(vmPerformance.MachineSummary.QuickStats.MemoryUsageMB);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1f);
            }
            return cell;
        }

        private TALTANORTableCell CreateIpAddressCell(VMPerformanceInfo vmPerformance)
        {
            TALTANORTableCell cell = null;
            if (vmPerformance != null
                && vmPerformance.MachineSummary != null
                && vmPerformance.MachineSummary.IPAddresses != null
                && vmPerformance.MachineSummary.IPAddresses.Length > 0)
            {
                // All addresses are joined with commas (three addresses a, b and c give "a,b,c"),
                // but only the first address is the sort value, compared by IPAddressComparator.
                string text = vmPerformance.MachineSummary.IPAddresses[0].ToString();

                for (int i = 1; i < vmPerformance.MachineSummary.IPAddresses.Length; i++)
                {
                    text += "," + vmPerformance.MachineSummary.IPAddresses[i].ToString();
                }
                cell = TALTANORTableCell.CreateTextCell(text);
                cell.title = text;
                cell.SetSortValue(vmPerformance.MachineSummary.IPAddresses[0]);
            }

            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(cell.text);
            }
            return cell;
        }

    }

    private static ILog logger = LogManager.GetLogger(typeof(Portal_Action_PortalMainPageTabAction_PortalPerformanceInfoAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable respData = new Hashtable();
        // Only "show" is handled here.
        switch (Request["action"])
        {
            case "show":
                TALTANORTableView machineListTableView = CreateMachineListTableView();
                respData.Add("machinelisttable", machineListTableView);
                respData.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", null,
                    "Portal", "PerformanceTab.MachineList.PageSizes"));
                TALTANORUtility.SaveDetailTableView(machineListTableView, "portal-performance-machinelisttable");
                break;
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(respData));
    }

    private TALTANORTableView CreateMachineListTableView()
    {
        //ページサイズを取得
        int pageSize = TALTANORUtility.GetCurrentPageSize(null,
            "Portal", "PerformanceTab.MachineList.PageSizes");

        // 7 matches the number of TableColumn values.
        MachineListTableModel model = new MachineListTableModel(this, 7);
        string nodeId = Request["nodeId"];
        ZenvoNor.ElementType type = TALTANORUtility.GetTreeNodeTypeById(nodeId);

        //データ取得
        IVMManager vmMngr = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // Keys are the machine details; a value may be null, and GetVMPerformanceInfo handles that
        // case.
        Dictionary<MachineDetail, MachineSummary> table =
            vmMngr.EnumerateVMPerformanceInfo(type, TALTANORUtility.StringToGuid(nodeId));
        VMPerformanceInfo[] vmPerformanceInfoArray = GetVMPerformanceInfo(table);

        // Row ids come from each detail's Machine.Identifier, so every detail must have a non-null
        // Machine.
        model.SetObjects(vmPerformanceInfoArray, GetRowId(vmPerformanceInfoArray));

        // This initial sort by host name runs before the sorter with custom comparators is
        // attached below.
        model.Sort(0, true);

        TALTANORTableView machineListTableView = TALTANORUtility.CreateTALTANORTableView(model, pageSize);

        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(machineListTableView.tableModel);
        // Comparators are keyed by TableColumn index, matching the sort values set in
        // CreateUptimeCell and CreateIpAddressCell.
        sorter.SetComparator(new TimeSpanCompare(), (int)TableColumn.UPTIME);
        sorter.SetComparator(new IPAddressComparator(), (int)TableColumn.IP_ADDRESS);
        machineListTableView.tableModel.SetSorter(sorter);

        return machineListTableView;
    }

    private string[] GetRowId(VMPerformanceInfo[] vmPerformanceInfoArray)
    {
        List<string> rowIdList = new List<string>();

        for (int i = 0; i < vmPerformanceInfoArray.Length; i++)
        {

            // Each id is the machine's Identifier as a string, in the same order as the input
            // array.
            string rowId = TALTANORUtility.GuidToString(vmPerformanceInfoArray[i].MachineDetail.Machine.Identifier);
            rowIdList.Add(rowId);
        }

        return rowIdList.ToArray();
    }

    private VMPerformanceInfo[] GetVMPerformanceInfo(Dictionary<MachineDetail, MachineSummary> vmPerformancesDic)
    {
        List<VMPerformanceInfo> vmPerformancesList = new List<VMPerformanceInfo>();
        // Row order follows the dictionary's key enumeration; CreateMachineListTableView re-sorts
        // by host name afterwards.
        foreach (MachineDetail machineDetail in vmPerformancesDic.Keys)
        {
            VMPerformanceInfo vmPerformance = new VMPerformanceInfo();
            vmPerformance.MachineDetail = machineDetail;
            if (vmPerformancesDic[machineDetail] != null)
            {
                vmPerformance.MachineSummary = vmPerformancesDic[machineDetail];
            }
            else 
            {
                //デフォルトのコンストラクタを呼ぶだけで充分
                vmPerformance.MachineSummary = new MachineSummary();
            }
            vmPerformancesList.Add(vmPerformance);
        }
        return vmPerformancesList.ToArray();
    }
}
