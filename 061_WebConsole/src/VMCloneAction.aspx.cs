/*
 * Serves the clone-virtual-machine dialog as a JSON endpoint, choosing its work by the action
 * request parameter. show looks up the source VM and its host through IVMManager. It returns the
 * VM name and location, the host name, a sorted host menu with the current host marked, and that
 * host's datastore menu. getdatastore rebuilds only the datastore menu after the user picks
 * another host. clone sends a new Machine carrying the requested name to CopyVirtualMachine. The
 * vmManager field is assigned at the start of each Page_Load and read by the menu helpers, so they
 * must run after that assignment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using log4net;

using ZenvoNor.Model;

using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public partial class Virtual_Action_VMCloneAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_VMCloneAction).Name);
    /// <summary>
    /// Assigned per request in Page_Load; InitDatastoreList and GetMachineList both call through
    /// it.
    /// </summary>
    private IVMManager vmManager;

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializeData = new Hashtable();
        vmManager = (IVMManager)WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(IVMManager).Name);

        Guid vmId = Guid.Empty;
        switch (Request["action"])
        {
            case "show":
                string id = Request["id"];
                // Localised title for this view, handed to GetNodepath with the tree node id and
                // an inert javascript link.
                string vmText = (string)GetLocalResourceObject("Text_VMClone");
                serializeData.Add("nodepath", TALTANORUtility.GetNodepath(id, vmText, "javascript:return void(0);"));
                vmId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["vmid"]);
                Machine machine = vmManager.QueryMachine(vmId);
                MachineDetail vms = vmManager.GetVMServerMachineByVMMachineId(vmId);
                serializeData.Add("vmname", GetVMName(machine));
                serializeData.Add("vmsname", GetVMServerName(vms));
                serializeData.Add("vmlocation", GetVMLocation(machine));
                serializeData.Add("vmserverlist", InitVMServerList(vms));
                // vms may be null here, as GetVMServerName and InitVMServerList also
                // accept null.
                serializeData.Add("datastorelist", InitDatastoreList(vms != null ? vms.Machine.Identifier : Guid.Empty));
                break;
            case "getdatastore":
                // The host id comes from vmsid; if it parses to Guid.Empty, InitDatastoreList
                // returns a menu with only its id and name set.
                serializeData.Add("datastorelist", InitDatastoreList(WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["vmsid"])));
                break;
            case "clone":
                vmId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["vmid"]);
                Guid vmServerId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["vmserverlist"]);
                Guid datastoreId = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["datastorelist"]);
                // Only Name is filled on the new Machine. The target host and datastore ids are
                // read from the keys vmserverlist and datastorelist, the same strings used as the
                // two menus' ids.
                Machine vmMachine = new Machine();
                vmMachine.Name = Request["vmname"];
                vmManager.CopyVirtualMachine(vmMachine, vmId, vmServerId, datastoreId);
                break;
        }
        // Runs for every action, so clone and unmatched actions answer with an empty JSON object.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializeData));
    }

    /// <summary>
    /// This helper and the two below return string.Empty for a null argument, so the JSON always
    /// holds a string for vmname, vmsname and vmlocation.
    /// </summary>
    private string GetVMName(ZenvoNor.Model.Machine VMMachine)
    {
        if (VMMachine != null)
        {
            return VMMachine.Name;
        }
        return string.Empty;
    }

    private string GetVMServerName(ZenvoNor.Model.MachineDetail vmsMachine)
    {
        if (vmsMachine != null)
        {
            return vmsMachine.Machine.Name;
        }
        return string.Empty;
    }

    private string GetVMLocation(ZenvoNor.Model.Machine VMMachine)
    {
        if (VMMachine != null)
        {
            return VMMachine.Location;
        }
        return string.Empty;
    }

    /// <summary>
    /// A null host yields a menu with only id and name set. Otherwise the candidates from
    /// GetMachineList are sorted by Name through TALTANORUtility.Sort and turned into items whose
    /// action and id are both the machine Identifier.
    /// </summary>
    private TALTANORMenu InitVMServerList(ZenvoNor.Model.MachineDetail vmServer) 
    {

        TALTANORMenu vmServerMenu = new TALTANORMenu();

        vmServerMenu.id = "vmserverlist";
        vmServerMenu.name = "vmserverlist";

        if (vmServer == null)
        {
            return vmServerMenu;
        }


        List<Machine> machines = GetMachineList(vmServer.Machine);
        
        Machine[] tempMachines = machines.ToArray();

        TALTANORUtility.Sort(tempMachines, "Name", false);

        foreach (ZenvoNor.Model.Machine machine in tempMachines)
        {

            WebConsole.Serialize.TALTANORMenuItem item = new WebConsole.Serialize.TALTANORMenuItem();

            item.action = machine.Identifier.ToString();
            item.name = machine.Name;
            item.id = machine.Identifier.ToString();

            // Only the candidate whose Identifier equals the current host is selected; if the host
            // is not among the candidates, no item is selected. For a Hyper-V host the list is the
            // host alone, so its single item is selected.
            if (vmServer.Machine.Identifier.Equals(machine.Identifier))
            {
                item.selected = true;
            }
            else
            {
                item.selected = false;
            }

            vmServerMenu.Add(item);
        }

        return vmServerMenu;
    }

    /// <summary>
    /// Builds the datastore drop-down for one host; Guid.Empty or a null collection from
    /// EnumerateDataStoreByMachineId gives a menu with no items.
    /// </summary>
    private TALTANORMenu InitDatastoreList(Guid vmsId) 
    {
        TALTANORMenu dataStoreMenu = new TALTANORMenu();

        dataStoreMenu.id = "datastorelist";
        dataStoreMenu.name = "datastorelist";
        if (vmsId.Equals(Guid.Empty))
        {
            return dataStoreMenu;
        }

        DiskPartitionCollection dataStoreCollection = vmManager.EnumerateDataStoreByMachineId(vmsId);

        if (dataStoreCollection != null)
        {
            DiskPartition[] tempdataStores = dataStoreCollection.ToArray();
            TALTANORUtility.Sort(tempdataStores, "Name", false);

            foreach (DiskPartition diskPartition in tempdataStores)
            {
                TALTANORMenuItem dataStoreItem = new TALTANORMenuItem();

                dataStoreItem.action = diskPartition.Identifier.ToString();
                // Name and DefaultDirectory are joined with no separator, so Name "ds1" with
                // directory "/vm" shows as "ds1/vm"; a null or empty directory leaves just "ds1".
                dataStoreItem.name = diskPartition.Name + (string.IsNullOrEmpty(diskPartition.DefaultDirectory) ? "" : diskPartition.DefaultDirectory);
                dataStoreItem.id = diskPartition.Identifier.ToString();

                dataStoreMenu.Add(dataStoreItem);
            }
        }

        return dataStoreMenu;
    }

    /// <summary>
    /// Type is tested as a flag set, VMware first, so a type carrying both the VMware and HyperV
    /// flags takes the VMware branch.
    /// </summary>
    private List<ZenvoNor.Model.Machine> GetMachineList(ZenvoNor.Model.Machine vmServer) 
    {
        List<Machine> machines = new List<Machine>();
        if ((vmServer.Type & ZenvoNor.MachineType.VMware) == ZenvoNor.MachineType.VMware)
        {
            // For VMware, candidates are the movable hosts of every data center under the host's
            // virtual manager; a null or empty data-center collection leaves the list empty.
            ZenvoNor.Model.Manager manager = vmManager.GetVirtualManagerByVMServerMachineId(vmServer.Identifier);
            PhysicalGroupCollection dataCenters = vmManager.EnumerateDataCenterByManagerId(manager.Identifier);
            if (dataCenters != null && dataCenters.Count > 0)
            {
                foreach (PhysicalGroup dataCenter in dataCenters)
                {
                    MachineDetailCollection vmservers = vmManager.EnumerateMovableVMSByDataCenterId(dataCenter.Identifier);
                    foreach (MachineDetail dataCenterVmServer in vmservers)
                    {
                        machines.Add(dataCenterVmServer.Machine);
                    }
                }
            }
        }
        else if ((vmServer.Type & ZenvoNor.MachineType.HyperV) == ZenvoNor.MachineType.HyperV)
        {
            // A Hyper-V host offers only itself as a target.
            machines.Add(vmServer);
        }
        else
        {
            // Any other type asks for movable hosts by this host's own id.
            MachineDetailCollection vmservers = vmManager.EnumerateMovableVMS(vmServer.Identifier);
            foreach (MachineDetail vmVmServer in vmservers)
            {
                machines.Add(vmVmServer.Machine);
            }
        }
        return machines;
    }
}
