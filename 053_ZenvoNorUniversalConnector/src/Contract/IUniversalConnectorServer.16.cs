// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.16.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using System.ServiceModel;
using ZenvoNor.OptimalPlacement;
using System.Text.RegularExpressions;

namespace ZenvoNor.UniversalConnector
{
	partial interface IUniversalConnectorServer
	{
	    [OperationContract]
	    MachineProfile CreateNamedMachineProfile(MachineProfile machineProfile);

	    [OperationContract]
	    void DeleteNamedMachineProfile(List<Guid> machineProfileIdList);

	    [OperationContract]
	    MachineProfile UpdateNamedMachineProfile(MachineProfile machineProfile);

	    [OperationContract]
	    IEnumerable<MachineProfileSetting> EnumerateReferenceMachineProfile();

	    [OperationContract]
	    MachineProfile GetNamedMachineProfileById(Guid namedMachineProfileId);

	    [OperationContract]
	    IEnumerable<MachineProfileSetting> EnumerateReferenceMachineProfileByTargetId(ElementType type, Guid targetId);

	    [OperationContract]
	    IEnumerable<IpAddressDefinition> EnumerateIPAddressInfoByMachineId(Guid machineIdentifier);

	    [OperationContract]
	    String RebootMachine(Guid[] machineIdentifierList);

	    [OperationContract]
	    String RebootMachineWithInfo(Guid[] machineIdentifierList, Dictionary<string, int> info);

	    [OperationContract]
	    String SuspendMachine(Guid[] machineIdentifierList);

	    [OperationContract]
	    String StartupMachine(Guid[] machineIdentifierList);

	    [OperationContract]
	    String StartupMachineWithInfo(Guid[] machineIdentifierList, Dictionary<string, int> info);

	    [OperationContract]
	    String ShutdownMachine(Guid[] machineIdentifierList);

	    [OperationContract]
	    IEnumerable<PlacementRestrictionDetail> EnumerateLegacyRestriction(Guid groupId);

	    [OperationContract]
	    Dictionary<PlacementRestriction, RestrictionErrorType> VerifyPlacementRestriction(Guid groupId);

	    [OperationContract]
	    IEnumerable<RestrictionGroup> EnumerateRestrictionGroup(Guid parentId, RestrictionGroupType type);

	    [OperationContract]
	    RestrictionGroup GetRestrictionGroupById(Guid restGroupId);

	    [OperationContract]
	    IEnumerable<ServerDefinition> EnumerateServerDefinitionByRestrictionGroup(Guid groupId);

	    [OperationContract]
	    object SetRestrictionGroup(Guid id, Guid parentId, string name, Guid[] members);

	    [OperationContract]
	    object DeleteRestrictionGroup(Guid id);

	    [OperationContract]
	    Dictionary<Guid, RestrictionType> SelectRestrictionGroupWithVMRelation(Guid groupId, RestrictionGroup[] restrictionGroups);

	    [OperationContract]
	    object SetPlacementRestriction(PlacementRestriction restriction);

	    [OperationContract]
	    object DeletePlacementRestriction(Guid[] restrictionIds);

	    [OperationContract]
	    object DeletePlacementRestrictionByGroupId(Guid groupId, Guid targetId);

	    [OperationContract]
	    object SetHomePosition(Guid groupId, Guid sourceId, Guid targetId, string keyword);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    Dictionary<ServerDefinition, ServerDefinition> ShowHomePosition(Guid groupId, string keyword);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    string[] ShowHomePositionKeys(Guid groupId);

	    [OperationContract]
	    object DeleteHomePosition(Guid groupId, Guid hostId, string keyword);

	    [OperationContract]
	    string ApplyHomePosition(Guid groupId, Guid targetId, string keyword);

	    [OperationContract]
	    IEnumerable<Guid> EnumerateMachineIdBySmartGroupPath(string groupPath, string smartGroupPath);

	    [OperationContract]
	    IEnumerable<MachineProfile> EnumerateNamedMachineProfileWithEstimated(Guid groupId, Guid resourcePooolId);

	    [OperationContract]
	    Dictionary<ServerDefinition, MachineDetail> EnumerateHostDetailAndMonitoringIp(List<Guid> groupIdList);

	    [OperationContract]
	    Dictionary<ServerDefinition, MachineDetail> EnumerateHostDetailByGroupId(Guid groupIdentifier);

	    [OperationContract]
	    Dictionary<Guid, List<Parts>> EnumeratePartsByMachineIds(List<Guid> machineIds);

