/*
 * Serves the model settings tab of a server group. When the id names an existing group and an
 * action is given, it first adds a model for "addmodeltogroup" or deletes the selected models for
 * "deletemodelsubmit". Any other non-empty action skips that step. It then builds a JSON Hashtable
 * of the group's models and type-dependent sections. The model type reported by
 * ModelUtility.FilterDefaultModel chooses the sections. VM groups get machine profile and resource
 * pool data, other types get ESMPRO, VLAN and storage data, and VMServer groups also get a
 * datastore list and, for Linux-family profiles, host profile details. When no group is found or
 * the action is empty, nothing is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using System.Collections;
using NetworkUtility = WebConsole.Web.Util.NetworkUtility;
using StorageUtility = WebConsole.Web.Util.StorageUtility;

public partial class Operating_Action_GroupPropertyTabForm_ModelSettingAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Operating_Action_GroupPropertyTabForm_ModelSettingAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];
        string sgId = Request["id"];
        Guid serverGId = TALTANORUtility.StringToGuid(sgId);
        IGroupManager groupM = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;
        ZenvoNor.Model.ServerGroup serverG = null;
        // An empty id, or one that converts to Guid.Empty, skips the query and leaves serverG
        // null, so the response stays empty.
        if (!String.IsNullOrEmpty(sgId) && !serverGId.Equals(Guid.Empty))
        {
            serverG = groupM.QueryGroupById(serverGId);
        }
        if (serverG != null && !String.IsNullOrEmpty(action))
        {
            Hashtable dataSerializer = new Hashtable();
            switch (action)
            {
                case "addmodeltogroup":
                    addModelToGroup(serverG);
                    break;
                case "deletemodelsubmit":
                    {
                        ServerGroupCollection serverGroups = groupM.EnumerateSubGroup(serverGId);
                        if ((serverGroups != null) && (serverGroups.Count > 0))
                        {
                            var groupType = serverGroups[0].Type;
                        }
                        deleteModelFromGroup(serverG);
                    }
                    break;
            }
            ServerGroupType modelType = ServerGroupType.Unknown;
            // Runs after any add or delete so the table shows the changed model list; modelType
            // stays Unknown unless FilterDefaultModel sets it through the ref.
            var modelList = ModelUtility.FilterDefaultModel(serverGId, ref modelType);
            //create model name table
            dataSerializer.Add("ModelListTable", InitModelListTable(serverG, modelList));

            //creat the model type Name
            dataSerializer.Add("GroupModel", TALTANORUtility.ConvertEnumTypeToString(modelType));
            //creat the model type combox
            dataSerializer.Add("machinetype", ModelUtility.InitMachineTypeListCombobox(modelType.ToString()));
            //whether the model type can be changed
            dataSerializer.Add("canchangemodeltype", groupM.CanChangeGroupType(serverGId));

            if (modelType == ServerGroupType.VM)
            {
                //Init profile data
                Hashtable machineProfileInfo = MachineProfileUtility.InitProfileInfo(ElementType.ServerGroup, serverGId, Guid.Empty);
                int total = 0;
                machineProfileInfo.Add("modelInfo", GroupUitlity.InitModelListForProfileSetting(serverGId, ref total));

                // total is filled through the ref; with exactly one model the model combobox is
                // hidden.
                if (total == 1)
                {
                    machineProfileInfo.Add("hidemodelcombobox", true);
                }

                var settings = MachineProfileUtility.GetMachineProfileSettingByTagetId(ElementType.ServerGroup, serverGId);
                machineProfileInfo.Add("namedProfileAndModelProfileComboxInfo", MachineProfileUtility.GetSelectedProfileCombox(settings));
                // The Guid cast needs InitProfileInfo to have stored namedProfileIdentifier as a
                // boxed Guid; a missing entry would throw.
                machineProfileInfo.Add("namedProfileComboxInfo", MachineProfileUtility.GetSelectedProfileExceptModelCombox(settings, (Guid)machineProfileInfo["namedProfileIdentifier"]));
                dataSerializer.Add("machineProfileInfo", machineProfileInfo);

                //init resource  pool items data
                initResourcePoolItemsData(dataSerializer, serverG);
                dataSerializer.Add("isHideNetworkSetting", true);
            }
            // The complement of the VM branch above, so Unknown groups take this path.
            if (modelType != ServerGroupType.VM)
            {
                //On Operating view --> Server Group Network Setting
                dataSerializer.Add("ESMPROData", GroupUitlity.InitESMPROInfo(serverG));

                dataSerializer.Add("VlanListTable", NetworkUtility.InitNetworkSettingListTable(serverG.Identifier));

                //get Storage Setting
                var storageDict = StorageUtility.GetHostDiskInformation(TALTANORUtility.GuidToString(serverG.Identifier), ProfileSource.Group, Guid.Empty);
                var serverGroupTableView = StorageUtility.InitServerGroupStorageTable(storageDict[ProfileSource.Group], 10);
                dataSerializer.Add("storagelisttable", serverGroupTableView); 
                // The same table view that goes into the response is also saved under
                // "storagetable".
                TALTANORUtility.SaveDetailTableView(serverGroupTableView, "storagetable");

            }

            IProfileManager profileM = TALTANORUtility.GetManagerByType(typeof (IProfileManager).Name) as IProfileManager;
            CustomProfile hostProfile = profileM.GetHostProfile(ElementType.ServerGroup, serverGId);
            OperatingSystemType ostype = OperatingSystemType.None;
            if ((hostProfile != null) && (hostProfile.OsCustomSetting != null))
            {
                ostype = hostProfile.OsCustomSetting.OperatingSystemType;
            }

            //init the datastore
            if (modelType == ServerGroupType.VMServer)
            {
                dataSerializer.Add("datastorelist", StorageUtility.InitVMFSInfoTable(serverGId, ElementType.ServerGroup, ProfileSource.Group));

                // Linux, Hpux and LinuxIpf are each tested against their full bit pattern, so a
                // combined flag value matches if it contains any one of them.
                if ((ostype & OperatingSystemType.Linux) == OperatingSystemType.Linux || (ostype & OperatingSystemType.Hpux) == OperatingSystemType.Hpux
                    || (ostype & OperatingSystemType.LinuxIpf) == OperatingSystemType.LinuxIpf)
                {
                    dataSerializer.Add("hostprofileinfo", InitHostProfileInfo(hostProfile, ostype, serverGId, modelType));
                }
            }
            
            if(modelType!=ServerGroupType.VMServer)
            {
                dataSerializer.Add("IsHideDatastore", true);
            }

            if ((ostype & OperatingSystemType.Linux) == OperatingSystemType.Linux || (ostype & OperatingSystemType.Hpux) == OperatingSystemType.Hpux
                || (ostype & OperatingSystemType.LinuxIpf) == OperatingSystemType.LinuxIpf)
            {
                // Of the Linux-family groups, only those that are not VMServer hide the license.
                if (modelType != ServerGroupType.VMServer)
                {
                    dataSerializer.Add("isHideLicense", true);
                }
            }

            dataSerializer.Add("InBandAliveMonitor", GroupUitlity.InitBandAliveMonitor(serverG.Identifier, Guid.Empty));
            var defaultModel = ModelUtility.GetDefaultModel(serverG.Identifier); 
            // GetDefaultModel must return an object here, because its Identifier is read without a
            // null check.
            dataSerializer.Add("defaultModelIdStr", TALTANORUtility.GuidToString(defaultModel.Identifier));
            Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer));
        }
    }


    /// <summary>
    /// Builds the same entries as the host profile tab's InitHostProfileInfo except
    /// "ostypeinhostprofile". It takes the profile and OS type from the caller instead of reloading
    /// them.
    /// </summary>
    private Hashtable InitHostProfileInfo(CustomProfile profile, OperatingSystemType osType, Guid serverGroupId, ServerGroupType machineType)
    {
        var hostProfileData = HostProfileUtility.InitProfileInfo(profile, osType, ElementType.ServerGroup, serverGroupId);

        hostProfileData.Add("ostypelistcombox", HostProfileUtility.initOSTypeComboxinOperatingView(osType, machineType));
        hostProfileData.Add("hostprofilelistcombox", HostProfileUtility.InitHostProfileListCombox(osType, TALTANORUtility.StringToGuid((string)hostProfileData["profileid"]), serverGroupId, ElementType.ServerGroup));
        hostProfileData.Add("hostprofileandmodellistcombox", HostProfileUtility.InitHostProfileAndModelListCombox(osType, TALTANORUtility.StringToGuid((string)hostProfileData["profileid"]), serverGroupId, ElementType.ServerGroup));

        return hostProfileData;
    }

    /// <summary>
    /// Adds three entries: the resource pool menu built from the group's ResourceGroupId, the DPM
    /// manager combobox, and the optimized placement combobox.
    /// </summary>
    private void initResourcePoolItemsData(Hashtable dataSerializer, ZenvoNor.Model.ServerGroup group)
    {
        Guid referencedId = group.ResourceGroupId;
        TALTANORMenu resourcePool = GroupUitlity.GetResourcePoolInfor(group.Identifier, referencedId, false);
        dataSerializer.Add("resourcepool", resourcePool);
        TALTANORMenu dpmManagerCombox = GroupUitlity.GetDpmManagerListComboxBySubGroup(group);
        dataSerializer.Add("dpmserver", dpmManagerCombox);
        dataSerializer.Add("optimizedSelected", GroupUitlity.CreateOptimizedCombox(group));
    }

    private void addModelToGroup(ZenvoNor.Model.ServerGroup serverG)
    {
        string machinetype = Request["machineType"];
        string modelName = Request["modelname"];
        // Both machineType and modelname are required; without either, nothing is created and no
        // error is reported.
        if (!string.IsNullOrEmpty(machinetype) && !string.IsNullOrEmpty(modelName))
        {
            ZenvoNor.Model.ServerGroup model = new ZenvoNor.Model.ServerGroup();
            model.ParentGroupId = serverG.Identifier;
            // The parse ignores case; an unrecognised type name throws before CreateGroup is
            // called.
            model.Type = (ServerGroupType)Enum.Parse(typeof(ServerGroupType),
                                                                          machinetype, true);
            model.Name = modelName;
            model.Description = Request["modeldescription"];
            model.Priority = 1;
            model.PoolServerSearchMode = PoolRange.GroupOnly;
            //create the model
            IGroupManager groupmanager = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;
            groupmanager.CreateGroup(model);
        }
    }

    private void deleteModelFromGroup(ZenvoNor.Model.ServerGroup serverG)
    {
        Guid[] guids = getSelectedModelGuid();
        if (guids != null && guids.Length > 0)
        {
            IGroupManager groupM = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            foreach (Guid model in guids)
            {
                // Rows that convert to Guid.Empty are skipped, not passed to DeleteGroup.
                if (!model.Equals(Guid.Empty))
                {
                    groupM.DeleteGroup(model);
                }
            }
        }
    }
    private Guid[] getSelectedModelGuid()
    {
        string rowsId = null;
        rowsId = Request["rowsid"];
        // A missing rowsid is treated as an empty string before splitting.
        if (string.IsNullOrEmpty(rowsId))
        {
            rowsId = "";
        }
        var rows = TALTANORUtility.StringSplit(rowsId);
        List<string> rowids = new List<string>();
        for (var i = 0; i < rows.Length; i++)
        {
            rowids.Add(rows[i]);
        }
        var guids = new Guid[rowids.Count];
        if (rowids.Count > 0)
        {
            // With no rows the zero-length array is returned, and deleteModelFromGroup then
            // deletes nothing.
            guids = TALTANORUtility.StringArrayToGuidArray(rowids.ToArray());
        }
        return guids;
    }

    /// <summary>
    /// Returns the display string of the first model's Type, or an empty string when the list is
    /// null or empty.
    /// </summary>
    private string GetGroupType(ZenvoNor.Model.ServerGroup group, ServerGroupCollection modelListAtGroup)
    {
        string modelType = string.Empty;
        if (modelListAtGroup != null && modelListAtGroup.Count > 0)
        {
            modelType = TALTANORUtility.ConvertEnumTypeToString(modelListAtGroup[0].Type);
        }
        return modelType;
    }

    /// <summary>
    /// A view is always returned, but the table model is attached only when the model list is not
    /// null.
    /// </summary>
    private object InitModelListTable(ZenvoNor.Model.ServerGroup serverG, ServerGroupCollection modelListAtGroup)
    {
        var view = new TALTANORTableView();
        var tableModel = new ModelListTableModel(this, serverG.Identifier, 4);
        if (modelListAtGroup != null)
        {
            tableModel.SetObjects(modelListAtGroup.ToArray(), setRowsId(modelListAtGroup));
            view.tableModel = tableModel;
        }
        return view;
    }

    private string[] setRowsId(ServerGroupCollection groupList)
    {
        List<string> groupIds = new List<string>();
        foreach (ZenvoNor.Model.ServerGroup grp in groupList)
        {
            // Row ids use the 32-digit "N" Guid format without hyphens, so ids posted back as
            // rowsid must convert from that format in getSelectedModelGuid.
            groupIds.Add(grp.Identifier.ToString("N"));
        }
        return groupIds.ToArray();
    }
}
