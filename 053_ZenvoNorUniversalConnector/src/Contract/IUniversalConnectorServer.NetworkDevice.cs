// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.NetworkDevice.cs serves, with its signatures and its usings; generated from that piece.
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
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        NetworkDeviceCollection QueryNetworkDevice(Guid[] networkDeviceIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        NetworkDeviceCollection EnumerateNetworkDevice();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        NetworkDeviceCollection EnumerateNetworkDeviceByManagerId(Guid managerIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        NetworkDeviceCollection EnumerateNetworkDeviceByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        NetworkDeviceCollection EnumerateNetworkDeviceByLoadBalancerGroupId(Guid loadBalancerGroupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        NetworkDeviceCollection EnumerateNetworkDeviceByMachineIdAndType(Guid machineIdentifier, NetworkDeviceType networkDeviceType);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateVLAN(DeviceVlan deviceVlan, DevicePort[] portList, Guid switchIdentifier);
    }
}
