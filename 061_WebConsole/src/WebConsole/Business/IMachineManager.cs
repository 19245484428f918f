using System;
using System.Collections.Generic;
using System.IO;

using ZenvoNor;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Parts = ZenvoNor.Model.Parts;
using ServiceProfile = ZenvoNor.Model.ServiceProfile;
using ZenvoNor.DataAccess;
using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;

namespace WebConsole.Business
{
    /// <summary>
    /// define interface of machine operation.
    /// </summary>
    public interface IMachineManager
    {
        /// <summary>
        /// Update machine.
        /// </summary>
        /// <param name="machine">machine</param>
        /// <returns></returns>
        void UpdateMachine(ZenvoNor.Model.Machine machine);

        /// <summary>
        /// Get a machine for ComputeService service.
        /// </summary>
        /// <param name="machineIdentifier">machine identifier</param>
        /// <returns>machine.</returns>
        ZenvoNor.Model.Machine QueryMachine(System.Guid machineIdentifier);

        /// <summary>
        /// Get all machines for ComputeService service.
        /// </summary>
        /// <returns>machine collection</returns>
        ZenvoNor.Model.MachineCollection EnumerateMachine();

        /// <summary>
        /// Get all machines by server group for ComputeService service.
        /// </summary>
        /// <returns>machine collection</returns>
        ZenvoNor.Model.MachineCollection EnumerateRunningMachineByServerGroupId(System.Guid serverGroupIdentifier);

        /// <summary>
        /// Get mac address of primary LAN 
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        string GetMachinePrimaryMacAddress(System.Guid machineIdentifier);

        /// <summary>
        /// Get machine object by ServerDefinitionId.
        /// </summary>
        /// <param name="serverDefinitionIdentifier">server definition identifier</param>
        /// <returns>machine.</returns>
        ZenvoNor.Model.Machine GetMachineByServerDefinitionId(System.Guid serverDefinitionIdentifier);

        /// <summary>
        /// Get MachineDetail object by machineId.
        /// </summary>
        /// <param name="machineIdentifier">machine identifier</param>
        /// <returns>machineDetail.</returns>
        ZenvoNor.Model.MachineDetail GetMachineDetailByMachineId(System.Guid machineIdentifier);

        /// <summary>
        /// Get Parts object by machineId.
        /// </summary>
        /// <param name="machineIdentifier">machine identifier</param>
        /// <returns>parts collection.</returns>
        ZenvoNor.Model.PartsCollection EnumeratePartsByMachineId(System.Guid machineIdentifier);

        /// <summary>
        /// Get Parts object by machineId and partstype.
        /// </summary>
        /// <param name="machineIdentifier">machine identifier</param>
        /// <param name="partsType">parts type</param>
        /// <returns>parts collection.</returns>
        ZenvoNor.Model.PartsCollection EnumeratePartsByMachineIdAndType(System.Guid machineIdentifier, ZenvoNor.PartsType partsType);

        /// <summary>
        /// Get machine by physical group id.
        /// </summary>
        /// <param name="physicalGroupIdentifier">physical group identifier</param>
        /// <returns>machine collection.</returns>
        ZenvoNor.Model.MachineCollection EnumerateMachineByPhysicalGroupId(System.Guid physicalGroupIdentifier);

        /// <summary>
        /// Get machine by port id.
        /// </summary>
        /// <param name="devicePortIdentifier">port id.</param>
        /// <returns>machine collection.</returns>
        ZenvoNor.Model.MachineCollection EnumerateMachineByPortId(System.Guid devicePortIdentifier);

        /// <summary>
        /// Startup machine.
        /// </summary>
        /// <param name="machineIdentifierList">identify for registered machine list</param>
        /// <returns>action identifier</returns>
        string StartupMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// Reboot machine.
        /// </summary>
        /// <param name="machineIdentifierList">identify for registered machine list</param>
        /// <returns>action Identifier</returns>
        string RebootMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// Shutdown machine(turn off machine).
        /// </summary>
        /// <param name="machineIdentifierList">identify for registered machine list</param>
        /// <returns>action Identifier</returns>
        string ShutdownMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// Suspend machine.
        /// </summary>
        /// <param name="machineIdentifierList"></param>
        /// <returns></returns>
        string SuspendMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// Get serverdefinition identifier and name by machineId.
        /// </summary>
        /// <param name="machineIdentifier">machine identifier</param>
        /// <returns>serverdefinition object.</returns>
        ZenvoNor.Model.ServerDefinition GetServerDefinitionByMachineId(System.Guid machineIdentifier);

