// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.LoadBalancerGroupAndResourcePool.cs serves, with its signatures and its usings; generated from that piece.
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
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void UpdateLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup, Guid loadBalancerIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void DeleteLoadBalancerGroup(Guid[] loadBalancerGroupIdentifierList, Guid loadBalancerIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    LoadBalancerGroup QueryLoadBalancerGroup(Guid loadBalancerGroupIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    LoadBalancerGroupCollection EnumerateLoadBalancerGroupByLoadBalancerId(Guid loadBalancerIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    LoadBalancerGroupCollection EnumerateLoadBalancerGroupByServerGroupId(Guid serverGroupIdentifier);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void UpdateServerGroupLoadBalancerGroupSetting(Guid serverGroupIdentifier, Guid[] loadBalancerGroupIdentifierList);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    LoadBalancerGroupCollection EnumerateLoadBalancerGroup();

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    IEnumerable<Parts> EnumeratePartsByType(PartsType type);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    string CreateParts(Parts[] parts);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<ResourcePoolCompound, ServerGroup> CreateResourcePool(Guid groupId, ResourcePoolCompound resourcePoolCompound, Guid resourceGroupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    void DeleteResourcePool(List<Guid> resourcePoolCompoundIdList);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<ResourcePoolCompound, ServerGroup> UpdateResourcePool(ResourcePoolCompound resourcePoolCompound, Guid resourceGroupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePool(Guid id);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    ResourcePoolSummary GetResourcePoolSummary(Guid id, bool fullMode);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    Dictionary<ResourcePoolCompound, List<EstimatedAllocation>> EnumerateResourcePoolwithEstimated(Guid groupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    List<ResourcePoolCompound> EnumerateAvailableResourcePool(Guid groupId, bool isCategoryCreate);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    List<ResourcePoolCompound> EnumerateAssignAvailableResourcePool(Guid groupId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    List<LunSummary> EnumerateLunSummary(Guid targetId);

	    [OperationContract]
	    [FaultContract(typeof(ArgumentException))]
	    [FaultContract(typeof(ExecuteException))]
	    List<LunSetting> EnumerateLunSetting(Guid targetId);
	}
}
