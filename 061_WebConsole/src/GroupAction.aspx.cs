/*
 * Handles the web console's group actions: the request's "action" parameter picks one branch, that
 * branch calls the group, machine or profile manager, and any outcome is stored as keys in
 * serializerData. Page_Load always writes that table back as JSON at the end. The group id is
 * parsed once from "id" into the groupId field, and some helpers read that field rather than their
 * own parameter. Power actions first check that the group has server definitions, then collect the
 * machine ids that are not empty. Resource-pool actions build ResourcePoolCompound objects from
 * form fields, and the sub-pool branches pass the static allTagMaxValue list to
 * SubResourcePoolUtility.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Collections.Generic;
using WebConsole.Web.Util;
using WebConsole.Business;
using ZenvoNor.Model;
using WebConsole.Serialize;
using log4net;
using ZenvoNor;
using Resources;
using System;
using System.Collections;

public partial class Operating_Action_GroupAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_GroupAction).Name);

    /// <summary>
    /// Collects every key sent back to the client. Hashtable.Add throws on a duplicate key, so each
    /// branch adds a given key at most once per request; for example, "hasnohost" and "result" are
    /// never set in the same branch.
    /// </summary>
    private System.Collections.Hashtable serializerData = new Hashtable();

    /// <summary>
    /// Set from the "id" parameter at the start of Page_Load. HasResourcePool and GetTenantList
    /// read it directly, so they depend on Page_Load having run first.
    /// </summary>
    private Guid groupId;
    /// <summary>
    /// Static, so one list is shared by every request to this page. The sub-pool branches replace
    /// it with an empty list before passing it to the resource-table utilities.
    /// </summary>
    private static List<DataStorageTag> allTagMaxValue = new List<DataStorageTag>();

    protected void Page_Load(object sender, EventArgs e)
    {
        groupId = TALTANORUtility.StringToGuid(Request["id"]);

        // Fetched for every action, but only the "show" branch reads it, for the scale-out and
        // scale-in counts.
        ServerGroup group = GetSelectedGroup(groupId);

        string action = Request["action"];
        // A missing or unknown action matches no case, so nothing is added and the reply is the
        // empty table serialized.
        switch (action)
        {
            case "show":
                // The detail view gets the node path, the model type taken from the first
                // sub-group, whether a resource pool applies, the tab to open and the scale
                // counts.
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                string serverGroupType = GetModelType(groupId);
                serializerData.Add("modeltype", serverGroupType);

                // The group belongs to a tenant when its top-level group is a Category of subtype
                // Organization. HasResourcePool needs this to decide for VM groups.
                bool isBelongedTenant = false;
                IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                ServerGroup topGroup = groupManager.GetTopGroup(groupId);
                if (ServerGroupType.Category.Equals(topGroup.Type) && ServerGroupSubType.Organization.Equals(topGroup.SubType))
                {
                    isBelongedTenant = true;
                }
                serializerData.Add("hasResourcePool", HasResourcePool(serverGroupType, isBelongedTenant));

                // The general tab is the default. A request from the topology view opens the
                // topology tab, and one from the topology popup opens the resource-pool tab. A
                // return after an update restores the tab last stored for this group's
                // groupdetailtabpanel, but only when one is stored.
                var tabPageId = "generaltab";
                if (Request["from"] == "topology")
                {
                    tabPageId = "topologytab";
                }
                else if (Request["from"] == "topologypopup")
                {
                    tabPageId = "resourcepooltab";
                }
                else if (Request["from"] == "update"
                  && TALTANORUtility.GetSelectedTabPageId(groupId, "groupdetailtabpanel") != null)
                {
                    tabPageId = TALTANORUtility.GetSelectedTabPageId(groupId, "groupdetailtabpanel");
                }

                serializerData.Add("TabPageId", tabPageId);

                serializerData.Add("scaleOutCount", group.ScaleOutCount);
                serializerData.Add("scaleInCount", group.ScaleInCount);

                break;

            case "delete":             
                ActionDeleteGroup(groupId);
                break;

            // When the group has no server definitions, the branch replies only "hasnohost". When
            // definitions exist but none has a machine, it replies with no key. Only otherwise
            // does it set "result" and start the machines. Reboot, suspend and shutdown follow the
            // same pattern.
            case "boot":                
                ServerDefinitionCollection sdBootCollection = GetAllServerDefinition(groupId);
                if (sdBootCollection == null || sdBootCollection.Count <= 0)
                {
                    serializerData.Add("hasnohost", "true");
                    break;
                }
                // Example: two definitions, one with an empty MachineId, give an array of one id,
                // so "result" is set and one machine is started.
                Guid[] machineIdsOFBoot = GetAllMachine(groupId);
                if (machineIdsOFBoot == null || machineIdsOFBoot.Length == 0)
                {
                    break;
                }
                // The flag is added before the manager call. If that call throws, the exception
                // leaves Page_Load and no JSON is written.
                serializerData.Add("result", "true");
                ActionBoot(machineIdsOFBoot);
                break;

            case "reboot":
                ServerDefinitionCollection sdRebootCollection = GetAllServerDefinition(groupId);
                if (sdRebootCollection == null || sdRebootCollection.Count <= 0)
                {
                    serializerData.Add("hasnohost", "true");
                    break;
                }
                Guid[] machineIdsOFReboot = GetAllMachine(groupId);
                if (machineIdsOFReboot == null || machineIdsOFReboot.Length == 0)
                {
                    break;
                }
                serializerData.Add("result", "true");                
                ActionReboot(machineIdsOFReboot);
                break;

            case "suspend":
                ServerDefinitionCollection sdSuspendCollection = GetAllServerDefinition(groupId);
                if (sdSuspendCollection == null || sdSuspendCollection.Count <= 0)
                {
                    serializerData.Add("hasnohost", "true");
                    break;
                }
                Guid[] machineIdsOfSuspend = GetAllMachine(groupId);
                if (machineIdsOfSuspend == null || machineIdsOfSuspend.Length == 0)
                {
                    break;
                }
                serializerData.Add("result", "true");              
                ActionSuspend(machineIdsOfSuspend);
                break;

            case "shutdown":
                ServerDefinitionCollection sdShutdownCollection = GetAllServerDefinition(groupId);
                if (sdShutdownCollection == null || sdShutdownCollection.Count <= 0)
                {
                    serializerData.Add("hasnohost", "true");
                    break;
                }
                Guid[] machineIdsOfShutdown = GetAllMachine(groupId);
                if (machineIdsOfShutdown == null || machineIdsOfShutdown.Length == 0)
                {
                    break;
                }
                serializerData.Add("result", "true");                
                ActionShutdown(machineIdsOfShutdown);
                break;

            case "scaleout":
                // Both scale actions read the "id" parameter again themselves and add nothing to
                // the reply.
                AssignResource();
                break;

            case "scalein":
                ReleaseResource();
                break;              

            case "forAddResourePool":               
                // For a new pool no group is preselected, so Guid.Empty is passed as the
                // selection.
                GetTenantList(groupId, Guid.Empty);
                break;

            case "addResourcePool":
                CreateResourcePool(groupId);
                break;

            case "editResourcePool":
                EditResourcePool(groupId);
                break;

            case "changemode":
                // The mode is kept in the session for later requests and echoed back to the
                // caller.
                Session["mode"] = Request["mode"];
                serializerData.Add("mode", Request["mode"]);
                break;

            case "getResourcePool":
                GetEditInfo(groupId);
                break;

            case "divideResourePool":
                // Starts from a fresh list so that values collected for an earlier request do not
                // feed into this table.
                allTagMaxValue = new List<DataStorageTag>();
                GetSubResourcePoolDetailTable_Insert(groupId, serializerData);
                break;

            case "updateSubResourePool":
                allTagMaxValue = new List<DataStorageTag>();
                // The sub-pool to edit comes from "subResourcePool_ID". It is echoed back as
                // "selectedId", the parameter the update-submit branch reads.
                GetSubResourcePoolDetailTable_Update(groupId, TALTANORUtility.StringToGuid(Request["subResourcePool_ID"]), serializerData);
                serializerData.Add("selectedId", Request["subResourcePool_ID"]);
                break;

            case "createSubResourcePoolSubmit":
                CreateSubResourcePool(groupId);
                break;

            case "updateSubResourcePoolSubmit":
                UpdateSubResourcePool(TALTANORUtility.StringToGuid(Request["selectedId"]));
                break;

            case "deleteResourcePool":
                DeleteResourcePool(groupId);
                break;

            case "showperfgraph":
                // Any exception while listing hosts gives "false". An empty assigned list adds no
                // key at all, and a non-empty list adds "true".
                try
                {
                    List<ServerDefinition> list = GetAssignedServerDefination(groupId);
                    if (list.Count > 0)
                    {
                        serializerData.Add("showperfgraph", "true");
                    }
                }
                catch
                {
                    serializerData.Add("showperfgraph", "false");
                }
                break;
               
            case "getTaltanorAppMachineName":                
                // Stays empty when the group has no server definitions, so "TaltanorAppName" is
                // then an empty string.
                string taltanorMachineName = "";
                ServerDefinitionCollection sdCollection = GetAllServerDefinition(groupId);
                if (sdCollection != null && sdCollection.Count > 0)
                {
                    List<string> identifierList = new List<string>();
                    foreach (ServerDefinition item in sdCollection)
                    {
                        // Each definition's identifier is passed as a string so the utility can
                        // find which of them is the TaltanorApp machine.
                        identifierList.Add(item.Identifier.ToString());
                    }

                    taltanorMachineName = MachineUtility.GetMachineNameByTypeTaltanorApp(identifierList.ToArray());
                }
                IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
                serializerData.Add("TaltanorAppName", taltanorMachineName);
                serializerData.Add("Sscid", Request["id"]);
                serializerData.Add("actionType", Request["actionType"]);
                break;
        }

        // return by json format
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Keeps the definitions whose host detail has a machine with an identifier that is not empty.
    /// For example, three definitions of which one has no machine give a list of two.
    /// </summary>
    private List<ServerDefinition> GetAssignedServerDefination(Guid guid)
    {
        List<ServerDefinition> selectedServerDefinitionList = new List<ServerDefinition>();
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Dictionary<ServerDefinition, MachineDetail> servergroupDic = groupManager.EnumerateHostDetailByGroupId(guid);
        foreach (ServerDefinition key in servergroupDic.Keys)
        {
            MachineDetail machineDetail = servergroupDic[key];
            if (machineDetail.Machine.Identifier != Guid.Empty)
            {
                selectedServerDefinitionList.Add(key);
            }
        }
        return selectedServerDefinitionList;
    }

    /// <summary>
    /// A VM group under a tenant always has a pool. A VMServer group has one only when the utility
    /// returns a compound with a non-empty identifier for the groupId field. Every other type gives
    /// false.
    /// </summary>
    private bool HasResourcePool(string serverGroupType, bool isBelongedTenant)
    {
        if (isBelongedTenant && "VM".Equals(serverGroupType))
        {
            return true;
        }
        if ("VMServer".Equals(serverGroupType))
        {

            ResourcePoolCompound compound = SubResourcePoolUtility.GetResourcePoolCompound(groupId);
            if (compound != null)
            {
                Guid empty = Guid.Empty;
                if (!empty.Equals(compound.Identifier))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private ServerGroup GetSelectedGroup(Guid groupId)
    {
        ServerGroup group = null;
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        group = groupManager.QueryGroupById(groupId);
        return group;
    }

    /// <summary>
    /// The model type is the enum name of the first sub-group's type, so mixed sub-groups report
    /// only the first one. A group with no sub-groups reports the name of Unknown.
    /// </summary>
    private string GetModelType(Guid groupId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroupCollection subGroups = groupManager.EnumerateSubGroup(groupId);
        if (subGroups != null && subGroups.Count > 0)
        {
            return Enum.GetName(typeof(ServerGroupType), subGroups[0].Type);
        }
        return Enum.GetName(typeof(ServerGroupType), ServerGroupType.Unknown);
    }

    private ServerDefinitionCollection GetAllServerDefinition(Guid groupId)
    {
        ServerDefinitionCollection collection = null;
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        collection = groupManager.EnumerateServerDefinitionOfGroup(groupId);
        return collection;
    }

    private void ActionDeleteGroup(Guid id)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.DeleteGroup(id);
    }

    private void ActionShutdown(Guid[] machineIds)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.ShutdownMachine(machineIds);
    }

    private void ActionReboot(Guid[] machineIds)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.RebootMachine(machineIds);
    }

    private void ActionSuspend(Guid[] machineIds)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.SuspendMachine(machineIds);
    }

    private void ActionBoot(Guid[] machineIds)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.StartupMachine(machineIds);
    }

    /// <summary>
    /// Enumerates the collection directly, so callers first check that the definition set is
    /// neither null nor empty. Definitions with an empty MachineId are skipped, so the array can be
    /// shorter than the definition count, or empty.
    /// </summary>
    private Guid[] GetAllMachine(Guid groupId)
    {
        ServerDefinitionCollection collection = null;
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        collection = groupManager.EnumerateServerDefinitionOfGroup(groupId);

        List<Guid> machineIds = new List<Guid>();
        foreach (ServerDefinition def in collection)
        {
            if (!def.MachineId.Equals(Guid.Empty))
            {
                machineIds.Add(def.MachineId);
            }
        }

        return machineIds.ToArray();
    }



    private void AssignResource()
    {
        // Takes the target group from the request rather than from the groupId field, though both
        // come from "id".
        Guid serverGroupId = TALTANORUtility.StringToGuid(Request["id"]);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.AssignResource(serverGroupId, Guid.Empty, Guid.Empty, true, Guid.Empty);
    }

    private void ReleaseResource()
    {
        Guid serverGroupId = TALTANORUtility.StringToGuid(Request["id"]);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.DeleteMachineToPoolGroup(serverGroupId, null, false, false, false);
    }

    /// <summary>
    /// Does nothing unless a pool name is given and the group id is not empty. A Dedicated pool
    /// takes its parent group from "groupList_select", while a Shared pool keeps Guid.Empty. The
    /// CPU radio picks vCPUs per core from "CPUNumber" or vCPU speed from "CPURate".
    /// </summary>
    private void CreateResourcePool(Guid groupId)
    {
        Guid parentGroupId = Guid.Empty;
        ResourcePoolCompound resourcePoolCompound = new ResourcePoolCompound();
        resourcePoolCompound.ResourcePoolSetting = new ResourcePoolSetting();


        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if (!string.IsNullOrEmpty(Request["resourcePoolName"]) && !groupId.Equals(Guid.Empty))
        {
            resourcePoolCompound.Name = Request["resourcePoolName"];
            if ("Dedicated".Equals(Request["tpyeRadio"]))
            {
                resourcePoolCompound.ResourcePoolType = ResourcePoolType.Dedicated;
                parentGroupId = TALTANORUtility.StringToGuid(Request["groupList_select"]);
            }
            else
            {
                resourcePoolCompound.ResourcePoolType = ResourcePoolType.Shared;
            }
            if ("CPUNumberRadio".Equals(Request["CPURadio"]))
            {
                resourcePoolCompound.ResourcePoolSetting.Type = VcpuAllocationType.VcpusPerCore;
                // int.Parse throws on a missing or non-numeric value, and the pool is then not
                // created.
                resourcePoolCompound.ResourcePoolSetting.VcpuAllocationValue = int.Parse(Request["CPUNumber"]);
            }
            else
            {
                resourcePoolCompound.ResourcePoolSetting.Type = VcpuAllocationType.VcpuSpeed;
                resourcePoolCompound.ResourcePoolSetting.VcpuAllocationValue = int.Parse(Request["CPURate"]);
            }
            resourcePoolCompound.Description = Request["dicription"];
            groupManager.CreateResourcePool(groupId, resourcePoolCompound, parentGroupId);
        }

    }

    /// <summary>
    /// Unlike creation, the pool type is kept from the stored compound and not read from the form.
    /// Only a Dedicated pool reads a parent group from "groupList_select".
    /// </summary>
    private void EditResourcePool(Guid groupId)
    {
        ResourcePoolCompound resourcePoolCompound = SubResourcePoolUtility.GetResourcePoolCompound(groupId);
        if (!string.IsNullOrEmpty(Request["resourcePoolName"]) && !groupId.Equals(Guid.Empty))
        {
            Guid parentGroupId = Guid.Empty;
            resourcePoolCompound.Name = Request["resourcePoolName"];
            if (ResourcePoolType.Dedicated.Equals(resourcePoolCompound.ResourcePoolType))
            {
                parentGroupId = TALTANORUtility.StringToGuid(Request["groupList_select"]);
            }
            // A stored pool may have no setting object, so one is created before the CPU values
            // are written into it.
            if (resourcePoolCompound.ResourcePoolSetting == null)
            {
                resourcePoolCompound.ResourcePoolSetting = new ResourcePoolSetting();
            }
            if ("CPUNumberRadio".Equals(Request["CPURadio"]))
            {
                resourcePoolCompound.ResourcePoolSetting.Type = VcpuAllocationType.VcpusPerCore;
                resourcePoolCompound.ResourcePoolSetting.VcpuAllocationValue = int.Parse(Request["CPUNumber"]);
            }
            else
            {
                resourcePoolCompound.ResourcePoolSetting.Type = VcpuAllocationType.VcpuSpeed;
                resourcePoolCompound.ResourcePoolSetting.VcpuAllocationValue = int.Parse(Request["CPURate"]);
            }
            resourcePoolCompound.Description = Request["dicription"];
            IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            groupManager.UpdateResourcePool(resourcePoolCompound, parentGroupId);
        }
    }

    /// <summary>
    /// If the manager returns several entries, the loop keeps the last one enumerated. The
    /// compound's fields are copied into the reply, and a null description is sent as an empty
    /// string. The tenant list is rebuilt with the pool's parent group preselected, or Guid.Empty
    /// when the pool has no parent.
    /// </summary>
    private void GetEditInfo(Guid groupId)
    {
        Dictionary<ResourcePoolCompound, ServerGroup> keyValue = GetResourcePoolCompoundAndServerGroup(groupId);
        ResourcePoolCompound resourcePoolCompound = null;
        ServerGroup parentGroup = null;
        foreach (var item in keyValue.Keys)
        {
            resourcePoolCompound = item;
            parentGroup = keyValue[item];
        }
        serializerData.Add("resourcePoolName", resourcePoolCompound.Name);
        serializerData.Add("resourcePoolType", resourcePoolCompound.ResourcePoolType);
        serializerData.Add("resourcePoolSettingType", resourcePoolCompound.ResourcePoolSetting.Type);
        serializerData.Add("resourcePoolSettingCPUValue", resourcePoolCompound.ResourcePoolSetting.VcpuAllocationValue);
        if (string.IsNullOrEmpty(resourcePoolCompound.Description))
        {
            resourcePoolCompound.Description = string.Empty;
        }
        serializerData.Add("resourcePoolDescription", resourcePoolCompound.Description);
        GetTenantList(groupId, parentGroup == null ? Guid.Empty : parentGroup.Identifier);
    }

    private Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolCompoundAndServerGroup(Guid groupId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Dictionary<ResourcePoolCompound, ServerGroup> keyValue = groupManager.GetResourcePool(groupId);
        return keyValue;
    }

    /// <summary>
    /// For a new sub-pool the combobox has no preselected group. Guid.Empty stands in as the pool
    /// id when this group has no pool.
    /// </summary>
    private void GetSubResourcePoolDetailTable_Insert(Guid groupId, Hashtable serializerData)
    {
        #region Resoource Table

        serializerData.Add("resourcetable", SubResourcePoolUtility.CreateResourceTable(groupId, allTagMaxValue, serializerData));

        #endregion

        #region Assginment ServerGroup Combobox

        ResourcePoolCompound resourcePoolCompound = SubResourcePoolUtility.GetResourcePoolCompound(groupId);
        serializerData.Add("assignmentgoupcombobox",
          SubResourcePoolUtility.CreateAssginmentServerGroupCombobox(resourcePoolCompound != null ? resourcePoolCompound.Identifier : Guid.Empty, Guid.Empty, null));
        #endregion

    }

    /// <summary>
    /// Orders menu items whose names hold integers. Null items come first, and the rest are ordered
    /// by name parsed as a long, so "9" sorts before "10", which a string comparison would reverse.
    /// long.Parse throws on a name that is not numeric.
    /// </summary>
    private static int SortComboboxItem(TALTANORMenuItem item1, TALTANORMenuItem item2)
    {
        int result = 0;
        if (item1 == null && item2 == null)
        {
            return 0;
        }
        else if (item1 != null && item2 == null)
        {
            return 1;
        }
        else if (item1 == null && item2 != null)
        {
            return -1;
        }
        if (long.Parse(item1.name) > long.Parse(item2.name))
        {
            result = 1;
        }
        else if (long.Parse(item1.name) < long.Parse(item2.name))
        {
            result = -1;
        }
        return result;
    }

    /// <summary>
    /// The resource-table utility receives serializerData and may add a "seletecServerGroup" id to
    /// it. When that id is present it becomes the combobox's preselected group; otherwise nothing
    /// is preselected.
    /// </summary>
    private void GetSubResourcePoolDetailTable_Update(Guid groupId, Guid subPoolId, Hashtable serializerData)
    {
        #region Resoource Table

        serializerData.Add("resourcetable", SubResourcePoolUtility.CreateResourceTableForEditSubResourcePool(subPoolId, serializerData, allTagMaxValue));

        #endregion

        #region Assginment ServerGroup Combobox

        ResourcePoolCompound resourcePoolCompound = SubResourcePoolUtility.GetResourcePoolCompound(groupId);
        TALTANORMenu menu = null;
        string selectedServerGroupId = null;
        if (serializerData.ContainsKey("seletecServerGroup"))
        {
            selectedServerGroupId = (string)serializerData["seletecServerGroup"];
        }

        if (selectedServerGroupId != null)
        {
            menu = SubResourcePoolUtility.CreateAssginmentServerGroupCombobox(
              resourcePoolCompound.Identifier, TALTANORUtility.StringToGuid(selectedServerGroupId), null);
        }
        else
        {
            menu = SubResourcePoolUtility.CreateAssginmentServerGroupCombobox(
              resourcePoolCompound.Identifier, Guid.Empty, null);
        }

        serializerData.Add("assignmentgoupcombobox", menu);

        #endregion
    }

    /// <summary>
    /// SetResourcePoolCompound fills the new compound first. The form then overrides the name, the
    /// type (only when "subPoolType" is sent), the description and over-commit. The sub-pool is
    /// created under this group's pool, with its parent group taken from "groupList_select".
    /// </summary>
    private void CreateSubResourcePool(Guid groupId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ResourcePoolCompound resourcePoolCompound = new ResourcePoolCompound();
        resourcePoolCompound = SubResourcePoolUtility.SetResourcePoolCompound(resourcePoolCompound);
        resourcePoolCompound.Name = Request["subResourcePoolName"];
        if (!string.IsNullOrEmpty(Request["subPoolType"]))
        {
            resourcePoolCompound.ResourcePoolType = "Dedicated".Equals(Request["subPoolType"]) ? ResourcePoolType.Dedicated : ResourcePoolType.Shared;
        }
        resourcePoolCompound.Description = Request["subResourcePool_desc"];
        // Over-commit is true only when the checkbox value is exactly "on". An absent field turns
        // it off.
        resourcePoolCompound.OverCommit = "on".Equals(Request["subResourcePoolMax"]);

        Guid parentId = GetSelectedGroupID();
        ResourcePoolCompound parentResourcePoolCompound = SubResourcePoolUtility.GetResourcePoolCompound(groupId);

        groupManager.CreateSubResourcePool(parentResourcePoolCompound.Identifier, resourcePoolCompound, parentId);
    }

    private void UpdateSubResourcePool(Guid selectedSubPoolID)
    {
        ResourcePoolCompound resourcePoolCompound = new ResourcePoolCompound();
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Starts from the stored sub-pool: the last entry when several are returned, or a blank
        // compound when none are.
        Dictionary<ResourcePoolCompound, ServerGroup> keyValue = groupManager.GetSubResourcePool(selectedSubPoolID);
        foreach (var item in keyValue.Keys)
        {
            resourcePoolCompound = item;
        }
        // Then applies the same form fields as creation, so an update without "subPoolType" keeps
        // the stored type.
        resourcePoolCompound = SubResourcePoolUtility.SetResourcePoolCompound(resourcePoolCompound);
        resourcePoolCompound.Name = Request["subResourcePoolName"];
        if (!string.IsNullOrEmpty(Request["subPoolType"]))
        {
            resourcePoolCompound.ResourcePoolType = "Dedicated".Equals(Request["subPoolType"]) ? ResourcePoolType.Dedicated : ResourcePoolType.Shared;
        }
        resourcePoolCompound.Description = Request["subResourcePool_desc"];
        resourcePoolCompound.OverCommit = "on".Equals(Request["subResourcePoolMax"]);
        Guid parentId = GetSelectedGroupID();
        groupManager.UpdateSubResourcePool(resourcePoolCompound, parentId);
    }

    private Guid GetSelectedGroupID()
    {
        // The list's first "not set" entry carries an empty action string, so choosing it sends an
        // empty value here.
        Guid parentId = TALTANORUtility.StringToGuid(Request["groupList_select"]);
        return parentId;
    }

    /// <summary>
    /// Deletes only the pool attached to this group, passed as a one-element array.
    /// </summary>
    private void DeleteResourcePool(Guid groupId)
    {
        ResourcePoolCompound resourcePoolCompound = SubResourcePoolUtility.GetResourcePoolCompound(groupId);
        List<Guid> idList = new List<Guid>();
        idList.Add(resourcePoolCompound.Identifier);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        groupManager.DeleteResourcePool(idList.ToArray());
    }

    /// <summary>
    /// Looks up the pool through the groupId field and lists the groups that have resources
    /// available. The menu is stored under "groupList".
    /// </summary>
    private void GetTenantList(Guid GroupId, Guid selectedId)
    {

        ResourcePoolCompound resourcePoolCompound = SubResourcePoolUtility.GetResourcePoolCompound(groupId);
        IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        ServerGroup[] serverGroups = profileManager.EnumerateResourceAvailableGroup();
        serializerData.Add("groupList", CreateGroupListMenu(resourcePoolCompound != null ? resourcePoolCompound.Identifier : Guid.Empty, selectedId, serverGroups));
    }

    /// <summary>
    /// Builds the "groupList_select" menu. It starts with a "not set" item that has an empty
    /// action, then adds one item per group whose action is its id string. When no groups are
    /// passed, the groups the pool can allocate to are fetched instead.
    /// </summary>
    private TALTANORMenu CreateGroupListMenu(Guid poolId, Guid selectedGroupId, ServerGroup[] serverGroups)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if (serverGroups == null)
        {
            serverGroups = groupManager.EnumurateResourcePoolAllocatableGroup(poolId);
        }

        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "groupList_select";
        TALTANORMenuItem item0 = new TALTANORMenuItem();
        item0.action = "";
        item0.name = Resources.Messages.Text_Not_Setting;
        menu.Add(item0);
        for (int i = 0; i < serverGroups.Length; i++)
        {
            ServerGroup serverGroup = serverGroups[i];
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.action = TALTANORUtility.GuidToString(serverGroup.Identifier);
            item.name = serverGroup.Name;
            // The item whose id equals selectedGroupId is marked selected and sets
            // "subResourcePool_SelectedGroupFlag". With Guid.Empty as the selection, normally no
            // item matches.
            if (serverGroup.Identifier.Equals(selectedGroupId))
            {
                serializerData.Add("subResourcePool_SelectedGroupFlag", true);
                item.selected = true;
            }
            else
            {
                item.selected = false;
            }
            menu.Add(item);
        }
        return menu;
    }
}
