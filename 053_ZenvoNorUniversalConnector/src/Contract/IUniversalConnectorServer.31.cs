// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.31.cs serves, with its signatures and its usings; generated from that piece.
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.ServiceModel;
using System.Threading;
using ZenvoNor.Core;
using ZenvoNor.Model;
using CMD = ZenvoNor.ConfigurationManagement;
using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
	partial interface IUniversalConnectorServer
	{
	    [OperationContract]
	    void UpdateLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup, Guid loadBalancerIdentifier);

	    [OperationContract]
	    void DeleteLoadBalancerGroup(Guid[] loadBalancerGroupIdentifierList, Guid loadBalancerIdentifier);

	    [OperationContract]
	    LoadBalancerGroup QueryLoadBalancerGroup(Guid loadBalancerGroupIdentifier);

	    [OperationContract]
	    LoadBalancerGroupCollection EnumerateLoadBalancerGroupByLoadBalancerId(Guid loadBalancerIdentifier);

	    [OperationContract]
	    LoadBalancerGroupCollection EnumerateLoadBalancerGroupByServerGroupId(Guid serverGroupIdentifier);

	    [OperationContract]
	    void UpdateServerGroupLoadBalancerGroupSetting(Guid serverGroupIdentifier, Guid[] loadBalancerGroupIdentifierList);

	    [OperationContract]
	    LoadBalancerGroupCollection EnumerateLoadBalancerGroup();

	    [OperationContract]
	    IEnumerable<Parts> EnumeratePartsByType(PartsType type);

	    [OperationContract]
	    string CreateParts(Parts[] parts);

	    [OperationContract]
	    Dictionary<ResourcePoolCompound, ServerGroup> CreateResourcePool(Guid groupId, ResourcePoolCompound resourcePoolCompound, Guid resourceGroupId);

	    [OperationContract]
	    void DeleteResourcePool(List<Guid> resourcePoolCompoundIdList);

	    [OperationContract]
	    Dictionary<ResourcePoolCompound, ServerGroup> UpdateResourcePool(ResourcePoolCompound resourcePoolCompound, Guid resourceGroupId);

	    [OperationContract]
	    Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePool(Guid id);

	    [OperationContract]
	    ResourcePoolSummary GetResourcePoolSummary(Guid id, bool fullMode);

	    [OperationContract]
	    Dictionary<ResourcePoolCompound, List<EstimatedAllocation>> EnumerateResourcePoolwithEstimated(Guid groupId);

	    [OperationContract]
	    List<ResourcePoolCompound> EnumerateAvailableResourcePool(Guid groupId, bool isCategoryCreate);

	    [OperationContract]
	    List<ResourcePoolCompound> EnumerateAssignAvailableResourcePool(Guid groupId);

	    [OperationContract]
	    List<LunSummary> EnumerateLunSummary(Guid targetId);

	    [OperationContract]
	    List<LunSetting> EnumerateLunSetting(Guid targetId);
	}
}
