// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.28.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using System.Linq;
using System.Globalization;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using System.ServiceModel.Web;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;

namespace ZenvoNor.UniversalConnector {
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        NetworkDeviceCollection QueryNetworkDevice(Guid[] networkDeviceIdentifierList);

        [OperationContract]
        NetworkDeviceCollection EnumerateNetworkDevice();

        [OperationContract]
        NetworkDeviceCollection EnumerateNetworkDeviceByManagerId(Guid managerIdentifier);

        [OperationContract]
        NetworkDeviceCollection EnumerateNetworkDeviceByMachineId(Guid machineIdentifier);

        [OperationContract]
        NetworkDeviceCollection EnumerateNetworkDeviceByLoadBalancerGroupId(Guid loadBalancerGroupIdentifier);

        [OperationContract]
        NetworkDeviceCollection EnumerateNetworkDeviceByMachineIdAndType(Guid machineIdentifier, NetworkDeviceType networkDeviceType);

        [OperationContract]
        string CreateVLAN(DeviceVlan deviceVlan, DevicePort[] portList, Guid switchIdentifier);
    }
}
