// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.FirewallAndVirtualTenantNetwork.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.ServiceModel;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel.Description;
using System.Net;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<Model.FirewallProfile> EnumerateFirewallProfile();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CollectFirewall();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CreateFirewall(Model.NetworkDevice networkDevice);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void ReleaseFirewall(IEnumerable<Guid> networkDeviceIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        object CreateFirewallProfile(Model.FirewallProfile firewallProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        object DeleteFirewallProfile(IEnumerable<Guid> firewallProfileIds);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        object UpdateFirewallProfile(Model.FirewallProfile firewallProfile);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string UpdateFirewallSettingStatus(Guid networkId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ReapplyFirewallSetting(Guid networkId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string ApplyVirtualTenantNetwork(Guid networkId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<VirtualTenantNetwork> EnumerateVirtualTenantNetwork();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<VirtualTenantNetwork> EnumerateVirtualTenantNetworkByControllerId(System.Guid controllerId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<VirtualTenantNetworkInfo> EnumerateVirtualTenantNetworkInfo();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<VirtualTenantNetworkInfo> EnumerateVirtualTenantNetworkInfoByControllerId(System.Guid controllerId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        VirtualTenantNetworkInfo GetVirtualTenantNetworkInfo(Guid vtnId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteVirtualTenantNetwork(Guid[] targetIds, NetworkNodeType type);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<VirtualNetworkScope> EnumerateVxlanScope(Guid serverId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        IEnumerable<VirtualNetworkScope> EnumerateVxlanScopeInfo(Guid serverId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        VirtualNetworkScope QueryVirtualNetworkScope(Guid scopeId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string CreateVxlan(Model.OverlayVlanSetting vxlanSetting);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        string DeleteVxlan(Guid vxlanId);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        ManagementLogHistoryCollection EnumerateLogHistory(Guid guid, DateTime dateTime, int days, EventHistoryLevel level, Dictionary<string, string> search);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        JobDetail[] EnumerateJobDetailLastUpdate(DateTime lastUpdateTime);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        JobDetail[] EnumerateJobDetail(Guid guid, DateTime dateTime, int days, Dictionary<string, string> search);
    }
}
