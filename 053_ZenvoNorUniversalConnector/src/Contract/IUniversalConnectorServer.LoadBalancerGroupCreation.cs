// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.LoadBalancerGroupCreation.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
using System;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup, Guid loadBalancerIdentifier);
    }
}
