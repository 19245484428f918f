// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.MachineSummary.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, MachineSummary> EnumerateMachineSummary(Guid[] machineIdentifiers, MachineSummaryScope scope);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, MachineSummary> EnumerateMachineSummarySpec(Machine[] machineList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, MachineSettings> EnumerateMachineSettings();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineSettings GetMachineSettingsByMachineId(Guid machineId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateMachineSpecSetting(MachineSpec machineSpec);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        GroupMachineSummary GetGroupMachineSummaryById(Guid nodeId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<MachineDetail> EnumerateMachineDetailBySmartGroupIdAndManagedStatus(Guid smartGroupId, ManagedStatus managedStatus);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<MachineDetail> EnumerateMachineDetailBySmartGroupIdAndMachineType(Guid smartGroupId, MachineType machineType);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<MachineDetail> EnumerateMachineDetailBySmartSearchAndManagedStatus(Guid parentGroupId, SmartGroupCondition smartSearch, ManagedStatus managedStatus);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<MachineDetail> EnumerateMachineDetailBySmartSearchAndMachineType(SmartGroupCondition smartSearch, MachineType machineType, RunningStatus? runningStatus);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<MachineDetail> EnumerateMachineDetailByMachineIds(List<Guid> machineIds);
    }
}
