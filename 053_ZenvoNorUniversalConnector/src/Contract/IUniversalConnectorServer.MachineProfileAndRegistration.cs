// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.MachineProfileAndRegistration.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineProfile GetMachineProfile(ElementType type, Guid targetId, Guid modelId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetMachineProfile(ElementType type, Guid targetId, MachineProfile machineProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ReconstructMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RevertMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ApplyMachineProfile(IEnumerable<Guid> machineIds, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ChangeMachineConfiguration(Guid[] machineIds, MachineProfile machineProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ChangeMachineConfigurationWithInfo(Guid[] machineIds, MachineProfile machineProfile, Dictionary<string, int> info);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ChangeMachineStatus(Guid[] machineIds, string mode);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, List<MachineDetail>> EnumerateVirtualMachineByDiskPartitionId(Guid[] diskpartitionIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<Guid, List<MachineDetail>> EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(Guid[] diskpartitionIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RegisterMachine(Guid physicalGroupId, Guid uuid, string name, string mac, string dpmAddress);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string RegisterMachineForce(Guid physicalGroupId, Guid uuid, string name, string mac, string dpmAddress);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UnregisterMachine(Guid[] machineIds);
    }
}
