// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.VlanUpdate.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Core;
    using ZenvoNor.Model;

    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UpdateVLAN(DeviceVlan deviceVlan, DevicePort[] portList, Guid switchIdentifier, TrafficShapingPolicy trafficshappingPolicy);
    }
}
