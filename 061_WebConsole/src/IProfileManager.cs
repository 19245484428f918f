/*
 * Declares the operations a console caller uses to list, read, create, update, copy and delete
 * machine, host, service and monitoring profiles. Many lookups take a target Guid, often paired
 * with an ElementType that says what kind of element the Guid names. Bulk removals take arrays of
 * identifiers.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.Model;
using ZenvoNor;

public interface IProfileManager
{
  ZenvoNor.Model.MachineProfile[] EnumerateNamedMachineProfile();
  MachineProfileSetting[] EnumerateReferenceMachineProfile();
  /// <summary>
  /// Narrows the reference settings to one target, given as the pair of element kind and Guid.
  /// </summary>
  MachineProfileSetting[] EnumerateReferenceMachineProfileByTargetId(ElementType type, Guid targetId);
  CustomProfile GetHostProfile(ElementType type, Guid targetId);
  CustomProfile GetHostProfileByModel(Guid targetId, Guid modelId);
  /// <summary>
  /// Returns a CustomProfile rather than void, so callers can use the profile handed back.
  /// </summary>
  CustomProfile SetHostProfile(ElementType type, Guid targetId, CustomProfile hostProfile, Dictionary<string, bool> updatePasswords);
  CustomProfile[] EnumerateHostProfile();
  /// <summary>
  /// Takes an array, so one call can remove several named profiles. The host and monitoring delete
  /// methods have the same shape.
  /// </summary>
  void DeleteNamedMachineProfile(Guid[] profileIdentifiers);
  ServerGroup[] EnumerateResourceAvailableGroup();
  ZenvoNor.Model.MachineProfile GetNamedMachineProfileById(Guid profileId);
  void CreateNamedMachineProfile(ZenvoNor.Model.MachineProfile machineProfile);
  void UpdateNamedMachineProfile(ZenvoNor.Model.MachineProfile machineProfile);
  void DeleteHostProfile(Guid[] profileIdentifiers);
  void DeleteMonitoringProfile(Guid[] profileIdentifiers);
  /// <summary>
  /// Create and update take the same string-to-bool updatePasswords map as SetHostProfile, so all
  /// three host profile writes share one argument contract.
  /// </summary>
  CustomProfile CreateHostProfile(CustomProfile profile, Dictionary<string, bool> updatePasswords);
  CustomProfile UpdateHostProfile(CustomProfile profile, Dictionary<string, bool> updatePasswords);
  ZenvoNor.Model.MachineProfile GetLogicalMachineProfile(Guid serverDefinitionId);
  void UpdateLogicalMachineProfile(Guid serverDefinitionId, ZenvoNor.Model.MachineProfile machineProfile);
  string[] EnumerateSysPrepFilePath(ElementType type, Guid targetId);

  /// <summary>
  /// Unlike the other target lookups, the Guid comes before the ElementType, so positional callers
  /// must keep this order.
  /// </summary>
  CustomProfile[] EnumerateReferenceHostProfile(Guid targetId, ElementType type);

  /// <summary>
  /// Get service profile of the given host
  /// </summary>
  /// <param name="host"></param>
  /// <returns></returns>
  ZenvoNor.Model.ServiceProfile GetServiceProfile(ServerDefinition host);
  void UpdateServiceProfile(ZenvoNor.Model.ServiceProfile serviceProfile);
  void CreateServiceProfile(ZenvoNor.Model.ServiceProfile profile);

  /// <summary>
  /// Named MachineProfile
  /// </summary>
  /// <param name="groupId"></param>
  /// <returns>MachineProfile[]</returns>
  ZenvoNor.Model.MachineProfile[] EnumerateAvailableMachineProfile(Guid groupId);
  void CopyMonitorProfile(Guid[] profileIds);
  MonitoringProfile GetMonitoringProfileById(Guid monitorProfileId);
  Dictionary<String, int> EnumerateMonitoringInterval();
  Dictionary<String, int> EnumerateMonitoringSettingNames();
  MonitoringProfile UpdateMonitoringProfile(MonitoringProfile profile);
  MonitoringProfile CreateMonitoringProfile(MonitoringProfile profile);
  MonitoringProfile[] EnumerateReferenceMonitoringProfile();
  MonitoringProfile[] EnumerateAvailableMonitoringProfile(Guid targetId, ElementType targetType);

  /// <summary>
  /// Convert FileContents[] into MachineProfile
  /// </summary>
  /// <param name="fileContents">FileContents[]</param>
  /// <param name="format">xml or json</param>
  /// <returns>MachineProfile</returns>
  ZenvoNor.Model.MachineProfile ConvertToMachineProfileFromFile(FileContents[] fileContents, FileExtensionType format);

  /// <summary>
  /// There are two overloads: one looks up formats by a machine Guid, the other by a ServerGroup
  /// model plus a resource pool Guid.
  /// </summary>
  VirtualMachineFormat[] GetVirtualMachineForamt(Guid machineIdentifier);
  VirtualMachineFormat[] GetVirtualMachineForamt(ServerGroup vmModel, Guid resourcePoolId);
  /// <summary>
  /// Both this and the resource pool getter take no argument, so there is no target to choose by.
  /// </summary>
  MonitoringProfile GetiStorageMonitoringProfile();

  MonitoringProfile GetResourcePoolMonitoringProfile();
}
