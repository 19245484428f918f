/*
 * Declares the service contracts that connector code fetches through LogicFactory.Get<T>(), as
 * TemplateLogic does for IVmsLogic, IVirtualViewLogic and IProfileLogic; every interface here
 * extends ILogic. Many methods come in families whose digit suffix selects a newer API version's
 * response or request namespace, so one CMDB lookup can be rendered for several web API versions.
 * Methods that take a ZenvoNor.ConfigurationManagement.Transaction run inside a session the caller
 * opens and disposes, while the others take only names, paths or designators. Updates usually take
 * the stored entity, while creates take a name or designator.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models.Requests.v20140410;
using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.WebConnector.Logics
{
    /// <summary>
    /// Covers network settings and VLANs, logical networks in several response versions, virtual
    /// switches and port groups, and VLAN id changes on a switch.
    /// </summary>
    public interface INetworkLogic : ILogic
    {
        String GetVlanNameByNetworkName(ServerGroup group, string networkName);
        /// <summary>
        /// The lookups chain by type: a network name gives a NetworkSetting through
        /// GetNetworkSettingByName or FindNetworkSettingByName, the setting gives a VlanDefinition
        /// here, and GetVlanId turns that into the id string.
        /// </summary>
        VlanDefinition GetVlanDefinitionByNetworkName(NetworkSetting setting);
        NetworkSetting GetNetworkSettingByName(String networkName);
        NetworkSetting FindNetworkSettingByName(string networkName);

        /// <summary>
        /// The suffix maps to a response namespace: 2 to v20121020, 3 to v20130406, 4 to v20131013
        /// and 5 to v20140410; there is no unsuffixed GetLogicalNetwork, so the single-network
        /// family starts at v20121020.
        /// </summary>
        ZenvoNor.WebConnector.Models.Responses.v20121020.LogicalNetwork GetLogicalNetwork2(String logicalNetwork);
        ZenvoNor.WebConnector.Models.Responses.v20130406.LogicalNetwork GetLogicalNetwork3(String logicalNetwork);
        ZenvoNor.WebConnector.Models.Responses.v20131013.LogicalNetwork GetLogicalNetwork4(String logicalNetwork);
        ZenvoNor.WebConnector.Models.Responses.v20140410.LogicalNetwork GetLogicalNetwork5(String logicalNetwork);

        /// <summary>
        /// The unsuffixed EnumerateLogicalNetwork returns the v20120304 collection, and suffixes 2
        /// to 5 then line up with GetLogicalNetwork2 to 5, so EnumerateLogicalNetwork4 and
        /// GetLogicalNetwork4 both use v20131013.
        /// </summary>
        ZenvoNor.WebConnector.Models.Responses.v20120304.LogicalNetworks EnumerateLogicalNetwork();
        ZenvoNor.WebConnector.Models.Responses.v20121020.LogicalNetworks EnumerateLogicalNetwork2();
        ZenvoNor.WebConnector.Models.Responses.v20130406.LogicalNetworks EnumerateLogicalNetwork3();
        ZenvoNor.WebConnector.Models.Responses.v20131013.LogicalNetworks EnumerateLogicalNetwork4();
        ZenvoNor.WebConnector.Models.Responses.v20140410.LogicalNetworks EnumerateLogicalNetwork5();

        /// <summary>
        /// The overloads read the id as a string from either a stored VlanDefinition or a
        /// DeviceVlan, such as one returned by GetPortGroup or FindPortGroup.
        /// </summary>
        String GetVlanId(VlanDefinition vlan);
        String GetVlanId(DeviceVlan vlan);

        /// <summary>
        /// Virtual switches have a single v20121020 form, with no newer suffixed version.
        /// </summary>
        ZenvoNor.WebConnector.Models.Common.v20121020.VirtualSwitchDetails EnumerateVirtualSwitches(Machine vms);
        ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetails EnumeratePortGroups(Machine vms);
        /// <summary>
        /// Here the digit is on the method, not the type: EnumeratePortGroups2 returns the
        /// v20140410 model, while the 2 on PortGroupDetails2 marks the overloads that take a
        /// ResourcePoolCompound instead of a Machine.
        /// </summary>
        ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetails EnumeratePortGroups2(Machine vms);
        ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetails2 EnumeratePortGroups(ResourcePoolCompound pool);
        ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetails2 EnumeratePortGroups2(ResourcePoolCompound pool);

        /// <summary>
        /// Update receives the stored NetworkSetting to change, while Create receives only the new
        /// name; both take the same UpdateOrCreateLogicalNetwork request (resolved through the
        /// Requests.v20140410 using) plus an ApiVersion, so one request shape serves several API
        /// versions.
        /// </summary>
        void UpdateLogicalNetwork(NetworkSetting originalSetting, UpdateOrCreateLogicalNetwork req, ApiVersion ver);
        void CreateLogicalNetwork(String logicalNetwork, UpdateOrCreateLogicalNetwork req, ApiVersion ver);
        /// <summary>
        /// Deletion is addressed by name alone, with no request body or version.
        /// </summary>
        void DeleteLogicalNetwork(String logicalNetwork);

        /// <summary>
        /// A switch is found by name together with a WebSwitchType; the second overload also takes
        /// a Machine.
        /// </summary>
        NetworkDevice GetSwitch(String switchName, WebSwitchType switchType);
        NetworkDevice GetSwitch(Machine vms, String switchName, WebSwitchType switchType);

        /// <summary>
        /// Port groups are searched inside a NetworkDevice from GetSwitch, and the resulting
        /// DeviceVlan feeds GetVlanId and SetVlanId.
        /// </summary>
        DeviceVlan GetPortGroup(NetworkDevice sw, string portGroupName);
        DeviceVlan FindPortGroup(NetworkDevice sw, string portGroupName);

        /// <summary>
        /// Setting a VLAN id needs the owning switch along with the VLAN, which may be a
        /// VlanDefinition or a DeviceVlan; the id is passed as a string, matching what GetVlanId
        /// returns.
        /// </summary>
        void SetVlanId(NetworkDevice sw, VlanDefinition vlan, string vlanId);
        void SetVlanId(NetworkDevice sw, DeviceVlan vlan, string vlanId);
    }

    /// <summary>
    /// Subsystems use only v20160708 models; lookups are keyed by a ManagerDesignator, and add,
    /// update and delete each take a request object and return a string.
    /// </summary>
    public interface ISubsystemLogic : ILogic
    {
        ZenvoNor.WebConnector.Models.Responses.v20160708.Subsystems EnumerateSubsystemList(ManagerDesignator managerDesignator);
        ZenvoNor.WebConnector.Models.Responses.v20160708.Subsystem GetSubsystem(ManagerDesignator managerDesignator);
        string AddSubsystem(ZenvoNor.WebConnector.Models.Requests.v20160708.AddSubsystem req);
        string UpdateSubsystem(ZenvoNor.WebConnector.Models.Requests.v20160708.UpdateSubsystem req);
        string DeleteSubsystem(ZenvoNor.WebConnector.Models.Requests.v20160708.DeleteSubsystem req);
    }
    /// <summary>
    /// Every method takes the caller's Transaction, so the walk from a target id to its parent
    /// resource group, datacenter or full path reads within that session; the caller opens and
    /// disposes it, as TemplateLogic does with a using block.
    /// </summary>
    public interface IPhysicalGroupLogic : ILogic
    {
        PhysicalGroup FindParentResourceGroup(ZenvoNor.ConfigurationManagement.Transaction session, Guid targetId);
        PhysicalGroup FindParentDatacenter(ZenvoNor.ConfigurationManagement.Transaction session, Guid targetId);
        string GetGroupFullPath(ZenvoNor.ConfigurationManagement.Transaction session, Guid groupId);
    }

    /// <summary>
    /// Placement restrictions use v20151201 models, are listed by group path and are addressed
    /// singly by a RestrictionDesignator.
    /// </summary>
    public interface IPlacementRestrictionLogic : ILogic
    {
        ZenvoNor.WebConnector.Models.Responses.v20151201.PlacementRestrictions EnumeratePlacementRestrictionList(string groupPath);
        ZenvoNor.WebConnector.Models.Responses.v20151201.PlacementRestriction GetPlacementRestriction(RestrictionDesignator designator);
        PlacementRestriction FindPlacementRestriction(RestrictionDesignator designator);
        void DeletePlacementRestriction(RestrictionDesignator designator, bool deleteAll);
        void CreatePlacementRestriction(RestrictionDesignator designator,
            ZenvoNor.WebConnector.Models.Requests.v20151201.UpdateOrCreatePlacementRestriction req);
        /// <summary>
        /// Update takes the stored PlacementRestriction, the type FindPlacementRestriction returns,
        /// while Create takes the designator for the new one.
        /// </summary>
        void UpdatePlacementRestriction(PlacementRestriction original,
            ZenvoNor.WebConnector.Models.Requests.v20151201.UpdateOrCreatePlacementRestriction req);

        /// <summary>
        /// These two calls act on a whole group path rather than one restriction;
        /// SetOptimizedPlacement takes the on or off state explicitly.
        /// </summary>
        void EnablePlacementRestriction(string groupPath);
        void SetOptimizedPlacement(string groupPath, bool enabled);
    }

    /// <summary>
    /// Translates between CMDB profiles (MachineProfile, CustomProfile, IpAddressDefinition) and
    /// web profile models of several API versions, in both directions, and writes them to the log.
    /// </summary>
    public interface IProfileLogic : ILogic
    {
        // From CMDB
        ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfile CreateMachineProfileFromCmdbModel(MachineProfile machineConfiguration);
        /// <summary>
        /// Newer conversions take more context: the v20131013 machine profile also needs
        /// vmsVirtualViewPath, and the v20140410 one also takes a separate machine configuration of
        /// the same MachineProfile type.
        /// </summary>
        ZenvoNor.WebConnector.Models.Common.v20131013.MachineProfile CreateMachineProfileFromCmdbModel2(MachineProfile machineConfiguration, string vmsVirtualViewPath);
        ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile CreateMachineProfileFromCmdbModel3(MachineProfile machineProfile, MachineProfile machineConfiguration, string vmsVirtualViewPath);
        /// <summary>
        /// TemplateLogic calls this with a Machine and a virtual view path that are both null when
        /// the template image has no host name, so implementations see nulls here.
        /// </summary>
        ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile CreateTemplateMachineProfileFromCmdbModel(MachineProfile machineProfile, Machine vms, string vmsVirtualViewPath);
        ZenvoNor.WebConnector.Models.Common.v20110902.HostProfile CreateHostProfileFromCmdbModel(CustomProfile hostProfile);
        ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfiles CreateNetworkProfilesFromCmdbModel(MachineProfile machineProfile, CustomProfile hostProfile, IEnumerable<IpAddressDefinition> addressDefinitions);
        /// <summary>
        /// The v20131013 network profiles add the machine configuration and a Dictionary&lt;int,
        /// string&gt; of MAC addresses to the v20110902 inputs.
        /// </summary>
        ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfiles CreateNetworkProfilesFromCmdbModel2(MachineProfile machineProfile, MachineProfile machineConfiguration, CustomProfile hostProfile, IEnumerable<IpAddressDefinition> addressDefinitions, Dictionary<int, string> macAddresses);
        ZenvoNor.WebConnector.Models.Common.v20121020.TemplateHostProfile CreateTemplateHostProfileFromCmdbModel(CustomProfile hostProfile);

        // Cmdb model  From web model 
        MachineProfile CreateMachineProfileFromWebModel2(ProfileSource baseProfileSource, ServerGroup group, Machine machine, MachineProfile baseMachineProfile, MachineProfile baseMachineConfiguration, ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile machineProfile, IEnumerable<ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfileBase> networkProfiles);

        /// <summary>
        /// Both return nothing, so their effect can only fall on the passed profiles or on stored
        /// state.
        /// </summary>
        void ComplementNetworkProfiles(MachineProfile baseMachineProfile, MachineProfile baseMachineConfiguration);
        void RemoveOrphanNetworkProfiles(MachineProfile baseMachineProfile, MachineProfile baseMachineConfiguration);

        void RemoveScenarioNetworkProfiles(MachineProfile machineProfile);

        /// <summary>
        /// Two overloads build a MachineProfile from the web model: one merges into a base profile
        /// with its ProfileSource, group and machine, the other needs only the group;
        /// CreateMachineProfileFromWebModel2 above also takes a base machine configuration.
        /// </summary>
        MachineProfile CreateMachineProfileFromWebModel(ProfileSource baseProfileSource, ServerGroup group, Machine machine, MachineProfile baseMachineProfile, ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile machineProfile, IEnumerable<ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfileBase> networkProfiles);
        CustomProfile CreateHostProfileFromWebModel(MachineProfile baseMachineProfile, CustomProfile baseHostProfile, IEnumerable<ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfileBase> modifyRequests);
        MachineProfile CreateMachineProfileFromWebModel(ServerGroup group, ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile machineProfile, IEnumerable<ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfileBase> networkProfiles);

        // Update custom properties   

        void UpdateCustomProperties(MachineProfile r, Guid targetId, ElementType targetType, ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile machineProfileRequest);

        /// <summary>
        /// The MachineProfile form of UpdateCustomProperties is fed the whole v20140410 machine
        /// profile request, while this CustomProfile form is fed only its CustomProperties.
        /// </summary>
        void UpdateCustomProperties(CustomProfile r, Guid targetId, ElementType targetType, ZenvoNor.WebConnector.Models.Common.v20140410.CustomProperties props);

        // Cmdb model  From update /create model 
        CustomProfile CreateHostProfileFromWebModel(ZenvoNor.WebConnector.Models.Common.v20140410.HostProfile hostProfile, IEnumerable<ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfileBase> networkProfiles, OsNameInformation osInfo, Dictionary<string, bool> updatePasswords, ApiVersion ver);
        /// <summary>
        /// Address definitions come from either the v20110902 NetworkProfiles or the v20131013
        /// NetworkProfileRequests, with the ApiVersion passed through;
        /// CreateIPAddressDefinitionFromWebModel handles one NIC number at a time.
        /// </summary>
        IEnumerable<IpAddressDefinition> CreateIPAddressDefinitionsFromWebModel(ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfiles networkProfiles, ApiVersion ver);
        IEnumerable<IpAddressDefinition> CreateIPAddressDefinitionsFromWebModel(ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfileRequests networkProfiles, ApiVersion ver);

        IpAddressDefinition CreateIPAddressDefinitionFromWebModel(int nicNumber, ZenvoNor.WebConnector.Models.Common.v20110902.IPAddressDefinition req, ApiVersion ver);

        CustomProfile CreateTemplateProfileFromWebModel(ZenvoNor.WebConnector.Models.Common.v20121020.TemplateHostProfile hostProfile);

        /// <summary>
        /// OS name information comes either from a raw name checked against an expected
        /// OperatingSystemType, or from a v20141225 host profile request together with a template
        /// Scenario and group.
        /// </summary>
        OsNameInformation GetOsNameInfo(string osName, OperatingSystemType expectedOsType);
        OsNameInformation GetOsNameInfo(ZenvoNor.WebConnector.Models.Common.v20141225.HostProfile req, Scenario template, ServerGroup group);
        /// <summary>
        /// Turns an integer OS name code back into its name.
        /// </summary>
        String GetOsName(int osNameCode);
        /// <summary>
        /// The logging helpers write a profile or an address list under a caller-given prefix.
        /// </summary>
        void LogMachineProfile(String prefix, MachineProfile p);
        void LogHostProfile(String prefix, CustomProfile p, ProfileSource source);
        void LogAddressDefinitions(String prefix, IEnumerable<IpAddressDefinition> addrs);
    }

    /// <summary>
    /// Resource pool compounds are addressed by path, by id or by owning ServerGroup, and are
    /// rendered in versions from v20110902 to v20141225.
    /// </summary>
    public interface IResourcePoolLogic : ILogic
    {
        /// <summary>
        /// The ByGroup forms restrict the list to one group path, and the plain forms list all;
        /// suffix 2 switches both to v20141225.
        /// </summary>
        ZenvoNor.WebConnector.Models.Responses.v20110902.ResourcePoolCompounds EnumerateResourcePoolCompoundByGroup(String groupPath);
        ZenvoNor.WebConnector.Models.Responses.v20141225.ResourcePoolCompounds EnumerateResourcePoolCompoundByGroup2(String groupPath);

        ZenvoNor.WebConnector.Models.Responses.v20110902.ResourcePoolCompounds EnumerateResourcePoolCompound();
        ZenvoNor.WebConnector.Models.Responses.v20141225.ResourcePoolCompounds EnumerateResourcePoolCompound2();

        /// <summary>
        /// The id obtained from a ServerGroup and a path is what GetResourcePool and
        /// GetResourcePoolPath take to reach the compound or its path.
        /// </summary>
        Guid GetResourcePoolId(ServerGroup group, String resourcePoolPath);
        ZenvoNor.Model.ResourcePoolCompound GetResourcePool(Guid poolId);
        string GetResourcePoolPath(Guid poolId);

        ResourcePoolCompound GetAvailableResourcePool(Guid groupId, String resourcePoolPath, bool isCategory);

        ZenvoNor.Model.ResourcePoolCompound FindResourcePoolCompound(String resourcePoolPath);
        /// <summary>
        /// Root and sub compounds can be found by name; a sub compound needs its root name as well
        /// as its own.
        /// </summary>
        ZenvoNor.Model.ResourcePoolCompound FindRootResourcePoolCompound(String rootName);
        ZenvoNor.Model.ResourcePoolCompound FindSubResourcePoolCompound(String rootName, String subName);

        /// <summary>
        /// Suffixes map to v20121020 for 2, v20140410 for 3 and v20141225 for 4; only version 4 has
        /// includeResourcePool, which defaults to true, so callers must pass false to leave the
        /// pools out.
        /// </summary>
        ZenvoNor.WebConnector.Models.Responses.v20110902.ResourcePoolCompound GetResourcePoolCompound(string resourcePoolPath);
        ZenvoNor.WebConnector.Models.Responses.v20121020.ResourcePoolCompound GetResourcePoolCompound2(string resourcePoolPath);
        ZenvoNor.WebConnector.Models.Responses.v20140410.ResourcePoolCompound GetResourcePoolCompound3(string resourcePoolPath);
        ZenvoNor.WebConnector.Models.Responses.v20141225.ResourcePoolCompoundDetail GetResourcePoolCompound4(string resourcePoolPath, bool includeResourcePool = true);

        IEnumerable<ResourcePoolCompound> EnumerateSubResourcePoolCompound(ResourcePoolCompound parent);
        IEnumerable<ResourcePool> GetLatestResourcePools(ResourcePoolCompound c);
        ZenvoNor.UniversalConnector.ResourcePoolSummary GetResourcePoolSummary(Guid groupId, bool isSync);

        ResourcePoolCompound FindResourcePoolCompound(ServerGroup group);

        IEnumerable<LunSummary> GetLunSummary(ResourcePoolCompound pool);
        
        /// <summary>
        /// Maps each requested pool id to a StringCollection of assigned groups, so one call covers
        /// many pools.
        /// </summary>
        Dictionary<Guid, ZenvoNor.WebConnector.Models.Base.StringCollection> GetAssignedGroups(IEnumerable<Guid> poolIds);

        /// <summary>
        /// Root pools are created under a parent group with a root name and updated from the stored
        /// compound; sub pools always take their root pool as well, and deletion goes by path
        /// alone.
        /// </summary>
        void CreateResourcePool(ServerGroup parentGroup, string rootName, ZenvoNor.WebConnector.Models.Requests.v20141225.UpdateOrCreateResourcePool req);
        void UpdateResourcePool(ResourcePoolCompound originalPool, ZenvoNor.WebConnector.Models.Requests.v20141225.UpdateOrCreateResourcePool req);
        void CreateSubResourcePool(ResourcePoolCompound rootPool, string subName, ZenvoNor.WebConnector.Models.Requests.v20141225.UpdateOrCreateSubResourcePool req);
        void UpdateSubResourcePool(ResourcePoolCompound rootPool, ResourcePoolCompound originalPool, ZenvoNor.WebConnector.Models.Requests.v20141225.UpdateOrCreateSubResourcePool req);
        void DeleteResourcePool(string resourcePoolPath);
    }

    /// <summary>
    /// Restriction groups use v20151201 models and are addressed by group path plus name; Update
    /// takes the stored RestrictionGroup that FindRestrictionGroup returns.
    /// </summary>
    public interface IRestrictionGroupLogic : ILogic
    {
        ZenvoNor.WebConnector.Models.Responses.v20151201.RestrictionGroups EnumerateRestrictionGroupList(string groupPath);
        ZenvoNor.WebConnector.Models.Responses.v20151201.RestrictionGroup GetRestrictionGroup(string groupPath, string restrictionGroupName);
        RestrictionGroup FindRestrictionGroup(string groupPath, string restrictionGroupName);
        void DeleteRestrictionGroup(string groupPath, string restrictionGroupName);
        /// <summary>
        /// Create takes only the restriction group name string, not a group path, beside the
        /// request.
        /// </summary>
        void CreateRestrictionGroup(string restrictionGroup, ZenvoNor.WebConnector.Models.Requests.v20151201.UpdateOrCreateRestrictionGroup req);
        void UpdateRestrictionGroup(RestrictionGroup original, ZenvoNor.WebConnector.Models.Requests.v20151201.UpdateOrCreateRestrictionGroup req);
    }

    /// <summary>
    /// Exposes two plain settings: a LUN size range as an Int32 and a temporary working directory.
    /// </summary>
    public interface ISettingLogic : ILogic
    {
        Int32 GetLunSizeRange();
        String GetTempWorkingDir();
    }

    /// <summary>
    /// Snapshots are read per Machine, either singly by name or as the whole list, in v20110902
    /// models.
    /// </summary>
    public interface ISnapshotLogic : ILogic
    {
        ZenvoNor.WebConnector.Models.Responses.v20110902.Snapshot GetSnapshotByName(Machine machine, string snapshotName);
        ZenvoNor.WebConnector.Models.Responses.v20110902.Snapshots GetSnapshots(Machine machine);
    }

    /// <summary>
    /// Covers templates and software both as CMDB Scenario objects and as web models, together with
    /// deploy settings, deploy history and installed software per machine.
    /// </summary>
    public interface ISoftwareLogic : ILogic
    {
        /// <summary>
        /// This GetTemplate returns the CMDB Scenario by name, while the three-argument overload
        /// below returns the v20121020 web detail for a template, image and host system.
        /// </summary>
        Scenario GetTemplate(String templateName);
        Scenario GetSoftwareInternal(SoftwareDesignator softwareDesignator);
        void SetScenarioRelations(ServerDefinition host, IEnumerable<ScenarioModels> collection);
        IEnumerable<ScenarioModels> CreateScenarioModels(ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSettings softwares);
        void UpdateSoftwareOptions(ServerDefinition host, ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSettings deploySoftwareSettings);
        ZenvoNor.WebConnector.Models.Common.v20151201.Permissions ConvertPermissions(DeployFilePermission permission);
        /// <summary>
        /// Returns a single string-keyed InstalledSoftware pair for the machine rather than a
        /// collection.
        /// </summary>
        KeyValuePair<string, ZenvoNor.WebConnector.Models.Common.v20110902.InstalledSoftware> GetInstalledSoftware(Machine machine);
        /// <summary>
        /// Unlike the other lookups here, the installed OS name is read inside the caller's
        /// Transaction.
        /// </summary>
        string FindInstalledOSName(ZenvoNor.ConfigurationManagement.Transaction session, Machine machine);

        ZenvoNor.WebConnector.Models.Responses.v20121020.TemplateDetail GetTemplate(String template, String image, String hostSystem);
        ZenvoNor.WebConnector.Models.Responses.v20140410.TemplateDetail GetTemplate2(String template, String image, String hostSystem);
        ZenvoNor.WebConnector.Models.Responses.v20121020.TemplateDetails EnumerateTemplateList();
        ZenvoNor.WebConnector.Models.Responses.v20140410.TemplateDetails EnumerateTemplateList2();

        ZenvoNor.WebConnector.Models.Responses.v20140410.Software GetSoftware(SoftwareDesignator softwareDesignator);
        ZenvoNor.WebConnector.Models.Responses.v20140410.Softwares EnumerateSoftwareList();

        /// <summary>
        /// Deploy history is listed per software, and the ByHost form also takes one Machine.
        /// </summary>
        ZenvoNor.WebConnector.Models.Responses.v20140410.DeployHistories EnumerateDeployHistory(SoftwareDesignator softwareDesignator);
        ZenvoNor.WebConnector.Models.Responses.v20140410.DeployHistories EnumerateDeployHistoryByHost(Machine machine, SoftwareDesignator softwareDesignator);

        CustomProfile GetHostProfile(Scenario scenario);


        String ParseDpmHostName(String scenarioName);
    }

    /// <summary>
    /// Disk arrays are identified by name together with a serial number, and volumes and storage
    /// pools are read under such an array.
    /// </summary>
    public interface IStorageLogic : ILogic
    {
        ZenvoNor.WebConnector.Models.Responses.v20130406.DiskArrays EnumerateDiskArray();
        /// <summary>
        /// The disk array of that name and (when given) serial number; not found is an error.
        /// </summary>
        DiskArray GetDiskArray(string diskArrayName, string serialNumber);

        ZenvoNor.WebConnector.Models.Responses.v20130406.DiskVolumes EnumerateDiskVolume(string diskArrayName, string serialNumber);
        /// <summary>
        /// EnumerateDiskVolume2 and GetDiskVolume2 use v20141225 models, while the unsuffixed
        /// volume and pool calls use v20130406.
        /// </summary>
        ZenvoNor.WebConnector.Models.Responses.v20141225.DiskVolumes EnumerateDiskVolume2(string diskArrayName, string serialNumber);
        ZenvoNor.WebConnector.Models.Responses.v20141225.DiskVolume GetDiskVolume2(string diskArrayName, string serialNumber, string diskVolume);

        ZenvoNor.WebConnector.Models.Responses.v20130406.StoragePools EnumerateStoragePool(string diskArrayName, string serialNumber);
        ZenvoNor.WebConnector.Models.Responses.v20130406.StoragePool GetStoragePool(string diskArrayName, string serialNumber, string storagePool);
    }

    /// <summary>
    /// Resolves machines and datacenters to and from virtual view paths.
    /// </summary>
    public interface IVirtualViewLogic : ILogic
    {
        HostModels GetVMServerDetailByVirtualViewPath(HostDesignator virtualViewPath);


        /// <summary>
        /// One overload takes only the HostDesignator; the other runs inside a caller's
        /// Transaction.
        /// </summary>
        Machine GetVMServerByVirtualViewPath(HostDesignator virtualViewPath);
        Machine GetVMServerByVirtualViewPath(ZenvoNor.ConfigurationManagement.Transaction session, HostDesignator virtualViewPath);

        /// <summary>
        /// The Get and Find pair locates the datacenter for a Machine within the session.
        /// </summary>
        PhysicalGroup GetDatacenter(ZenvoNor.ConfigurationManagement.Transaction session, Machine vms);
        PhysicalGroup FindDatacenter(ZenvoNor.ConfigurationManagement.Transaction session, Machine vms);

        string GetMachineVirtualViewPath(ZenvoNor.ConfigurationManagement.Transaction session, Machine machine);
        /// <summary>
        /// A datacenter's virtual view path can be derived from its Manager, from a Machine, or
        /// from the PhysicalGroup datacenter itself.
        /// </summary>
        string GetDatacenterVirtualViewPath(ZenvoNor.ConfigurationManagement.Transaction session, Manager manager);
        string GetDatacenterVirtualViewPath(ZenvoNor.ConfigurationManagement.Transaction session, Machine vms);
        string GetDatacenterVirtualViewPath(ZenvoNor.ConfigurationManagement.Transaction session, PhysicalGroup datacenter);
    }

    /// <summary>
    /// Looks up VM servers by host system name or by a VM, renders host systems in v20121020 to
    /// v20140410 models, and lists the VMs of a server.
    /// </summary>
    public interface IVmsLogic : ILogic
    {
        /// <summary>
        /// TemplateLogic calls this name-based GetVMServer with a template image's host name.
        /// </summary>
        Machine GetVMServer(String hostSystem);
        Machine GetVMServer(Machine vm);
        HostModels GetVMServerModels(Machine vm);

        /// <summary>
        /// Suffix 2 maps to v20131013 and 3 to v20140410; the list enumerations below follow the
        /// same mapping.
        /// </summary>
        ZenvoNor.WebConnector.Models.Responses.v20121020.HostSystemDetail GetHostSystem(String hostSystem);
        ZenvoNor.WebConnector.Models.Responses.v20131013.HostSystemDetail GetHostSystem2(String hostSystem);
        ZenvoNor.WebConnector.Models.Responses.v20140410.HostSystemDetail GetHostSystem3(String hostSystem);

        ZenvoNor.WebConnector.Models.Responses.v20121020.HostSystemDetails EnumerateHostSystemList();
        ZenvoNor.WebConnector.Models.Responses.v20131013.HostSystemDetails EnumerateHostSystemList2();
        ZenvoNor.WebConnector.Models.Responses.v20140410.HostSystemDetails EnumerateHostSystemList3();

        ZenvoNor.WebConnector.Models.Responses.v20121020.HostSystemSimples EnumerateHostSystemSimples(ResourcePoolCompound pool);

        /// <summary>
        /// Both list per Machine, one as HostModels and one as bare Machine objects.
        /// </summary>
        IEnumerable<HostModels> EnumerateVMDetail(Machine vms);
        IEnumerable<Machine> EnumerateVM(Machine vms);

        void ValidateVMMigration(Machine srcVms, Machine destVms);
    }
}
