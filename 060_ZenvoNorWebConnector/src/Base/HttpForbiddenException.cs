/*
 * Defines forbidden-status exceptions raised when a load balancer group or a group is still in
 * use; each builds its message from the names given and passes it to HttpForbiddenException.
 */
using System;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// ロードバランサグループが使用中の場合の例外処理を定義します。
    /// 
    /// <remarks>
    /// <para>HTTP ステータスは常に<see cref="System.Net.HttpStatusCode.Forbidden"/>です。</para>
    /// </remarks>
    /// </summary>
    class HttpLoadBalancerGroupInUseException : HttpForbiddenException
    {
        public HttpLoadBalancerGroupInUseException(string loadBalancer, string loadBalancerGroup, string groupName)
            : base(string.Format(@"LoadBalancerGroup is in use: loadBalancer={0}, loadBalancerGroup={1}, group=[{2}]", loadBalancer, loadBalancerGroup, groupName))
        {
        }
    }

    /// <summary>
    /// Message example: groupName g1 gives "Group is in use: group=g1", without the brackets the
    /// load balancer variant puts around the group.
    /// </summary>
    class HttpGroupInUseException : HttpForbiddenException
    {
        public HttpGroupInUseException(string groupName)
            : base(String.Format("Group is in use: group={0}", groupName))
        {
        }
    }
}