	    [OperationContract]
	    List<DeviceSlotInformation> EnumerateDeviceSlots(Guid machineId);

	    [OperationContract]
	    String CreateVirtualMachineWithCount(string vmName, Guid serverGroupIdentifier, Guid machineVmsIdentifier, Guid vmfsIdentifier, int count);

	    [OperationContract]
	    String CreateEmptyMachineToGroup(Machine vm, Guid serverGroupId, Guid machineVmsId, Guid vmfsId, Guid[] serverDefinitionIds, Guid resourcePoolId, int osNameCode, DatastoreFile[] imageFiles);

	    [OperationContract]
	    String CreateEmptyVirtualMachine(Machine vm, Guid vmsId, MachineProfile profile ,int osCode);

	    [OperationContract]
	    void ReadHardwarePartsStatus(Guid machineId);

	    [OperationContract]
	    Dictionary<Guid, MachineProcessor> GetMachinesSocketInfo(Guid[] machineIds);

	    [OperationContract]
	    VirtualMachineFormat[] GetVirtualMachineFormatByMachineId(Guid machineId);

	    [OperationContract]
	    VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByMachineId(Guid machineId);

	    [OperationContract]
	    VirtualMachineFormat GetVirtualMachineFormatByType(FileExtensionType type);

	    [OperationContract]
	    VirtualMachineFormat[] GetVirtualMachineFormatByGroup(ServerGroup serverGroup, Guid resourcePoolId);

	    [OperationContract]
	    VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByGroup(ServerGroup serverGroup, Guid resourcePoolId);

	    [OperationContract]
	    MachineProfile ConvertToMachineProfileFromFile(FileContents[] fileContents, FileExtensionType type);

	    [OperationContract]
	    string GetTicketForFileTransfer();

	    [OperationContract]
	    String ImportVirtualMachine(Machine vm, Guid vmServerMachineId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType type, MachineProfile machineProfile, string fileUploadTicket);

	    [OperationContract]
	    String ExportVirtualMachine(Guid machineId, FileExtensionType type, string folderFullPath, string fileDownloadTicket);

	    [OperationContract]
	    String ImportVirtualMachineToGroup(Machine vm, Guid serverGroupId, Guid vmServerMachineId, Guid datastoreId, Guid[] serverDefinitionIds, Guid resourcePoolId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType type, string fileUploadTicket);

	    [OperationContract]
	    String ImportAndAssignVirtualMachine(Machine vm, Guid serverGroupId, Guid vmServerMachineId, Guid datastoreId, Guid[] serverDefinitionIds, Guid resourcePoolId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType type, string fileUploadTicket);

	    [OperationContract]
	    CustomProfile GetHostProfileByModel(Guid hostId, Guid modelId);

	    [OperationContract]
	    OsServiceSetting[] EnumerateOsServiceSettingByMachineId(Guid machineId);

	    [OperationContract]
	    void UpdateOsServiceSetting(OsServiceSetting setting);

	    [OperationContract]
	    string UpdateServerManager(Guid oldId, Guid newId);

	    [OperationContract]
	    string UpdateMachineNotifySubSystem(Machine machine, bool isUuid, string oldValue, string newValue);

	    [OperationContract]
	    CheckMachineStatusResult CheckMachineStatus(string modes);

	    [OperationContract]
	    string SetMaintenanceOwner(SetMaintenanceOwnerSpec spec);

	    [OperationContract]
	    void Ping();

	    [OperationContract]
	    string GetPvmProductVersion();

	    [OperationContract]
	    string GetProductVersion();

	    [OperationContract]
	    Dictionary<string, JobInfo[]> GetJobList(string jobId);

	    [OperationContract]
	    void AddLicenseKeys(List<string> licenseKeys);

	    [OperationContract]
	    void UpdateRefreshAllTarget(Dictionary<Guid, bool> managerRefreshInfo);

	    [OperationContract]
	    IEnumerable<Manager> EnumerateFailureManager();

	    [OperationContract]
	    IEnumerable<DeviceVlan> EnumerateVlan();

	    [OperationContract]
	    IEnumerable<PortDetail> EnumeratePortDetailByNetworkDeviceId(Guid networkDeviceId);

	    [OperationContract]
	    IEnumerable<PrivateVlan> EnumeratePrivateVlanBydvSwitchId(Guid dvSwitchId);

	    [OperationContract]
	    string CreatePrivateVlan(PrivateVlan privateVlan, Guid dvSwitchId);

