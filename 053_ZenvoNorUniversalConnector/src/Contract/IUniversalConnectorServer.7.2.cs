// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.7.2.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        Dictionary<Guid, MachineSummary> EnumerateMachineSummary(Guid[] machineIdentifiers, MachineSummaryScope scope);

        [OperationContract]
        Dictionary<Guid, MachineSummary> EnumerateMachineSummarySpec(Machine[] machineList);

        [OperationContract]
        Dictionary<Guid, MachineSettings> EnumerateMachineSettings();

        [OperationContract]
        MachineSettings GetMachineSettingsByMachineId(Guid machineId);

        [OperationContract]
        void UpdateMachineSpecSetting(MachineSpec machineSpec);

        [OperationContract]
        GroupMachineSummary GetGroupMachineSummaryById(Guid nodeId);

        [OperationContract]
        IEnumerable<MachineDetail> EnumerateMachineDetailBySmartGroupIdAndManagedStatus(Guid smartGroupId, ManagedStatus managedStatus);

        [OperationContract]
        IEnumerable<MachineDetail> EnumerateMachineDetailBySmartGroupIdAndMachineType(Guid smartGroupId, MachineType machineType);

        [OperationContract]
        IEnumerable<MachineDetail> EnumerateMachineDetailBySmartSearchAndManagedStatus(Guid parentGroupId, SmartGroupCondition smartSearch, ManagedStatus managedStatus);

        [OperationContract]
        IEnumerable<MachineDetail> EnumerateMachineDetailBySmartSearchAndMachineType(SmartGroupCondition smartSearch, MachineType machineType, RunningStatus? runningStatus);

        [OperationContract]
        IEnumerable<MachineDetail> EnumerateMachineDetailByMachineIds(List<Guid> machineIds);
    }
}
