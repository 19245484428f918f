// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.ProfilesPlacementAndNetworks.cs serves, with its signatures and its usings; generated from that piece.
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
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    MachineProfile CreateNamedMachineProfile(MachineProfile machineProfile);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void DeleteNamedMachineProfile(List<Guid> machineProfileIdList);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    MachineProfile UpdateNamedMachineProfile(MachineProfile machineProfile);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<MachineProfileSetting> EnumerateReferenceMachineProfile();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    MachineProfile GetNamedMachineProfileById(Guid namedMachineProfileId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<MachineProfileSetting> EnumerateReferenceMachineProfileByTargetId(ElementType type, Guid targetId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<IpAddressDefinition> EnumerateIPAddressInfoByMachineId(Guid machineIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String RebootMachine(Guid[] machineIdentifierList);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String RebootMachineWithInfo(Guid[] machineIdentifierList, Dictionary<string, int> info);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String SuspendMachine(Guid[] machineIdentifierList);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String StartupMachine(Guid[] machineIdentifierList);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String StartupMachineWithInfo(Guid[] machineIdentifierList, Dictionary<string, int> info);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String ShutdownMachine(Guid[] machineIdentifierList);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<PlacementRestrictionDetail> EnumerateLegacyRestriction(Guid groupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<PlacementRestriction, RestrictionErrorType> VerifyPlacementRestriction(Guid groupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<RestrictionGroup> EnumerateRestrictionGroup(Guid parentId, RestrictionGroupType type);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    RestrictionGroup GetRestrictionGroupById(Guid restGroupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<ServerDefinition> EnumerateServerDefinitionByRestrictionGroup(Guid groupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    object SetRestrictionGroup(Guid id, Guid parentId, string name, Guid[] members);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    object DeleteRestrictionGroup(Guid id);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<Guid, RestrictionType> SelectRestrictionGroupWithVMRelation(Guid groupId, RestrictionGroup[] restrictionGroups);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    object SetPlacementRestriction(PlacementRestriction restriction);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    object DeletePlacementRestriction(Guid[] placementRestrictionIds);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    object DeletePlacementRestrictionByGroupId(Guid groupId, Guid targetId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    object SetHomePosition(Guid groupId, Guid sourceId, Guid targetId, string keyword);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<ServerDefinition, ServerDefinition> ShowHomePosition(Guid groupId, string keyword);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string[] ShowHomePositionKeys(Guid groupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    object DeleteHomePosition(Guid groupId, Guid hostId, string keyword);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string ApplyHomePosition(Guid groupId, Guid targetId, string keyword);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<Guid> EnumerateMachineIdBySmartGroupPath(string groupPath, string smartGroupPath);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<MachineProfile> EnumerateNamedMachineProfileWithEstimated(Guid groupId, Guid resourcePooolId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<ServerDefinition, MachineDetail> EnumerateHostDetailAndMonitoringIp(List<Guid> groupIdList);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<ServerDefinition, MachineDetail> EnumerateHostDetailByGroupId(Guid groupIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<Guid, List<Parts>> EnumeratePartsByMachineIds(List<Guid> machineIds);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    List<DeviceSlotInformation> EnumerateDeviceSlots(Guid machineId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String CreateVirtualMachineWithCount(string vmName, Guid serverGroupIdentifier, Guid machineVmsIdentifier, Guid vmfsIdentifier, int count);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String CreateEmptyMachineToGroup(Machine vm, Guid serverGroupId, Guid machineVmsId, Guid vmfsId, Guid[] serverDefinitionIds, Guid resourcePoolId, int osNameCode, DatastoreFile[] imageFiles);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String CreateEmptyVirtualMachine(Machine vm, Guid vmsId, MachineProfile profile ,int osCode);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void ReadHardwarePartsStatus(Guid machineId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<Guid, MachineProcessor> GetMachinesSocketInfo(Guid[] machineIds);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    VirtualMachineFormat[] GetVirtualMachineFormatByMachineId(Guid machineId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByMachineId(Guid machineId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    VirtualMachineFormat GetVirtualMachineFormatByType(FileExtensionType type);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    VirtualMachineFormat[] GetVirtualMachineFormatByGroup(ServerGroup serverGroup, Guid resourcePoolId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByGroup(ServerGroup serverGroup, Guid resourcePoolId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    MachineProfile ConvertToMachineProfileFromFile(FileContents[] fileContents, FileExtensionType type);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string GetTicketForFileTransfer();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String ImportVirtualMachine(Machine vm, Guid vmServerMachineId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType type, MachineProfile machineProfile, string fileUploadTicket);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String ExportVirtualMachine(Guid machineId, FileExtensionType type, string folderFullPath, string fileDownloadTicket);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String ImportVirtualMachineToGroup(Machine vm, Guid serverGroupId, Guid vmServerMachineId, Guid datastoreId, Guid[] serverDefinitionIds, Guid resourcePoolId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType type, string fileUploadTicket);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String ImportAndAssignVirtualMachine(Machine vm, Guid serverGroupId, Guid vmServerMachineId, Guid datastoreId, Guid[] serverDefinitionIds, Guid resourcePoolId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType type, string fileUploadTicket);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    CustomProfile GetHostProfileByModel(Guid hostId, Guid modelId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    OsServiceSetting[] EnumerateOsServiceSettingByMachineId(Guid machineId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void UpdateOsServiceSetting(OsServiceSetting setting);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string UpdateServerManager(Guid oldId, Guid newId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string UpdateMachineNotifySubSystem(Machine machine, bool isUuid, string oldValue, string newValue);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    CheckMachineStatusResult CheckMachineStatus(string modes);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string SetMaintenanceOwner(SetMaintenanceOwnerSpec spec);

	    [OperationContract]
	    void Ping();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string GetPvmProductVersion();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string GetProductVersion();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<string, JobInfo[]> GetJobList(string jobId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void AddLicenseKeys(List<string> licenseKeys);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void UpdateRefreshAllTarget(Dictionary<Guid, bool> managerRefreshInfo);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<Manager> EnumerateFailureManager();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<DeviceVlan> EnumerateVlan();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<PortDetail> EnumeratePortDetailByNetworkDeviceId(Guid networkDeviceId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<PrivateVlan> EnumeratePrivateVlanBydvSwitchId(Guid dvSwitchId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string CreatePrivateVlan(PrivateVlan privateVlan, Guid dvSwitchId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string DeletePrivateVlan(Guid[] privateVlanIds, Guid dvSwitchId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    PrivateVlan QueryPrivateVlan(Guid privateVlanId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string UpdatePrivateVlan(PrivateVlan privateVlan);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string DisconnectVlanPort(Guid vlanId, Guid[] devicePortIds);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<NetworkDevice, List<PortDetail>> EnumeratePortDetailWithNetworkDeviceByVlanId(Guid vlanId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    PortDetail QueryPortDetail(Guid devicePortId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<Network> EnumerateNetwork();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<Network> EnumerateAvailableNetwork(ElementType type, Guid targetId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<NetworkSetting> EnumerateNetworkSetting();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    NetworkSetting QueryNetworkSetting(Guid networkId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    NetworkSetting QueryNetworkSettingInfo(Guid networkId, bool isSync);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    NetworkSetting CreateNetworkSetting(NetworkSetting networkSetting, string tag);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    NetworkSetting UpdateNetworkSetting(NetworkSetting networkSetting, string tag);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void DeleteNetwork(Guid[] networkIds);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string GetTagByNetworkId(Guid networkId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<ServerGroup, VlanDetail[]> EnumerateVlanDetailSettingByNetworkId(Guid networkId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<VlanDetail> EnumerateVlanDetailByVMServerId(Guid vmsMachineId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<NetworkDevice> EnumerateVirtualSwitchByVMServerId(Guid vmsMachineId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<NetworkDevice> EnumerateDistributedVirtualSwitchByDataCenterId(Guid dataCenterId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<NetworkSetting> EnumerateNetworkSettingByGroupId(Guid groupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void ConnectNetworkSettingToGroup(Guid groupId, List<NetworkSetting> networkSettings);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void DisconnectNetworkSettingFromGroup(Guid groupId, List<NetworkSetting> networkSettings);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<string, Dictionary<NetworkDevice, List<PortDetail>>> GetDifferencePortInfo(Guid vlanId, List<Guid> devicePortIds);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string DisconnectPortFromVlan(Guid portId, Guid[] vlanIds);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<VlanDetail> EnumerateNetworkPool(Guid groupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<string> EnumeratePortGroupNameByGroupInfo(Guid vmModelGroupId, Guid hostId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<NetworkType, List<string>> EnumerateVirtualNetworkNameByGroupInfo(Guid groupId, Guid hostId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IList<DeviceVlan> EnumerateDeviceVlanByManagerId(Guid managerId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    TrafficShapingPolicy[] EnumerateTrafficShapingPolicyByVlanId(Guid vlanId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    String ReleaseLBRealServer(Guid lbGroupId, List<Guid> targetIdList);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    List<LBRealServer> EnumerateLBRealServer(Guid targetLbGroupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<NetworkDetail> EnumerateNetworkDetail(Guid groupId, bool isSync);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<VlanSetting> EnumerateUsedVlanInfo();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IpAddressDetail QueryIpAddressDetailById(Guid ipAddressPoolId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    FirewallSetting QueryFirewallSetting(Guid firewallSettingId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    FirewallProfile QueryFirewallProfile(Guid firewallProfileId);
	}
}
