// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.33.cs serves, with its signatures and its usings; generated from that piece.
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
        IpAddressDefinition QueryIPAddressDefinition(Guid iPAddressDefinitionIdentifier);

        [OperationContract]
        IpAddressDefinitionCollection EnumerateIPAddressDefinitionByServerDefinitionId(Guid serverDefinitionIdentifier);

        [OperationContract]
        IpAddressDefinitionCollection EnumerateIPAddressDefinitionByMachineId(Guid machineIdentifier);

        [OperationContract]
        IpAddressDefinitionCollection EnumerateIPAddressDefinitionByHostPath(string hostName, string groupFullPath);

        [OperationContract]
        IpAddressDefinition GetMonitoringIPAddressDefinitionByMachineId(Guid machineIdentifier);

        [OperationContract]
        IpAddressDefinition GetMonitoringIPAddressDefinitionByHostPath(string hostName, string groupFullPath);

        [OperationContract]
        IpAddressDefinition GetPrimaryIPAddressDefinitionByHostId(Guid hostIdentifier);

        [OperationContract]
        DomainDefinition GetDomainDefinition(Guid serverGroupIdentifier);

        [OperationContract]
        void SetOptimizedPlacement(Guid groupIdentifier, Dictionary<string, string> optimizedOption);

        [OperationContract]
        VirtualNetworkDefinitionCollection GetVirtualNetworkDefinition(Guid groupIdentifier);

        [OperationContract]
        void SetVirtualNetworkDefinitionToGroup(Guid groupIdentifier, VirtualNetworkDefinitionCollection virtualNetworkList);

        [OperationContract]
        string[] GetStandardPolicyNames();

        [OperationContract]
        void CreatePolicy(Policy policy, string templatePolicyName);
    }
}
