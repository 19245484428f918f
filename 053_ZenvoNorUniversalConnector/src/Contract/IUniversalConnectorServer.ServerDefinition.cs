// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.ServerDefinition.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        void SetEsmproSettingToGroup(Guid groupIdentifier, Dictionary<string, string> esmproSettingOption);

        [OperationContract]
        void CreateServerDefinition(Guid groupId, Model.ServerDefinition host);

        [OperationContract]
        void CreateHost(Guid groupId, Model.ServerDefinition host, int hostCount, Model.IpAddressDefinition ipAddressDefinition, string tag);

        [OperationContract]
        void UpdateServerDefinition(Model.ServerDefinition serverDefinition, bool updatePassword);

        [OperationContract]
        void DeleteServerDefinition(Guid serverDefinitionIdentifier);

        [OperationContract]
        Model.ServerDefinition QueryServerDefinition(Guid serverDefinitionIdentifier);

        [OperationContract]
        Model.ServerDefinition[] QueryHosts(Guid[] hostIds);

        [OperationContract]
        Model.ServerDefinitionCollection EnumerateServerDefinition();

        [OperationContract]
        Model.ServerDefinitionCollection EnumerateServerDefinitionOfGroup(Guid serverGroupIdentifier);

        [OperationContract]
        Model.ServerDefinitionCollection EnumerateUnusedServerDefinitionOfGroup(Guid serverGroupIdentifier);

        [OperationContract]
        Model.ServerDefinition GetServerDefinitionByMachineId(Guid machineIdentifier);
    }
}
