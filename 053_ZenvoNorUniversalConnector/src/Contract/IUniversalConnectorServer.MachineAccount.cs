// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.MachineAccount.cs serves, with its signatures and its usings; generated from that piece.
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
        MachineAccount QueryMachineAccount(Guid machineAccountId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineAccount QueryMachineAccountByParentId(Guid parentId, ConnectType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineAccount[] EnumerateMachineAccount();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineAccount[] EnumerateMachineAccountByParentId(Guid parentId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineAccount[] EnumerateMachineAccountRelatedHost();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        MachineAccount[] EnumerateMachineAccountByGroup(Guid groupId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateMachineAccountDefinition(Guid serverDefinitionId, MachineAccount machineAccount, Protocol[] protocols, bool isOverwrite);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateMachineAccountDefinition(Guid serverDefinitionId, MachineAccount machineAccount, KeyValuePair<Protocol, bool>[] protocolList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteMachineAccountDefinition(Guid serverDefinitionId, ConnectType[] connectTypes);
    }
}
