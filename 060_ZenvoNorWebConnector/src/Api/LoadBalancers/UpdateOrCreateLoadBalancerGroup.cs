/*
 * Creates or updates a group inside a load balancer. It first checks the two path names and the
 * request body, then asks ILoadBalancerLogic whether the group already exists. The lookup result
 * decides which way the rest of the method goes: the log text, the validator mode, the logic call,
 * the status code and the name used for the final read. Both ways end by reading the group back
 * through GetLoadBalancerGroup, so the caller gets the stored state rather than an echo of the
 * request.
 */
using System.Net;

using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Api.Hosts;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20120304;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.LoadBalancers
{
    [SupportedVersion( ApiVersion.v20120304, ApiVersion.v20160708 )]
    internal class UpdateOrCreateLoadBalancerGroup : WebOperationBase<LoadBalancerGroup>
    {
        public string LoadBalancer { get; set; }
        public string LoadBalancerGroup { get; set; }
        public ZenvoNor.WebConnector.Models.Requests.v20120304.UpdateOrCreateLoadBalancerGroup Request { get; set; }

        public UpdateOrCreateLoadBalancerGroup( string loadBalancer, string loadBalancerGroup, ZenvoNor.WebConnector.Models.Requests.v20120304.UpdateOrCreateLoadBalancerGroup req )
        {
            this.LoadBalancer = loadBalancer;
            this.LoadBalancerGroup = loadBalancerGroup;
            this.Request = req;
        }

        /// <summary>
        /// The input checks run before any logic is fetched, so a blank name or a missing body
        /// throws HttpBadRequestException and no lookup happens.
        /// </summary>
        internal override LoadBalancerGroup InvokeImpl()
        {
            if ( this.LoadBalancer.IsBlank() )
            {
                throw new HttpBadRequestException( "Missing loadBalancer parameter." );
            }
            if ( this.LoadBalancerGroup.IsBlank() )
            {
                throw new HttpBadRequestException( "Missing loadBalancerGroup parameter." );
            }
            if ( this.Request == null )
            {
                throw new HttpBadRequestException( "Missing request body." );
            }

            var logic = this.LogicFactory.Get<ILoadBalancerLogic>();
            // The LoadBalancerGroup of the returned holder is null when no group of that name
            // exists, which selects creation below. The holder itself is passed to both
            // UpdateLoadBalancerGroup and CreateLoadBalancerGroup.
            var tLoadBalancer = logic.FindLoadBalancerGroup( this.LoadBalancer, this.LoadBalancerGroup );
            // This is used only in the log lines. For load balancer "lb1" and group "web" it reads
            // "lb1/web".
            var elementName = string.Format( "{0}/{1}", this.LoadBalancer, this.LoadBalancerGroup );
            if ( tLoadBalancer.LoadBalancerGroup != null )
            {
                this.Logger.Info( "Update LoadBalancerGroup = {0}", elementName );
                // The second argument tells the validator that this is an update (true); the
                // create branch passes false.
                LoadBalancerGroupValidator.Validate( this.Request, true );
                logic.UpdateLoadBalancerGroup( tLoadBalancer, this.Request );
                this.HttpStatusCode = HttpStatusCode.OK;
                // The read-back uses the stored group's Name rather than the path value, so the
                // group is read by its name as stored.
                return logic.GetLoadBalancerGroup( this.LoadBalancer, tLoadBalancer.LoadBalancerGroup.Name );
            }
            else
            {
                this.Logger.Info( "Create LoadBalancerGroup = {0}", elementName );
                LoadBalancerGroupValidator.Validate( this.Request, false );
                // On create the new group takes its name from the path value, which is also the
                // name used for the read-back.
                logic.CreateLoadBalancerGroup( tLoadBalancer, this.LoadBalancerGroup, this.Request );
                this.HttpStatusCode = HttpStatusCode.Created;
                return logic.GetLoadBalancerGroup( this.LoadBalancer, this.LoadBalancerGroup );
            }
        }
    }
}