        /// <summary>
        /// Get Machine List by id list.
        /// </summary>
        /// <param name="machineIds">Machine Identifiers</param>
        List<Machine> QuerySelectedMachine(string machineIds);

        /// <summary>
        /// Get Machine List by id list.
        /// </summary>
        /// <param name="machineIds">Machine Identifiers</param>
        /// <param name="isManaged">show atached or unatached</param>
        /// <returns>machine list</returns>
        List<Machine> QuerySelectedMachine(string machineIds, bool isManaged);

        /// <summary>
        /// Get Resource List by id list.
        /// </summary>
        /// <param name="viewType">group type</param>
        TreeNodeItem[] EnumerateTreeNodeItemTop(ViewType viewType);

        /// <summary>
        /// Get manager via virtual serverMachineId.
        /// </summary>
        /// <returns>manager entity object</returns>
        ZenvoNor.Model.Manager GetVirtualManagerByVMServerMachineId(System.Guid vmServerMachineIdentifier);

        /// <summary>
        /// Get manager via virtual machineId.
        /// </summary>
        /// <returns>manager entity object</returns>
        ZenvoNor.Model.Manager GetVirtualManagerByVMMachineId(System.Guid vmMachineIdentifier);

        /// <summary>
        /// Get all machineDetail 
        /// </summary>
        /// <returns>MachineDetailCollection</returns>
        ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetail();

        /// <summary>
        /// Get all machineDetail by manager id.
        /// </summary>
        /// <returns>MachineDetailCollection</returns>
        ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByManagerId(System.Guid managerIdentifier);

        
        /// <summary>
        /// Get MachineDetailCollection by physicalGroupId.
        /// </summary>
        /// <param name="physicalGroupIdentifier"></param>
        /// <returns></returns>
        MachineDetailCollection EnumerateMachineDetailByPhysicalGroupId(Guid physicalGroupIdentifier);

        /// <summary>
        /// Get MachineDetailCollection by VMServerMachineId.
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        MachineDetailCollection EnumerateMachineDetailByVMServerMachineId(Guid machineIdentifier);

        /// <summary>
        /// Collect resource for selected items.
        /// </summary>
        /// <param name="treeNodeitemList">the resource info for collect</param>
        /// <returns>string parameter guid string array from operation completed</returns>
        string CollectResource(TreeNodeItem[] treeNodeitemList);

        /// <summary>
        /// Collect a group with selected items.
        /// </summary>
        /// <param name="treeNodeitemList">the resource info for collect</param>
        /// <param name="collectTargetRequest">collect target info mapping</param>
        /// <param name="priority">collect priority</param>
        /// <returns>string parameter guid string array from operation completed</returns>
        string CollectGroup(TreeNodeItem[] treeNodeitemList, ZenvoNor.CollectTargetMap collectTargetRequest, CollectPriority priority);

        /// <summary>
        /// Get tag of machine by id.
        /// </summary>
        /// <param name="machineIdentifier">machine identifier</param>
        /// <returns>tag</returns>
        string GetTagByMachineId(System.Guid machineIdentifier);

        /// <summary>
        /// Set tag of machine by id.
        /// </summary>
        /// <param name="machineIdentifier">machine identifier</param>
        /// <param name="tag">tag</param>
        void SetTagByMachineId(Guid machineIdentifier, string tag);

        /// <summary>
        /// Modify parts(NIC or FC) of machine.
        /// </summary>
        /// <param name="machineIdentifier">machineIdentifier</param>
        /// <param name="partsNic">partsNic</param>
        /// <param name="devicePortIdentifier">devicePortIdentifier</param>
        void UpdateMachineNetworkSetting(Guid machineIdentifier, Parts partsNic, Guid devicePortIdentifier);

        /// <summary>
        /// Delete parts of machine.
        /// </summary>
        /// <param name="machineIdentifier">machine Identity </param>
        /// <param name="partsIdentifierList">parts Identity list </param>
        void DeletePartsByMachineId(Guid machineIdentifier, Guid[] partsIdentifierList);

