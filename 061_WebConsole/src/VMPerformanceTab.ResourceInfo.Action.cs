/*
 * Serves a VM server's resource tab as a JSON endpoint. Page_Load first runs the requested action:
 * "show" adds a page-size combo box, and start, restart, shutdown and suspend run a power
 * operation on the posted vmIds. Then, on every request, it rebuilds the resource table of the VMs
 * on vmsId. InitVMResourceInfoTable gathers the machine summaries and stores their timestamp in
 * updateTime, which Page_Load writes beside the sorted table. VMResourceInfoTableModel turns each
 * summary into eight cells.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Collections.Generic;
using WebConsole.Business;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Web;

public partial class Virtual_Action_VMPerformanceTab_ResourceInfoAction : TALTANORPage
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Virtual_Action_VMPerformanceTab_ResourceInfoAction).Name);

    /// <summary>
    /// Per-request state that InitVMResourceInfoTable sets and the end of Page_Load reads. It stays
    /// MinValue when the server has no VMs, and Page_Load then reports the current UTC time
    /// instead.
    /// </summary>
    private DateTime updateTime = DateTime.MinValue;

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerTable = new Hashtable();
        IMachineManager machineMgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        Guid vmsId = TALTANORUtility.StringToGuid(Request["vmsId"]);
        Guid[] vmids = TALTANORUtility.StringToGuidArray(Request["vmIds"]);
        string action = Request["action"];
        // Unknown or missing actions fall through to default, so the table below is still built
        // and written.
        switch (action)
        {
            case "show":
                string css2 = "resourceInfoTable-displaycountcombbox";
                int max = this.GetMaxRow();

                TALTANORMenu dispalyCountMenu = TALTANORUtility.CreatePageSizeSelectComboBox(css2, max.ToString(), "Virtual", "VMPerformance.VMResourceInfo.PageSizes");
                serializerTable.Add("displayCountCombBox", dispalyCountMenu);
                break;
            case "start":
                machineMgr.StartupMachine(vmids);
                break;
            case "restart":
                machineMgr.RebootMachine(vmids);
                break;
            case "shutdown":
                machineMgr.ShutdownMachine(vmids);
                break;
            case "suspend":
                machineMgr.SuspendMachine(vmids);
                break;
            default:
                break;
        }
        TALTANORTableView tableView = new TALTANORTableView();
        // Any failure building the table ends the request with isSuccess false and a localized
        // message. The inner exception's message is passed on when present, as with the
        // TALTANORException wrapped in InitVMResourceInfoTable.
        try
        {
            tableView = this.InitVMResourceInfoTable(vmsId, this.GetMaxRow());
        }
        catch (Exception ex)
        {
            serializerTable.Add("isSuccess", false);
            serializerTable.Add("ExceptionMessage", GetLocalResourceObject("Text_Failed_GetResourceInfo") as string);
            
            if(ex.InnerException != null)
            {
                serializerTable.Add("InnerExceptionMessage", ex.InnerException.Message);
            }
            else
            {
                serializerTable.Add("InnerExceptionMessage", Resources.Messages.Text_GetSummary_Failed);
            }
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerTable));
            return;
        }

        // Column 7's sort values are IP address objects, so it gets an IPAddressComparator. The
        // table is then sorted on column 0, whose sort value is the machine name.
        TALTANORTableRowSorter tableRowSorter = new TALTANORTableRowSorter();
        tableRowSorter.SetModel(tableView.tableModel);
        tableRowSorter.SetComparator(new IPAddressComparator(), 7);
        tableView.tableModel.SetSorter(tableRowSorter);
        tableView.tableModel.Sort(0, true);
        serializerTable.Add("resourceInfoTable", tableView);

        // Besides going into the response, the view is saved under the key resourceInfoTable
        // through TALTANORUtility.
        TALTANORUtility.SaveDetailTableView(tableView, "resourceInfoTable");

        DateTime minDate = DateTime.MinValue;
        if (minDate.Equals(updateTime))
        {
            serializerTable.Add("resourceInfoTableUpdate", DateTime.Now.ToUniversalTime());
        }
        else
        {
            serializerTable.Add("resourceInfoTableUpdate", updateTime);
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(serializerTable));
    }

    /// <summary>
    /// Lists the machine details under the VM server, collects each distinct machine identifier and
    /// requests all summaries for them, then pairs the summaries with the details. A null or empty
    /// summary result throws, so a server whose VMs yield no summaries fails the request. A server
    /// with no VMs gives an empty table and leaves updateTime untouched. The timestamp comes from
    /// the first summary's QuickStats, or is the current UTC time when that is null.
    /// </summary>
    private TALTANORTableView InitVMResourceInfoTable(Guid vmsId, int maxrow)
    {
        IMachineManager machineMgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        MachineDetailCollection machineDetails = machineMgr.EnumerateMachineDetailByVMServerMachineId(vmsId);
        string str = Resources.Messages.Text_GetSummary_Failed;
        MachineSummaryInfo[] summaryinfos = new MachineSummaryInfo[0];
        if (machineDetails != null && machineDetails.Count > 0)
        {
            List<Guid> vmIds = new List<Guid>();

            foreach (MachineDetail machinenode in machineDetails)
            {
                // The Contains check requests a machine only once, even when it appears in several
                // details.
                if (!vmIds.Contains(machinenode.Machine.Identifier))
                {
                    vmIds.Add(machinenode.Machine.Identifier);
                }
            }
            Dictionary<Guid, MachineSummary> summaryInfos = machineMgr.EnumerateMachineSummary(vmIds.ToArray(), MachineSummaryScope.All);
            if (summaryInfos == null || summaryInfos.Count <= 0)
            {
                throw new TALTANORWebException(string.Empty, new TALTANORException(str));
            }
            summaryinfos = MachineSummaryInfo.GetMachineSummaryInfo(summaryInfos, machineDetails);

            if (summaryinfos[0].Summary.QuickStats != null)
            {
                updateTime = summaryinfos[0].Summary.QuickStats.GetTime;
            }
            else
            {
                updateTime = DateTime.Now.ToUniversalTime();
            }
        }
        // Eight columns, matching cases 0 to 7 in ConvertToCell.
        VMResourceInfoTableModel tableModel = new VMResourceInfoTableModel(8, this);
        tableModel.SetObjects(summaryinfos, setRowId(summaryinfos));
        return TALTANORUtility.CreateTALTANORTableView(tableModel, maxrow);
    }

    /// <summary>
    /// Row ids are the summaries' Id values as strings, index for index, so row i is keyed by
    /// summaryinfos[i]. An empty array gives an empty id array.
    /// </summary>
    private static string[] setRowId(MachineSummaryInfo[] summaryinfos)
    {
        string[] ids = new string[summaryinfos.Length];
        for (int i = 0; i < summaryinfos.Length; i++)
        {
            ids[i] = TALTANORUtility.GuidToString(summaryinfos[i].Id);
        }
        return ids;
    }
    /// <summary>
    /// The page size is 100 unless maxRow is posted. In that case GetCurrentPageSize resolves it
    /// against the VMPerformance.VMResourceInfo.PageSizes setting.
    /// </summary>
    private int GetMaxRow()
    {
        int max = 100;
        if (!string.IsNullOrEmpty(Request["maxRow"]))
        {
            max = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Virtual", "VMPerformance.VMResourceInfo.PageSizes");
        }

        return  max;
    }

    /// <summary>
    /// Builds each cell from a MachineSummaryInfo, and every column sets a sort value. When a
    /// column's data is missing, the cell text is empty and the sort value is -1, -1f for disk
    /// usage, or an empty string for the IP column.
    /// </summary>
    private class VMResourceInfoTableModel : TALTANORTableModel
    {
        TALTANORPage page;
        public VMResourceInfoTableModel(int columnCount, TALTANORPage page)
            : base(columnCount)
        {
            this.page = page;
        }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            MachineSummaryInfo summaryinfo = obj as MachineSummaryInfo;
            Machine machine = summaryinfo.Machine;
            MachineSummary summary = summaryinfo.Summary;

            // The format strings are localized resources of the owning page, which is why the
            // model keeps a TALTANORPage reference.
            string cpuFormat = page.GetLocalResourceObject("Text_Format_F0_MHz") as string;
            string getFormat = page.GetLocalResourceObject("Text_Format_F0") as string;
            string memeoryFormat = page.GetLocalResourceObject("Text_Format_F0_MB") as string;

            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    cell = MachineUtility.CreateMachineNameImageLinkCell(machine, TALTANORUtility.GetActionSelectedUrlByGuid(machine.Identifier));
                    cell.SetSortValue(machine.Name);
                    cell.title = machine.Name;
                    break;
                case 1:
                    // Sorts on the displayed status text rather than on the raw status values.
                    cell = MachineUtility.CreateMachinePowerStatusCell(summary.MachineBasic.OperatingSystemStatus, summary.MachineBasic.PowerStatus);
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    if (summary.VirtualCpu != null)
                    {
                        int cpuQuantity = summary.VirtualCpu.VirtualQuantity;
                        cell = TALTANORTableCell.CreateTextCell(cpuQuantity.ToString());
                        cell.css = "right";
                        cell.SetSortValue(summary.VirtualCpu.VirtualQuantity);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(-1);
                    }
                    break;
                case 3:
                    if (summary.VirtualCpu != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(string.Format(cpuFormat, summary.VirtualCpu.Limit));
                        cell.css = "right";
                        cell.SetSortValue(summary.VirtualCpu.Limit);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(-1);
                    }
                    break;
                case 4:
                    if (summary.VirtualCpu != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(summary.VirtualCpu.Weight.ToString());
                        cell.css = "right";
                        cell.SetSortValue(summary.VirtualCpu.Weight);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(-1);
                    }
                    break;
                case 5:
                    if (summary.Memory != null)
                    {
                        cell = TALTANORTableCell.CreateTextCell(string.Format(memeoryFormat, summary.Memory.VirtualQuantity));
                        cell.css = "right";
                        cell.SetSortValue(summary.Memory.VirtualQuantity);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(-1);
                    }
                    break;
                case 6:
                    if (summary.Storages != null && summary.Storages.Length > 0)
                    {
                        // GetDiskUsage is called twice: once for the formatted text and once for
                        // the raw float sort value.
                        cell = TALTANORTableCell.CreateTextCell(GetDisksize(summaryinfo.GetDiskUsage()));
                        cell.css = "right";
                        cell.SetSortValue(summaryinfo.GetDiskUsage());
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(-1f);
                    }
                    break;
                case 7:
                    if (summary.IPAddresses != null && summary.IPAddresses.Length > 0)
                    {
                        // Only the first IP address is shown, used as the title and sorted on.
                        cell = TALTANORTableCell.CreateTextCell(summary.IPAddresses[0].ToString());
                        cell.title = summary.IPAddresses[0].ToString();
                        cell.SetSortValue(summary.IPAddresses[0]);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue("");
                    }
                    break;
                default:
                    break;
            }
            return cell;
        }

        /// <summary>
        /// Takes the unit from the Disk_Size_Unit setting, 1024 by default, and treats the value as
        /// megabytes. Below the unit, the MB format gets the value as is; otherwise the GB format
        /// gets the value divided by the unit. For example, with 1024, 512 goes to
        /// Text_Format_F0_MB as 512, and 3072 goes to Text_Format_F1_GB as 3.0.
        /// </summary>
        private string GetDisksize(float disksize)
        {
            int kilobyte = CustomConfigManager.Instance.GetIntValue("Virtual", "VMPerformance.VMResourceInfo.Disk_Size_Unit", 1024);
            if(kilobyte > disksize)
            {
                return string.Format( page.GetLocalResourceObject("Text_Format_F0_MB") as string, disksize);
            } else
            {
                return string.Format(page.GetLocalResourceObject("Text_Format_F1_GB") as string, (double)disksize / kilobyte);
            }
        }
    }
}
