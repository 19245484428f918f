/*
 * Lists the groups of one load balancer. The name is required, and the groups come back wrapped in
 * a LoadBalancerGroupList.
 */
namespace ZenvoNor.WebConnector.Api.LoadBalancers
{
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Responses.v20120304;

	[SupportedVersion(ApiVersion.v20120304, ApiVersion.v20160708)]
	class EnumerateLoadBalancerGroup : WebOperationBase<LoadBalancerGroupList>
	{
		public string LoadBalancer { get; set; }

		public EnumerateLoadBalancerGroup(string loadBalancer)
		{
			this.LoadBalancer = loadBalancer;
		}

		internal override LoadBalancerGroupList InvokeImpl()
		{
			// A blank name is rejected before the logic is asked for its groups.
			if (this.LoadBalancer.IsBlank())
			{
				throw new HttpBadRequestException("Missing loadbalancer parameter.");
			}

			Logger.Info("LoadBalancer = {0}", LoadBalancer);

			var logic = LogicFactory.Get<ILoadBalancerLogic>();
			// The groups are placed in the list object as returned by the logic, without any
			// filtering here.
			return new LoadBalancerGroupList
			{
				LoadBalancerGroups = logic.EnumerateLoadBalancerGroup(this.LoadBalancer),
			};
		}
	}
}
