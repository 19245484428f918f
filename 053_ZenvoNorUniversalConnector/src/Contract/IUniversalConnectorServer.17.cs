// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.17.cs serves, with its signatures and its usings; generated from that piece.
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
        IEnumerable<Model.FirewallProfile> EnumerateFirewallProfile();

        [OperationContract]
        string CollectFirewall();

        [OperationContract]
        void CreateFirewall(Model.NetworkDevice networkDevice);

        [OperationContract]
        void ReleaseFirewall(IEnumerable<Guid> networkDeviceIds);

        [OperationContract]
        object CreateFirewallProfile(Model.FirewallProfile firewallProfile);

        [OperationContract]
        object DeleteFirewallProfile(IEnumerable<Guid> firewallProfileIds);

        [OperationContract]
        object UpdateFirewallProfile(Model.FirewallProfile firewallProfile);

        [OperationContract]
        string UpdateFirewallSettingStatus(Guid networkId);

        [OperationContract]
        string ReapplyFirewallSetting(Guid networkId);

        [OperationContract]
        string ApplyVirtualTenantNetwork(Guid networkId);

        [OperationContract]
        IEnumerable<VirtualTenantNetwork> EnumerateVirtualTenantNetwork();

        [OperationContract]
        IEnumerable<VirtualTenantNetwork> EnumerateVirtualTenantNetworkByControllerId(System.Guid controllerId);

        [OperationContract]
        IEnumerable<VirtualTenantNetworkInfo> EnumerateVirtualTenantNetworkInfo();

        [OperationContract]
        IEnumerable<VirtualTenantNetworkInfo> EnumerateVirtualTenantNetworkInfoByControllerId(System.Guid controllerId);

        [OperationContract]
        VirtualTenantNetworkInfo GetVirtualTenantNetworkInfo(Guid vtnId);

        [OperationContract]
        string DeleteVirtualTenantNetwork(Guid[] targetIds, NetworkNodeType type);

        [OperationContract]
        IEnumerable<VirtualNetworkScope> EnumerateVxlanScope(Guid serverId);

        [OperationContract]
        IEnumerable<VirtualNetworkScope> EnumerateVxlanScopeInfo(Guid serverId);

        [OperationContract]
        VirtualNetworkScope QueryVirtualNetworkScope(Guid scopeId);

        [OperationContract]
        string CreateVxlan(Model.OverlayVlanSetting vxlanSetting);

        [OperationContract]
        string DeleteVxlan(Guid vxlanId);

        [OperationContract]
        ManagementLogHistoryCollection EnumerateLogHistory(Guid guid, DateTime dateTime, int days, EventHistoryLevel level, Dictionary<string, string> search);

        [OperationContract]
        JobDetail[] EnumerateJobDetailLastUpdate(DateTime lastUpdateTime);

        [OperationContract]
        JobDetail[] EnumerateJobDetail(Guid guid, DateTime dateTime, int days, Dictionary<string, string> search);
    }
}
