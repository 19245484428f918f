/*
 * Load balancer contract: listing load balancers and their groups, giving group paths and names
 * for a server group, and finding, creating, updating and deleting a load balancer group by
 * balancer name and group name.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using m = ZenvoNor.WebConnector.Models;
using mr = ZenvoNor.WebConnector.Models.Responses;

namespace ZenvoNor.WebConnector.Logics
{
	public interface ILoadBalancerLogic : ILogic
	{

		ZenvoNor.WebConnector.Models.Base.StringCollection EnumerateLoadBalancerGroupPaths(ZenvoNor.Model.ServerGroup group);
		ZenvoNor.WebConnector.Models.Base.StringCollection EnumerateLoadBalancerGroupNames(ZenvoNor.Model.ServerGroup group);
		ZenvoNor.WebConnector.Models.Responses.v20120304.LoadBalancers EnumerateLoadBalancer();
		ZenvoNor.WebConnector.Models.Responses.v20120304.LoadBalancerGroups EnumerateLoadBalancerGroup(string loadBalancer);
		ZenvoNor.WebConnector.Models.Responses.v20120304.LoadBalancerGroup GetLoadBalancerGroup(string loadBalancer, string loadBalancerGroup);
		/// <summary>
		/// FindLoadBalancerGroup returns the LoadBalancerGroupModels that update and create take as
		/// their first argument.
		/// </summary>
		ZenvoNor.WebConnector.Models.LoadBalancerGroupModels FindLoadBalancerGroup(string loadBalancer, string loadBalancerGroup);
		/// <summary>
		/// Update and create share the v20120304 request; create also takes the name of the new
		/// group.
		/// </summary>
		void UpdateLoadBalancerGroup(ZenvoNor.WebConnector.Models.LoadBalancerGroupModels lbmodels, ZenvoNor.WebConnector.Models.Requests.v20120304.UpdateOrCreateLoadBalancerGroup req);
		void CreateLoadBalancerGroup(ZenvoNor.WebConnector.Models.LoadBalancerGroupModels lbmodels, string loadBalancerGroup, ZenvoNor.WebConnector.Models.Requests.v20120304.UpdateOrCreateLoadBalancerGroup req);
		void DeleteLoadBalancerGroup(string loadBalancer, string loadBalancerGroup);
	}
}
