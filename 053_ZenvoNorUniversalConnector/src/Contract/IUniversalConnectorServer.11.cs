// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.11.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Net.NetworkInformation;
using System.Data;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using CustomObject = ZenvoNor.Model.CustomObject;
using CustomProperty = ZenvoNor.Model.CustomProperty;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        string LedTurnOffMachine(System.Guid[] machineIdentifierList);

        [OperationContract]
        string RegisterMasterMachine(RegisterMachineDetail registerMachineDetail);

        [OperationContract]
        string FailoverVMServer(Guid sourceVMServerIdentifier, Guid destinationVMServerIdentifier, bool doMigration, bool doMove, bool doFailover, bool moveAll, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool dependentReboot);

        [OperationContract]
        string CreateMachineAccount(Guid machineId, MachineAccount machineAccount, TargetRange targetRange, Protocol[] protocols, bool isForce, bool isOverwrite);

        [OperationContract]
        string UpdateMachineAccount(Guid machineId, MachineAccount machineAccount, TargetRange targetRange, KeyValuePair<Protocol, bool>[] protocolList, bool isForce);

        [OperationContract]
        string UpdateMachineAccountEx(UpdateMachineAccountSpec spec);

        [OperationContract]
        string DeleteMachineAccount(Guid machineId, ConnectType[] connectTypeList);

        [OperationContract]
        string DeleteMachineAccountEx(DeleteMachineAccountSpec spec);

        [OperationContract]
        string CollectGroup(TreeNodeItem[] treeNodeitemList, CollectTargetMap collectTargetRequest, CollectPriority priority);

        [OperationContract]
        string RefreshMachine(Guid[] machineIdentifierList, CollectTargetMap collectTargetRequest, CollectPriority priority, bool isSync);

        [OperationContract]
        string DistributeSoftwareToMachines(IEnumerable<Guid> machineIds, ScenarioCollection scenarioCollect, bool isForce, Dictionary<string, int> info);

        [OperationContract]
        string BackupMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info);

        [OperationContract]
        string RestoreMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info);

        [OperationContract]
        string BackupMachineWithDescription(IEnumerable<Guid> machineIds, Dictionary<string, int> info, Dictionary<string, string> backupInfo);

        [OperationContract]
        string RestoreMachineWithImage(IEnumerable<Guid> machineIds, Dictionary<string, int> info, Dictionary<string, string> image);

        [OperationContract]
        string DistributeSoftwareWithOption(IEnumerable<Guid> machineIds, Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption, Dictionary<string, int> info);

        [OperationContract]
        string DistributeSoftwareWithBackupRestoreOption(IEnumerable<Guid> machineIds, Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption, Dictionary<string, int> info, Dictionary<Guid, string> backupOption, Dictionary<Guid, string> restoreOption);

        [OperationContract]
        string ModifyRunningMachine(IEnumerable<Guid> machineIds, ModifyMachineType modifyType, Dictionary<string, int> info);

        [OperationContract]
        string DeleteDpmInformationOfMachines(IEnumerable<Guid> machineIds, bool isClear, bool isForce, Dictionary<string, int> info);

        [OperationContract]
        RegularAliveMonitoringConfiguration GetRegularAliveMonitoringConfiguration();

        [OperationContract]
        BmcAliveMonitoringConfiguration GetBmcAliveMonitoringConfiguration();

        [OperationContract]
        AliveMonitoringDefinition GetAliveMonitoringDefinition(Guid targetId, Guid modelId);

        [OperationContract]
        void UpdateRegularAliveMonitoringConfiguration(RegularAliveMonitoringConfiguration conf);

        [OperationContract]
        void UpdateBmcAliveMonitoringConfiguration(BmcAliveMonitoringConfiguration conf);

        [OperationContract]
        AliveMonitoringDefinition UpdateAliveMonitoringDefinition(AliveMonitoringDefinition def);

        [OperationContract]
        Stream GetConsoleThumbnailImage(Guid machineIdentifier, int width, int height, bool refresh);

        [OperationContract]
        void CreateCustomObject(CreateCustomObjectSpec spec);

        [OperationContract]
        void DeleteCustomObject(DeleteCustomObjectSpec spec);

        [OperationContract]
        CustomObject[] FetchCustomObject(FetchCustomObjectSpec spec);

        [OperationContract]
        string ChangeObjectStatus(Guid[] targetIds, ElementType type, string[] mode);

        [OperationContract]
        string ResetObjectHardwareStatus(Guid[] targetIds, ElementType type);

        [OperationContract]
        string ConnectTargetResource(Guid customObjectId, Guid resourceId, ElementType type, ObjectDirection direction);

        [OperationContract]
        string DisconnectTargetResource(Guid customObjectId, Guid[] resourceIds);

        [OperationContract]
        string UpdateObject(Guid targetId, ElementType type, CustomObject co, bool isPolicyUpdate = false);

        [OperationContract]
        IEnumerable<CustomObject> EnumerateCustomObject();

        [OperationContract]
        IEnumerable<CustomObject> EnumerateCustomObjectAll();

        [OperationContract]
        IEnumerable<CustomObjectDetail> EnumerateCustomObjectDetail();

        [OperationContract]
        CustomObjectDetail QueryCustomObjectDetail(Guid customObjectId);

        [OperationContract]
        CustomObjectNodeDetail QueryCustomObjectNodeDetail(Guid nodeId);

        [OperationContract]
        PolicyCollection EnumeratePolicyOfTarget(Guid targetId, ElementType type);

        [OperationContract]
        void UpdateObjectByXml(UpdateObjectByXmlSpec spec);

        [OperationContract]
        List<CustomProperty> EnumerateCustomProperty(Guid targetId);

        [OperationContract]
        List<CustomProperty> EnumerateCustomPropertyByType(Guid targetId, CustomPropertyType type);

        [OperationContract]
        List<CustomProperty> EnumerateCustomPropertyOfVirtualMachine(Guid vmId);

        [OperationContract]
        void UpdateCustomProperty(List<CustomProperty> customPropertyList);

        [OperationContract]
        void CreateDependencySetting(DependencySetting dependencySetting);

        [OperationContract]
        void DeleteDependencySetting(IEnumerable<Guid> dependencySettingIds);

        [OperationContract]
        void UpdateDependencySetting(DependencySetting dependencySetting);

        [OperationContract]
        DependencySetting GetDependencySetting(Guid dependencySettingId);

        [OperationContract]
        IEnumerable<DependencySetting> EnumerateDependencySetting();

        [OperationContract]
        void CreateServerDependency(IList<ServerDependency> serverDependencies);

        [OperationContract]
        void DeleteServerDependency(IEnumerable<Guid> serverDependencyIds);

        [OperationContract]
        IEnumerable<ServerDependency> EnumerateServerDependency(Guid dependencySettingId);

        [OperationContract]
        IEnumerable<EventHistory> EnumerateEventHistory(DateTime baseDate, int index, EventFilter[] filterList, Guid[] identifierList);

        [OperationContract]
        IEnumerable<EventAction> EnumerateEventActionByEventHistoryId(Guid eventHistoryIdentifier);

        [OperationContract]
        IEnumerable<ManagementLogHistory> EnumerateLogHistoryByEventNumber(EventHistoryLevel level, string eventNumber);

        [OperationContract]
        IEnumerable<ManagementLogHistory> EnumerateLogHistoryByJobNumber(EventHistoryLevel level, KeyValuePair<int, int>[] jobNumberList);

        [OperationContract]
        void UpdateEventConfirmed(KeyValuePair<Guid, bool>[] confirmed);

        [OperationContract]
        EventHistory GetEventHistoryByEventNumber(string eventNumber);

        [OperationContract]
        IEnumerable<ManagementLogHistory> EnumerateLogHistoryByModel(Guid identifier, string name, ElementType type, Guid baseId, bool periodFlag, int maxCount, EventHistoryLevel level);

        [OperationContract]
        IEnumerable<JobDetail> EnumerateJobHistoryByModel(Guid identifier, string name, ElementType type, Guid baseId, bool periodFlag, int maxCount);

        [OperationContract]
        Dictionary<EventInfo, DisableEventType> EnumerateDisableEvents();

        [OperationContract]
        void UpdateDisableEvent(List<EventInfo> providerEventList, DisableEventType type);

        [OperationContract]
        void UpdateDisableEventByNumber(List<string> eventNumberList, DisableEventType type);

        [OperationContract]
        void DeleteDisableEvent(List<EventInfo> providerEventList);

        [OperationContract]
        Dictionary<Guid, List<EventHistory>> EnumerateStatusErrorEventByTargetId(Guid[] targetIds, StatusType statusType);

        [OperationContract]
        EventHistory[] EnumerateEventHistoryOfTarget(Guid targetId, ElementType type);

        [OperationContract]
        LatestJobInformation EnumerateLatestJob(TimeSpan interval, int count, DateTime? jobUpdateDate, DateTime? actionUpdateDate);

        [OperationContract]
        LatestJobInformation EnumerateLatestLogHistory(int count, DateTime? updateDate);
    }
}