        /// <summary>
        /// Update Machine HBA Stroge.
        /// </summary>
        /// <param name="machineIdentifier">machine Identity </param>
        /// <param name="partsHba">HBA parts </param>
        void UpdateMachineStorageSetting(Guid machineIdentifier, Parts partsHba);

        ///<summary>
        /// Search Machine.
        ///</summary>
        ///<param name="searchString">search string.</param>
        ///<param name="isRunnningMachine">is running machine.</param>
        /// <returns>machine collection</returns>
        MachineDetailCollection Search(String searchString, Boolean isRunnningMachine);

        /// <summary>
        /// Delete machine.
        /// </summary>
        /// <param name="machineIdentifierList">machine identifier list</param>
        /// <returns></returns>
        void DeleteMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// Get all deletable machineDetails.
        /// </summary>
        /// <returns>MachineDetailCollection</returns>
        MachineDetailCollection EnumerateDeletableMachineDetail();

        /// <summary>
        /// Get all machineDetail by managedStatus.
        /// </summary>
        /// <param name="managedStatus">managedStatus</param>
        /// <returns>MachineDetailCollection</returns>
        MachineDetailCollection EnumerateMachineDetailByManagedStatus(ManagedStatus managedStatus);

        /// <summary>
        /// Get Console Infomation.
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        Dictionary<string, string> GetConsoleInfo(Guid machineIdentifier);

        /// <summary>
        /// Get Console Thumbnail Image.
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="refresh"></param>
        /// <returns></returns>
        Stream GetConsoleThumbnailImage(Guid machineIdentifier, int width, int height, bool refresh);

        /// <summary>
        /// Get the machine which is a managed state by list of machine id.
        /// </summary>
        /// <param name="machineIdentifierList">machineIdentifier List</param>
        /// <returns>machine List</returns>
        MachineDetailCollection QueryMachines(Guid[] machineIdentifierList);

        /// <summary>
        /// Gets the physical path of the machine in system resource view by machine ID.
        /// </summary>
        /// <param name="machineIdentifier">the ID of the machine</param>
        /// <returns>A Dictionary that key is the ID of a view and value is the path of the machine in one system resource view</returns>
        Dictionary<ViewType, string> GetMachineViewPath(Guid machineIdentifier);

        /// <summary>
        /// Change the status of virtual machine.
        /// </summary>
        /// <param name="machineIds">machine id list</param>
        /// <param name="physicalGroupId">physical group id</param>
        /// <param name="managedStatus">managed status</param>
        void ChangeMachinesManagedStatus(Guid[] machineIds, Guid physicalGroupId, ManagedStatus managedStatus);

        /// <summary>
        /// Power On physical machines.(IPMI)
        /// </summary>
        /// <param name="machineIdentifierList">machine identifier list</param>
        /// <returns></returns>
        string PowerOnMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// Power Off physical machines.(IPMI)
        /// </summary>
        /// <param name="machineIdentifierList">machine identifier list</param>
        /// <returns></returns>
        string PowerOffMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// Reset physical machines.(IPMI)
        /// </summary>
        /// <param name="machineIdentifierList">machine identifier list</param>
        /// <returns></returns>
        string ResetMachine(System.Guid[] machineIdentifierList);

        #region ManagementServer

        /// <summary>
        /// Gets the MachineAccount object by ID and connection target.
        /// </summary>
        /// <param name="parentId">parent identifier</param>
        /// <param name="type">connection target</param>
        /// <returns></returns>
        MachineAccount QueryMachineAccountByParentId(Guid parentId, ConnectType type);

        /// <summary>
        /// Gets the MachineAccount objects by ID.
        /// </summary>
        /// <param name="parentId">parent identifier</param>
        /// <returns></returns>
        MachineAccount[] EnumerateMachineAccountByParentId(Guid parentId);

        /// <summary>
        /// Delete the MachineAccount object by ID and connection target.
        /// </summary>
        /// <param name="machineId">the machine to delete account</param>
        /// <param name="connectTypeList">determine witch account will be deleted</param>
        /// <returns>action identifier</returns>
        string DeleteMachineAccount(Guid machineId, ConnectType[] connectTypeList);

