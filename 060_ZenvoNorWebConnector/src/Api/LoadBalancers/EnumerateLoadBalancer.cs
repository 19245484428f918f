/*
 * Returns every load balancer that the load balancer logic enumerates, wrapped in a
 * LoadBalancerList.
 */
namespace ZenvoNor.WebConnector.Api.LoadBalancers
{
	using ZenvoNor.WebConnector.Base;
	using ZenvoNor.WebConnector.Logics;
	using ZenvoNor.WebConnector.Models.Responses.v20120304;

	//URL: http://localhost/LoadBalancers/EnumerateLoadBalancer?version=2012-03-04
	[SupportedVersion(ApiVersion.v20120304, ApiVersion.v20160708)]
	class EnumerateLoadBalancer : WebOperationBase<LoadBalancerList>
	{
		/// <summary>
		/// Takes no parameters, so there is nothing to check before the lookup.
		/// </summary>
		internal override LoadBalancerList InvokeImpl()
		{
			var logic = LogicFactory.Get<ILoadBalancerLogic>();
			return new LoadBalancerList
			{
				LoadBalancers = logic.EnumerateLoadBalancer(),
			};
		}
	}
}
