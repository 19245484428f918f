/*
 * Turns the client's network device list into the response model, keeping only firewalls, sorted
 * by name, with the IP address converted through SafeToString.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Logics
{
    public class FirewallLogic : LogicBase, IFirewallLogic
    {
        /// <summary>
        /// The firewall devices known to the connector, by name.
        /// </summary>
        public ZenvoNor.WebConnector.Models.Responses.v20130406.Firewalls EnumerateFirewall()
        {
            var r = new ZenvoNor.WebConnector.Models.Responses.v20130406.Firewalls();
            // A null device collection from the client is treated as empty, so the result is then
            // an empty Firewalls list.
            var firewalls = (Client.EnumerateNetworkDevice() ?? new NetworkDeviceCollection())
                .Where(e => e.Type == ZenvoNor.NetworkDeviceType.Firewall)
                .OrderBy(e => e.Name);
            foreach (var fw in firewalls)
            {
                r.Add(new ZenvoNor.WebConnector.Models.Responses.v20130406.Firewall
                {
                    Name = fw.Name,
                    IPAddress = fw.IpAddress.SafeToString(),
                    ProductName = fw.ModelName,
                });
            }
            return r;
        }
    }
}
