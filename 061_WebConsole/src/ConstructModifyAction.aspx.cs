/*
 * Handles the construct-change dialog for running machines. "constructchange" resolves the posted
 * host ids to machines and returns their names and ids, the breadcrumb, whether a PFC exists and
 * whether the group holds VMs. "constructsubmit" combines the checked options into one
 * ModifyMachineType flag value and applies it to the posted machine ids. Both branches write the
 * table as JSON, which stays empty after a submit, and nothing is written when no action is given.
 */
using ZenvoNor;
using ZenvoNor.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;


public partial class Operating_Action_ConstructModifyAction : TALTANORPage
{
    IGroupManager groupManager;

    protected void Page_Load(object sender, EventArgs e)
    {
        string s_action = Request["action"];
        Hashtable action_data = new Hashtable();
        groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        if (!string.IsNullOrEmpty(s_action))
        {
            switch (s_action)
            {
                case "constructchange":
                    Guid groupId1 = TALTANORUtility.StringToGuid(Request["groupid"]);
                    TALTANORMenu nodePath = TALTANORUtility.GetNodepath(Request["groupid"], (string)GetLocalResourceObject("Text_Construct_Link"),string.Empty);
                    action_data.Add("nodepath", nodePath);
                    string hostId = Request["hostid"];
                    List<Guid> machineIds = new List<Guid>();
                    // machineIds is filled in the same order as the menu items, so each list
                    // position refers to the same machine in both.
                    TALTANORMenu machineList = GetMachineNameListByHostId(hostId,ref machineIds);
                    action_data.Add("machinelist", machineList);
                    action_data.Add("machineIds", machineIds);
                    action_data.Add("pfcexsit", NetworkUtility.IsPFCExist());
                    action_data.Add("vmmodeltype", isVMGroup(groupId1));
                    break;
                case "constructsubmit":
                    ModifyMachineType modifyMachineType = GetModifyMachineType();

                    Guid[] machineIds1 = TALTANORUtility.StringToGuidArray(Request["machineid"]);
                    // null is passed as the third argument; the request supplies only the machine
                    // ids and the combined flags.
                    groupManager.ModifyRunningMachine(machineIds1, modifyMachineType, null);

                    break;
            }
            Response.Write(JsonSerializer.GetInstance().ToJson(action_data));
        }
    }

    /// <summary>
    ///  是否为VM服务器的判定
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    private bool isVMGroup(Guid groupId)
    {
        bool result = false;
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroupCollection childrenNodes = groupManager.EnumerateSubGroup(groupId);
        // Only the first child is inspected: the group counts as a VM group when its first
        // subgroup has type VM, and a group with no subgroups gives false.
        if (childrenNodes != null && childrenNodes.Count > 0 && childrenNodes[0].Type.Equals(ServerGroupType.VM))
        {
            result = true;
        }
        return result;
    }

    private ModifyMachineType GetModifyMachineType()
    {
        ModifyMachineType modifyMachineType = ModifyMachineType.None;
        // Any non-empty value marks an option, so a field posted as "0" still sets its flag.
        // Storage is tested first against None, so plain assignment loses nothing, and later
        // options are OR-ed in. For example, storage and shutdown together give Storage |
        // Shutdown, and no options give None.
        if (!string.IsNullOrEmpty(Request["storage"]))
        {
            modifyMachineType = ModifyMachineType.Storage;
        }
        if (!string.IsNullOrEmpty(Request["network"]))
        {
            modifyMachineType |= ModifyMachineType.Network;
        }
        if (!string.IsNullOrEmpty(Request["pflow"]))
        {
            modifyMachineType |= ModifyMachineType.VirtualTenantNetwork;
        }
        if (!string.IsNullOrEmpty(Request["virtualnetwork"]))
        {
            modifyMachineType |= ModifyMachineType.VirtualNetwork;
        }
        if (!string.IsNullOrEmpty(Request["loadbalancer"]))
        {
            modifyMachineType |= ModifyMachineType.LoadBalancer;
        }
        if (!string.IsNullOrEmpty(Request["shutdown"]))
        {
            modifyMachineType |= ModifyMachineType.Shutdown;
        }

        return modifyMachineType;
    }
    private TALTANORMenu GetMachineNameListByHostId(string hostId, ref List<Guid> machineIds)
    {
        TALTANORMenu machineLists = new TALTANORMenu();
        machineLists.id = "machinelistbox";
        
        Guid[] hostIds = TALTANORUtility.StringToGuidArray(hostId);
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Hosts whose server definition has no machine are skipped, so both lists can be shorter
        // than the posted id list.
        foreach (Guid hostguid in hostIds)
        {
            Machine machine = groupManager.GetMachineOfServerDefinition(hostguid);
            if (machine != null)
            {
                TALTANORMenuItem machineItem = new TALTANORMenuItem();
                machineItem.id = machine.Identifier.ToString(); 
                machineItem.name = machine.Name;
                machineLists.Add(machineItem);
                machineIds.Add(machine.Identifier);
            }
        }
        return machineLists;
    }

    private Machine GetMachineByServerDefinitionId(Guid hosid)
    {
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        return machineManager.GetMachineByServerDefinitionId(hosid);
    }

}
