/*
 * Builds the portal resource tab's machine list and writes it back as JSON. Page_Load reads the
 * "action" request value, and for "show" it builds the table and a page-size combo box and saves
 * the table view under a fixed key. CreateMachineListTableView asks the VM manager for the
 * machines under the tree node named by the "nodeId" request value. It pairs each machine with its
 * profile as a VMResourceInfo and feeds those rows, with parallel row ids, to
 * MachineListTableModel. The model turns each row into twelve cells, one per column, each with
 * display text and a sort value.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using System.Xml.Xsl;
using ZenvoNor.Model;
using ZenvoNor;
using System.Collections.Generic;
using WebConsole.Business;
using log4net;

public partial class Portal_Action_PortalMainPageTabAction_PortalResourceInfoAction : TALTANORPage
{
    /// <summary>
    /// Shared by all requests, because it is static; the logger is keyed by the class's short type
    /// name.
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(typeof(Portal_Action_PortalMainPageTabAction_PortalResourceInfoAction).Name);

    #region Page_Load

    protected void Page_Load(object sender, EventArgs e)
    {
        // Starts empty and is written out even when no case matches, so an unknown or missing
        // action still gets a JSON reply built from an empty table.
        Hashtable vmResourcesInfo = new Hashtable();
        string action = Request["action"];
        switch (action)
        {
            // Only "show" fills the reply. It adds the table under "machinelisttable" and the
            // combo box under "pagesizescombobox", and the client reads them by those keys.
            case "show":
                {
                    TALTANORTableView machineListTable = CreateMachineListTableView();
                    vmResourcesInfo.Add("machinelisttable", machineListTable);
                    // The combo box and GetCurrentPageSize in CreateMachineListTableView use the
                    // same "Portal" and "ResourceTab.MachineList.PageSizes" pair, so the chosen
                    // page size and the size offered in the list stay in step.
                    vmResourcesInfo.Add("pagesizescombobox", WebConsole.Web.Util.TALTANORUtility.CreatePageSizeSelectComboBox
                        ("pagesizescombobox", null, "Portal" , "ResourceTab.MachineList.PageSizes" ));
                    // Keeps the built view under "portal-resource-machinelisttable" after the JSON
                    // is prepared, so later requests that use that key see this table.
                    WebConsole.Web.Util.TALTANORUtility.SaveDetailTableView(machineListTable, 
                        "portal-resource-machinelisttable");
                }
                break;
        }

        // Serializes whatever the hashtable holds and writes it straight into the response body.
        Response.Write(JsonSerializer.GetInstance().ToJson(vmResourcesInfo));

    }

    /// <summary>
    /// Steps must run in this order: fetch the machines, build the rows, set the rows with their
    /// ids, sort, then wrap in a paged view with the page size read first.
    /// </summary>
    private TALTANORTableView CreateMachineListTableView()
    {
        int pageSize = WebConsole.Web.Util.TALTANORUtility.GetCurrentPageSize(null    , "Portal" , 
            "ResourceTab.MachineList.PageSizes" );    

        // The 12 matches the column cases 0 to 11 handled by ConvertToCell; a new column needs
        // both this count and a new case.
        MachineListTableModel machineListTableModel = new MachineListTableModel(this, 12);

        string id = Request["nodeId"];
        // The same nodeId gives both the tree node type and the Guid passed to the VM manager, so
        // the two always describe one node.
        ElementType treeNodeType = WebConsole.Web.Util.TALTANORUtility.GetTreeNodeTypeById(id);

        // The manager is looked up by the interface's short type name and cast with "as", so a
        // lookup that returns another type yields null here.
        WebConsole.Business.IVMManager vmManager = 
            WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
        Dictionary<MachineDetail, MachineProfile> vmResourcesDic = vmManager.EnumerateVMResourceInfo(treeNodeType,
            WebConsole.Web.Util.TALTANORUtility.StringToGuid(id));


        // Each key and its profile become one row; rows follow the dictionary's key order until
        // the sort below.
        VMResourceInfo[] vmResourcesList = GetVMResourceInfo(vmResourcesDic);

        // Row ids come from the same array in the same order, so row i of the model gets id i of
        // GetRowId.
        machineListTableModel.SetObjects(vmResourcesList, GetRowId(vmResourcesList));

        // Orders rows by column 0, whose sort value is the host name text set in
        // CreateHostNameCell.
        machineListTableModel.Sort(0, true);
        TALTANORTableView machineListTableView = WebConsole.Web.Util.TALTANORUtility.CreateTALTANORTableView(machineListTableModel, pageSize);

        return machineListTableView;
    }

    /// <summary>
    /// Returns one id per row, in row order, made from the machine's Identifier Guid. The VM name
    /// link in CreateVMNameCell formats that Guid the same way, so a row id and its link point at
    /// the same machine.
    /// </summary>
    private string[] GetRowId(VMResourceInfo[] vmResourcesList)
    {
        List<string> rowIds = new List<string>();
        for (int i = 0; i < vmResourcesList.Length; i++)
        {
            string rowId = WebConsole.Web.Util.TALTANORUtility.GuidToString(vmResourcesList[i].MachineDetail.Machine.Identifier);
            rowIds.Add(rowId);
        }
        return rowIds.ToArray();
    }

    /// <summary>
    /// Turns the manager's dictionary into row objects. A key whose profile is null gets a new
    /// MachineProfile, so every row carries a non-null profile. The cell builders still test the
    /// CPU, memory and storage parts of that profile before reading them.
    /// </summary>
    private VMResourceInfo[] GetVMResourceInfo(Dictionary<MachineDetail, MachineProfile> vmResourcesDic)
    {
        List<VMResourceInfo> vmResourcesInfos = new List<VMResourceInfo>();
        foreach (MachineDetail machineDetail in vmResourcesDic.Keys)
        {
            VMResourceInfo vmResourceInfo = new VMResourceInfo();
            vmResourceInfo.MachineDetail = machineDetail;
            if (vmResourcesDic[machineDetail] != null)
            {
                vmResourceInfo.MachineProfile = vmResourcesDic[machineDetail];
            }
            else
            {
                vmResourceInfo.MachineProfile = new MachineProfile();
            }
            vmResourcesInfos.Add(vmResourceInfo);
        }

        return vmResourcesInfos.ToArray();
    }


    /// <summary>
    /// Pairs one machine detail with its profile so a single table row carries both; ConvertToCell
    /// casts each row object back to this type.
    /// </summary>
    private class VMResourceInfo
    {
        private MachineDetail MachineDetailField;

        private MachineProfile MachineProfileField;

        public MachineDetail MachineDetail
        {
            get
            {
                return this.MachineDetailField;
            }
            set
            {
                this.MachineDetailField = value;
            }
        }

        public MachineProfile MachineProfile
        {
            get
            {
                return this.MachineProfileField;
            }
            set
            {
                this.MachineProfileField = value;
            }
        }
    }

    /// <summary>
    /// Keeps the page so each cell can load localized format strings from that page's local and
    /// global resources.
    /// </summary>
    private class MachineListTableModel : TALTANORTableModel
    {
        private TALTANORPage page;

        public MachineListTableModel(TALTANORPage page, int columnCount)
            : base(columnCount)
        {
            this.page = page;
        }

        /// <summary>
        /// Runs once per row and column. The four format strings are read on every call, whatever
        /// the column; only the CPU reservation and limit and the memory columns use them here. A
        /// column outside 0 to 11 matches no case and returns a null cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;

            VMResourceInfo vmResourceInfo = obj as VMResourceInfo;
            MachineDetail machineDetail = vmResourceInfo.MachineDetail;
            MachineProfile machineProfile = vmResourceInfo.MachineProfile;

            // The CPU reservation and limit columns use this format, with their values passed
            // through string.Format as they are.
            string mhzFormat = page.GetLocalResourceObject("Text_Format_F0_MHz") as string;
            string noneFormat = page.GetLocalResourceObject("Text_Format_F0") as string;
            // The memory size, reservation and limit columns all use this one format.
            string mbFormat = page.GetLocalResourceObject("Text_Format_F0_MB") as string;
            string gbFormat = page.GetLocalResourceObject("Text_Format_F1_GB") as string;

            switch (column)
            {
                case 0:     // ホスト名
                    cell = CreateHostNameCell(machineDetail);
                    break;
                case 1:     //VM名
                    cell = CreateVMNameCell(machineDetail);
                    break;
                case 2:     //電源状態
                    cell = CreatePowerStatusCell(machineDetail);
                    break;
                case 3:     //仮想CPU
                    cell = CreateCpuCountCell(machineProfile);
                    break;
                case 4:     //CPU Share
                    cell = CreateCpuShareCell(machineProfile);
                    break;
                case 5:     //CPU予約
                    cell = CreateCpuReservationCell(machineProfile, mhzFormat);
                    break;
                case 6:     //CPU制限
                    cell = CreateCpuLimitCell(machineProfile, mhzFormat);
                    break;
                case 7:     //メモリ搭載量
                    cell = CreateMemorySizeCell(machineProfile, mbFormat);
                    break;
                case 8:     //Memory Share
                    cell = CreateMemoryShareCell(machineProfile);
                    break;
                case 9:     //メモリ予約
                    cell = CreateMemoryReservationCell(machineProfile, mbFormat);
                    break;
                case 10:     //メモリ制限
                    cell = CreateMemoryLimitCell(machineProfile, mbFormat);
                    break;
                case 11:     //ディスクサイズ
                    cell = CreateDiskSizeCell(machineProfile);
                    break;
            }

            return cell;
        }

        private TALTANORTableCell CreateHostNameCell(MachineDetail machineDetail)
        {
            TALTANORTableCell cell = null;

            // The host name is the cell text, the tooltip and the sort value, which drives the
            // initial Sort(0, true).
            cell = TALTANORTableCell.CreateTextCell(machineDetail.HostName);
            cell.title = machineDetail.HostName;
            cell.SetSortValue(cell.text);
            return cell;
        }

        private TALTANORTableCell CreateVMNameCell(MachineDetail machineDetail)
        {
            TALTANORTableCell cell = null;

            // A link is made only when the machine has a non-empty name. Otherwise the cell is
            // empty text, and its sort value is that empty text.
            if (machineDetail != null && machineDetail.Machine != null && !string.IsNullOrEmpty(machineDetail.Machine.Name))
            {
                Guid guid = machineDetail.Machine.Identifier;

                string machineName = machineDetail.Machine.Name;
                // The link calls the client function openVMDetail with the machine's Guid as a
                // string, the same form GetRowId uses.
                cell = TALTANORTableCell.CreateLinkCell(machineName, "javascript:openVMDetail('"
                    + WebConsole.Web.Util.TALTANORUtility.GuidToString(machineDetail.Machine.Identifier) + "')");
                cell.title = machineName;
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);

            }
            cell.SetSortValue(cell.text);
            return cell;
        }

        private TALTANORTableCell CreatePowerStatusCell(MachineDetail machineDetail)
        {
            TALTANORTableCell cell = null;

            // Without a machine the cell is empty text. With one, MachineUtility builds the power
            // status cell, and its text becomes the sort value.
            if (machineDetail != null && machineDetail.Machine != null)
            {
                cell = WebConsole.Web.Util.MachineUtility.CreateMachinePowerStatusCell(machineDetail.Machine);

            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
            }
            cell.SetSortValue(cell.text);
            return cell;
        }


        private TALTANORTableCell CreateCpuCountCell(MachineProfile machineProfile)
        {
            TALTANORTableCell cell = null;

            // Shows the virtual CPU count. A missing CPU profile gives an empty cell with sort
            // value -1, which is below any count of zero or more.
            if (machineProfile != null && machineProfile.CpuProfile != null)
            {
                int count = machineProfile.CpuProfile.VirtualQuantity;
                cell = TALTANORTableCell.CreateNumberCell(count.ToString());
                cell.title = machineProfile.CpuProfile.VirtualQuantity.ToString();
                cell.SetSortValue(machineProfile.CpuProfile.VirtualQuantity);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1);
            }
            return cell;
        }

        private TALTANORTableCell CreateCpuShareCell(MachineProfile machineProfile)
        {
            TALTANORTableCell cell = null;

            // Shows CPU Weight as a number cell; a missing CPU profile is handled as in the CPU
            // count column.
            if (machineProfile != null && machineProfile.CpuProfile != null)
            {
                int count = machineProfile.CpuProfile.Weight;
                cell = TALTANORTableCell.CreateNumberCell(count.ToString());
                cell.title = machineProfile.CpuProfile.Weight.ToString();
                cell.SetSortValue(machineProfile.CpuProfile.Weight);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1);
            }
            return cell;
        }

        private TALTANORTableCell CreateCpuReservationCell(MachineProfile machineProfile, string format)
        {
            TALTANORTableCell cell = null;

            // Shows the reservation through the given format and aligns it right with the "right"
            // css class. It sorts on the raw number, not the formatted text, so sorting stays
            // numeric.
            if (machineProfile != null && machineProfile.CpuProfile != null)
            {
                cell = TALTANORTableCell.CreateTextCell(string.Format(format, machineProfile.CpuProfile.Reservation));
                cell.title = string.Format(format, machineProfile.CpuProfile.Reservation);
                cell.css = "right";
                cell.SetSortValue(machineProfile.CpuProfile.Reservation);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1);
            }
            return cell;
        }

        private TALTANORTableCell CreateCpuLimitCell(MachineProfile machineProfile, string format)
        {
            TALTANORTableCell cell = null;

            // Same pattern as the reservation column, but for the CPU Limit value.
            if (machineProfile != null && machineProfile.CpuProfile != null)
            {
                cell = TALTANORTableCell.CreateTextCell(string.Format(format, machineProfile.CpuProfile.Limit));
                cell.title = string.Format(format, machineProfile.CpuProfile.Limit);
                cell.css = "right";
                cell.SetSortValue(machineProfile.CpuProfile.Limit);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1);
            }
            return cell;
        }

        private TALTANORTableCell CreateMemorySizeCell(MachineProfile machineProfile, string format)
        {
            TALTANORTableCell cell = null;

            // Shows the memory VirtualQuantity through the memory format and sorts on the raw
            // number; a missing memory profile gives an empty cell with sort value -1.
            if (machineProfile != null && machineProfile.MemoryProfile != null)
            {
                cell = TALTANORTableCell.CreateTextCell(string.Format(format, machineProfile.MemoryProfile.VirtualQuantity));
                cell.title = string.Format(format, machineProfile.MemoryProfile.VirtualQuantity);
                cell.css = "right";
                cell.SetSortValue(machineProfile.MemoryProfile.VirtualQuantity);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1);
            }
            return cell;
        }

        private TALTANORTableCell CreateMemoryShareCell(MachineProfile machineProfile)
        {
            TALTANORTableCell cell = null;

            // Shows memory Weight as a number cell, like the CPU share column, with -1 as the sort
            // value when there is no memory profile.
            if (machineProfile != null && machineProfile.MemoryProfile != null)
            {
                int count = machineProfile.MemoryProfile.Weight;
                cell = TALTANORTableCell.CreateNumberCell(count.ToString());
                cell.title = machineProfile.MemoryProfile.Weight.ToString();
                cell.SetSortValue(machineProfile.MemoryProfile.Weight);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1);
            }
            return cell;
        }

        private TALTANORTableCell CreateMemoryReservationCell(MachineProfile machineProfile, string format)
        {
            TALTANORTableCell cell = null;

            // Shows memory Reservation through the memory format and sorts on the raw value.
            if (machineProfile != null && machineProfile.MemoryProfile != null)
            {
                cell = TALTANORTableCell.CreateTextCell(string.Format(format, machineProfile.MemoryProfile.Reservation));
                cell.title = string.Format(format, machineProfile.MemoryProfile.Reservation);
                cell.css = "right";
                cell.SetSortValue(machineProfile.MemoryProfile.Reservation);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1);
            }
            return cell;
        }

        private TALTANORTableCell CreateMemoryLimitCell(MachineProfile machineProfile, string format)
        {
            TALTANORTableCell cell = null;

            // Shows memory Limit through the memory format and sorts on the raw value.
            if (machineProfile != null && machineProfile.MemoryProfile != null)
            {
                cell = TALTANORTableCell.CreateTextCell(string.Format(format, machineProfile.MemoryProfile.Limit));
                cell.title = string.Format(format, machineProfile.MemoryProfile.Limit);
                cell.css = "right";
                cell.SetSortValue(machineProfile.MemoryProfile.Limit);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1);
            }
            return cell;
        }

        private TALTANORTableCell CreateDiskSizeCell(MachineProfile machineProfile)
        {
            TALTANORTableCell cell = null;

            // Needs at least one storage entry, so an empty list gets the same empty cell and -1
            // sort value as a missing one.
            if (machineProfile != null && machineProfile.StorageProfiles != null
                && machineProfile.StorageProfiles.Count > 0)
            {
                // GetDisksize is called twice with the same array, once for the text and once for
                // the tooltip, so both show the same string.
                cell = TALTANORTableCell.CreateTextCell(GetDisksize(machineProfile.StorageProfiles?.ToArray()));
                cell.title = GetDisksize(machineProfile.StorageProfiles?.ToArray());
                cell.css = "right";
                // The disk column sorts on the same total that the cell shows.
                cell.SetSortValue(machineProfile.StorageProfiles
                    .Where(s => s.Type == StorageType.SystemDisk || s.Type == StorageType.ExtendedDisk)
                    .Sum(s => (float)s.Size));
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(-1);
            }
            return cell;
        }

        //return 10GB
        private string GetDisksize(StorageProfile[] storageProfiles)
        {
            // Adds up the sizes of system disks and extended disks separately and skips any other
            // storage type. Each sum and the total is shown as MB below 1024, or divided by 1024
            // and shown as GB. For example, system 20480 and extended 512 give a total of 20992.
            // That shows 20992/1024 = 20.5 in the GB format, then the extended 512 in the MB
            // format, then "+" and the system 20.0 in the GB format, followed by the ForSystem
            // text inside the localized parentheses.
            float systemDisk = 0;
            string strSystemDisk = null;
            float expandDisk = 0;
            string strExpandDisk = null;
            float totalDisksize = 0;
            string strTotalDisk = null;
            for (int i = 0; i < storageProfiles.Length; i++)
            {
                if (storageProfiles[i].Type == StorageType.SystemDisk)
                {
                    systemDisk += storageProfiles[i].Size;
                }
                else if (storageProfiles[i].Type == StorageType.ExtendedDisk)
                {
                    expandDisk += storageProfiles[i].Size;
                }
            }

            // The total is taken from the raw sums before any formatting, and it equals the value
            // that CreateDiskSizeCell uses for sorting.
            totalDisksize = systemDisk + expandDisk;

            // The unit switch compares each sum against 1024 on its own, so one disk figure in a
            // cell can be in MB while another is in GB.
            int disk = 1024;
            if (systemDisk < disk)
            {
                strSystemDisk = string.Format(page.GetLocalResourceObject("Text_Format_F0_MB") as string, systemDisk);
            }
            else
            {
                strSystemDisk = string.Format(page.GetLocalResourceObject("Text_Format_F1_GB") as string, (double)systemDisk / disk);
            }

            if (expandDisk < disk)
            {
                strExpandDisk = string.Format(page.GetLocalResourceObject("Text_Format_F0_MB") as string, expandDisk);
            }
            else
            {
                strExpandDisk = string.Format(page.GetLocalResourceObject("Text_Format_F1_GB") as string, (double)expandDisk / disk);
            }

            if (totalDisksize < disk)
            {
                strTotalDisk = string.Format(page.GetLocalResourceObject("Text_Format_F0_MB") as string, totalDisksize);
            }
            else
            {
                strTotalDisk = string.Format(page.GetLocalResourceObject("Text_Format_F1_GB") as string, (double)totalDisksize / disk);
            }
            // The label and the parentheses come from the global "Messages" resources, not from
            // the page's local ones.
            string strForSystem = page.GetGlobalResourceObject("Messages", "Text_ForSystem") as string;
            string strLeftParentheses = page.GetGlobalResourceObject("Messages", "Symbol_LeftParentheses") as string;
            string strRightParentheses = page.GetGlobalResourceObject("Messages", "Symbol_RightParentheses") as string;

            // Puts the total first, then in parentheses the extended size, "+", the system size
            // and the ForSystem label.
            return strTotalDisk + strLeftParentheses + strExpandDisk + "+" + strSystemDisk + " " + strForSystem + strRightParentheses;
        }
    }

    #endregion
}
