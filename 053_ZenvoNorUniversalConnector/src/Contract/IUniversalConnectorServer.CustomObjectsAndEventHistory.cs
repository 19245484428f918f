// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.CustomObjectsAndEventHistory.cs serves, with its signatures and its usings; generated from that piece.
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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string LedTurnOffMachine(System.Guid[] machineIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RegisterMasterMachine(RegisterMachineDetail registerMachineDetail);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string FailoverVMServer(Guid sourceVMServerIdentifier, Guid destinationVMServerIdentifier, bool doMigration, bool doMove, bool doFailover, bool moveAll, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool rebootRequest);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateMachineAccount(Guid machineId, MachineAccount machineAccount, TargetRange targetRange, Protocol[] protocols, bool isForce, bool isOverwrite);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UpdateMachineAccount(Guid machineId, MachineAccount machineAccount, TargetRange targetRange, KeyValuePair<Protocol, bool>[] protocolList, bool isForce);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UpdateMachineAccountEx(UpdateMachineAccountSpec spec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteMachineAccount(Guid machineId, ConnectType[] connectTypeList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteMachineAccountEx(DeleteMachineAccountSpec spec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CollectGroup(TreeNodeItem[] treeNodeitemList, CollectTargetMap collectTargetRequest, CollectPriority priority);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RefreshMachine(Guid[] machineIdentifierList, CollectTargetMap collectTargetRequest, CollectPriority priority, bool isSync);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DistributeSoftwareToMachines(IEnumerable<Guid> machineIds, ScenarioCollection scenarioCollect, bool isForce, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string BackupMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RestoreMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string BackupMachineWithDescription(IEnumerable<Guid> machineIds, Dictionary<string, int> info, Dictionary<string, string> backupInfo);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RestoreMachineWithImage(IEnumerable<Guid> machineIds, Dictionary<string, int> info, Dictionary<string, string> restoreInfo);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DistributeSoftwareWithOption(IEnumerable<Guid> machineIds, Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DistributeSoftwareWithBackupRestoreOption(IEnumerable<Guid> machineIds, Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption, Dictionary<string, int> info, Dictionary<Guid, string> backupOption, Dictionary<Guid, string> restoreOption);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ModifyRunningMachine(IEnumerable<Guid> machineIds, ModifyMachineType modifyType, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteDpmInformationOfMachines(IEnumerable<Guid> machineIds, bool clear, bool force, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        RegularAliveMonitoringConfiguration GetRegularAliveMonitoringConfiguration();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        BmcAliveMonitoringConfiguration GetBmcAliveMonitoringConfiguration();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        AliveMonitoringDefinition GetAliveMonitoringDefinition(Guid targetId, Guid modelId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateRegularAliveMonitoringConfiguration(RegularAliveMonitoringConfiguration conf);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateBmcAliveMonitoringConfiguration(BmcAliveMonitoringConfiguration conf);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        AliveMonitoringDefinition UpdateAliveMonitoringDefinition(AliveMonitoringDefinition def);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Stream GetConsoleThumbnailImage(Guid machineIdentifier, int width, int height, bool refresh);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateCustomObject(CreateCustomObjectSpec spec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteCustomObject(DeleteCustomObjectSpec spec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        CustomObject[] FetchCustomObject(FetchCustomObjectSpec spec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ChangeObjectStatus(Guid[] targetIds, ElementType type, string[] mode);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ResetObjectHardwareStatus(Guid[] targetIds, ElementType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ConnectTargetResource(Guid customObjectId, Guid resourceId, ElementType type, ObjectDirection direction);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DisconnectTargetResource(Guid customObjectId, Guid[] resourceIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UpdateObject(Guid targetId, ElementType type, CustomObject co, bool isPolicyUpdate = false);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<CustomObject> EnumerateCustomObject();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<CustomObject> EnumerateCustomObjectAll();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<CustomObjectDetail> EnumerateCustomObjectDetail();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        CustomObjectDetail QueryCustomObjectDetail(Guid customObjectId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        CustomObjectNodeDetail QueryCustomObjectNodeDetail(Guid nodeId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PolicyCollection EnumeratePolicyOfTarget(Guid targetId, ElementType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateObjectByXml(UpdateObjectByXmlSpec spec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<CustomProperty> EnumerateCustomProperty(Guid targetId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<CustomProperty> EnumerateCustomPropertyByType(Guid targetId, CustomPropertyType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        List<CustomProperty> EnumerateCustomPropertyOfVirtualMachine(Guid vmId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateCustomProperty(List<CustomProperty> customPropertyList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateDependencySetting(DependencySetting dependencySetting);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteDependencySetting(IEnumerable<Guid> dependencySettingIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateDependencySetting(DependencySetting dependencySetting);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DependencySetting GetDependencySetting(Guid dependencySettingId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<DependencySetting> EnumerateDependencySetting();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateServerDependency(IList<ServerDependency> serverDependencies);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteServerDependency(IEnumerable<Guid> serverDependencyIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<ServerDependency> EnumerateServerDependency(Guid dependencySettingId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<EventHistory> EnumerateEventHistory(DateTime baseDate, int index, EventFilter[] filterList, Guid[] identifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<EventAction> EnumerateEventActionByEventHistoryId(Guid eventHistoryIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<ManagementLogHistory> EnumerateLogHistoryByEventNumber(EventHistoryLevel level, string eventNumber);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<ManagementLogHistory> EnumerateLogHistoryByJobNumber(EventHistoryLevel level, KeyValuePair<int, int>[] jobNumber);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateEventConfirmed(KeyValuePair<Guid, bool>[] confirmed);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        EventHistory GetEventHistoryByEventNumber(string eventNumber);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<ManagementLogHistory> EnumerateLogHistoryByModel(Guid identifier, string name, ElementType type, Guid baseId, bool periodFlag, int maxCount, EventHistoryLevel level);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<JobDetail> EnumerateJobHistoryByModel(Guid identifier, string name, ElementType type, Guid baseId, bool periodFlag, int maxCount);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<EventInfo, DisableEventType> EnumerateDisableEvents();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateDisableEvent(List<EventInfo> providerEventList, DisableEventType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateDisableEventByNumber(List<string> eventNumberList, DisableEventType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteDisableEvent(List<EventInfo> providerEventList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, List<EventHistory>> EnumerateStatusErrorEventByTargetId(Guid[] targetIds, StatusType statusType);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        EventHistory[] EnumerateEventHistoryOfTarget(Guid targetId, ElementType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        LatestJobInformation EnumerateLatestJob(TimeSpan interval, int count, DateTime? jobUpdateDate, DateTime? actionUpdateDate);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        LatestJobInformation EnumerateLatestLogHistory(int count, DateTime? updateDate);
    }
}
