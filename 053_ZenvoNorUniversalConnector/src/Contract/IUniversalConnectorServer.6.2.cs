// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.6.2.cs serves, with its signatures and its usings; generated from that piece.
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
        MachineAccount QueryMachineAccount(Guid machineAccountId);

        [OperationContract]
        MachineAccount QueryMachineAccountByParentId(Guid parentId, ConnectType type);

        [OperationContract]
        MachineAccount[] EnumerateMachineAccount();

        [OperationContract]
        MachineAccount[] EnumerateMachineAccountByParentId(Guid parentId);

        [OperationContract]
        MachineAccount[] EnumerateMachineAccountRelatedHost();

        [OperationContract]
        MachineAccount[] EnumerateMachineAccountByGroup(Guid groupId);

        [OperationContract]
        void CreateMachineAccountDefinition(Guid serverDefinitionId, MachineAccount machineAccount, Protocol[] protocols, bool isOverwrite);

        [OperationContract]
        void UpdateMachineAccountDefinition(Guid serverDefinitionId, MachineAccount machineAccount, KeyValuePair<Protocol, bool>[] protocolList);

        [OperationContract]
        void DeleteMachineAccountDefinition(Guid serverDefinitionId, ConnectType[] connectTypes);
    }
}
