/*
 * Builds the JSON responses for a single virtual machine's detail view, keyed by the "id" and
 * "action" request parameters. Page_Load either gathers the display data into one Hashtable or
 * forwards a single-machine command to a manager resolved through
 * TALTANORUtility.GetManagerByType. The display data covers the node path, the basic and operating
 * info tables, the screenshot settings and the disk list. Once the switch completes, the Hashtable
 * is written out as JSON. The three nested table models turn a Machine or DiskPartition into rows
 * or cells, and they query managers for parts, history and host data while converting. Command
 * actions add no keys, and a failed validation leaves Page_Load as a thrown TALTANORWebException
 * before anything is written.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using log4net;
using WebConsole.Business;
using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.DataAccess;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Machine = ZenvoNor.Model.Machine;
using Parts = ZenvoNor.Model.Parts;

public partial class Virtual_Action_VMDetailAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_VMDetailAction).Name);

    /// <summary>
    /// Every branch either adds keys to serializerData or leaves it untouched, and the single
    /// Response.Write after the switch sends it. An unknown or missing action falls to default and
    /// writes a table with no keys. vmId is parsed once from "id", but several helpers read
    /// Request["id"] again on their own.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        Guid vmId = TALTANORUtility.StringToGuid(Request["id"]);
        string action = Request["action"];
        // A switch on a string compares exactly and case-sensitively, so a value such as "Show" or
        // "gettaltanorappmachinename" reaches default and does nothing.
        switch (action)
        {
            case "show":
                {
                    // The show branch makes one call to GetMachineViewPath and passes the result
                    // to both info tables. The basic table reads its ResourceView entry and the
                    // operating table reads its GroupView entry.
                    serializerData.Add("nodepath", InitNodepath());
                    Machine machine = this.GetCurrentVM(vmId);

                    //Create full resource path cell
                    IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
                    Dictionary<ViewType, String> fullPath = machineManager.GetMachineViewPath(TALTANORUtility.StringToGuid(Request["id"]));

                    // isOnlyOne is set through the out parameter of GetMachineAccessHistoryDetail.
                    // It is passed to the operating table, where it decides whether the
                    // last-reconstruct-time row appears.
                    bool isOnlyOne = false;
                    MachineAccessHistoryDetail machineHistoryDetail = MachineUtility.GetMachineAccessHistoryDetail(vmId, out isOnlyOne);
                    serializerData.Add("vmbasicinfotable", this.InitBasicInfoTable(machine, fullPath));
                    serializerData.Add("vmoperatinginfotable", this.InitOperatingInfoTable(machine, fullPath, machineHistoryDetail, isOnlyOne));
                    serializerData.Add("vmscreenshotinfo", this.InitVmScreenshotInfo(machine));
                    // Both flags are stored as real booleans, not strings. ismaintenanceon tests
                    // only the VM bit of MaintenanceOwner, so a value with VM plus other bits
                    // gives true, and a value with other bits but not VM gives false.
                    serializerData.Add("isvmmanaged", ManagedStatus.Managed == machine.ManagedStatus ? true : false);
                    serializerData.Add("ismaintenanceon", ((machine.MaintenanceOwner & MaintenanceOwner.VM) == MaintenanceOwner.VM) ? true : false);
                    // The disk list is fetched by reading Request["id"] again inside
                    // GetVirtualDiskList, not by using vmId.
                    serializerData.Add("virtualdisklisttable", this.InitVirtualDiskListTable(this.GetVirtualDiskList()));
                }
                break;
            case "delete":
                // "vmserverid" is always added here, with a null value when no host machine was
                // found for the VM.
                serializerData.Add("vmserverid", this.deleteCurrentVM());
                break;
            // This and the following command actions pass vmId to a one-line wrapper and add
            // nothing to serializerData, so their JSON reply has no keys.
            case "startup":
                this.StartupCurrentVM(vmId);
                break;
            case "restart":
                this.RestartCurrentVM(vmId);
                break;
            case "suspend":
                this.SuspendCurrentVM(vmId);
                break;
            case "shutdown":
                this.ShutdownCurrentVM(vmId);
                break;
            case "managed":
                this.ManagedCurrentVM(vmId);
                break;
            case "unmanaged":
                this.UnmanagedCurrentVM(vmId);
                break;
            case "poweron":
                this.PowerOnCurrentVM(vmId);
                break;
            case "poweroff":
                this.PowerOffCurrentVM(vmId);
                break;
            case "reset":
                this.ResetCurrentVM(vmId);
                break;
            case "jobreset":
                this.JobReset(vmId);
                break;
            case "errorreset":
                this.ErrorReset(vmId);
                break;
            // Maintenance and Ignore throw when their validation fails, so the exception leaves
            // Page_Load and the Response.Write below never runs for that request.
            case "maintenance":
                this.Maintenance(vmId);
                break;
            case "ignore":
                this.Ignore(vmId);
                break;
            // CheckFileType adds "canexportvm" only when a host machine is found, so the reply can
            // also come back without that key.
            case "checkfiletype":
                this.CheckFileType(vmId, serializerData);
                break;
            case "getTaltanorAppMachineName":
                {
                    // The raw id string is passed unparsed, in a one-element array. It is echoed
                    // back unchanged under "Sscid", together with the request's actionType.
                    serializerData.Add("TaltanorAppName", MachineUtility.GetMachineNameByMachineIdTypeTaltanorApp(new string[] { Request["id"] }));
                    serializerData.Add("Sscid", Request["id"]);
                    serializerData.Add("actionType", Request["actionType"]);
                    break;
                }
            case "eventinfo":
                {
                    // This branch reads the "machineid" parameter, not "id". Only the exact value
                    // "HardwareStatus" selects hardware events. Any other statustype, including a
                    // missing one, selects execute-status events. The same two literals appear in
                    // the openCauseEvent links that the operating table builds.
                    Guid machineId = TALTANORUtility.StringToGuid(Request["machineid"]);
                    StatusType statusType = StatusType.None;
                    if (Request["statustype"] == "HardwareStatus")
                    {
                        statusType = StatusType.HardwareStatus;
                    }
                    else
                    {
                        statusType = StatusType.ExecuteStatus;
                    }
                    serializerData.Add("eventinfotable", MachineUtility.InitEventInfoTable(machineId, statusType));
                    break;
                }
            default:
                break;
        }
        // Whatever keys the branch added are serialized here, including an empty table for the
        // command actions.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Resolves the machine manager and returns whatever QueryMachine gives for the id, unchanged.
    /// </summary>
    private Machine GetCurrentVM(Guid VMId)
    {
        Machine vm = null;
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        vm = machineManager.QueryMachine(VMId);
        return vm;
    }

    /// <summary>
    /// All values are strings. "enabled" comes from configuration and defaults to "true".
    /// "authorized" is bool.ToString, so it reads "True" or "False" with a capital letter, while
    /// "supported" uses lowercase literals. The three screenshot settings default to an empty
    /// string when unset.
    /// </summary>
    public Dictionary<string, string> InitVmScreenshotInfo(Machine vm)
    {
        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        CustomConfigManager customConfigManager = CustomConfigManager.Instance;

        Dictionary<string, string> result = new Dictionary<string, string>();
        result["enabled"] = customConfigManager.GetStringValue("Common", "Console.EnableScreenshot", "true");
        result["authorized"] = userManager.CheckScreenAuthority(vm.Identifier).ToString();
        // Each test masks a single hypervisor bit, so any one of the four bits is enough. For
        // example, a Type with only the Kvm bit set gives "supported" = "true", whatever other
        // bits it carries.
        if (((vm.Type & MachineType.VMware) == MachineType.VMware) ||
            ((vm.Type & MachineType.HyperV) == MachineType.HyperV) ||
            ((vm.Type & MachineType.Kvm) == MachineType.Kvm) ||
            ((vm.Type & MachineType.Xen) == MachineType.Xen))
        {
            result["supported"] = "true";
        }
        else
        {
            result["supported"] = "false";
        }
        result["delayTime"] = customConfigManager.GetStringValue("Common", "Console.Screenshot.DelayTime", "");
        result["refreshInterval"] = customConfigManager.GetStringValue("Common", "Console.Screenshot.RefreshInterval", "");
        result["popupWidth"] = customConfigManager.GetStringValue("Common", "Console.Screenshot.PopupWidth", "");
        return result;
    }

    /// <summary>
    /// The null-conditional call makes this method return null when the manager returns null,
    /// rather than an empty list.
    /// </summary>
    private List<DiskPartition> GetVirtualDiskList()
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        return vmManager.EnumerateDiskPartitionByVirtualMachineId(TALTANORUtility.StringToGuid(Request["id"]), true)?.ToList();
    }

    /// <summary>
    /// The order of steps matters. The host machine is looked up before DeleteVirtualMachine runs,
    /// so the returned id is the host the VM belonged to before the delete. It is formatted with
    /// "N": 32 hex digits without hyphens.
    /// </summary>
    private string deleteCurrentVM()
    {
        string result = null;
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        Guid deleteVmId = TALTANORUtility.StringToGuid(Request["id"]);
        MachineDetail vmServerMachine=vmManager.GetVMServerMachineByVMMachineId(deleteVmId);
        if (vmServerMachine != null&&vmServerMachine.Machine!=null)
        {
            result= vmServerMachine.Machine.Identifier.ToString("N"); 
        }

        // bool.Parse accepts "true" or "false" in any letter case. Any other text throws
        // FormatException, and a missing parameter throws ArgumentNullException. Either way the
        // exception comes before the delete is issued.
        bool deletedisk = bool.Parse(Request["deletedisk"]);
        vmManager.DeleteVirtualMachine(new Guid[] { deleteVmId }, deletedisk);
        return result;
    }

    /// <summary>
    /// The menu path is built from the raw "id" string, not from the parsed Guid.
    /// </summary>
    private TALTANORMenu InitNodepath()
    {
        return TALTANORUtility.GetNodepath(Request["id"]);
    }

    /// <summary>
    /// The model keeps the page, for its local resources, and the path dictionary. SetObject hands
    /// it the machine, and BaseInfoTableModel.ConvertToRows turns that machine into the label/value
    /// rows.
    /// </summary>
    private TALTANORObjectTableView InitBasicInfoTable(Machine machine, Dictionary<ViewType, String> fullPath)
    {
        BaseInfoTableModel model = new BaseInfoTableModel(this,fullPath);
        model.SetObject(machine);
        return new TALTANORObjectTableView { tableModel = model };
    }

    /// <summary>
    /// Same pattern as the basic table. Here the access history and the isOnlyOne flag are also
    /// passed to the model, which uses them for its time rows and to choose which rows to include.
    /// </summary>
    private TALTANORObjectTableView InitOperatingInfoTable(Machine machine,
        Dictionary<ViewType, String> fullPath, MachineAccessHistoryDetail machineHistoryDetail, bool isOnlyOne)
    {
        OperatingInfoTableModel model = new OperatingInfoTableModel(this, fullPath, machineHistoryDetail, isOnlyOne);
        model.SetObject(machine);
        return new TALTANORObjectTableView { tableModel = model };
    }

    /// <summary>
    /// The column count of 4 matches cases 0 to 3 of VirtualDiskListTableModel.ConvertToCell. Any
    /// column past 3 would fall to its default case and return null.
    /// </summary>
    public TALTANORTableView InitVirtualDiskListTable(List<DiskPartition> virtualDiskList)
    {
        TALTANORTableView table = new TALTANORTableView();
        VirtualDiskListTableModel model;

        model = new VirtualDiskListTableModel(4);
        model.SetObjects(virtualDiskList.ToArray());

        return TALTANORUtility.CreateTALTANORTableView(model);
    }

    /// <summary>
    /// Wraps the tree node for the requested id in a one-element array and asks the VM manager to
    /// collect resource data for it.
    /// </summary>
    private void UpdateResourceInfo()
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        TreeNodeItem[] treeNodeItems = new TreeNodeItem[] { TALTANORUtility.GetTreeNodeItemByNodeId(Request["id"]) };
        vmManager.CollectResource(treeNodeItems);
    }

    /// <summary>
    /// Each command wrapper from here on resolves its manager per call and passes the single VM id
    /// as a one-element array, because the manager methods take a batch of ids.
    /// </summary>
    private void StartupCurrentVM(Guid VMId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.StartupMachine(new Guid[] { VMId });
    }

    private void RestartCurrentVM(Guid VMId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.RebootMachine(new Guid[] { VMId });
    }

    private void SuspendCurrentVM(Guid VMId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.SuspendMachine(new Guid[] { VMId });
    }

    private void ShutdownCurrentVM(Guid VMId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.ShutdownMachine(new Guid[] { VMId });
    }

    /// <summary>
    /// ManagedCurrentVM and UnmanagedCurrentVM differ only in the target status: Managed here, and
    /// Discovered in the unmanaged case. Both pass Guid.Empty as the second argument.
    /// </summary>
    private void ManagedCurrentVM(Guid VMId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.ChangeMachinesManagedStatus(new Guid[] { VMId }, Guid.Empty, ManagedStatus.Managed);
    }

    private void UnmanagedCurrentVM(Guid VMId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.ChangeMachinesManagedStatus(new Guid[] { VMId }, Guid.Empty, ManagedStatus.Discovered);
    }

    private void PowerOnCurrentVM(Guid VMId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.PowerOnMachine(new Guid[] { VMId });
    }

    private void PowerOffCurrentVM(Guid VMId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.PowerOffMachine(new Guid[] { VMId });
    }

    private void ResetCurrentVM(Guid VMId)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.ResetMachine(new Guid[] { VMId });
    }

    /// <summary>
    /// JobReset resets the execute status and ErrorReset resets the hardware status, both through
    /// the group manager. These are the same two statuses that the eventinfo action distinguishes.
    /// </summary>
    private void JobReset(Guid VMId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.ResetExecuteStatus(new Guid[] { VMId });
    }

    private void ErrorReset(Guid VMId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.ResetHardwareStatus(new Guid[] { VMId });
    }

    /// <summary>
    /// The selection must first pass ValidateSelectedMachineStatus for "on". Otherwise a
    /// TALTANORWebException carrying the same-mode message is thrown. Ignore below mirrors this
    /// with "off" and MaintenanceStatus.Off.
    /// </summary>
    private void Maintenance(Guid VMId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if (MachineUtility.ValidateSelectedMachineStatus(new Guid[] { VMId }, "on"))
        {
            groupManager.SetMaintenanceMode(new Guid[] { VMId }, MaintenanceStatus.On);
        }
        else
        {
            throw new TALTANORWebException(Resources.Messages.Msg_Error_InvalidateSelect_SameMode);
        }
    }

    private void Ignore(Guid VMId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if (MachineUtility.ValidateSelectedMachineStatus(new Guid[] { VMId }, "off"))
        {
            groupManager.SetMaintenanceMode(new Guid[] { VMId }, MaintenanceStatus.Off);
        }
        else
        {
            throw new TALTANORWebException(Resources.Messages.Msg_Error_InvalidateSelect_SameMode);
        }
    }

    /// <summary>
    /// The export formats are looked up by the host machine's ElementId, not by the VM's own id. An
    /// empty result array gives "false", and any entry gives "true", both as strings. With no host
    /// found, the table is left untouched.
    /// </summary>
    private void CheckFileType(Guid currentVMId, Hashtable serializerData)
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        MachineDetail serverMachine = vmManager.GetVMServerMachineByVMMachineId(currentVMId);
        if (serverMachine != null)
        {
            IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            VirtualMachineFormat[] virtualMachineFormats = profileManager.GetVirtualMachineForamt(serverMachine.ElementId);
            if (virtualMachineFormats.Length == 0)
            {
                serializerData.Add("canexportvm", "false");
            }
            else
            {
                serializerData.Add("canexportvm", "true");
            }
        }
    }

    #region Inner Class

    /// <summary>
    /// Builds the basic info panel as 17 two-cell label/value rows. It reads the Machine and looks
    /// up CPU, memory and NIC parts, the OS name and the deploy history during conversion. Labels
    /// come either from global Resources.Messages or, through the stored page, from page-local
    /// resources.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private TALTANORPage page;
        /// <summary>
        /// Resolved once, when the model is constructed. It is used only for the OS name lookup.
        /// </summary>
        private IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        /// <summary>
        /// The constructor replaces this initial empty dictionary with the caller's dictionary.
        /// </summary>
        Dictionary<ViewType, String> fullPath = new Dictionary<ViewType, string>();

        public BaseInfoTableModel(TALTANORPage page, Dictionary<ViewType, String> fullPath)
        {
            this.page = page;
            this.fullPath = fullPath;
        }

        /// <summary>
        /// Anything that is not a Machine gives null instead of rows.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(Object obj)
        {
            if (obj is Machine)
            {
                Machine machine = obj as Machine;
                if (machine != null)
                {
                    // This one list holds the cells of every row in turn. Each label and value is
                    // added just before its CreateTALTANORTableRow call, so the order of the Add calls
                    // fixes the column order of each row.
                    List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
                    TALTANORTableCell vmNameLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_VMName);
                    // Widths are set only on the first row's two cells, as 33% and 67%. Later rows
                    // set no width.
                    vmNameLabelCell.width = "33%";
                    cells.Add(vmNameLabelCell);
                    TALTANORTableCell machineNameCell = TALTANORTableCell.CreateTextCell(machine.Name);
                    machineNameCell.width = "67%";
                    cells.Add(machineNameCell);
                    TALTANORTableRow vmNameRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell fullpathLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Resource_Path);
                    cells.Add(fullpathLabelCell);
                    TALTANORTableCell fullpathCell = null;
                    // A link is created whenever the machine id is non-empty, even if ResourceView
                    // is missing. For example, a machine with an id but no ResourceView entry gets
                    // a link with empty text. An empty id gives a plain empty cell.
                    if (machine.Identifier != Guid.Empty)
                    {
                        string fullpath = "";
                        if (this.fullPath.ContainsKey(ViewType.ResourceView))
                        {
                            fullpath = this.fullPath[ViewType.ResourceView];
                        }
                        fullpathCell = TALTANORTableCell.CreateLinkCell(fullpath, TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", machine.Identifier,
                                                                                    machine.Identifier));
                    }
                    else
                    {
                        fullpathCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cells.Add(fullpathCell);
                    TALTANORTableRow fullpathRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell configFileLabelCell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_ConfigFile"));
                    cells.Add(configFileLabelCell);
                    TALTANORTableCell configFileCell = null;
                    // A null Path gives an empty text cell, so the config-file row is always
                    // present.
                    if (machine.Path != null)
                    {
                        configFileCell = TALTANORTableCell.CreateTextCell(machine.Path);
                    }
                    else
                    {
                        configFileCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cells.Add(configFileCell);
                    TALTANORTableRow configFileRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell capacityLabelCell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_CostValue"));
                    cells.Add(capacityLabelCell);
                    // The capacity is shown as a plain integer with no unit format.
                    int capacity = machine.Capacity;
                    TALTANORTableCell capacityCell = TALTANORTableCell.CreateTextCell(capacity.ToString());
                    cells.Add(capacityCell);
                    TALTANORTableRow capacityRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    // CPU Number
                    TALTANORTableCell cpuNumLabelCell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_CPUNumber"));
                    cells.Add(cpuNumLabelCell);
                    // The share, reservation and limit cells are computed here but added in their
                    // own rows below. Between the CPU label being added and cpuNumCell being
                    // added, nothing else enters the shared list, so the CPU-count row still pairs
                    // correctly.
                    PartsCollection parts_cpu = null;
                    IPartsManager partsManager = TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name) as IPartsManager;
                    parts_cpu = partsManager.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Processor);
                    TALTANORTableCell cpuNumCell = null;
                    TALTANORTableCell cpuShareCell = null;
                    TALTANORTableCell cpuReservationCell = null;
                    TALTANORTableCell cpuLimitCell = null;
                    if (parts_cpu != null && parts_cpu.Count > 0)
                    {
                        // Only the first Processor part is read, and its Quantity is the CPU count
                        // shown. Any further Processor parts are not read.
                        int numofcpu = parts_cpu[0].Quantity;
                        cpuNumCell = TALTANORTableCell.CreateTextCell(numofcpu.ToString());
                        // The CPU share hides only a null value, unlike the memory share below,
                        // which also hides "0".
                        if (parts_cpu[0].ShareValue != null)
                        {
                            cpuShareCell = TALTANORTableCell.CreateTextCell(parts_cpu[0].ShareValue);
                        }
                        else
                        {
                            cpuShareCell = TALTANORTableCell.CreateTextCell(string.Empty);
                        }
                        // Reservation and limit use the same Text_ProcessorDescFormat_M resource
                        // format. When no Processor parts exist, all four CPU cells are empty.
                        string reservation = string.Format(Resources.Messages.Text_ProcessorDescFormat_M, parts_cpu[0].Reservation);
                        cpuReservationCell = TALTANORTableCell.CreateTextCell(reservation);
                        string limit = string.Format(Resources.Messages.Text_ProcessorDescFormat_M, parts_cpu[0].Limit);
                        cpuLimitCell = TALTANORTableCell.CreateTextCell(limit);
                    }
                    else
                    {
                        cpuNumCell = TALTANORTableCell.CreateTextCell(string.Empty);
                        cpuShareCell = TALTANORTableCell.CreateTextCell(string.Empty);
                        cpuReservationCell = TALTANORTableCell.CreateTextCell(string.Empty);
                        cpuLimitCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cells.Add(cpuNumCell);
                    TALTANORTableRow cpuNumRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    TALTANORTableCell cpuShareLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CPUShare);
                    cells.Add(cpuShareLabelCell);
                    cells.Add(cpuShareCell);
                    TALTANORTableRow cpuShareRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    TALTANORTableCell cpuReservationLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CPUReservation);
                    cells.Add(cpuReservationLabelCell);
                    cells.Add(cpuReservationCell);
                    TALTANORTableRow cpuReservationRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    TALTANORTableCell cpuLimitLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CPULimit);
                    cells.Add(cpuLimitLabelCell);
                    cells.Add(cpuLimitCell);
                    TALTANORTableRow cpuLimitRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    // Memory Size
                    TALTANORTableCell memorySizeLabelCell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_MemorySize"));
                    cells.Add(memorySizeLabelCell);
                    PartsCollection parts_memory = null;
                    parts_memory = partsManager.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Memory);
                    TALTANORTableCell memorySizeCell = null;
                    TALTANORTableCell memoryShareCell = null;
                    TALTANORTableCell memoryReservationCell = null;
                    TALTANORTableCell memoryLimitCell = null;
                    if (parts_memory != null && parts_memory.Count > 0)
                    {
                        // The memory size adds Spec over every Memory part, unlike the CPU count.
                        // For example, parts of 2048 and 4096 give 6144, formatted with
                        // Text_MemorySizeFormat_M.
                        int memorySize = 0;
                        foreach (Parts parts in parts_memory)
                        {
                            memorySize += parts.Spec;
                        }

                        string size = "0";
                        // A total of zero or less keeps the literal "0", without the size format
                        // applied.
                        if (memorySize > 0)
                        {
                            size = string.Format(Resources.Messages.Text_MemorySizeFormat_M, memorySize);
                        }
                        memorySizeCell = TALTANORTableCell.CreateTextCell(size);
                        // The share cell stays empty when ShareValue is null or exactly the string
                        // "0".
                        if (parts_memory[0].ShareValue != null && !parts_memory[0].ShareValue.Equals("0"))
                        {
                            memoryShareCell = TALTANORTableCell.CreateTextCell(parts_memory[0].ShareValue);
                        }
                        else
                        {
                            memoryShareCell = TALTANORTableCell.CreateTextCell(string.Empty);
                        }
                        // Reservation and limit come from the first Memory part only, even though
                        // the size sums all parts.
                        String reservation = string.Format(Resources.Messages.Text_MemorySizeFormat_M, parts_memory[0].Reservation);
                        memoryReservationCell = TALTANORTableCell.CreateTextCell(reservation);
                        String limit = string.Format(Resources.Messages.Text_MemorySizeFormat_M, parts_memory[0].Limit);
                        memoryLimitCell = TALTANORTableCell.CreateTextCell(limit);
                    }
                    else
                    {
                        memorySizeCell = TALTANORTableCell.CreateTextCell(string.Empty);
                        memoryShareCell = TALTANORTableCell.CreateTextCell(string.Empty);
                        memoryReservationCell = TALTANORTableCell.CreateTextCell(string.Empty);
                        memoryLimitCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cells.Add(memorySizeCell);
                    TALTANORTableRow memorySizeRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    TALTANORTableCell memoryShareLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MemoryShare);
                    cells.Add(memoryShareLabelCell);
                    cells.Add(memoryShareCell);
                    TALTANORTableRow memoryShareRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    TALTANORTableCell memoryReservationLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MemoryReservation);
                    cells.Add(memoryReservationLabelCell);
                    cells.Add(memoryReservationCell);
                    TALTANORTableRow memoryReservationRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    TALTANORTableCell memoryLimitLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MemoryLimit);
                    cells.Add(memoryLimitLabelCell);
                    cells.Add(memoryLimitCell);
                    TALTANORTableRow memoryLimitRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    // NIC Number
                    TALTANORTableCell nicNumLabelCell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_NICNumber"));
                    cells.Add(nicNumLabelCell);
                    TALTANORTableCell nicNumCell = null;
                    PartsCollection parts_nic = null;
                    parts_nic = partsManager.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Nic);
                    // Count >= 0 is true for any non-null collection, so a VM with no NICs shows
                    // "0". Only a null collection gives an empty cell.
                    if (parts_nic != null && parts_nic.Count >= 0)
                    {
                        // capacity is reused here after the capacity cell has already been created
                        // from it, so the capacity row keeps its own value.
                        capacity = parts_nic.Count;
                        nicNumCell = TALTANORTableCell.CreateTextCell(capacity.ToString());
                    }
                    else
                    {
                        nicNumCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cells.Add(nicNumCell);
                    TALTANORTableRow nicNumRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell osNameCell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_OSName"));
                    cells.Add(osNameCell);
                    string osName = null;
                    osName = vmManager.GetOSNameByMachineId(machine.Identifier);
                   
                    TALTANORTableCell osNameContentCell = null;
                    // A null OS name from the VM manager gives an empty cell, so the row is always
                    // present.
                    if (osName != null)
                    {
                        osNameContentCell = TALTANORTableCell.CreateTextCell(osName);
                    }
                    else
                    {
                        osNameContentCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cells.Add(osNameContentCell);
                    TALTANORTableRow osNameRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    //Create Type
                    DeployHistory deployHistory = MachineUtility.GetTemplateDeployHistoryByMachineId(machine.Identifier);

                    // The array order is the display order. Rows are built in the same sequence,
                    // so the two match here.
                    return new TALTANORTableRow[]{vmNameRow, 
                                             fullpathRow,
                                             configFileRow,
                                             capacityRow, 
                                             cpuNumRow, 
                                             cpuShareRow, 
                                             cpuReservationRow, 
                                             cpuLimitRow, 
                                             memorySizeRow, 
                                             memoryShareRow,
                                             memoryReservationRow,
                                             memoryLimitRow,
                                             nicNumRow, 
                                             osNameRow,
                                             CreateCreateTypeRow(deployHistory),
                                             CreateSourceImageRow(deployHistory),
                                             CreateCreateDateRow(deployHistory)};
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Each of the three deploy-history helpers builds its own fresh cell list, independent of
        /// the shared list in ConvertToRows.
        /// </summary>
        private TALTANORTableRow CreateCreateTypeRow(DeployHistory deployHistory)
        {
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
            TALTANORTableCell createTypeLabelCell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_CreateType"));
            TALTANORTableCell createTypeContentCell = null;
            if (deployHistory == null)
            {
                createTypeContentCell = TALTANORTableCell.CreateTextCell(string.Empty);
            }
            else
            {
                // The create type text is the software type that ScenarioUtility derives from the
                // history's ScenarioType.
                string createTypeStr = ScenarioUtility.GetSoftwareType(deployHistory.ScenarioType);
                createTypeContentCell = TALTANORTableCell.CreateTextCell(createTypeStr);
            }
            cells.Add(createTypeLabelCell);
            cells.Add(createTypeContentCell);
            return TALTANORUtility.CreateTALTANORTableRow(cells);
        }

        private TALTANORTableRow CreateSourceImageRow(DeployHistory deployHistory)
        {
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
            TALTANORTableCell sourceImageLabelCell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_SourceImage"));
            TALTANORTableCell sourceImageContentCell = null;
            // Both the history and its ScenarioImageName must be non-null to show an image name.
            // Otherwise the value is empty.
            if (deployHistory != null && deployHistory.ScenarioImageName != null)
            {
                sourceImageContentCell = TALTANORTableCell.CreateTextCell(deployHistory.ScenarioImageName);
            }
            else
            {
                sourceImageContentCell = TALTANORTableCell.CreateTextCell(string.Empty);
            }
            cells.Add(sourceImageLabelCell);
            cells.Add(sourceImageContentCell);
            return TALTANORUtility.CreateTALTANORTableRow(cells);
        }

        private TALTANORTableRow CreateCreateDateRow(DeployHistory deployHistory)
        {
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();

            TALTANORTableCell createDateLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_CreateDate);
            TALTANORTableCell createDateContentCell = null;
            if (deployHistory == null)
            {
                createDateContentCell = TALTANORTableCell.CreateTextCell(string.Empty);
            }
            else
            {
                // The deploy date is rendered as a date-time cell. A null history gives empty text
                // instead.
                createDateContentCell = TALTANORTableCell.CreateDateTimeCell(deployHistory.DeployDate);
            }
            cells.Add(createDateLabelCell);
            cells.Add(createDateContentCell);
            return TALTANORUtility.CreateTALTANORTableRow(cells);
        }



    }

    /// <summary>
    /// Builds the operating-status panel. The rows are created in one order but emitted in another,
    /// so the ret list assembled at the end alone decides the row order and which optional rows
    /// appear.
    /// </summary>
    private class OperatingInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Used only to read page-local resource strings, here the per-NIC label.
        /// </summary>
        private TALTANORPage page;
        Dictionary<ViewType, String> fullPath = new Dictionary<ViewType, string>();

        /// <summary>
        /// May be null. Every time row checks it, and its MachineAccessHistory, before reading.
        /// </summary>
        MachineAccessHistoryDetail machineHistoryDetail;

        /// <summary>
        /// Chooses which time rows are emitted at the end. Its value comes from the out parameter
        /// set in Page_Load.
        /// </summary>
        bool isOnlyOne;

        public OperatingInfoTableModel(TALTANORPage page, Dictionary<ViewType, String> fullPath, MachineAccessHistoryDetail machineHistoryDetail,bool isOnlyOne)
        {
            this.page = page;
            this.fullPath = fullPath;
            this.machineHistoryDetail = machineHistoryDetail;
            this.isOnlyOne=isOnlyOne;
        }

        public override TALTANORTableRow[] ConvertToRows(Object obj)
        {
            if (obj is Machine)
            {
                Machine machine = obj as Machine;
                if (machine != null)
                {
                    // This one list holds the cells of every row in turn. Each label and value is
                    // added just before its CreateTALTANORTableRow call, so the order of the Add calls
                    // fixes the column order of each row.
                    List<TALTANORTableCell> cells = new List<TALTANORTableCell>();

                    // Two manager lookups are made per conversion. Either result may be null, and
                    // each use below checks for that first.
                    IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
                    MachineDetail machineDetail = vmManager.GetMachineDetailByMachineId(machine.Identifier);
                    ServerDefinition serverDefinition = vmManager.GetServerDefinitionByMachineId(machine.Identifier);

                    TALTANORTableCell hostNameLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_HostName);
                    hostNameLabelCell.width = "47%";
                    cells.Add(hostNameLabelCell);
                    TALTANORTableCell hostNameCell = null;
                    // The host name becomes a link only when the detail exists and HostName is
                    // non-empty. The href is built from both the detail and the server definition.
                    if (machineDetail != null && !string.IsNullOrEmpty(machineDetail.HostName))
                    {
                        hostNameCell = TALTANORTableCell.CreateLinkCell(machineDetail.HostName, MachineUtility.GetHosNametLinkHref(machineDetail,serverDefinition));
                    }
                    else
                    {
                        hostNameCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    hostNameCell.width = "53%";
                    cells.Add(hostNameCell);
                    TALTANORTableRow hostNameRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell RunningGroupLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_RunningGroup);
                    cells.Add(RunningGroupLabelCell);
                    String ownerGroupFullName ="";
                    if (this.fullPath.ContainsKey(ViewType.GroupView))
                    {
                        ownerGroupFullName = this.fullPath[ViewType.GroupView];
                    }
                    TALTANORTableCell RunningGroupContentCell = null;
                    // The running-group link needs both a non-empty GroupView path and a non-empty
                    // OwnerGroupId. If either is missing, the value shows empty text.
                    if (!string.IsNullOrEmpty(ownerGroupFullName) 
                        && machineDetail != null && machineDetail.OwnerGroupId!=Guid.Empty)
                    {
                        RunningGroupContentCell = TALTANORTableCell.CreateLinkCell(ownerGroupFullName, TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", machineDetail.OwnerGroupId,
                                                                                    machineDetail.OwnerGroupId));
                    }
                    else
                    {
                        RunningGroupContentCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cells.Add(RunningGroupContentCell);
                    TALTANORTableRow RunningGroupRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell OSTypeLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_OSType);
                    cells.Add(OSTypeLabelCell);
                    TALTANORTableCell OSTypeContentCell = null;
                    if (serverDefinition != null)
                    {
                        // The OS type is derived from the server definition's OperatingSystem
                        // value. A missing definition leaves the cell empty.
                        OSTypeContentCell = TALTANORTableCell.CreateTextCell(MachineUtility.GetOperatingSystem(serverDefinition.OperatingSystem));
                    }
                    else
                    {
                        OSTypeContentCell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cells.Add(OSTypeContentCell);
                    TALTANORTableRow OSTypeRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell OSStatusLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_OSStatus);
                    cells.Add(OSStatusLabelCell);
                    // The status text is passed twice, as the displayed text and as the third
                    // argument, with the image between them. The summary, execute, running,
                    // event-policy and maintenance cells follow the same pattern.
                    TALTANORTableCell OSStatusContentCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetOperatingSystemStatusOfMachine(machine.OperatingSystemStatus)
                        , MachineUtility.GetOperatingSystemStatusOfMachineImgForDetail(machine.OperatingSystemStatus), MachineUtility.GetOperatingSystemStatusOfMachine(machine.OperatingSystemStatus));
                    cells.Add(OSStatusContentCell);
                    TALTANORTableRow OSStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell summaryStatusLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SummaryStatus);
                    cells.Add(summaryStatusLabelCell);
                    TALTANORTableCell summaryStatusContentCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetStringMachineSummaryStatus(machine)
                        , MachineUtility.GetStringMachineSummaryStatusImg(machine),
                        MachineUtility.GetStringMachineSummaryStatus(machine));
                    cells.Add(summaryStatusContentCell);
                    TALTANORTableRow summaryStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell exeStatusLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ExecuteStatus);
                    cells.Add(exeStatusLabelCell);
                    TALTANORTableCell exeStatusContentCell = null;
                    // Only the Abort execute status becomes clickable. The link passes the id in
                    // "N" form and the literal 'ExecuteStatus', the value the eventinfo action
                    // treats as the default case.
                    if (machine.ExecuteStatus == ExecuteStatus.Abort)
                    {
                        string link = "javascript:openCauseEvent('" + machine.Identifier.ToString("N") + "','ExecuteStatus')";
                        exeStatusContentCell = TALTANORTableCell.CreateImageLinkCell(MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus), link
                        , MachineUtility.GetExecuteStatusOfMachineImg(machine), MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus));
                    }
                    else
                    {
                        exeStatusContentCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus)
                            , MachineUtility.GetExecuteStatusOfMachineImg(machine), MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus));
                    }
                    cells.Add(exeStatusContentCell);
                    TALTANORTableRow exeStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell runStatusLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_RunningStatus);
                    cells.Add(runStatusLabelCell);
                    TALTANORTableCell runStatusContentCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetRunningStatusOfMachine(machine.RunningStatus)
                        , MachineUtility.GetRunningStatusOfMachineImg(machine), MachineUtility.GetRunningStatusOfMachine(machine.RunningStatus));
                    cells.Add(runStatusContentCell);
                    TALTANORTableRow runStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);



                    //set powerstatus 
                    TALTANORTableRow firstPowerStatusRow = TALTANORUtility.CreateTALTANORTableRow(MachineUtility.CreatePowerStatusCellList(cells, machine,machineHistoryDetail));

                    //hardware status
                    TALTANORTableCell hardwareStatusLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_HardwareStatus);
                    cells.Add(hardwareStatusLabelCell);

                    TALTANORTableCell hardwareStatusContentCell = null;
                    // The configuration key is read exactly as written and defaults to "true". The
                    // comparison lowercases the value first, so "TRUE" counts as on. When it is
                    // off, the plain image-and-text cell is used whatever the status.
                    string updateHWStatus = CustomConfigManager.Instance.GetStringValue("Virtual", "MachineDetail.UpdateHarewareStatustrue", "true");
                    if (updateHWStatus.ToLower() == "true")
                    {
                        // With the Reserved5 sub-status bit set and a Ready hardware status, the
                        // value is a bare "-". Degraded and Faulted get a cause link instead,
                        // because Ready can never match those two.
                        if ((machine.ManagedSubStatus & ManagedSubStatus.Reserved5) == ManagedSubStatus.Reserved5
                            && machine.HardwareStatus == HardwareStatus.Ready)
                        {
                            hardwareStatusContentCell = TALTANORTableCell.CreateTextCell("-");
                        }
                        else if (machine.HardwareStatus == HardwareStatus.Degraded ||
                            machine.HardwareStatus == HardwareStatus.Faulted)
                        {
                            string link = "javascript:openCauseEvent('" + machine.Identifier.ToString("N") + "','HardwareStatus')";
                            hardwareStatusContentCell = TALTANORTableCell.CreateImageLinkCell(MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus),
                             link, MachineUtility.GetHardwareStatusOfMachineImg(machine), MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus));
                        }
                        else
                        {
                            hardwareStatusContentCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus)
                                , MachineUtility.GetHardwareStatusOfMachineImg(machine), MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus));
                        }
                    }
                    else
                    {
                        hardwareStatusContentCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus)
                                , MachineUtility.GetHardwareStatusOfMachineImg(machine), MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus));
                    }

                    // The status-detail link is always added after the hardware status. The
                    // Reserved4 sub-status bit only adds the hardWareStatusColor css class to it.
                    string hsdLink = "javascript:openStatusDetailPage('" + machine.Identifier.ToString("N") + "')";
                    TALTANORTableCell hsdContentCell = TALTANORTableCell.CreateLinkCell(Resources.Messages.Symbol_LeftParentheses + Resources.Messages.Link_StatusDetail + Resources.Messages.Symbol_RightParentheses, hsdLink);
                    if ((machine.ManagedSubStatus & ManagedSubStatus.Reserved4) == ManagedSubStatus.Reserved4)
                    {
                        hsdContentCell.css = "hardWareStatusColor";
                    }

                    // The container groups the status, a spacer and the detail link into one value
                    // cell. This keeps the hardware row at two cells, matching the other
                    // label/value rows.
                    TALTANORTableCell container = new TALTANORTableCell();
                    container.type = "container";
                    TALTANORTableCell e = TALTANORTableCell.CreateTextCell("     ");
                    container.cells = new TALTANORTableCell[] { hardwareStatusContentCell, e, hsdContentCell };
                    cells.Add(container);
                    TALTANORTableRow hardwareStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);


                    //event policy status
                    TALTANORTableCell eventPolicyStatusLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_PolicyStatus);
                    cells.Add(eventPolicyStatusLabelCell);
                    TALTANORTableCell eventPolicyStatusContentCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetEventPolicyStatusOfMachine(machine.EventPolicyStatus)
                        , MachineUtility.GetEventPolicyStatusOfMachineImg(machine), MachineUtility.GetEventPolicyStatusOfMachine(machine.EventPolicyStatus));
                    cells.Add(eventPolicyStatusContentCell);
                    TALTANORTableRow eventPolicyStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    //maintenance status
                    TALTANORTableCell maintenanceStatusLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_MaintenanceStatus);
                    cells.Add(maintenanceStatusLabelCell);
                    TALTANORTableCell maintenanceStatusContentCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetMaintenanceStatusOfMachine(machine.MaintenanceOwner)
                        , MachineUtility.GetMaintenanceStatusOfMachineImg(machine), MachineUtility.GetMaintenanceStatusOfMachine(machine.MaintenanceOwner));
                    cells.Add(maintenanceStatusContentCell);
                    TALTANORTableRow maintenanceStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    //management status
                    TALTANORTableCell managementStatusLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ManagementStatus);
                    cells.Add(managementStatusLabelCell);
                    TALTANORTableCell managementStatusContentCell = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetManagedStatusOfMachine(machine.ManagedStatus, machine.ManagedSubStatus)
                      , MachineUtility.GetManagedStatusOfMachineImg(machine), MachineUtility.GetLostAndDeletePendingTooltip(machine.ManagedStatus,
                      machine.ManagedSubStatus));
                    cells.Add(managementStatusContentCell);
                    TALTANORTableRow managementStatusRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    PartsCollection parts = null;
                    IPartsManager partsManager = TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name) as IPartsManager;
                    parts = partsManager.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Nic);
                    // Sorting with TALTANORComparison.VirtualNIC fixes the order, and therefore
                    // the numbering, of the NIC rows emitted later. nicCount stays 0 when there
                    // are no NIC parts.
                    parts.Sort(TALTANORComparison.VirtualNIC);
                    int nicCount = 0;
                    if (parts != null && parts.Count > 0)
                    {
                        nicCount = parts.Count;
                    }


                    TALTANORTableCell vmStartTimeLabelCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Virtual_StartTime);
                    cells.Add(vmStartTimeLabelCell);
                    TALTANORTableCell vmStartTimeContentCell = null;
                    if (machine != null && machine.PowerStatus == PowerStatus.On
                        && machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null
                        && machineHistoryDetail.MachineAccessHistory.PowerOn != null)
                    {
                        // Ticks are 100 ns, so 10000 * 1000 * 60 = 600,000,000 ticks per minute,
                        // and integer division drops the partial minute. A PowerOn 2 h 30 min 40 s
                        // ago gives 90,400,000,000 / 600,000,000 = 150 minutes. The row has text
                        // only while the power status is On and PowerOn has a value.
                        vmStartTimeContentCell = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTimeFromMinute((DateTime.UtcNow.Ticks - machineHistoryDetail.MachineAccessHistory.PowerOn.Value.Ticks) / (10000 * 1000 * 60)));
                    }
                    else
                    {
                        vmStartTimeContentCell = TALTANORTableCell.CreateTextCell("");
                    }
                    cells.Add(vmStartTimeContentCell);
                    TALTANORTableRow vmStartTimeRow = TALTANORUtility.CreateTALTANORTableRow(cells);


                    TALTANORTableCell vmStartOnTimeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Vitrual_StartCumulativeOnTime);
                    cells.Add(vmStartOnTimeCell);
                    TALTANORTableCell vmStartOnTimeContentCell = null;
                    if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                    {
                        // The cumulative on-time converts the stored TotalPowerOnMinutes to a
                        // TimeSpan before formatting. It is shown whenever history exists,
                        // whatever the power state.
                        vmStartOnTimeContentCell = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(
                        machineHistoryDetail.MachineAccessHistory.TotalPowerOnMinutes)));
                    }
                    else
                    {
                        vmStartOnTimeContentCell = TALTANORTableCell.CreateTextCell("");
                    }
                    cells.Add(vmStartOnTimeContentCell);
                    TALTANORTableRow vmStartOnTimeRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    // The reconstruct and service start/end rows are built unconditionally. Which
                    // of them are emitted is decided by isOnlyOne at the end.
                    TALTANORTableCell vmReconstructTimeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_LastReconstructTime);
                    cells.Add(vmReconstructTimeCell);
                    TALTANORTableCell vmReconstructTimeContentCell = null;
                    if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                    {
                        vmReconstructTimeContentCell = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.RevisionStart);
                    }
                    else
                    {
                        vmReconstructTimeContentCell = TALTANORTableCell.CreateTextCell("");
                    }
                    cells.Add(vmReconstructTimeContentCell);
                    TALTANORTableRow vmReconstructTimeRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell vmSubStartTimeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SubStartTime);
                    cells.Add(vmSubStartTimeCell);
                    TALTANORTableCell vmSubStartTimeContentCell = null;
                    if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                    {
                        vmSubStartTimeContentCell = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.ServiceStart);
                    }
                    else
                    {
                        vmSubStartTimeContentCell = TALTANORTableCell.CreateTextCell("");
                    }
                    cells.Add(vmSubStartTimeContentCell);
                    TALTANORTableRow vmSubStartTimeRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    TALTANORTableCell vmSubEndTimeCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SubFinishTime);
                    cells.Add(vmSubEndTimeCell);
                    TALTANORTableCell vmSubEndTimeContentCell = null;
                    if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null)
                    {
                        vmSubEndTimeContentCell = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.ServiceEnd);
                    }
                    else
                    {
                        vmSubEndTimeContentCell = TALTANORTableCell.CreateTextCell("");
                    }
                    cells.Add(vmSubEndTimeContentCell);
                    TALTANORTableRow vmSubEndTimeRow = TALTANORUtility.CreateTALTANORTableRow(cells);

                    List<TALTANORTableRow> ret = new List<TALTANORTableRow>();
                    ret.Add(hostNameRow);

                    ret.Add(RunningGroupRow);
                    ret.Add(OSTypeRow);
                    ret.Add(summaryStatusRow);
                    // The maintenance hint row goes right after the summary status, and only when
                    // the VM bit of MaintenanceOwner is set.
                    if ((machine.MaintenanceOwner & MaintenanceOwner.VM) == MaintenanceOwner.VM)
                    {
                        //add maintenance hint
                        ret.Add(MachineUtility.CreateMaintenanceOwnerHintRow());
                    }
                    ret.Add(firstPowerStatusRow);
                    ret.Add(runStatusRow);
                    ret.Add(OSStatusRow);
                    ret.Add(hardwareStatusRow);
                    ret.Add(exeStatusRow);
                    ret.Add(eventPolicyStatusRow);
                    ret.Add(maintenanceStatusRow);
                    ret.Add(managementStatusRow);
                    // One row is emitted per NIC, labelled with the Text_NIC resource plus a
                    // 1-based index. For example, the third sorted NIC gets suffix 3. Its text
                    // reads "Name (Address)   ConnectedDevice".
                    for (int i = 0; i < nicCount; i++)
                    {
                        TALTANORTableCell nicLabelCell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_NIC") + (i + 1));
                        cells.Add(nicLabelCell);
                        string nicInfo = string.Format("{0} ({1})   {2}", parts[i].Name, parts[i].Address, parts[i].ConnectedDevice);
                        TALTANORTableCell nicINfoCell = TALTANORTableCell.CreateImageTextCell(nicInfo, MachineUtility.GetNICStatusOfMachineImg(parts[i]), MachineUtility.GetNICStatusOfMachine(parts[i]));
                        cells.Add(nicINfoCell);
                        ret.Add(TALTANORUtility.CreateTALTANORTableRow(cells));
                    }
                    ret.Add(vmStartTimeRow);
                    ret.Add(vmStartOnTimeRow);

                    // When isOnlyOne is true, the last-reconstruct-time row is left out and only
                    // the service start and end rows follow. Otherwise all three are emitted.
                    if (isOnlyOne)
                    {
                        ret.Add(vmSubStartTimeRow);
                        ret.Add(vmSubEndTimeRow);
                    }
                    else
                    {
                        ret.Add(vmReconstructTimeRow);
                        ret.Add(vmSubStartTimeRow);
                        ret.Add(vmSubEndTimeRow);
                    }
                    return ret.ToArray();
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Produces one four-column row per disk partition: name, usage, size and type. The column
    /// index alone selects which field is rendered.
    /// </summary>
    private class VirtualDiskListTableModel : TALTANORTableModel
    {
        public VirtualDiskListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            if (obj is DiskPartition)
            {
                TALTANORTableCell cell = null;
                DiskPartition physical = obj as DiskPartition;
                if (physical != null)
                {
                    switch (column)
                    {
                        case 0:
                            cell = TALTANORTableCell.CreateTextCell(physical.Name);
                            cell.title = physical.Name;
                            // Name cells sort by their text and carry the full name as their
                            // title.
                            cell.SetSortValue(cell.text);
                            break;
                        case 1:
                            // A negative usage shows the None symbol, right-aligned, with sort
                            // value -1. That places it below any real usage, since real values are
                            // zero or more.
                            if (physical.Usage < 0)
                            {
                                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                                cell.SetSortValue(-1);
                                cell.css = "right";
                            }
                            else
                            {
                                // The usage is divided by 1024.0 and shown with two decimals,
                                // while the sort uses the unrounded value. For example, 1000 shows
                                // "0.98" but sorts as 0.9765625.
                                double usage = physical.Usage / 1024.0;
                                cell = TALTANORTableCell.CreateNumberCell(usage.ToString("F2"));
                                cell.SetSortValue(usage);
                            }
                            break;
                        case 2:
                            // Size follows the same rules as usage: a negative value shows None
                            // and sorts at -1, and any other value is divided by 1024.0 with two
                            // decimals.
                            if (physical.Size < 0)
                            {
                                cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                                cell.SetSortValue(-1);
                                cell.css = "right";
                            }
                            else
                            {
                                double size = physical.Size / 1024.0;
                                cell = TALTANORTableCell.CreateNumberCell(size.ToString("F2"));
                                cell.SetSortValue(size);
                            }
                            break;
                        case 3:
                            string diskType = "";
                            // An ISO filesystem overrides the type text with "ISO". Every other
                            // partition takes the text that MachineUtility gives for its Type.
                            if (physical.FileSystem == FileSystemType.Iso)
                            {
                                diskType = "ISO";
                            }
                            else diskType=MachineUtility.GetDiskTypeText(physical.Type);
                            cell = TALTANORTableCell.CreateTextCell(diskType,diskType );
                            cell.SetSortValue(cell.text);
                            break;
                        // Columns past 3 leave cell null, so null is returned for them.
                        default:
                            break;
                    }
                    return cell;
                }
                return null;
            }
            return null;
        }
    }

    #endregion
}
