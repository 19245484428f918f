/*
 * Returns one named group of a named load balancer. Both names are required, and the group object
 * comes straight from the load balancer logic.
 */
namespace ZenvoNor.WebConnector.Api.LoadBalancers
{
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Responses.v20120304;

	//URL: http://localhost/LoadBalancers/GetLoadBalancerGroup?version=2012-03-04
	[SupportedVersion(ApiVersion.v20120304, ApiVersion.v20160708)]
	class GetLoadBalancerGroup : WebOperationBase<LoadBalancerGroup>
	{
		public string LoadBalancer { get; set; }
		public string LoadBalancerGroup { get; set; }

		public GetLoadBalancerGroup(string loadBalancer, string loadBalancerGroup)
		{
			this.LoadBalancer = loadBalancer;
			this.LoadBalancerGroup = loadBalancerGroup;
		}

		internal override LoadBalancerGroup InvokeImpl()
		{
			// The load balancer is checked before the group, so when both are blank the error
			// names the load balancer.
			if (this.LoadBalancer.IsBlank())
			{
				throw new HttpBadRequestException("Missing loadBalancer parameter.");
			}
			if (this.LoadBalancerGroup.IsBlank())
			{
				throw new HttpBadRequestException("Missing loadBalancerGroup parameter.");
			}
			Logger.Info("LoadBalancerGroup = {0}/{1}", this.LoadBalancer, this.LoadBalancerGroup);

			var logic = LogicFactory.Get<ILoadBalancerLogic>();
			// The logic's result is returned unchanged, with no null check in this method.
			return logic.GetLoadBalancerGroup(this.LoadBalancer, this.LoadBalancerGroup);
		}
	}
}
