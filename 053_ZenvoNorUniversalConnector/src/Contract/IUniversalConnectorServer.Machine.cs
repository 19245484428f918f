// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.Machine.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        string GetMachinePrimaryMacAddress(Guid machineIdentifier);

        [OperationContract]
        MachineCollection EnumerateMachine();

        [OperationContract]
        MachineCollection EnumerateMachineByPhysicalGroupId(Guid physicalGroupIdentifier);

        [OperationContract]
        MachineCollection EnumerateMachineByPortId(Guid devicePortIdentifier);

        [OperationContract]
        MachineCollection EnumerateRunningMachineByServerGroupId(Guid serverGroupIdentifier);

        [OperationContract]
        MachineCollection EnumerateRunningMachineByGroupPath(string groupPath);

        [OperationContract]
        MachineDetailCollection EnumerateSharedPoolMachineDetail(Guid serverGroupIdentifier, Guid resourcePoolId);

        [OperationContract]
        Machine GetMachineByServerDefinitionId(Guid serverDefinitionIdentifier);

        [OperationContract]
        MachineCollection EnumerateMachineByVMServerMachineId(Guid machineIdentifier);

        [OperationContract]
        MachineDetailCollection EnumerateMachineDetail();

        [OperationContract]
        MachineDetailCollection EnumerateMachineDetailByManagerId(Guid managerIdentifier);

        [OperationContract]
        MachineDetailCollection EnumerateMachineDetailByPhysicalGroupId(Guid physicalGroupIdentifier);

        [OperationContract]
        MachineDetailCollection EnumeratePoolMachineDetailByServerGroupId(Guid serverGroupIdentifier, Guid resourcePoolId);

        [OperationContract]
        MachineDetail GetMachineDetailByMachineId(Guid machineIdentifier);
    }
}
