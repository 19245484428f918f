/*
 * Serves the allocate-virtual-machine dialog for one or more selected hosts, branching on the
 * "action" request value. "showpage" builds the first set of comboboxes, "changemodel",
 * "changeresourcepool" and "changevms" rebuild the lists that depend on the changed choice, and
 * "submit" creates or imports the machine. Each branch fills a Hashtable that is serialized to
 * JSON and written to the response. The helpers read "hostid", "resourcepoolId" and "vmsId"
 * straight from the request, so the request is the state they share. The server, datastore and
 * device-path lists are all derived from the first selected host after sorting by host name.
 */
using System;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor.Model;
using ZenvoNor;
using WebConsole.Business;

public partial class Operating_Action_AllocateResourceAction : TALTANORPage
{
    /// <summary>
    /// The action values are checked in order; a value that matches none of them writes no response
    /// body.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request["action"].Equals("showpage"))
        {
            InitPage();
        }
        else if (Request["action"].Equals("changevms"))
        {
            Hashtable serializerData = new Hashtable();
            Guid resourcePoolModelId = TALTANORUtility.StringToGuid(Request["modelId"]);
            MachineCollection vmServerList = GetVMServerList(resourcePoolModelId);
            serializerData.Add("vmfscombobox", InitVMFSList(vmServerList));
            serializerData.Add("devicepath", GetDevicePathListItem(resourcePoolModelId));

            TALTANORMenu importfiletype = null;
            // "vmserverlist_blank" is the action value of the auto-select item that
            // InitVMServerList puts first. When a specific server is chosen, the import types come
            // from that server. Otherwise they come from the model group and the requested
            // resource pool.
            if (!"vmserverlist_blank".Equals(Request["vmsId"]))
            {
                importfiletype = MachineUtility.GetVMTypeListCombox(TALTANORUtility.StringToGuid(Request["vmsId"]), "importfile");
            }
            else
            {
                importfiletype = GetImportFileTypeMenu(resourcePoolModelId, TALTANORUtility.StringToGuid(Request["resourcepoolId"]));
            }
            // The "importfiletype" key is left out of the JSON whenever the menu has no item list,
            // so the key appears only when there are types to offer.
            if (importfiletype.menuitems != null)
            {
                serializerData.Add("importfiletype", importfiletype);
            }
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
        }
        else if (Request["action"].Equals("changemodel"))
        {
            Hashtable serializerData = new Hashtable();
            Guid resourcePoolModelId = TALTANORUtility.StringToGuid(Request["modelId"]);

            serializerData.Add("resourcepoolcombobox", GetResourcePoolInfor(resourcePoolModelId));

            // Guid.Empty is passed as the resource pool here, whereas "changeresourcepool" passes
            // the requested pool id.
            TALTANORMenu importfiletype = GetImportFileTypeMenu(resourcePoolModelId, Guid.Empty);
            if (importfiletype.menuitems != null)
            {
                serializerData.Add("importfiletype", importfiletype);
            }

            // Unlike "changevms", this branch also rebuilds the server combobox, because the
            // server list depends on the model.
            MachineCollection vmServerList = GetVMServerList(resourcePoolModelId);

            serializerData.Add("vmservercombobox", InitVMServerList(vmServerList));
            serializerData.Add("vmfscombobox", InitVMFSList(vmServerList));
            serializerData.Add("devicepath", GetDevicePathListItem(resourcePoolModelId)); 

            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
        }
        else if (Request["action"].Equals("changeresourcepool"))
        {
            Hashtable serializerData = new Hashtable();
            Guid resourcePoolModelId = TALTANORUtility.StringToGuid(Request["modelId"]);
            MachineCollection vmServerList = GetVMServerList(resourcePoolModelId);
            serializerData.Add("vmservercombobox", InitVMServerList(vmServerList));
            serializerData.Add("vmfscombobox", InitVMFSList(vmServerList));
            serializerData.Add("devicepath", GetDevicePathListItem(resourcePoolModelId));
            TALTANORMenu importfiletype = GetImportFileTypeMenu(resourcePoolModelId, TALTANORUtility.StringToGuid(Request["resourcepoolId"]));
            if (importfiletype.menuitems != null)
            {
                serializerData.Add("importfiletype", importfiletype);
            }
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
        }
        else if (Request["action"].Equals("submit"))
        {
            Hashtable serializerData = new Hashtable();
            Execute(serializerData);
            Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
        }
    }

    /// <summary>
    /// A host id is passed only when exactly one host is selected. With none or several hosts,
    /// Guid.Empty is used. A missing or empty "vmsId" also becomes Guid.Empty.
    /// </summary>
    private List<TALTANORMenuItem> GetDevicePathListItem(Guid modelId)
    {
        Guid[] hostIdentifiers = TALTANORUtility.StringToGuidArray(Request["hostid"]);
        Guid hostId = Guid.Empty;
        if (hostIdentifiers != null && hostIdentifiers.Length == 1)
        {
            hostId = hostIdentifiers[0];
        }

        Guid resourcepoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]);
        Guid selectedVMServerId = Guid.Empty;

        if (!string.IsNullOrEmpty(Request["vmsId"]))
        {
            selectedVMServerId = TALTANORUtility.StringToGuid(Request["vmsId"]);
        }

        return MachineProfileUtility.GetDevicePathListItemForDatastore(hostId, modelId, resourcepoolId, selectedVMServerId);
    }

    /// <summary>
    /// Builds the full initial data set. The dependent lists use the first entry of the model
    /// combobox as their model id, so they match what that combobox shows first.
    /// </summary>
    private void InitPage()
    {
        Hashtable serializerData = new Hashtable();
        //create OS type combox 
        serializerData.Add("expectedosnamecombobox", HostProfileUtility.initOSNameByType(OperatingSystemType.None, 0));

        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        IGroupManager theManager = (TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager);
        ServerGroup group = new ServerGroup();
        if (id != Guid.Empty)
        {
            group = theManager.QueryGroupById(id);
        }

        //create VM model combox
        TALTANORMenu vmModelCombobox = InitVMModelList();
        serializerData.Add("vmmodelcombobox", vmModelCombobox);

        // InitVMModelList always appends the not-assigning item, so menuitems has at least one
        // entry. Entry 0 is the first non-container group by name. If there is no such group,
        // entry 0 is the not-assigning item, whose id is the container group's id or an empty
        // string.
        Guid resourcePoolModelId = TALTANORUtility.StringToGuid(vmModelCombobox.menuitems[0].id);
        serializerData.Add("resourcepoolcombobox", GetResourcePoolInfor(resourcePoolModelId));

        MachineCollection vmServerList = GetVMServerList(resourcePoolModelId);

        serializerData.Add("vmservercombobox", InitVMServerList(vmServerList));
        serializerData.Add("vmfscombobox", InitVMFSList(vmServerList));
        serializerData.Add("devicepath", GetDevicePathListItem(resourcePoolModelId));
        
        //create virtual machine import type
        TALTANORMenu importfiletype = GetImportFileTypeMenu(resourcePoolModelId, Guid.Empty);
        if (importfiletype.menuitems != null)
        {
            serializerData.Add("importfiletype", importfiletype);
        }

        //Hide VM model combobox
        if (GetVMSubGroup().Count == 1)
        {
            serializerData.Add("hidemodelcombobox", true);
        }

        // Host names are sorted alphabetically before serialization, so their order does not
        // follow the order of ids in the request.
        Guid[] hostIds = TALTANORUtility.StringToGuidArray(Request["hostid"]);
        string[] hostNames = new string[hostIds.Length];
        ServerDefinition[] hosts = GetSelectedHosts(hostIds);
        for (int i = 0; i < hosts.Length; i++)
        {
            hostNames[i] = hosts[i].HostName;
        }
        Array.Sort<string>(hostNames);
        serializerData.Add("host", hostNames);
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], Resources.Messages.MenuItem_AllocateResource, "javascript:return void(0);"));

        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// The model id is used as a group identifier, and the group it finds, together with the
    /// resource pool, selects the import-type list.
    /// </summary>
    private TALTANORMenu GetImportFileTypeMenu(Guid modelId, Guid resourcepoolId)
    {
        IGroupManager theManager = (TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager);
        ServerGroup group = theManager.QueryGroupById(modelId);
        return MachineUtility.GetVMTypeListCombox(group, resourcepoolId, "importfile");
    }

    /// <summary>
    /// Builds the model combobox from the VM subgroups, sorted by Name. A container subgroup is not
    /// listed; its id becomes the id and action of the trailing not-assigning item. If there are
    /// several containers, the last one in sort order wins. If there are none, that item gets an
    /// empty string. Regular items use the 32-digit "N" id followed by the name as the action, and
    /// the hyphenated id as the id.
    /// </summary>
    private TALTANORMenu InitVMModelList()
    {
        ServerGroupCollection formatVMGroups = GetVMSubGroup();
        ServerGroup[] sortVMGroup = formatVMGroups.ToArray();
        TALTANORUtility.Sort(sortVMGroup, "Name", false);

        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "vmmodellist";
        menu.name = menu.id;
        string defaultId = string.Empty;
        foreach (ServerGroup group in sortVMGroup)
        {
            if (group.SubType == ServerGroupSubType.Container)
            {
                defaultId = TALTANORUtility.GuidToString(group.Identifier); ;
            }
            else
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.action = group.Identifier.ToString("N") + group.Name;
                item.name = group.Name;
                item.id = group.Identifier.ToString();
                menu.Add(item);
            }
        }

        TALTANORMenuItem noatterBalance_item = new TALTANORMenuItem();
        noatterBalance_item.action = defaultId;
        noatterBalance_item.name = Resources.Messages.Text_Not_Assigning;
        noatterBalance_item.id = defaultId;
        menu.Add(noatterBalance_item);
        return menu;
    }

    /// <summary>
    /// The auto-select item always comes first, with action "vmserverlist_blank", which the other
    /// branches test for. A null server list yields a menu holding only that item. Otherwise the
    /// servers follow, sorted by Name, with the server id as both action and id.
    /// </summary>
    private TALTANORMenu InitVMServerList(MachineCollection serverList)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "vmserverlist";
        menu.name = "vmserverlist";
        TALTANORMenuItem autosel = new TALTANORMenuItem();
        autosel.action = "vmserverlist_blank";
        autosel.name = Resources.Messages.Text_AutoSelect;
        autosel.id = "vmfslist";
        menu.Add(autosel);

        if (serverList == null)
        {
            return menu;
        }

        Machine[] sortVserver = serverList.ToArray();
        TALTANORUtility.Sort(sortVserver, "Name", false);

        foreach (Machine host in sortVserver)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.action = host.Identifier.ToString();
            item.name = host.Name;
            item.id = host.Identifier.ToString();
            menu.Add(item);
        }

        return menu;
    }

    /// <summary>
    /// Builds the datastore combobox. When no specific server is chosen, it merges the datastores
    /// of every listed server and keeps the first occurrence of each identifier. For example,
    /// server A with {d1, d2} and server B with {d2, d3} give d1, d2, d3. Otherwise it lists only
    /// the datastores of the chosen server. The auto-select item always comes first.
    /// </summary>
    private TALTANORMenu InitVMFSList(MachineCollection serverList)
    {
        IVMManager theManager = (TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager);

        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "vmfslist";
        menu.name = "vmfslist";
        TALTANORMenuItem autosel = new TALTANORMenuItem();
        autosel.action = "vmfslist_blank";
        autosel.name = Resources.Messages.Text_AutoSelect;
        autosel.id = "vmfslist";
        menu.Add(autosel);

        DiskPartitionCollection partitions = new DiskPartitionCollection();
        if (Request["vmsId"] == null || "vmserverlist_blank".Equals(Request["vmsId"]))
        {
            // add partitions of each vm host, without duplicates
            List<Guid> addedIds = new List<Guid>();
            // serverList is iterated only when it is not null, as in InitVMServerList.
            if (serverList != null)
            foreach (Machine machine in serverList)
            {
                // A null or empty result for a server adds nothing, and the loop moves on to the
                // next server.
                DiskPartitionCollection machinePartitions = theManager.EnumerateDataStoreByMachineId(machine.Identifier);
                if (machinePartitions != null && machinePartitions.Count > 0)
                {
                    foreach (DiskPartition dp in machinePartitions)
                    {
                        if (!addedIds.Contains(dp.Identifier))
                        {
                            addedIds.Add(dp.Identifier);
                            partitions.Add(dp);
                        }
                    }
                }
            }
        }
        else
        {
            partitions = theManager.EnumerateDataStoreByMachineId(TALTANORUtility.StringToGuid(Request["vmsId"]));
        }

        if (partitions != null && partitions.Count > 0)
        {
            DiskPartition[] sortPartitions = partitions.ToArray();
            TALTANORUtility.Sort(sortPartitions, "Name", false);
            foreach (DiskPartition dp in sortPartitions)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.action = dp.Identifier.ToString();
                // The label is the datastore name followed directly by its default directory, with
                // no separator; when there is no directory, it is the name alone.
                item.name = dp.Name + (string.IsNullOrEmpty(dp.DefaultDirectory) ? "" : dp.DefaultDirectory);
                item.id = dp.Identifier.ToString();
                menu.Add(item);
            }
        }

        return menu;
    }

    /// <summary>
    /// Requires at least one selected host, because only the first host after sorting by HostName
    /// is queried. A missing "resourcepoolId" is treated as Guid.Empty, so the servers are not
    /// limited to a pool.
    /// </summary>
    private MachineCollection GetVMServerList(Guid modelId)
    {
        Guid[] hostIdentifiers = TALTANORUtility.StringToGuidArray(Request["hostid"]);
        Guid resourcePoolId = Guid.Empty;

        if (Request["resourcepoolId"] != null)
        {
            resourcePoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]);
        }

        IGroupManager theManager = (TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager);
        ServerDefinition[] hostServers = GetSelectedHosts(hostIdentifiers);
        TALTANORUtility.Sort(hostServers, "HostName", false);
        MachineCollection serverList = theManager.EnumerateVMServerOfVMModel(hostServers[0].Identifier, modelId, resourcePoolId);
        return serverList;
    }

    /// <summary>
    /// Returns the VM-type subgroups of the group named by the request's "id"; both the model
    /// combobox and the hide check rely on this.
    /// </summary>
    private ServerGroupCollection GetVMSubGroup()
    {
        ServerGroupCollection formatVMGroups = null;
        IGroupManager theManager = (TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager);
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        formatVMGroups = theManager.EnumerateSubGroupByType(id, ServerGroupType.VM);
        return formatVMGroups;
    }

    private ServerDefinition[] GetSelectedHosts(Guid[] hostIdentifiers)
    {
        IGroupManager theManager = (TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager);
        ServerDefinition[] serverDefinitions = theManager.QueryHosts(hostIdentifiers);
        return serverDefinitions;
    }

    /// <summary>
    /// Builds a new virtual machine and sends it down one of three paths. If "vmimport" is present,
    /// it imports with a file-transfer ticket. Otherwise, if "installosmanually" is present, it
    /// creates an empty machine with an OS value and ISO list. Otherwise it creates a machine
    /// directly. Empty server or datastore selections become Guid.Empty.
    /// </summary>
    private void Execute(Hashtable ticket)
    {
        Machine vm = new Machine();
        vm.Type = MachineType.VirtualMachine;
        Guid vmModelId = TALTANORUtility.StringToGuid(Request["vmmodellist"]);
        Guid vmServerId = Guid.Empty;
        Guid vmFSId = Guid.Empty;
        Guid[] hostIds = TALTANORUtility.StringToGuidArray(Request["hostid"]);
        Guid selectedResourcePoolId = TALTANORUtility.StringToGuid(Request["resourcepoolId"]);
        
        if (hostIds != null && hostIds.Length == 1)
        {
            // The requested name is applied only for a single host; with several hosts the machine
            // name is left unset.
            vm.Name = Request["vmname"];
        }

        string vmServer = Request["vmserverlist"];

        if (!string.IsNullOrEmpty(vmServer))
        {
            vmServerId = TALTANORUtility.StringToGuid(vmServer);
        }

        string vmFS = Request["vmfslist"];

        if (!string.IsNullOrEmpty(vmFS))
        {
            vmFSId = TALTANORUtility.StringToGuid(vmFS);
        }

        int noatterBalance = 0;
        IVMManager theManager = (TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager);
        List<DatastoreFile> isoImageList = new List<DatastoreFile>();

        if (!string.IsNullOrEmpty(Request["vmimport"]))
        {
            VirtualMachineFormat vmType = MachineUtility.GetVMFormatByType(Request["importfile"]);
            FileContents[] fileContentList = MachineUtility.GetFileContentsByType(vmType);
            // The transfer ticket is obtained before the import call and then added to the same
            // Hashtable that Page_Load serializes, so the JSON response carries it under "ticket".
            string id = theManager.GetTicketForFileTransfer();

            theManager.ImportVirtualMachineToGroup(vm, vmModelId, vmServerId, vmFSId, hostIds, selectedResourcePoolId, null, fileContentList, vmType.Type, id);
            ticket.Add("ticket", id);
        }
        else if (!string.IsNullOrEmpty(Request["installosmanually"]))
        {
            // The parsed "osNameValule" value is the integer argument passed to
            // CreateEmptyMachineToGroup; it stays 0 on the other two paths.
            noatterBalance = TALTANORUtility.ParseStringToInt(Request["osNameValule"]);
            if (!string.IsNullOrEmpty(Request["driverListCombobx"]))
            {
                string[] ids = TALTANORUtility.StringSplit(Request["driverListCombobx"]);
                for (int i = 0; i < ids.Length; i++)
                {
                    DatastoreFile data = new DatastoreFile();
                    // Each split entry holds a 32-character "N" identifier followed by a
                    // URL-encoded file name. For example, an id followed by "disk%201.iso" gives
                    // the name "disk 1.iso". An entry of exactly 32 characters leaves Name unset.
                    data.Identifier = TALTANORUtility.StringToGuid(ids[i].Substring(0,32));
                    data.Type = DatastoreFileType.IsoImage;
                    if (!string.IsNullOrEmpty(ids[i].Substring(32)))
                    {
                        data.Name = HttpUtility.UrlDecode(ids[i].Substring(32));
                    }
                    isoImageList.Add(data);
                }
                
            }
            theManager.CreateEmptyMachineToGroup(vm, vmModelId, vmServerId, vmFSId, hostIds, selectedResourcePoolId, noatterBalance, isoImageList.ToArray());
        }
        else
        {
            theManager.CreateVirtualMachine(vm, vmModelId, vmServerId, vmFSId, hostIds, selectedResourcePoolId);
        }
    }
    
    /// <summary>
    /// Starts the resource-pool combobox with an auto-select item. Its id is the string form of the
    /// empty Guid, and its action is that string followed by the auto-select text. GroupUitlity
    /// then fills the menu for the model, and the menu it returns replaces the local one.
    /// </summary>
    private TALTANORMenu GetResourcePoolInfor(Guid modelId)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "resourcepoollistcombox";
        menu.name = "resourcepoollistcombox";
        TALTANORMenuItem item = new TALTANORMenuItem();
        item.id =TALTANORUtility.GuidToString(Guid.Empty);
        item.action =TALTANORUtility.GuidToString(Guid.Empty) + Resources.Messages.Text_AutoSelect;
        item.name = Resources.Messages.Text_AutoSelect;

        menu.Add(item);

        menu = GroupUitlity.GetResourcePoolInfor(modelId, Guid.Empty, menu);

        return menu;
    }
}
