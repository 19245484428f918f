/*
 * Extends the v20131013 logical network builder so that responses are v20140410 models listing
 * every address pool instead of one IPv4 pool. CreateLogicalNetwork supplies the newer type, and
 * SetData fills it after the inherited fill has run.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models.Responses.v20120304;
using ZenvoNor.WebConnector.Models.Common.v20121020;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    public class LogicalNetworkLogic : Impl.v20131013.LogicalNetworkLogic 
    {
        internal override LogicalNetworkBase CreateLogicalNetwork()
        {
            return new ZenvoNor.WebConnector.Models.Responses.v20140410.LogicalNetwork();
        }

        /// <summary>
        /// This version's response lists every address pool (IPv4 and IPv6).
        /// </summary>
        internal override void SetData(LogicalNetworkBase r)
        {
            base.SetData(r);
            var x = r as ZenvoNor.WebConnector.Models.Responses.v20140410.LogicalNetwork;
            if (x != null)
            {
                x.PortGroup = (ZenvoNor.WebConnector.Models.Common.v20131013.PortGroupDetail)CreatePortGroupDetailFromCmdbModel();
                x.IPAddressPools = new ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressPools();
                // OrderBy sorts by IpVersionType value and is stable, so pools of the same version
                // keep their stored order; with no pools the list stays empty rather than null.
                foreach (var pool in NetworkSetting.IpAddressPools.OrderBy(e => e.IpVersion))
                {
                    x.IPAddressPools.Add((ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressPool)CreateIPAddressPoolFromCmdbModel(pool));
                }
                x.FirewallSetting = CreateFirewallSettingFromCmdbModel();
            }
        }
    }
}
