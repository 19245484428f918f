// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.RunningVirtualMachines.cs serves, with its signatures and its usings; generated from that piece.
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;
    using System.ServiceModel;
    using System.Diagnostics.CodeAnalysis;
    using System.ServiceModel.Channels;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteRunningVirtualMachines(Guid groupId, List<Guid> hostIdList, bool deleteDisk);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CopyVirtualMachine(Machine copyMahine, Guid sourceMachineId, Guid vmsMachineId, Guid datastoreId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<MachineDetail> EnumerateMachineDetailByDiskVolumeId(Guid diskvolumeId);
    }
}
