// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.10.2.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        void AssignLogicalMachine(Guid logicalMachineId, Guid physicalMachineId, string profileName, bool isForce);

        [OperationContract]
        string ReleaseLogicalMachine(Guid machineIdentifier, bool isForce);

        [OperationContract]
        Machine GetPhysicalMachine(Guid logicalMachineId);

        [OperationContract]
        Machine GetLogicalMachine(Guid physicalMachineId);

        [OperationContract]
        IEnumerable<Machine> EnumerateLogicalMachine();

        [OperationContract]
        Dictionary<MachineDetail, MachineDetail> EnumerateLogicalMachineDetail();

        [OperationContract]
        Dictionary<MachineDetail, MachineDetail> GetLogicalMachineDetail(Guid machineIdentifier);
    }
}