        /// <summary>
        /// Takes the same request as DeleteMachineAccount, but as one DeleteMachineAccountSpec from
        /// the UniversalConnector namespace rather than a machine ID plus an array of ConnectType
        /// values. Like that method, it returns a string, which for DeleteMachineAccount is the
        /// action identifier of the started operation. Keep both overloads in step when the account
        /// deletion contract changes.
        /// </summary>
        string DeleteMachineAccountEx(ZenvoNor.UniversalConnector.DeleteMachineAccountSpec spec);

        /// <summary>
        /// Update the managed server account.
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="machineAccount"></param>
        /// <param name="targetRange"></param>
        /// <param name="protocolList"></param>
        /// <param name="isForce"></param>
        /// <returns></returns>
        string UpdateMachineAccount(Guid machineId, MachineAccount machineAccount, TargetRange targetRange, KeyValuePair<Protocol, bool>[] protocolList, bool isForce);

        /// <summary>
        /// Takes the same request as UpdateMachineAccount, but as one UpdateMachineAccountSpec
        /// rather than separate machine ID, account, target range, protocol switches and force
        /// flag. It returns a string like the other account operations in this region. Any new
        /// account setting has to be reachable through both forms, or callers of the two paths will
        /// see different behaviour.
        /// </summary>
        string UpdateMachineAccountEx(ZenvoNor.UniversalConnector.UpdateMachineAccountSpec spec);

        /// <summary>
        /// Create the managed server account.
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="machineAccount"></param>
        /// <param name="targetRange"></param>
        /// <param name="protocols"></param>
        /// <param name="isForce"></param>
        /// <param name="isOverwrite"></param>
        /// <returns></returns>
        string CreateMachineAccount(Guid machineId, MachineAccount machineAccount, TargetRange targetRange, Protocol[] protocols, bool isForce, bool isOverwrite);

        /// <summary>
        /// Gets the target protocols by account.
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="type"></param>
        /// <returns>KeyValuePair Array with Key[Protocol] Value[ProtocolStatus]</returns>
        KeyValuePair<Protocol, ProtocolStatus>[] EnumerateTargetProtocolByAccount(Guid machineId, ConnectType type);

        #endregion

        #region Monitor/Power

        /// <summary>
        /// Refresh machine.
        /// </summary>
        /// <param name="machineIdentifiers">machine identifiers</param>
        /// <param name="collectTargetRequest">collect target</param>
        /// <param name="priority">prority</param>
        /// <param name="isSync">sync or not</param>
        /// <returns></returns>
        string RefreshMachine(Guid[] machineIdentifiers, CollectTargetMap collectTargetRequest, CollectPriority priority, bool isSync);

        /// <summary>
        /// Power Cycle physical machines.(IPMI)
        /// </summary>
        /// <param name="machineIdentifierList">machine identifier list</param>
        /// <returns></returns>
        string PowerCycleMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// Dump physical machines.(IPMI)
        /// </summary>
        /// <param name="machineIdentifierList">machine identifier list</param>
        /// <returns></returns>
        string DumpMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// LED Turn On physical machines.(IPMI)
        /// </summary>
        /// <param name="machineIdentifierList">machine identifier list</param>
        /// <returns></returns>
        string LedTurnOnMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// LED Turn Off physical machines.(IPMI)
        /// </summary>
        /// <param name="machineIdentifierList">machine identifier list</param>
        /// <returns></returns>
        string LedTurnOffMachine(System.Guid[] machineIdentifierList);

        /// <summary>
        /// ACPI Shutdown physical machines.(IPMI)
        /// </summary>
        /// <param name="machineIdentifierList">machine identifier list</param>
        /// <returns></returns>
        string AcpiShutdownMachine(System.Guid[] machineIdentifierList);

        #endregion

        #region Machine Summary

        /// <summary>
        /// Gets the summary of the machines.
        /// </summary>
        /// <param name="machineIdentifiers">the IDs of the machine</param>
        /// <param name="scope">the scope of using machine</param>
        /// <returns>A Dictionary with a machine ID as the key and a corresponding MachineSummary object as the value</returns>
        Dictionary<Guid, MachineSummary> EnumerateMachineSummary(
            Guid[] machineIdentifiers,
            MachineSummaryScope scope
        );

        /// <summary>
        /// Gets the machine summary.
        /// </summary>
        /// <param name="machineIdentifier">the ID of the machine</param>
        /// <param name="scope">the scope of using machine</param>
        /// <returns>a machine summary object.</returns>
        MachineSummary GetMachineSummary(Guid machineIdentifier, MachineSummaryScope scope);

