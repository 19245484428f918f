/*
 * Builds the JSON for one machine's access-history detail view. Page_Load reads every history
 * revision for the machine id in the request and fills a revision combobox. It then picks the
 * revision whose number equals the "revision" parameter. The "show" action adds the base and
 * operation tables. CPU, memory, network and disk tables are added whenever the picked revision
 * has a profile; otherwise a "MachineProfile" flag of "false" is added. The nested table models
 * turn a history or profile object into label/value rows or sortable grid cells, and one Hashtable
 * collects everything and is serialized at the end.
 */
using System;
using System.Collections;
using log4net;
using System.Collections.Generic;
using System.Linq;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using WebConsole.Business;
using ZenvoNor.Model;
using ZenvoNor;

public partial class Operating_Action_GroupTabAction_MachineHistoryDetailAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_GroupTabAction_MachineHistoryDetailAction).Name);
    /// <summary>
    /// GetMachineHistory runs before the switch for every action, so the "history" combobox and the
    /// profile tables are produced even when the action is not "show".
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        string action = Request["action"];
        MachineAccessHistoryDetail getData = GetMachineHistory(serializerData);
        switch (action)
        {
            case "show":
                // When no revision matched, null is passed, and the init methods substitute an
                // empty history so both tables still render with default values.
                InitBaseInfoTable(serializerData, getData != null ? getData.MachineAccessHistory : null);
                InitOperationInfoTable(serializerData, getData != null ? getData.MachineAccessHistory : null);
                break;
            default:
                break;
        }
        // getData is null when no revision matches; that case is handled like an entry without a
        // profile.
        if (getData != null && getData.MachineProfile != null)
        {
            InitCpuInfoTable(serializerData, getData.MachineProfile.CpuProfile);
            InitMemoryInfoTable(serializerData, getData.MachineProfile.MemoryProfile);
            // The null-conditional passes null when the profile has no network or storage list;
            // the init methods then return null, so "network" or "disk" is serialized as null
            // instead of a table.
            serializerData.Add("network", initNetWorkInfoTable(getData.MachineProfile.NetworkProfiles?.ToArray()));
            serializerData.Add("disk", initDiskInfoTable(getData.MachineProfile.StorageProfiles?.ToArray()));
        }
        else 
        {
            // The flag is the string "false", not a boolean, so the client must compare it as
            // text.
            serializerData.Add("MachineProfile", "false");
        }
        // The raw request id is echoed back unparsed, in the same form the client sent it.
        serializerData.Add("machineid", Request["id"]);
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    //获取节点和资源信息
    private MachineAccessHistoryDetail GetMachineHistory(Hashtable serializerData)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        // The result is keyed by machine id; only one id is requested, so the dictionary is
        // expected to hold exactly that key.
        Dictionary<Guid, MachineAccessHistoryDetail[]> getmachinehistory = machineManager.EnumerateMachineAccessHistoryDetailNotGather(true, true, new Guid[] { id });
        // The combobox is built from all revisions before the matching one is searched, so the
        // menu is present even when no revision matches.
        serializerData.Add("history", CreateHistoryListCombobox(getmachinehistory));
        MachineAccessHistoryDetail result = null;
        // Indexing by id assumes the manager returned an entry for it; a missing key or a null
        // array would throw here.
        foreach (MachineAccessHistoryDetail detail in getmachinehistory[id])
        {
            // Because of the short-circuit, int.Parse runs only for a non-empty revision; a
            // non-numeric value throws FormatException. With revision "3", the first detail whose
            // Revision is 3 is taken and the loop stops.
            if (!string.IsNullOrEmpty(Request["revision"]) && detail.MachineAccessHistory.Revision == int.Parse(Request["revision"]))
            {
                result = detail;
                break;
            }
        }
        // Null when the revision is empty or no detail has that number; Page_Load treats this like
        // an entry without a profile.
        return result;
    }

    //创建历史信息下拉菜单
    private TALTANORMenu CreateHistoryListCombobox(Dictionary<Guid, MachineAccessHistoryDetail[]> machines)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "historylistcombobox";
        // The id is parsed again from the request, so this lookup uses the same key
        // GetMachineHistory used.
        MachineAccessHistoryDetail[] machineDetails = machines[TALTANORUtility.StringToGuid(Request["id"])];
        // A null or empty array leaves the menu with its id and no items.
        if (machineDetails != null && machineDetails.Length > 0)
        {
            for (int index = 0; index < machineDetails.Length; index++)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                // Name, id and action all carry the revision number as text, so a chosen item
                // sends the revision back directly.
                item.name = machineDetails[index].MachineAccessHistory.Revision.ToString();
                item.id = item.name;
                item.action = machineDetails[index].MachineAccessHistory.Revision.ToString();
                // Selection compares text, not numbers: a request revision of "03" matches
                // revision 3 in GetMachineHistory through int.Parse but marks no menu item as
                // selected.
                item.selected = item.id.Equals(Request["revision"]);
                menu.Add(item);
            }
        }
        return menu;
    }

    #region 创建表格

    #region 基本信息表格
    //基本信息
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// The page is kept so row labels can be read from the "Messages" global resources.
        /// </summary>
        private TALTANORPage page;

        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// The rows come in a fixed order, one per history field, each label paired with its value.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
            // The "as" cast yields null for any other type and the property reads below would then
            // throw; InitBaseInfoTable always passes a non-null history.
            MachineAccessHistory history = obj as MachineAccessHistory;

            // Only the first row sets the 40%/60% column widths.
            TALTANORTableRow row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_Name")
                , history.MachineName, "40%", "60%");
            rows.Add(row);
            // An empty UUID is shown as a blank cell; any other UUID is upper-cased, for example
            // "ab12…" becomes "AB12…".
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_Uuid")
                , (Guid.Empty != history.MachineUuid) ? history.MachineUuid.ToString().ToUpper() : "");
            rows.Add(row);
            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_EnterTime"), history.Entry);
            rows.Add(row);

            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_HistoryStartTime"), history.RevisionStart);
            rows.Add(row);

            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_HistoryFinishTime"), history.RevisionEnd);
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_RunningGroup"), history.GroupPath);
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_ResourcePool"), history.ResourcePoolName);
            rows.Add(row);
            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_SubStartTime"), history.ServiceStart);
            rows.Add(row);
            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_SubFinishTime"), history.ServiceEnd);
            rows.Add(row);
            return rows.ToArray();
        }
    }
    #endregion
    #region 操作信息表格
    //操作信息表格
    private class OperationInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        public OperationInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Event times come first as date rows, then four duration rows built from minute counts.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
            MachineAccessHistory history = obj as MachineAccessHistory;

            TALTANORTableRow row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_StartTime"), history.PowerOn);
            rows.Add(row);
            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_StopTime"), history.PowerOff);
            rows.Add(row);
            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_SuspendTime"), history.Suspend);
            rows.Add(row);

            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_OperEnterDateTime"), history.Running);
            rows.Add(row);

            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_OperReleaseTime"), history.Pool);
            rows.Add(row);
            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_ReconstructTime"), history.Reconstruct);
            rows.Add(row);
            row = TALTANORTableRow.CreateDateRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_CollectSoftTime"), history.CollectSoftware);
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_Virtual_StartTime")
                , TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(history.RevisionPowerOnMinutes)));
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_OperEnterTime")
                , TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(history.RevisionRunningMinutes)));
            rows.Add(row);

            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_Vitrual_StartCumulativeOnTime")
                , TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(history.TotalPowerOnMinutes)));
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_OperCumulativeEnterTime")
                , TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(history.TotalRunningMinutes)));
            rows.Add(row);
           
            return rows.ToArray();
        }
    }
    #endregion

    #region CPU信息表格
    //CPU信息表格
    private class CpuInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        public CpuInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// CPU rows follow the same label/value pattern; count and share are shown raw.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
            // Called with the CPU profile, or with an empty ResourceAllocationBase when the
            // profile had none.
            ResourceAllocationBase resourceProfile = obj as ResourceAllocationBase;

            TALTANORTableRow row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_CPUCount")
                , resourceProfile.VirtualQuantity.ToString(), "50%", "50%");
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_CPUShare"), resourceProfile.Weight.ToString());
            rows.Add(row);
            // Reservation and limit get the MHz unit text appended after the number.
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_CPUReservation")
                , resourceProfile.Reservation.ToString() + Resources.Messages.Text_Unit_MHz);
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_CPULimit")
                , resourceProfile.Limit.ToString() + Resources.Messages.Text_Unit_MHz);
            rows.Add(row);
            return rows.ToArray();
        }
    }
    #endregion

    #region 内存表格
    //内存表格
    private class MemoryInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        public MemoryInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// Memory reuses ResourceAllocationBase, so VirtualQuantity here is the memory size rather
        /// than a CPU count.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
            ResourceAllocationBase resourceProfile = obj as ResourceAllocationBase;

            // Size, reservation and limit get the MB unit suffix; share stays a plain number.
            TALTANORTableRow row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_MemorySize")
                , resourceProfile.VirtualQuantity.ToString() + Resources.Messages.Text_Unit_MB, "50%", "50%");
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_MemoryShare"), resourceProfile.Weight.ToString());
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_MemoryReservation")
                , resourceProfile.Reservation.ToString() + Resources.Messages.Text_Unit_MB);
            rows.Add(row);
            row = TALTANORTableRow.CreatTextRow(
                (string)page.GetGlobalResourceObject("Messages", "Text_MemoryLimit")
                , resourceProfile.Limit.ToString() + Resources.Messages.Text_Unit_MB);
            rows.Add(row);
            return rows.ToArray();
        }
    }


    #endregion

    //网卡信息
    private class NetWorkInfoTableModel : TALTANORTableModel
    {
        /// <summary>
        /// initNetWorkInfoTable passes 5, matching the columns 0 to 4 that ConvertToCell handles;
        /// any other column returns null.
        /// </summary>
        public NetWorkInfoTableModel(int columnCount) : base(columnCount) { }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            // The direct cast throws InvalidCastException on any other object type, unlike the
            // "as" casts in the row models.
            NetworkProfile nwprofile = (NetworkProfile)obj;
            switch (column)
            {
                case 0:
                    // The index id is a number cell, but its sort value is set from the cell text.
                    cell = TALTANORTableCell.CreateNumberCell(((NetworkProfile)nwprofile).IndexId.ToString());
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(((NetworkProfile)nwprofile).Name);
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateTextCell(((NetworkProfile)nwprofile).ConnectedDevice);
                    cell.SetSortValue(cell.text);
                    break;
                case 3:
                    cell = TALTANORTableCell.CreateTextCell(((NetworkProfile)nwprofile).Address);
                    cell.SetSortValue(((NetworkProfile)nwprofile).Address);
                    break;
                case 4:
                    // The boolean ActiveState chooses between the localized connection and
                    // disconnection texts.
                    if (((NetworkProfile)nwprofile).ActiveState)
                    {
                        
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_NetworkProfile_Connection);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_NetworkProfile_Disconnection);
                    }
                    cell.SetSortValue(cell.text);
                    break;
            }
            return cell;
        }
    }
    //磁盘信息
    private class DiskInfoTableModel : TALTANORTableModel
    {
        /// <summary>
        /// initDiskInfoTable passes 5, matching the columns 0 to 4 handled below.
        /// </summary>
        public DiskInfoTableModel(int columnCount) : base(columnCount) { }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            StorageProfile storageProfile = (StorageProfile)obj;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(storageProfile.Name, storageProfile.Name);
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    // Size is divided by 1024 in floating point, so 51200 becomes 50 and is shown
                    // as "50.00".
                    double diskSize = ((double)storageProfile.Size) / 1024;
                    cell = TALTANORTableCell.CreateNumberCell(diskSize.ToString("F2"));
                    // The sort value is the double, not the formatted text, so 9.50 sorts before
                    // 10.00.
                    cell.SetSortValue(diskSize);
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateTextCell(storageProfile.Location);
                    cell.SetSortValue(cell.text);
                    break;
                case 3:
                    // The disk type enum is turned into display text by MachineUtility, and that
                    // text is also used for sorting.
                    string text = MachineUtility.GetDiskTypeText(storageProfile.DiskType);
                    cell = TALTANORTableCell.CreateTextCell(text, text);
                    cell.SetSortValue(cell.text);
                    break;
                case 4:
                    cell = TALTANORTableCell.CreateTextCell(storageProfile.Type.ToString());
                    cell.SetSortValue(cell.text);
                    break;
            }
            return cell;
        }
    }
    #endregion

    #region 创建节点资源信息
    //初始化基本信息表格
    private void InitBaseInfoTable(Hashtable serializerData, MachineAccessHistory history)
    {
        // A null history is replaced with a new instance so the row model never receives null.
        if (history == null)
            history = new MachineAccessHistory();
        BaseInfoTableModel model = new BaseInfoTableModel(this);
        
        // The single history object feeds the row model, which produces one label/value row per
        // field.
        model.SetObject(history);

        TALTANORObjectTableView tableView = new TALTANORObjectTableView();
        tableView.tableModel = model;
        serializerData.Add("baseInformation", tableView);
    }
    //初始化操作信息
    private void InitOperationInfoTable(Hashtable serializerData, MachineAccessHistory history)
    {
        if (history == null)
            history = new MachineAccessHistory();
         OperationInfoTableModel model = new OperationInfoTableModel(this);

        model.SetObject(history);

        TALTANORObjectTableView tableView = new TALTANORObjectTableView();
        tableView.tableModel = model;
        serializerData.Add("operationInformation", tableView);
    }
    //初始化CPU信息
    private void InitCpuInfoTable(Hashtable serializerData, ResourceAllocationBase cpuProfile)
    {
        // The same empty-instance substitution keeps CpuInfoTableModel from reading properties of
        // null.
        if (cpuProfile == null)
            cpuProfile = new ResourceAllocationBase();
        CpuInfoTableModel model = new CpuInfoTableModel(this);
        
        model.SetObject(cpuProfile);

        TALTANORObjectTableView tableView = new TALTANORObjectTableView();
        tableView.tableModel = model;
        serializerData.Add("cpu", tableView);
    }
    //初始化内存信息
    private void InitMemoryInfoTable(Hashtable serializerData, ResourceAllocationBase memoryProfile)
    {
        // An empty ResourceAllocationBase stands in for a missing memory profile, as with CPU.
        if (memoryProfile == null)
            memoryProfile = new ResourceAllocationBase();
        MemoryInfoTableModel model = new MemoryInfoTableModel(this);
        
        model.SetObject(memoryProfile);

        TALTANORObjectTableView tableView = new TALTANORObjectTableView();
        tableView.tableModel = model;
        serializerData.Add("memory", tableView);
    }
    //初始化网卡信息
    private TALTANORTableView initNetWorkInfoTable(NetworkProfile[] networkProfiles)
    {
        // Null is returned instead of a table, and the caller stores it under "network" as is.
        if (networkProfiles == null)
        {
            return null;
        }
        NetWorkInfoTableModel netWorkInfoTableModel = new NetWorkInfoTableModel(5);
        netWorkInfoTableModel.SetObjects(networkProfiles);
        // Rows are sorted on column 0, the index id, before the view is created.
        netWorkInfoTableModel.Sort(0, true);
        TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(netWorkInfoTableModel);
        // The view is saved under "networktable"; the disk table uses a different name.
        TALTANORUtility.SaveDetailTableView(tableView, "networktable");
        return tableView;
    }

    //初始化磁盘信息
    private TALTANORTableView initDiskInfoTable(StorageProfile[] diskProfiles)
    {
        // As with networks, a missing storage list yields null for the "disk" key.
        if (diskProfiles == null)
        {
            return null;
        }
        DiskInfoTableModel diskInfoTableModel = new DiskInfoTableModel(5);
        diskInfoTableModel.SetObjects(diskProfiles);
        // Disks are sorted on column 0, the name, before the view is created.
        diskInfoTableModel.Sort(0, true);
        TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(diskInfoTableModel);
        // The disk view is saved under the name "tesktable".
        TALTANORUtility.SaveDetailTableView(tableView, "tesktable");
        return tableView;
    }
    #endregion
}
