/*
 * Answers the requests of a dialog that moves virtual machines between hosts, choosing the work by
 * the "action" request value. "show" collects the selected VMs, the source host, its datacenter
 * and manager, flags for the host type, and the datacenter, manager, datastore and target-host
 * menus into one Hashtable and writes it as JSON. "move" reads the form flags and hands them to
 * MoveVirtualMachine. "getdatastorelist", "changevirtualmanager" and "changedatacenter" return
 * smaller JSON objects that refresh single menus. The helper methods read the vmManager field that
 * Page_Load sets first, and InitDatastoreList reads the request directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Profile;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.Model;
using Resources;

using log4net;
using System.Security;

public partial class Virtual_Action_VMMoveAction : TALTANORPage
{

    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_VMMoveAction).Name);

    /// <summary>
    /// Assigned at the start of every Page_Load; InitDataCenterList, InitVirtualManagerList and
    /// InitDatastoreList read it, so they only work when called after that assignment.
    /// </summary>
    private IVMManager vmManager;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The manager is looked up by the interface's type name; the "as" cast yields null if the
        // returned object is not an IVMManager.
        vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        // Parsed as the list of selected VMs, which feeds the VM table in "show" and
        // MoveVirtualMachine in "move"; the same request value is also read as a single Guid in
        // the "show" branches below.
        Guid[] vmId = TALTANORUtility.StringToGuidArray(Request["vmid"]);
        // An action that matches no case writes nothing to the response.
        string operate = Request["action"];
        switch (operate)
        {
            /*
             * Show MoveVMAction dialog
             */
            case "show":
                {
                    // Its keys become the JSON property names. Along any one path each key is
                    // added at most once, since Hashtable.Add throws on a duplicate key.
                    Hashtable data = new Hashtable();
                    string text = (string)GetLocalResourceObject("Text_VMMove");
                    TALTANORMenu nodepath = null;
                    MachineDetail machine = null;
                    MachineDetailCollection machines = null;
                    // "from" decides how the source host is found: for vmsdetail, srcvmsid already
                    // names the host; the other two branches look up the host that runs the VM
                    // given by vmid and add its id to the output as srcvmsid.
                    if ("vmsdetail".Equals(Request["from"]))
                    {//Move from function tool in VMS detail page
                        // The node path is built from whichever id the request came with, plus the
                        // dialog text and a link that does nothing.
                        nodepath = TALTANORUtility.GetNodepath(Request["srcvmsid"], text, "javascript:return void(0);");
                        machine = vmManager.GetMachineDetailByMachineId(TALTANORUtility.StringToGuid(Request["srcvmsid"]));
                        machines = vmManager.EnumerateMovableVMS(machine.Machine.Identifier);
                    }
                    else if ("groupdetail".Equals(Request["from"]))
                    {
                        nodepath = TALTANORUtility.GetNodepath(Request["groupid"], text, "javascript:return void(0);");
                        Guid vmsId = TALTANORUtility.StringToGuid(Request["vmid"]);
                        machine = vmManager.GetVMServerMachineByVMMachineId(vmsId);
                        data.Add("srcvmsid", machine.Machine.Identifier.ToString("N"));
                        machines = vmManager.EnumerateMovableVMS(machine.Machine.Identifier);
                    }
                    else
                    {
                        nodepath = TALTANORUtility.GetNodepath(Request["vmid"], text, "javascript:return void(0);");
                        machine = vmManager.GetVMServerMachineByVMMachineId(TALTANORUtility.StringToGuid(Request["vmid"]));
                        data.Add("srcvmsid", machine.Machine.Identifier.ToString("N"));
                    }
                    data.Add("nodepath", nodepath);
                    data.Add("VMList", InitVMListTable(vmId));
                    // The datacenter may be null. Then SrcDataCenter and srcvirtualmanagerid are
                    // left out, and the datacenter and manager menus come back with no items.
                    PhysicalGroup datacenter = vmManager.GetDataCenterByVMSId(machine.Machine.Identifier);
                    if (datacenter != null)
                    {
                        data.Add("SrcDataCenter", datacenter.Name);
                    }

                    Manager vmmanager = datacenter != null ? vmManager.GetVirtualManagerByDataCenterId(datacenter.Identifier) : null;
                    if (vmmanager != null)
                    {
                        data.Add("srcvirtualmanagerid", TALTANORUtility.GuidToString(vmmanager.Identifier));
                    }
                    data.Add("SrcVMServerName", machine.Machine.Name);
                    // Type is tested as a flag set, in the order HyperV, Kvm, Xen; any other type
                    // falls to the last branch. A type carrying both the HyperV and Kvm flags gets
                    // only isHyper. A datastore list is added only in the HyperV branch and the
                    // last branch.
                    if ((machine.Machine.Type & MachineType.HyperV) == MachineType.HyperV)
                    {
                        data.Add("isHyper", true);
                        data.Add("datastorelist", InitDatastoreList());
                    }
                    else if ((machine.Machine.Type & MachineType.Kvm) == MachineType.Kvm)
                    {
                        data.Add("isKvm", true);
                    }
                    else if ((machine.Machine.Type & MachineType.Xen) == MachineType.Xen)
                    {
                        data.Add("isXen", true);
                    }
                    else
                    {
                        // In the fallback branch a host that MachineUtility does not report as
                        // managed by VC is marked as a standalone ESXi host.
                        if (!MachineUtility.IsManagedByVC(machine.Machine))
                        {
                            data.Add("isStandAloneEsxi", true);
                        }
                        data.Add("datastorelist", InitDatastoreList());
                    }
                    // Tested apart from the chain above. It decides whether InitDataCenterList
                    // lists every datacenter of the source manager or only the source datacenter.
                    bool isMoveVMwareVM = (machine.Machine.Type & MachineType.VMware) == MachineType.VMware;
                    data.Add("isMoveVMwareVM", isMoveVMwareVM);
                    data.Add("datacenterlist", InitDataCenterList(datacenter, isMoveVMwareVM));
                    // Must start false, both because a ref argument needs a definite value and
                    // because InitVirtualManagerList only ever sets it to true.
                    bool needCheckBoxAtColumn = false;
                    data.Add("virtualmanagerlist", InitVirtualManagerList(datacenter, ref needCheckBoxAtColumn));
                    data.Add("isVirtualOrHypervcluster", needCheckBoxAtColumn);
                    // The target hosts are enumerated from the source host's id, so they are
                    // always computed here, whichever "from" branch ran.
                    machines = vmManager.EnumerateMovableVMS(machine.Machine.Identifier);
                    TALTANORTableView vmserverlistview = MachineUtility.CreateVMServerListTable(machines);
                    
                    data.Add("DestVMServerListTable", vmserverlistview);
                    Response.Write(JsonSerializer.GetInstance().ToJson(data));
                    break;
                }
            /*
             * move virtual machine to target host in VMS group
             */
            case "move":
                Guid sourceHostId = TALTANORUtility.StringToGuid(Request["srcvmsid"]);

                Guid destinationHostId = TALTANORUtility.StringToGuid(Request["destvmsid"]);
                // Each flag is true for any non-empty value. For example, migrate=false still
                // gives migrate == true; only a missing or empty field gives false.
                bool migrate = !string.IsNullOrEmpty(Request["migrate"]);
                bool quickmigrate = !string.IsNullOrEmpty(Request["quickmigrate"]);
                bool storagemigrate = !string.IsNullOrEmpty(Request["storagemigrate"]);

                bool moveAfterStop = !string.IsNullOrEmpty(Request["moveafterstop"]);

                bool moveOnlySystemDisk = !string.IsNullOrEmpty(Request["moveonlysystemdisk"]);

                bool isFailover = !string.IsNullOrEmpty(Request["failover"]);

                Guid datastoreId = TALTANORUtility.StringToGuid(Request["datastorelist"]);
                // A failover always powers the VM on; otherwise the autoon checkbox decides.
                bool autoon = true;
                if (!isFailover)
                {
                    autoon = !string.IsNullOrEmpty(Request["autoon-checkbox"]);
                }

                bool isIgnorePlacementRule = !string.IsNullOrEmpty(Request["ignoreplacementrule"]);

                // The arguments are positional and follow MoveVirtualMachine's parameter order,
                // not the order they were read in: storagemigrate comes before isFailover, and
                // quickmigrate comes after autoon.
                vmManager.MoveVirtualMachine(sourceHostId, destinationHostId, vmId, datastoreId,
                                      migrate, storagemigrate, isFailover, autoon, quickmigrate, moveAfterStop, moveOnlySystemDisk, isIgnorePlacementRule);
                break;
            case "getdatastorelist":
                Hashtable ht = new Hashtable();
                // InitDatastoreList takes the host from the serverId request value; without one,
                // the list holds only the auto-select entry.
                ht.Add("datastorelist", InitDatastoreList());
                Response.Write(JsonSerializer.GetInstance().ToJson(ht));
                break;
            case "changevirtualmanager":
                Hashtable datacentherht = new Hashtable();
                bool isMoveVMware = false;
                // Only the exact string "true" counts here, unlike the "move" flags, which take
                // any non-empty value.
                if (Request["ismovevmware"] == "true")
                {
                    isMoveVMware = true;
                }
                // The manager's first datacenter serves as the default choice for both the
                // datacenter menu and the target-host table.
                PhysicalGroupCollection datacenters = vmManager.EnumerateDataCenterByManagerId(TALTANORUtility.StringToGuid(Request["managerid"]));
                // The datacenter list is added only when the manager has datacenters. The same
                // holds for the target host table below.
                if (datacenters != null && datacenters.Count > 0)
                {
                    // With isMoveVMware, the menu lists all datacenters of the manager of
                    // datacenters[0] and marks that one as selected; otherwise the menu holds
                    // datacenters[0] alone.
                    datacentherht.Add("datacenterlist", InitDataCenterList(datacenters[0], isMoveVMware));
                }
                datacentherht.Add("isMoveVMwareVM", isMoveVMware);
                // Declared in this case but still in scope in "changedatacenter", because all
                // sections of a switch share one scope; that case assigns both before using them.
                MachineDetailCollection destMachines;
                TALTANORTableView destListView;
                if (datacenters != null && datacenters.Count > 0)
                {
                    destMachines = vmManager.EnumerateMovableVMSByDataCenterId(datacenters[0].Identifier);
                    destListView = MachineUtility.CreateVMServerListTable(destMachines);
                    datacentherht.Add("DestVMServerListTable", destListView);
                }
                Response.Write(JsonSerializer.GetInstance().ToJson(datacentherht));
                break;
            case "changedatacenter":
                Hashtable serverht = new Hashtable();
                // Here "id" is a datacenter id, and the table lists the movable hosts in that
                // datacenter.
                destMachines = vmManager.EnumerateMovableVMSByDataCenterId(TALTANORUtility.StringToGuid(Request["id"]));
                destListView = MachineUtility.CreateVMServerListTable(destMachines);
                serverht.Add("DestVMServerListTable", destListView);
                Response.Write(JsonSerializer.GetInstance().ToJson(serverht));
                break;
        }
    }

    /// <summary>
    /// Initializes the VM list option.
    /// </summary>
    private TALTANORTableView InitVMListTable(Guid[] vmIdList)
    {
        // The row ids come from SetRowId over the same array, so the id at index i belongs to
        // machines[i].
        MachineDetail[] machines = GetMachineList(vmIdList);
        VMListTableModel model = new VMListTableModel(3);
        model.SetObjects(machines, SetRowId(machines));
        return TALTANORUtility.CreateTALTANORTableView(model);
    }

    /// <summary>
    /// Gets the machines of the VM ID list.
    /// </summary>
    /// <param name="vmIdList">Guid[] instance which contain selected VM ID.</param>
    private MachineDetail[] GetMachineList(Guid[] vmIdList)
    {
        // Resolves its own manager instance rather than reading the vmManager field, so it does
        // not depend on Page_Load having run first.
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        MachineDetailCollection collection = manager.QueryMachines(vmIdList);

        // The table rows follow the order in which QueryMachines returns the machines.
        return collection.ToArray();
    }

    /// <summary>
    /// Builds one row id per machine: its Identifier in "N" format (32 hex digits, no hyphens), the
    /// same format "show" uses for srcvmsid.
    /// </summary>
    private string[] SetRowId(MachineDetail[] machines)
    {
        List<string> rowIdList = new List<string>();
        foreach (MachineDetail machine in machines)
        {
            rowIdList.Add(machine.Machine.Identifier.ToString("N"));
        }
        return rowIdList.ToArray();
    }

    /// <summary>
    /// Without a datacenter the menu has no items. For a VMware source with a manager, it lists all
    /// of that manager's datacenters. In every other case it lists only the source datacenter.
    /// </summary>
    private TALTANORMenu InitDataCenterList(PhysicalGroup dataCenter,bool isVMwareVM)
    {
        TALTANORMenu datacentermenu = new TALTANORMenu();
        datacentermenu.id = "datacentercombox";
        datacentermenu.name = "datacentercombox";
        
        if (dataCenter != null)
        {
            // A VMware source datacenter without a manager lists only the source datacenter.
            Manager manager = isVMwareVM ? vmManager.GetVirtualManagerByDataCenterId(dataCenter.Identifier) : null;
            if (manager != null)
            {
                PhysicalGroupCollection dcs = vmManager.EnumerateDataCenterByManagerId(manager.Identifier);

                if (dcs != null && dcs.Count > 0)
                {
                    foreach (PhysicalGroup dc in dcs)
                    {
                        TALTANORMenuItem datacenterItem = new TALTANORMenuItem();
                        datacenterItem.action = dc.Identifier.ToString();
                        datacenterItem.name = dc.Name;
                        datacenterItem.id = dc.Identifier.ToString();
                        // Only the source datacenter is marked as selected, so the menu opens on
                        // it.
                        if (dataCenter.Identifier.Equals(dc.Identifier))
                        {
                            datacenterItem.selected = true;
                        }
                        datacentermenu.Add(datacenterItem);
                    }
                }
            }
            else
            {
                // The single fallback entry is not marked as selected; as the only item it is the
                // only choice.
                TALTANORMenuItem datacenterItem = new TALTANORMenuItem();
                datacenterItem.action = dataCenter.Identifier.ToString();
                datacenterItem.name = dataCenter.Name;
                datacenterItem.id = dataCenter.Identifier.ToString();
                datacentermenu.Add(datacenterItem);
            }
        }
        return datacentermenu;
    }
    /// <summary>
    /// Initializes the Virtual Manage option.
    /// </summary>
    /// <param name="dataCenter">PhysicalGroup instance which is the datacenter of the source host.</param>
    /// <param name="isManagerType">Set to true when a vCenter or Hyper-V cluster manager is listed.</param>
    private TALTANORMenu InitVirtualManagerList(PhysicalGroup dataCenter, ref bool isManagerType)
    {
        TALTANORMenu vmmenu = new TALTANORMenu();
        vmmenu.id = "virtualmanagercombox";
        vmmenu.name = "virtualmanagercombox";
        if (dataCenter != null)
        {
            // Out of all top-level managers, only those whose Type equals the type of the
            // datacenter's own manager are listed. For example, a datacenter under a VirtualCenter
            // manager lists every VirtualCenter manager.
            Manager manager = vmManager.GetVirtualManagerByDataCenterId(dataCenter.Identifier);
            ManagerCollection managers = vmManager.EnumerateVirtualTop();

            foreach (Manager mg in managers)
            {
                // A null manager for the datacenter matches no entry.
                if (manager != null && manager.Type == mg.Type)//source host is in datacenter, choice manager is same in datacenter
                {
                    // Raises the caller's flag that its table needs a checkbox column; once set,
                    // nothing in this method clears it.
                    if (mg.Type == ManagerType.VirtualCenter || mg.Type == ManagerType.HyperVCluster)
                    {
                        isManagerType = true;
                    }
                    TALTANORMenuItem vmmanagerItem = new TALTANORMenuItem();
                    vmmanagerItem.action = TALTANORUtility.GuidToString(mg.Identifier);
                    vmmanagerItem.name = mg.HostName;
                    vmmanagerItem.id = TALTANORUtility.GuidToString(mg.Identifier);
                    // manager is known to be non-null here because of the enclosing condition; the
                    // datacenter's own manager is preselected.
                    if (manager.Identifier.Equals(mg.Identifier))
                    {
                        vmmanagerItem.selected = true;
                    }
                    vmmenu.Add(vmmanagerItem);
                }
            }
        }
        return vmmenu;
    }

    private TALTANORMenu InitDatastoreList()
    {
        // The first item's id and action come from Guid.Empty in "N" format and its label from the
        // Text_AutoSelect resource, so it is present even when no server is given.
        TALTANORMenu datastorelist = new TALTANORMenu();
        datastorelist.id = "datastorelist";
        datastorelist.name = "datastorelist";

        TALTANORMenuItem item = new TALTANORMenuItem();
        item.action = Guid.Empty.ToString("N");
        item.name = (string)GetLocalResourceObject("Text_AutoSelect");
        item.id = Guid.Empty.ToString("N");
        datastorelist.Add(item);

        if (string.IsNullOrEmpty(Request["serverId"]))
        {
            return datastorelist;
        }
        Guid vmServerId = TALTANORUtility.StringToGuid(Request["serverId"]);

        // A null result leaves only the auto-select entry; otherwise the datastores are sorted by
        // Name with TALTANORUtility.Sort and then appended.
        DiskPartitionCollection partitions = vmManager.EnumerateDataStoreByMachineId(vmServerId);
        if (partitions != null)
        {
            DiskPartition[] datastores = partitions.ToArray();
            TALTANORUtility.Sort(datastores, "Name", false);
            foreach (DiskPartition partition in datastores)
            {
                TALTANORMenuItem dataStoreItem = new TALTANORMenuItem();
                // The datastore's action and id use Guid.ToString() with hyphens, while the
                // auto-select item uses the "N" format.
                dataStoreItem.action = partition.Identifier.ToString();
                dataStoreItem.name = partition.Name;
                dataStoreItem.id = partition.Identifier.ToString();
                datastorelist.Add(dataStoreItem);
            }
        }
        return datastorelist;
    }

    /// <summary>
    /// Renders the selected VMs in three columns: name, power status and location.
    /// </summary>
    private class VMListTableModel : TALTANORTableModel
    {
        public VMListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            // The "as" cast leaves machine null for any object that is not a MachineDetail.
            MachineDetail machine = obj as MachineDetail;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(machine.Machine.Name);
                    break;
                case 1:
                    string powerStatus = MachineUtility.GetPowerStatusOfMachine(machine.Machine);
                    // An unknown power status is shown as text only; any other status gets the
                    // status image, with the status text passed both as the label and as the third
                    // argument.
                    if (powerStatus.Equals(Messages.Text_PowerStatus_Unknown))
                    {
                        cell = TALTANORTableCell.CreateTextCell(powerStatus);
                    }
                    else
                    {
                        string image = MachineUtility.GetMachinePowerStatusImg(machine.Machine);
                        cell = TALTANORTableCell.CreateImageTextCell(powerStatus, image, powerStatus);
                    }
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateTextCell(machine.Machine.Location.ToString());
                    break;
                // A column index outside 0 to 2 returns a null cell.
                default:
                    break;
            }
            return cell;
        }
    }
}
