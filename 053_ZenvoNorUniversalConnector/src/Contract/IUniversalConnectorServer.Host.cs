// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.Host.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using Model = ZenvoNor.Model;
using DAC = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void MoveHost(Guid[] hostIds, Guid destinationModelId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateIPAddressDefinition( Guid serverDefinitionIdentifier, Model.IpAddressDefinition ipAddressDefinition);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdateIPAddressDefinition(Model.IpAddressDefinition ipAddressDefinition);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeleteIPAddressDefinition(Guid iPAddressDefinitionIdentifier);
    }
}
