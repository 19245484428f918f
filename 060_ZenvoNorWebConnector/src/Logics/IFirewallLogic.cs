/*
 * Contract with a single query that lists firewalls as a v20130406 response model.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using b = ZenvoNor.WebConnector.Base;
using m = ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Logics
{
	public interface IFirewallLogic : ILogic
	{
		ZenvoNor.WebConnector.Models.Responses.v20130406.Firewalls EnumerateFirewall();
	}
}
