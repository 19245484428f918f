// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.IpAddressAndPolicyDefinition.cs serves, with its signatures and its usings; generated from that piece.
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using System.IdentityModel.Selectors;
    using System.IO;
    using System.Globalization;
    using System.Linq;
    using System.Security.Principal;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Channels;
    using System.Text.RegularExpressions;
    using System.Threading;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Core;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using System.Reflection.Emit;
    using System.DirectoryServices;
    using Machine = ZenvoNor.Model.Machine;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using DomainDefinition = ZenvoNor.Model.DomainDefinition;
    using Policy = ZenvoNor.Model.Policy;
    using Manager = ZenvoNor.Model.Manager;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using VirtualNetworkDefinition = ZenvoNor.Model.VirtualNetworkDefinition;
    using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
    using VirtualNetworkDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.VirtualNetworkDefinition;
    using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
    using DeviceVlanDao = ZenvoNor.ConfigurationManagement.Dao.DeviceVlan;
    using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IpAddressDefinition QueryIPAddressDefinition(Guid iPAddressDefinitionIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IpAddressDefinitionCollection EnumerateIPAddressDefinitionByServerDefinitionId(Guid serverDefinitionIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IpAddressDefinitionCollection EnumerateIPAddressDefinitionByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IpAddressDefinitionCollection EnumerateIPAddressDefinitionByHostPath(string hostName, string groupFullPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IpAddressDefinition GetMonitoringIPAddressDefinitionByMachineId(Guid machineIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IpAddressDefinition GetMonitoringIPAddressDefinitionByHostPath(string hostName, string groupFullPath);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IpAddressDefinition GetPrimaryIPAddressDefinitionByHostId(Guid hostIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        DomainDefinition GetDomainDefinition(Guid serverGroupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetOptimizedPlacement(Guid groupIdentifier, Dictionary<string, string> optimizedOption);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        VirtualNetworkDefinitionCollection GetVirtualNetworkDefinition(Guid groupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void SetVirtualNetworkDefinitionToGroup(Guid groupIdentifier, VirtualNetworkDefinitionCollection virtualNetworkList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string[] GetStandardPolicyNames();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreatePolicy(Policy policy, string templatePolicyName);
    }
}