	    [OperationContract]
	    string DeletePrivateVlan(Guid[] privateVlanIds, Guid dvSwitchId);

	    [OperationContract]
	    PrivateVlan QueryPrivateVlan(Guid privateVlanId);

	    [OperationContract]
	    string UpdatePrivateVlan(PrivateVlan privateVlan);

	    [OperationContract]
	    string DisconnectVlanPort(Guid vlanId, Guid[] devicePortIds);

	    [OperationContract]
	    Dictionary<NetworkDevice, List<PortDetail>> EnumeratePortDetailWithNetworkDeviceByVlanId(Guid vlanId);

	    [OperationContract]
	    PortDetail QueryPortDetail(Guid devicePortId);

	    [OperationContract]
	    IEnumerable<Network> EnumerateNetwork();

	    [OperationContract]
	    IEnumerable<Network> EnumerateAvailableNetwork(ElementType type, Guid targetId);

	    [OperationContract]
	    IEnumerable<NetworkSetting> EnumerateNetworkSetting();

	    [OperationContract]
	    NetworkSetting QueryNetworkSetting(Guid networkId);

	    [OperationContract]
	    NetworkSetting QueryNetworkSettingInfo(Guid networkId, bool isSync);

	    [OperationContract]
	    NetworkSetting CreateNetworkSetting(NetworkSetting networkSetting, string tag);

	    [OperationContract]
	    NetworkSetting UpdateNetworkSetting(NetworkSetting networkSetting, string tag);

	    [OperationContract]
	    void DeleteNetwork(Guid[] networkIds);

	    [OperationContract]
	    string GetTagByNetworkId(Guid networkId);

	    [OperationContract]
	    Dictionary<ServerGroup, VlanDetail[]> EnumerateVlanDetailSettingByNetworkId(Guid networkId);

	    [OperationContract]
	    IEnumerable<VlanDetail> EnumerateVlanDetailByVMServerId(Guid vmsMachineId);

	    [OperationContract]
	    IEnumerable<NetworkDevice> EnumerateVirtualSwitchByVMServerId(Guid vmsMachineId);

	    [OperationContract]
	    IEnumerable<NetworkDevice> EnumerateDistributedVirtualSwitchByDataCenterId(Guid dataCenterId);

	    [OperationContract]
	    IEnumerable<NetworkSetting> EnumerateNetworkSettingByGroupId(Guid groupId);

	    [OperationContract]
	    void ConnectNetworkSettingToGroup(Guid groupId, List<NetworkSetting> networkSettings);

	    [OperationContract]
	    void DisconnectNetworkSettingFromGroup(Guid groupId, List<NetworkSetting> networkSettings);

	    [OperationContract]
	    Dictionary<string, Dictionary<NetworkDevice, List<PortDetail>>> GetDifferencePortInfo(Guid vlanId, List<Guid> devicePortIds);

	    [OperationContract]
	    string DisconnectPortFromVlan(Guid portId, Guid[] vlanIds);

	    [OperationContract]
	    IEnumerable<VlanDetail> EnumerateNetworkPool(Guid groupId);

	    [OperationContract]
	    IEnumerable<string> EnumeratePortGroupNameByGroupInfo(Guid vmModelGroupId, Guid hostId);

	    [OperationContract]
	    Dictionary<NetworkType, List<string>> EnumerateVirtualNetworkNameByGroupInfo(Guid groupId, Guid hostId);

	    [OperationContract]
	    IList<DeviceVlan> EnumerateDeviceVlanByManagerId(Guid managerId);

	    [OperationContract]
	    TrafficShapingPolicy[] EnumerateTrafficShapingPolicyByVlanId(Guid vlanId);

	    [OperationContract]
	    String ReleaseLBRealServer(Guid lbGroupId, List<Guid> targetIdList);

	    [OperationContract]
	    List<LBRealServer> EnumerateLBRealServer(Guid targetLbGroupId);

	    [OperationContract]
	    IEnumerable<NetworkDetail> EnumerateNetworkDetail(Guid groupId, bool isSync);

	    [OperationContract]
	    IEnumerable<VlanSetting> EnumerateUsedVlanInfo();

	    [OperationContract]
	    IpAddressDetail QueryIpAddressDetailById(Guid ipAddressPoolId);

	    [OperationContract]
	    FirewallSetting QueryFirewallSetting(Guid firewallSettingId);

	    [OperationContract]
	    FirewallProfile QueryFirewallProfile(Guid firewallProfileId);
	}
}
