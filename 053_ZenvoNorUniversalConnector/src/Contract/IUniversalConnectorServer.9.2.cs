// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.9.2.cs serves, with its signatures and its usings; generated from that piece.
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
        MachineProfile GetMachineProfile(ElementType type, Guid targetId, Guid modelId);

        [OperationContract]
        void SetMachineProfile(ElementType type, Guid targetId, MachineProfile machineProfile);

        [OperationContract]
        string ReconstructMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info);

        [OperationContract]
        string RevertMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info);

        [OperationContract]
        string ApplyMachineProfile(IEnumerable<Guid> machineIds, Dictionary<string, int> info);

        [OperationContract]
        string ChangeMachineConfiguration(Guid[] machineIds, MachineProfile machineProfile);

        [OperationContract]
        string ChangeMachineConfigurationWithInfo(Guid[] machineIds, MachineProfile machineProfile, Dictionary<string, int> info);

        [OperationContract]
        void ChangeMachineStatus(Guid[] machineIds, string mode);

        [OperationContract]
        Dictionary<Guid, List<MachineDetail>> EnumerateVirtualMachineByDiskPartitionId(Guid[] diskpartitionIds);

        [OperationContract]
        Dictionary<Guid, List<MachineDetail>> EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(Guid[] diskpartitionIds);

        [OperationContract]
        string RegisterMachine(Guid physicalGroupId, Guid uuid, string name, string mac, string dpmAddress);

        [OperationContract]
        string RegisterMachineForce(Guid physicalGroupId, Guid uuid, string name, string mac, string dpmAddress);

        [OperationContract]
        string UnregisterMachine(Guid[] machineIds);
    }
}