        #endregion

        #region Hardware Monitoring

        /// <summary>
        /// Gets the specified physical machine no matter it is a physical machine or a logical machine.
        /// </summary>
        /// <param name="machineIdentifier">the ID of the machine</param>
        /// <returns>One Machine object.</returns>
        Machine GetPhysicalMachine(Guid machineIdentifier);

        /// <summary>
        /// Gets the specified logical machine.
        /// </summary>
        /// <param name="machineIdentifier">the ID of the machine</param>
        /// <returns>One Machine object.</returns>
        Machine GetLogicalMachine(Guid machineIdentifier);

        /// <summary>
        /// Gets the hardware parts status of a machine.
        /// </summary>
        /// <param name="machineId">the ID of the machine</param>
        /// <returns>An array of HardwarePartsStatus objects.</returns>
        HardwarePartsStatus[] EnumerateHardwarePartsStatus(Guid machineId);

        /// <summary>
        /// Update the comprehensive diagnosis hardware parts status.
        /// </summary>
        /// <param name="machineId">machine identifier</param>
        /// <param name="isFlagForHWStutas">whether run summary hardware command</param>
        void ComprehensiveDiagnosisHardwarePartsStatus(Guid machineId, bool isFlagForHWStutas);

        /// <summary>
        /// Update the hardware parts status (string).
        /// </summary>
        /// <param name="machineId">the ID of the machine</param>
        /// <param name="partsName">the name of the parts</param>
        /// <param name="status">the status of the parts</param>
        void UpdateHardwarePartsStatusByString(Guid machineId, string partsName, string status);

        /// <summary>
        /// Delete the hardware parts status.
        /// </summary>
        /// <param name="machineId">the ID of the machine</param>
        /// <param name="partsNames">the name of the parts</param>
        void DeleteHardwarePartsStatus(Guid machineId, string[] partsNames);

        #endregion

        #region BR

        /// <summary>
        /// Backup machines.
        /// </summary>
        /// <param name="machineIdentifierList">the specific machine IDs</param>
        /// <param name="info">the dictionary which using Restriction group ID, Parameter ID, parametervalue index set</param>
        void BackupMachine(Guid[] machineIdentifierList, Dictionary<string, int> info);

        /// <summary>
        /// Backup machines with a description for the Backup.
        /// </summary>
        /// <param name="machineIds">the specific machine IDs</param>
        /// <param name="info">the dictionary which using Restriction group ID, Parameter ID, parametervalue index set</param>
        /// <param name="backupInfo">a description</param>
        /// <returns>An action ID</returns>
        string BackupMachineWithDescription(Guid[] machineIds, Dictionary<string, int> info, Dictionary<string, string> backupInfo);

        /// <summary>
        /// Restore machines.
        /// </summary>
        /// <param name="machineIdentifierList">the specific machine IDs</param>
        /// <param name="info">the dictionary which using Restriction group ID, Parameter ID, parametervalue index set</param>
        void RestoreMachine(Guid[] machineIdentifierList, Dictionary<string, int> info);

        /// <summary>
        /// Restore machines with a correct backup image.
        /// </summary>
        /// <param name="machineIds">the specific machine IDs</param>
        /// <param name="info">the dictionary which using Restriction group ID, Parameter ID, parametervalue index set</param>
        /// <param name="restoreInfo">a backup image ID</param>
        /// <returns></returns>
        string RestoreMachineWithImage(Guid[] machineIds, Dictionary<string, int> info, Dictionary<string, string> restoreInfo);

        /// <summary>
        /// Get backup / restore setting
        /// </summary>
        /// <param name="machineIds">machine ids</param>
        /// <param name="scenarioPoint">DB or OS or OFF</param>
        /// <returns>The dictionary with ID as key and ScenarioSetting object as value</returns>
        Dictionary<Guid, ScenarioSetting> EnumerateBackupRestoreSettingByMachineIds(Guid[] machineIds, ScenarioPoint scenarioPoint);


        #endregion

        /// <summary>
        /// Gets the VMSummary which contains information (Number of vCPU, Memory Size and Disk Size) required to create a VM.
        /// </summary>
        /// <param name="machineId">The actual machine id of the items to be the source of the VM</param>
        /// <returns>VMSummary</returns>
        ZenvoNor.UniversalConnector.VMSummary GetVMSummary(Guid machineId);

