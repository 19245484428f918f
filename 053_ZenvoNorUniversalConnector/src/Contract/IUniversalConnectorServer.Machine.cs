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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string GetMachinePrimaryMacAddress(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineCollection EnumerateMachine();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineCollection EnumerateMachineByPhysicalGroupId(Guid physicalGroupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineCollection EnumerateMachineByPortId(Guid devicePortIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineCollection EnumerateRunningMachineByServerGroupId(Guid serverGroupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineCollection EnumerateRunningMachineByGroupPath(string groupPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetailCollection EnumerateSharedPoolMachineDetail(Guid serverGroupIdentifier, Guid resourcePoolId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Machine GetMachineByServerDefinitionId(Guid serverDefinitionIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineCollection EnumerateMachineByVMServerMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetailCollection EnumerateMachineDetail();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetailCollection EnumerateMachineDetailByManagerId(Guid managerIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetailCollection EnumerateMachineDetailByPhysicalGroupId(Guid physicalGroupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetailCollection EnumeratePoolMachineDetailByServerGroupId(Guid serverGroupIdentifier, Guid resourcePoolId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineDetail GetMachineDetailByMachineId(Guid machineIdentifier);
    }
}
