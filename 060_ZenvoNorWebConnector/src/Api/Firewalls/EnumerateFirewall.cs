/*
 * Lists every firewall that the firewall logic returns, wrapped in a FirewallList. It takes no
 * parameters and has no Request property, so no request body is dumped to the log.
 */
using System.ServiceModel;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20130406;

namespace ZenvoNor.WebConnector.Api.Firewalls
{
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20160708)]
    internal class EnumerateFirewall : WebOperationBase<FirewallList>
    {
        internal override FirewallList InvokeImpl()
        {
            IFirewallLogic firewallLogic = LogicFactory.Get<IFirewallLogic>();
            return new FirewallList { Firewalls = firewallLogic.EnumerateFirewall() };
        }
    }
}