        /// <summary>
        /// Create a virtual resource with profile.
        /// </summary>
        /// <param name="groupId">vm group ID</param>
        /// <param name="host">host</param>
        /// <param name="hostCount">the number of vm to be created</param>
        /// <param name="tag">the tag of virtual machine</param>
        /// <param name="serviceProfile">serviceProfile</param>
        /// <param name="machineProfileId"> machine profile ID</param>
        /// <returns>action ID</returns>
        string CreateVMWithProfile(Guid groupId, ServerDefinition host, int hostCount, string tag, ServiceProfile serviceProfile, Guid machineProfileId);

        /// <summary>
        /// Enumerate IP Address Definition by machineId. 
        /// </summary>
        /// <param name="machineId">physical machine Id</param>
        IpAddressDefinition[] EnumerateIPAddressDefinitionByMachineId(Guid machineId);

        /// <summary>
        /// Returns the MachineSettings object for a single machine ID. This is separate from
        /// GetMachineDetailByMachineId and GetMachineSummary, which return other models for the
        /// same ID.
        /// </summary>
        MachineSettings GetMachineSettingsByMachineId(Guid machineId);

        /// <summary>
        /// Get Machine AccessHistory Detail By MachineIds.
        /// </summary>
        /// <param name="gather">Gathering or not</param>
        /// <param name="notCharged">Charged or not</param>
        /// <param name="needProfile">needProfile</param>
        /// <param name="ids">macine identifiers</param>
        /// <returns></returns>
        Dictionary<Guid, MachineAccessHistoryDetail[]> EnumerateMachineAccessHistoryDetailByMachineIds(bool gather, bool notCharged, bool needProfile, Guid[] ids);

        /// <summary>
        /// Get Machine AccessHistory Detail.
        /// </summary>
        /// <param name="gather">Gathering or not</param>
        /// <param name="notCharged">Charged or not</param>
        /// <param name="needProfile">needProfile</param>
        /// <returns></returns>
        Dictionary<Guid, MachineAccessHistoryDetail[]> EnumerateMachineAccessHistory(bool gather, bool notCharged, bool needProfile);

        /// <summary>
        /// Get not gathered accessinfo.
        /// </summary>
        /// <param name="notCharged"></param>
        /// <param name="needProfile"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        Dictionary<Guid, MachineAccessHistoryDetail[]> EnumerateMachineAccessHistoryDetailNotGather(bool notCharged, bool needProfile, Guid[] ids);

        /// <summary>
        /// EnumerateCustomProperty.
        /// </summary>
        /// <param name="targetId">target id</param>
        ZenvoNor.Model.CustomProperty[] EnumerateCustomProperty(Guid targetId);

        /// <summary>
        /// Update the resource info in the assetdb.
        /// </summary>
        /// <param name="propertySettings">property name list and value</param>
        void UpdateCustomProperty(List<ZenvoNor.Model.CustomProperty> propertySettings);

        /// <summary>
        /// Read hardware Parts Status.
        /// </summary>
        /// <param name="machineIdentifier">machine Id</param>
        void ReadHardwarePartsStatus(System.Guid machineIdentifier);

        /// <summary>
        /// Get Ticket For File Transfer.
        /// </summary>
        /// <returns>Ticket</returns>
        string GetTicketForFileTransfer();

        /// <summary>
        /// Get Machine OsServiceSetting By MachineId.
        /// </summary>
        /// <param name="machineIdentifier">machine Id</param>
        /// <returns>OsServiceSetting</returns>
        OsServiceSetting[] EnumerateOsServiceSettingByMachineId(System.Guid machineIdentifier);
        /// <summary>
        /// Update Machine OsServiceSetting.
        /// </summary>
        /// <param name="OsServiceSetting">OsServiceSetting</param>
        
        void UpdateOsServiceSetting(OsServiceSetting OsServiceSetting);

        /// <summary>
        /// Enumerate status error event by targetId.
        /// </summary>
        /// <param name="targetIds">target ids</param>
        /// <param name="statusType">status type</param>
        /// <returns>list of event</returns>
        Dictionary<System.Guid, EventHistory[]> EnumerateStatusErrorEventByTargetId(Guid[] targetIds, StatusType statusType);

    }
}
