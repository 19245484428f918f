/*
 * Deletes a named group of a named load balancer. Both parameters are required, and a successful
 * deletion answers with 204 No Content and no body.
 */
namespace ZenvoNor.WebConnector.Api.LoadBalancers
{
	using System.Net;

	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Base.Extensions;
	using ZenvoNor.WebConnector.Logics;

	//URL: http://localhost/loadbalancers/DeleteLoadBalancerGroup?version=2012-03-04
	[SupportedVersion(ApiVersion.v20120304, ApiVersion.v20160708)]
	class DeleteLoadBalancerGroup : WebOperationBase<object>
	{
		public string LoadBalancer { get; set; }
		public string LoadBalancerGroup { get; set; }

		public DeleteLoadBalancerGroup(string loadBalancer, string loadBalancerGroup)
		{
			this.LoadBalancer = loadBalancer;
			this.LoadBalancerGroup = loadBalancerGroup;
		}

		internal override object InvokeImpl()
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
			logic.DeleteLoadBalancerGroup(this.LoadBalancer, this.LoadBalancerGroup);
			// The status is set after the delete call, so a delete that throws never reports No
			// Content.
			this.HttpStatusCode = HttpStatusCode.NoContent;
			return null;
		}
	}
}
